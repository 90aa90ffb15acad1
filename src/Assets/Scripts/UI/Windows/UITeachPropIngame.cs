/*
 * Drives an in-game tutorial popup that points at a prop. It shows a speech bubble with an icon
 * and text, plus a clickable button that carries the same icon. InitWindowOnAwake looks up and
 * caches the child widgets once. After that, callers place and fill them through SetWindowPara and
 * attach the click action through SetBtnCallBack.
 */
using Global;
using System.Linq;
using TinyFrameWork;
using UnityEngine;

public class UITeachPropIngame : UIBaseWindow
{
    private Transform btnNext;

    private Transform tQipao;

    private UISprite tQiIcon;

    private UILabel tQiLabel;

    private UISprite tQiBack;

    private UISprite spIcon;

    private TweenPosition tp;

    public override void InitWindowOnAwake()
    {
        // windowID is assigned before the base call, so it is already set when the base
        // initialisation and InitWindowData run.
        windowID = WindowID.WindowID_TeachPropInGame;
        base.InitWindowOnAwake();
        InitWindowData();
        btnNext = GameUtility.FindDeepChild(gameObject, "btnMain");
        // Searched under btnNext, so btnNext must be found first; the three bubble lookups below
        // likewise depend on tQipao being found.
        spIcon = GameUtility.FindDeepChild<UISprite>(btnNext.gameObject, "Background");
        tQipao = GameUtility.FindDeepChild(gameObject, "QiPao");
        tQiIcon = GameUtility.FindDeepChild<UISprite>(tQipao.gameObject, "Icon");
        tQiBack = GameUtility.FindDeepChild<UISprite>(tQipao.gameObject, "Sprite");
        tQiLabel = GameUtility.FindDeepChild<UILabel>(tQipao.gameObject, "Label");
        tp = tQipao.GetComponent<TweenPosition>();
    }

    public override void InitWindowData()
    {
        base.InitWindowData();
        windowData.showMode = UIWindowShowMode.DoNothing;
        windowData.windowType = UIWindowType.PopUp;
        // Unlike the other teach windows, which use WithBg, this popup uses collider mode None.
        windowData.colliderMode = UIWindowColliderMode.None;
    }

    public void SetWindowPara(string content, int cx, int cy, int iconx, int icony, string iconname = "")
    {
        // Mathf.Sign returns -1 for a negative cx and 1 otherwise, so the bubble background
        // mirrors horizontally when cx is negative. For example, cx = -200 and cy = 50 give scale
        // (-1,1,1), position (-200,50) and a tween from (-200,50) to (-200,80).
        float num = Mathf.Sign((float)cx);
        tQiBack.transform.localScale = new Vector3(num, 1f, 1f);
        tQipao.localPosition = new Vector3((float)cx, (float)cy);
        tp.from = tQipao.localPosition;
        tp.to = tQipao.localPosition + Vector3.up * 30f;
        tQiIcon.spriteName = iconname;
        tQiLabel.text = content;
        // The same iconname feeds both the bubble icon and the button, and MakePixelPerfect
        // resizes the button sprite to the new image.
        spIcon.spriteName = iconname;
        spIcon.MakePixelPerfect();
        btnNext.localPosition = new Vector3((float)iconx, (float)icony);
    }

    public void SetBtnCallBack(UIEventListener.VoidDelegate callback)
    {
        // Assigning onClick replaces any earlier handler, so only the last callback passed here
        // runs.
        UIEventListener.Get(btnNext.gameObject).onClick = callback;
    }
}
