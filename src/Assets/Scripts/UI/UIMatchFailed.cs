using UnityEngine;

/// <summary>The "match failed" notice, when one is in the scene.</summary>
public class UIMatchFailed : MonoBehaviour
{
    public static UIMatchFailed Instance;
    public UILabel label;

    void Awake()
    {
        Instance = this;
    }

    public void SetText(string strText)
    {
        label.text = strText;
        NGUITools.SetActive(gameObject, true);
    }
}
