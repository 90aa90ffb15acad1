/*
 * Configurable in-game tutorial dialog with a title, message, pointer arrow, highlight circle,
 * movable button and a HuandangTiao gauge, all placed by one SetWindowPara call. InitWindowOnAwake
 * stores this object in a static field and finds every part by path, so Instance, SetWindowPara
 * and SetBtnCallBack work only after awake. Showing plays the Dialog/BG tween forward, quitting
 * plays it back, and ResetWindow rewinds it. Unlike the other guide pop-ups, it leaves
 * FishGuideFlg untouched.
 */
using UnityEngine;
using TinyFrameWork;
using GameLogic;

public class UITeachInGame : UIBaseWindow
{
    private UITweener twScale;
    private Transform btnNext;
    private Transform tArrow;
    private Transform tCircle;
    private Transform tTitle;
    private UILabel lbTitle;
    private UILabel lbContent;
    private UISprite spIcon;
    private Transform trsAnimation;
    /// <summary>
    /// This is assigned at awake and never cleared here, so Instance points at the last window of
    /// this type that woke.
    /// </summary>
    private static UITeachInGame instance;

    private Transform tBtnOil;

    private UIPanel HuandangTiao;
    private UIWidget panGreen;
    private UIWidget panRed;
    private UIWidget panArr;
    public static UITeachInGame Instance
    {
        get { return UITeachInGame.instance; }
    }
    public override void ShowWindow()
    {
        gameObject.SetActive(true);
        EnterAnimation(null);
    }

    public override void InitWindowOnAwake()
    {
        windowID = WindowID.WindowID_TeachInGame;
        base.InitWindowOnAwake();
        InitWindowData();
        UITeachInGame.instance = this;
        btnNext = TinyFrameWork.GameUtility.FindDeepChild(gameObject, "btnMain");
        tArrow = TinyFrameWork.GameUtility.FindDeepChild(gameObject, "effect/jiaoxueJianTou");
        tCircle = TinyFrameWork.GameUtility.FindDeepChild(gameObject, "effect/jiaoxueDian");
        tTitle = TinyFrameWork.GameUtility.FindDeepChild(gameObject, "Dialog/BG/title");
        lbTitle = TinyFrameWork.GameUtility.FindDeepChild<UILabel>(gameObject, "Dialog/BG/title/title-Label");
        lbContent = TinyFrameWork.GameUtility.FindDeepChild<UILabel>(gameObject, "Dialog/BG/content-Label");
        spIcon = TinyFrameWork.GameUtility.FindDeepChild<UISprite>(gameObject, "btnMain/Background");
        trsAnimation = TinyFrameWork.GameUtility.FindDeepChild(gameObject, "Dialog/BG");

        // BtnOil is shown only for one button sprite; see SetWindowPara.
        tBtnOil = TinyFrameWork.GameUtility.FindDeepChild(gameObject, "BtnOil");

        HuandangTiao = TinyFrameWork.GameUtility.FindDeepChild<UIPanel>(gameObject, "HuandangTiao");
        panGreen = TinyFrameWork.GameUtility.FindDeepChild<UIWidget>(gameObject, "HuandangTiao/panGreen");
        panRed = TinyFrameWork.GameUtility.FindDeepChild<UIWidget>(gameObject, "HuandangTiao/panGreen/panRed");
        panArr = TinyFrameWork.GameUtility.FindDeepChild<UIWidget>(gameObject, "HuandangTiao/panArr");
    }

    public override void InitWindowData()
    {
        base.InitWindowData();
        windowData.showMode = UIWindowShowMode.DoNothing;
        windowData.windowType = UIWindowType.PopUp;	//非弹出类型=最大UI深度10，HUD类型=最大UI深度100，弹出类型=最大UI深度1000
        windowData.colliderMode = UIWindowColliderMode.WithBg;	//背景透明阻挡点击
    }
    /// <summary>
    /// ax and ay place the arrow and aro rotates it, cx and cy place the circle, iconx and icony
    /// place the button, and iconname picks its sprite. arr, green and red drive the gauge. All
    /// positions are local with z set to 0.
    /// </summary>
    public void SetWindowPara(bool istitle,string title,string content,int ax,int ay,float aro,
        int cx,int cy,int iconx,int icony , string iconname
        , Quaternion arr, Quaternion green, Quaternion red)
    {
        // With a title, the title bar and arrow are shown. Without one, both are hidden and only
        // the message is set, though the circle and button still move.
        if (istitle)
        {
            tTitle.gameObject.SetActive(true);
            lbTitle.text = title;
            lbContent.text = content;
        }
        else
        {
            tTitle.gameObject.SetActive(false);
            lbContent.text = content;
            float pos = Mathf.Sign(cx);
        }
        //箭头
        tArrow.gameObject.SetActive(istitle);
        // The arrow is placed and rotated even when hidden, so it is already in position if a
        // later call shows it.
        tArrow.localPosition = new Vector3(ax, ay);
        // aro is applied as the z Euler angle, in degrees.
        tArrow.localEulerAngles = new Vector3(0, 0, aro);
        tCircle.localPosition = new Vector3(cx, cy);
        //按钮
        btnNext.localPosition = new Vector3(iconx, icony);
        spIcon.spriteName = iconname;
        // The oil button appears only when iconname is exactly "c5OL_yxn_tb9"; any other sprite
        // hides it.
        tBtnOil.gameObject.SetActive(iconname == "c5OL_yxn_tb9");
        //缓冲条
        if (arr == Quaternion.identity)
        {
            // An identity arr disables the arrow's rotation tween and fixes it at -14.40265
            // degrees. Any other arr is never applied and does not re-enable the tween, so it
            // stays off after one identity call.
            panArr.GetComponent<TweenRotation>().enabled = false;
            panArr.gameObject.transform.localRotation = Quaternion.Euler(0, 0, -14.40265f);
        }
        // Both are set as local rotations, and panRed is a child of panGreen, so its rotation adds
        // on top of panGreen's.
        panGreen.gameObject.transform.localRotation = green;
        panRed.gameObject.transform.localRotation = red;
    }
    public void SetBtnCallBack(UIEventListener.VoidDelegate callback)
    {
        // The class sets no handler of its own, so the button does nothing until this is called;
        // each call replaces the last handler.
        UIEventListener.Get(btnNext.gameObject).onClick = callback;
    }
    #region UIBaseWindow override

    #region IAnimation implementation

    public void EnterAnimation(EventDelegate.Callback onComplete)
    {
        if (twScale == null)
        {
            twScale = trsAnimation.GetComponent<UITweener>();
        }
        twScale.PlayForward();
        // EventDelegate.Set drops callbacks left by an earlier enter or quit, so only onComplete
        // runs when this tween finishes.
        EventDelegate.Set(twScale.onFinished, onComplete);
    }

    public void QuitAnimation(EventDelegate.Callback onComplete)
    {
        if (twScale == null)
        {
            twScale = trsAnimation.GetComponent<UITweener>();
        }
        // Reverse playback returns Dialog/BG to the tween's start state.
        twScale.PlayReverse();
        EventDelegate.Set(twScale.onFinished, onComplete);
    }
    public void ResetAnimation()
    {
        if (twScale != null)
        {
            twScale.ResetToBeginning();
        }
    }
    #endregion

    public override void ResetWindow()
    {
        base.ResetWindow();
        ResetAnimation();
    }
    #endregion
}
