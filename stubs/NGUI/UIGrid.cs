// Replaces the NGUI plug-in (UIGrid): places its children in cells, row by row (or column by column), maxPerLine to a
// line (0: one line). It repositions at Start and on the first Update after it is enabled again, then switches off.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }
    public enum Sorting { None, Alphabetic, Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;

    /// <summary>Set to true to reposition on the next Update.</summary>
    public bool repositionNow { set { if (value) enabled = true; } }

    void Start() { Reposition(); enabled = false; }
    void Update() { Reposition(); enabled = false; }

    /// <summary>The children in the order the grid places them.</summary>
    List<Transform> GetChildList()
    {
        var list = new List<Transform>();
        foreach (Transform t in transform)
            if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
        if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        else if (sorting == Sorting.Horizontal) list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
        else if (sorting == Sorting.Vertical) list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
        return list;
    }

    public Transform GetChild(int index)
    {
        List<Transform> list = GetChildList();
        return index < list.Count ? list[index] : null;
    }

    /// <summary>Places the children: the first at the grid's origin, then to the right and downwards.</summary>
    public void Reposition()
    {
        List<Transform> list = GetChildList();
        for (int i = 0; i < list.Count; i++)
        {
            int line = maxPerLine > 0 ? i / maxPerLine : 0;
            int place = maxPerLine > 0 ? i % maxPerLine : i;
            if (arrangement == Arrangement.Vertical) { int t = line; line = place; place = t; }
            float z = list[i].localPosition.z;
            list[i].localPosition = new Vector3(cellWidth * place, -cellHeight * line, z);
        }
    }
}
