/*
 * Keeps a pool of item objects cloned from the template. The pool only grows: setting Count
 * activates the first Count clones and rebuilds the visible list, and lowering Count hides the
 * extra clones instead of destroying them. The selection is an index into the visible list.
 * UIListItem.OnClick sets it through CurrIndex, which raises OnItemChanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list of items made from a template (the first child of its grid, kept hidden): setting Count shows that many.
/// Tapping an item selects it.
/// </summary>
public class UIList : MonoBehaviour
{
    public UIGrid grid;
    public GameObject itemTemplate;
    public event Action OnItemChanged;
    /// <summary>
    /// Holds every clone made so far, in order; the clone at index i is named after the template
    /// plus i.
    /// </summary>
    private List<UIListItem> m_listPool = new List<UIListItem>();
    private List<UIListItem> m_listItems;
    private int m_nCurrIndex = -1;

    public List<UIListItem> List { get { return m_listItems; } }

    public int Count
    {
        get { return m_listItems == null ? 0 : m_listItems.Count; }
        set
        {
            if (grid == null)
                grid = GetComponentInChildren<UIGrid>(true);
            Transform parent = grid != null ? grid.transform : transform;
            // With no template assigned, the first child of the grid (or of this object) becomes
            // the template, so that child must exist before Count is first set, or GetChild(0)
            // throws.
            if (itemTemplate == null)
                itemTemplate = parent.GetChild(0).gameObject;
            itemTemplate.SetActive(false);
            while (m_listPool.Count < value)
            {
                // For example, with 2 pooled clones and Count set to 5, three clones are made,
                // named template+"2", "3" and "4".
                GameObject go = Instantiate(itemTemplate, parent);
                go.name = itemTemplate.name + m_listPool.Count;
                m_listPool.Add(go.GetComponent<UIListItem>());
            }
            m_listItems = new List<UIListItem>();
            for (int i = 0; i < m_listPool.Count; i++)
            {
                m_listPool[i].gameObject.SetActive(i < value);
                if (i < value)
                {
                    m_listPool[i].list = this;
                    m_listItems.Add(m_listPool[i]);
                }
            }
            // A selection past the new end is dropped without raising OnItemChanged; with Count 3
            // and CurrIndex 4, the index becomes -1.
            if (m_nCurrIndex >= value)
                m_nCurrIndex = -1;
        }
    }

    public int CurrIndex
    {
        get { return m_nCurrIndex; }
        set
        {
            m_nCurrIndex = value;
            if (OnItemChanged != null)
                OnItemChanged();
        }
    }

    public UIListItem CurrItem
    {
        // Any index out of range, including -1, gives null.
        get { return m_nCurrIndex >= 0 && m_nCurrIndex < Count ? m_listItems[m_nCurrIndex] : null; }
    }

    public void Reposition()
    {
        if (grid != null)
            grid.Reposition();
    }
}
