using System.Collections.Generic;
using UnityEngine;
using TinyFrameWork;

/// <summary>The waiting spinner: shown while any caller's reason is open; made from its prefab on first use.</summary>
public class UIConnectionWaiting : MonoBehaviour
{
    private static UIConnectionWaiting instance;
    public UILabel label;
    private List<string> m_listReasons = new List<string>();

    public static UIConnectionWaiting Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = Instantiate(BundleManager.LoadPrefab("UIConnectionWaiting", UIManager.UI_BUNDLE), UIManager.GetInstance().UIRoot) as GameObject;
                instance = go.GetComponent<UIConnectionWaiting>();
            }
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }

    public static void showConnectionWaiting(string strReason = "")
    {
        Instance.Show(strReason);
    }

    public static void hideConnectionWaiting(string strReason = "")
    {
        Instance.Hide(strReason);
    }

    public void Show(string strReason)
    {
        if (!m_listReasons.Contains(strReason))
            m_listReasons.Add(strReason);
        if (label != null)
            label.text = strReason;
        NGUITools.SetActive(gameObject, true);
    }

    /// <summary>Closes one reason; with none given, all of them.</summary>
    public void Hide(string strReason = null)
    {
        if (strReason == null)
            m_listReasons.Clear();
        else
            m_listReasons.Remove(strReason);
        if (m_listReasons.Count == 0)
            NGUITools.SetActive(gameObject, false);
    }
}
