// Replaces the NGUI plug-in (UIInput): a text field. Its label shows the value, or the label's own text as a hint while
// the value is empty. Typed text (Insert) keeps within characterLimit (0: no limit); Submit runs onSubmit.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public UILabel label;
    public int characterLimit;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    [SerializeField] string mValue = "";
    [SerializeField] string mDefaultText;

    void Awake() { Init(); }
    void Init() { if (mDefaultText == null && label != null) mDefaultText = label.text; }

    public string value
    {
        get { return mValue; }
        set
        {
            Init();
            mValue = value ?? "";
            if (label != null) label.text = mValue.Length > 0 ? mValue : mDefaultText;
        }
    }

    /// <summary>Typed text, added at the end: characters past characterLimit are dropped.</summary>
    public void Insert(string text)
    {
        string s = mValue + text;
        if (characterLimit > 0 && s.Length > characterLimit) s = s.Substring(0, characterLimit);
        value = s;
    }

    /// <summary>The Enter key: runs onSubmit.</summary>
    public void Submit() { EventDelegate.Execute(onSubmit); }
}
