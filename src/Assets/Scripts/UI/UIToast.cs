/*
 * Shows a text for showTime seconds. SetText writes the label, sets a hide deadline and activates
 * the object, and Update deactivates it once game time reaches that deadline. The first use of
 * Instance builds the toast from its prefab under the UI root.
 */
using UnityEngine;
using TinyFrameWork;

/// <summary>A short message over the UI that goes away by itself; made from its prefab on first use.</summary>
public class UIToast : MonoBehaviour
{
    private static UIToast instance;
    public UILabel label;
    public float showTime = 2f;
    private float m_fHideTime;

    public static UIToast Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = Instantiate(BundleManager.LoadPrefab("UIToast", UIManager.UI_BUNDLE), UIManager.GetInstance().UIRoot) as GameObject;
                instance = go.GetComponent<UIToast>();
            }
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }

    public void SetText(string strText)
    {
        label.text = strText;
        // A new text restarts the countdown, so calls in quick succession keep the toast up
        // longer.
        m_fHideTime = Time.time + showTime;
        NGUITools.SetActive(gameObject, true);
    }

    void Update()
    {
        if (Time.time >= m_fHideTime)
            NGUITools.SetActive(gameObject, false);
    }
}
