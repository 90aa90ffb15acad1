// Replaces the NGUI plug-in (UIToggle): a check box, or one of a group of tabs (group != 0: turning one on turns the
// others off, and a tap can't turn the one that is on off). onChange runs with UIToggle.current set, on each change
// and once at Start with the starting value. A tab turned on before its group has started turns the others off, so
// the caller's choice is the one that starts active.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    static readonly List<UIToggle> s_listActive = new List<UIToggle>();
    public static UIToggle current;

    public int group;
    public bool startsActive;
    public bool optionCanBeNone;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    bool mIsActive;
    bool mStarted;

    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set { if (group == 0 || value || optionCanBeNone || !mStarted) Set(value); }
    }

    void OnEnable() { s_listActive.Add(this); }
    void OnDisable() { s_listActive.Remove(this); }

    void Start()
    {
        mStarted = true;
        mIsActive = !startsActive;
        Set(startsActive);
    }

    void OnClick() { if (enabled) value = !value; }

    void Set(bool state)
    {
        if (mStarted && mIsActive == state) return;
        if (state && group != 0)
            foreach (UIToggle t in s_listActive.ToArray())
                if (t != this && t.group == group) t.Set(false);
        if (!mStarted) { startsActive = state; return; }
        mIsActive = state;
        UIToggle was = current;
        current = this;
        EventDelegate.Execute(onChange);
        current = was;
    }
}
