/*
 * A generic tutorial pop-up whose message and button action are set by callers through SetContent
 * and SetBtnCallBack after the UI manager shows it. Showing activates the object, plays the
 * Dialog/BG tween forward and raises the shared FishGuideFlg.isDoGuide flag, which nothing here
 * lowers, so the button callback has to clear it. Both animation methods fetch the tweener lazily,
 * and ResetWindow rewinds it.
 */
using UnityEngine;
using TinyFrameWork;

public class UITeachCommon : UIBaseWindow, IWindowAnimation
{
    private Transform trsAnimation;
    private Transform btnNext;
    private UILabel lbContent;
    private UITweener twScale;

    public override void ShowWindow()
    {
        gameObject.SetActive(true);
        EnterAnimation(null);
        FishGuideFlg.isDoGuide = true;
    }

    public override void InitWindowOnAwake()
    {
        windowID = WindowID.WindowID_TeachCommon;
        base.InitWindowOnAwake();
        InitWindowData();
        // Child lookups run once during awake setup, and SetContent and SetBtnCallBack depend on
        // them, so neither may be called before InitWindowOnAwake has run.
        btnNext = TinyFrameWork.GameUtility.FindDeepChild(gameObject, "btnMain");
        lbContent = TinyFrameWork.GameUtility.FindDeepChild<UILabel>(gameObject, "content");
        trsAnimation = TinyFrameWork.GameUtility.FindDeepChild(gameObject, "Dialog/BG");
    }

    public override void InitWindowData()
    {
        base.InitWindowData();
        windowData.showMode = UIWindowShowMode.DoNothing;
        windowData.windowType = UIWindowType.PopUp;	//非弹出类型=最大UI深度10，HUD类型=最大UI深度100，弹出类型=最大UI深度1000
        windowData.colliderMode = UIWindowColliderMode.WithBg;	//背景透明阻挡点击
    }
    public void SetContent(string content)
    {
        lbContent.text = content;
    }
    public void SetBtnCallBack(UIEventListener.VoidDelegate callback)
    {
        // Assigning onClick replaces any earlier handler rather than adding to it, so only the
        // latest callback runs.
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
        // EventDelegate.Set replaces earlier finish callbacks with onComplete, so a callback
        // passed to a previous enter or quit does not fire again.
        EventDelegate.Set(twScale.onFinished, onComplete);
    }

    public void QuitAnimation(EventDelegate.Callback onComplete)
    {
        if (twScale == null)
        {
            twScale = trsAnimation.GetComponent<UITweener>();
        }
        // Reverse playback runs the same tween back to its start, so entering and quitting share
        // one tweener.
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
