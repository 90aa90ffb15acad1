// Replaces the NGUI plug-in (UIButton): runs onClick when tapped while enabled, and shows the normal sprite and the
// normal or pressed colour on its target. A button is enabled while its collider is, as in NGUI.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public GameObject tweenTarget;
    public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
    public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
    public string hoverSprite;
    public List<EventDelegate> onClick = new List<EventDelegate>();
    [SerializeField] string mNormalSprite;
    [SerializeField] Color mDefaultColor = Color.white;
    [SerializeField] bool mInitDone;
    bool mPressed;

    void Awake() { Init(); }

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

    /// <summary>The colour the target has when not pressed.</summary>
    public Color defaultColor
    {
        get { Init(); return mDefaultColor; }
        set { Init(); mDefaultColor = value; Show(); }
    }

    /// <summary>The sprite the target shows.</summary>
    public string normalSprite
    {
        get { Init(); return mNormalSprite; }
        set { Init(); mNormalSprite = value; Show(); }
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
            Collider c = GetComponent<Collider>();
            if (c != null) c.enabled = value;
            else enabled = value;
        }
    }

    void OnPress(bool isPressed)
    {
        if (!isEnabled) return;
        mPressed = isPressed;
        Show();
    }

    void OnClick()
    {
        if (isEnabled) EventDelegate.Execute(onClick);
    }

    void Show()
    {
        if (tweenTarget == null) return;
        UIWidget w = tweenTarget.GetComponent<UIWidget>();
        if (w != null) w.color = mPressed ? pressed : mDefaultColor;
        UISprite s = tweenTarget.GetComponent<UISprite>();
        if (s != null && !string.IsNullOrEmpty(mNormalSprite)) s.spriteName = mNormalSprite;
    }
}
