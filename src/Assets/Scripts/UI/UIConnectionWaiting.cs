using UnityEngine;
using TinyFrameWork;

/// <summary>The waiting spinner: a request shows it, its answer hides it (the reasons only name the callers, which
/// name the show and the hide apart, and are not shown); made from its prefab on first use.</summary>
public class UIConnectionWaiting : MonoBehaviour
{
    private static UIConnectionWaiting instance;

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
        NGUITools.SetActive(gameObject, true);
    }

    public void Hide(string strReason = null)
    {
        NGUITools.SetActive(gameObject, false);
    }
}
