/*
 * An in-game tutorial banner that blocks no clicks and closes itself: ShowWindow starts a
 * coroutine that waits 1.5 seconds, plays the exit slide, and hides the window once the slide
 * finishes. The entry slide goes from 1800 units left to the origin, and the exit slide goes from
 * the window's current position to 1800 units right. Both reuse one TweenPosition and give it new
 * endpoints each time. SetNeedBg toggles an optional background.
 */
using UnityEngine;
using System.Collections;
using TinyFrameWork;

public class UITeachCommonIngame : UIBaseWindow, IWindowAnimation
{
    private UILabel lbContent;
    private TweenPosition tween;
    private UISprite bgSprite;
    
    public override void ShowWindow()
    {
        gameObject.SetActive(true);
        // The coroutine starts before the entry slide, so the 1.5 seconds are counted from show,
        // not from the end of the slide. The coroutine belongs to this component and stops if the
        // object is deactivated.
        StartCoroutine(AutoClose());
        EnterAnimation(null);
    }

    public override void InitWindowOnAwake()
    {
        windowID = WindowID.WindowID_TeachCommonIngame;
        base.InitWindowOnAwake();
        InitWindowData();
        lbContent = TinyFrameWork.GameUtility.FindDeepChild<UILabel>(gameObject, "content");
        bgSprite = TinyFrameWork.GameUtility.FindDeepChild<UISprite>(gameObject, "BgSprite");
        // The background is hidden once at awake and afterwards keeps whatever SetNeedBg last set.
        bgSprite.gameObject.SetActive(false);
    }

    public override void InitWindowData()
    {
        base.InitWindowData();
        windowData.showMode = UIWindowShowMode.DoNothing;
        windowData.windowType = UIWindowType.PopUp;	//非弹出类型=最大UI深度10，HUD类型=最大UI深度100，弹出类型=最大UI深度1000
        windowData.colliderMode = UIWindowColliderMode.None;	//背景无阻挡点击
    }

    public void SetNeedBg(bool isbg)
    {
        bgSprite.gameObject.SetActive(isbg);
    }

    public void SetContent(string content)
    {
        lbContent.text = content;
    }
    #region UIBaseWindow override

    #region IAnimation implementation

    public void EnterAnimation(EventDelegate.Callback onComplete)
    {
        if (tween == null)
        {
            tween = GetComponentInChildren<TweenPosition>();
        }
        tween.from = Vector3.left * 1800;
        tween.to = Vector3.zero;
        // The tween is reset after from and to change so that it starts at the new starting point
        // before it plays.
        tween.ResetToBeginning();
        tween.PlayForward();
        EventDelegate.Set(tween.onFinished, onComplete);
    }

    public void QuitAnimation(EventDelegate.Callback onComplete)
    {
        if (tween == null)
        {
            tween = GetComponent<TweenPosition>();
        }
        // The exit starts from the window's own local position and always plays forward, never in
        // reverse.
        tween.from = transform.localPosition;
        tween.to = Vector3.right * 1800;
        tween.ResetToBeginning();
        tween.PlayForward();
        EventDelegate.Set(tween.onFinished, onComplete);
    }
    public void ResetAnimation()
    {
        if (tween != null)
        {
            tween.ResetToBeginning();
        }
    }
    #endregion

    public override void ResetWindow()
    {
        base.ResetWindow();
        ResetAnimation();
    }
    private IEnumerator AutoClose()
    {
        yield return new WaitForSeconds(1.5f);
        // HideWindowDirectly is the finish callback, so the window hides only after the exit slide
        // ends.
        QuitAnimation(HideWindowDirectly);
    }
    #endregion
}
