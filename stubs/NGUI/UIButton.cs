// Replaces the NGUI plug-in (UIButton): runs onClick when tapped while enabled, and shows its state (normal, pressed,
// disabled) on the target's sprite and colour. A button is enabled while its collider is, as in NGUI.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    enum State { Normal, Pressed, Disabled }

    public GameObject tweenTarget;
    public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
    public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
    public Color disabledColor = Color.grey;
    public string hoverSprite;
    public List<EventDelegate> onClick = new List<EventDelegate>();
    [SerializeField] string mNormalSprite;
    [SerializeField] Color mDefaultColor = Color.white;
    [SerializeField] bool mInitDone;
    State mState = State.Normal;

    void Init()
    {
        if (mInitDone) return;
        mInitDone = true;
        if (tweenTarget == null) tweenTarget = gameObject;
        UIWidget w = tweenTarget.GetComponent<UIWidget>();
        if (w != null) mDefaultColor = w.color;
        UISprite s = tweenTarget.GetComponent<UISprite>();
        if (s != null && string.IsNullOrEmpty(mNormalSprite)) mNormalSprite = s.spriteName;
    }

    /// <summary>The colour the target has in the normal state.</summary>
    public Color defaultColor
    {
        get { Init(); return mDefaultColor; }
        set { Init(); mDefaultColor = value; if (mState == State.Normal) Show(); }
    }

    /// <summary>The sprite the target shows in the normal state.</summary>
    public string normalSprite
    {
        get { Init(); return mNormalSprite; }
        set { Init(); mNormalSprite = value; if (mState == State.Normal) Show(); }
    }

    public bool isEnabled
    {
        get
        {
            if (!enabled) return false;
            Collider c = GetComponent<Collider>();
            return c != null && c.enabled;
        }
        set
        {
            if (isEnabled == value) return;
            Collider c = GetComponent<Collider>();
            if (c != null) c.enabled = value;
            else enabled = value;
            SetState(value ? State.Normal : State.Disabled);
        }
    }

    void Awake() { Init(); if (!isEnabled) SetState(State.Disabled); }

    void OnPress(bool isPressed)
    {
        if (isEnabled) SetState(isPressed ? State.Pressed : State.Normal);
    }

    void OnClick()
    {
        if (isEnabled) EventDelegate.Execute(onClick);
    }

    void SetState(State state)
    {
        Init();
        mState = state;
        Show();
    }

    void Show()
    {
        UIWidget w = tweenTarget.GetComponent<UIWidget>();
        if (w != null) w.color = mState == State.Pressed ? pressed : mState == State.Disabled ? disabledColor : mDefaultColor;
        UISprite s = tweenTarget.GetComponent<UISprite>();
        if (s != null && !string.IsNullOrEmpty(mNormalSprite)) s.spriteName = mNormalSprite;
    }
}
