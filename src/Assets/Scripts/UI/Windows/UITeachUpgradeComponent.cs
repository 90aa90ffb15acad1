/*
 * Component-upgrade tutorial popup. Its ShowWindow override activates the GameObject and calls
 * EnterAnimation without running base.ShowWindow, and ResetWindow runs ResetAnimation after the
 * base reset. The button handler clears the guide flag and replaces this window with the car
 * upgrade window. When guide flag 10 is recorded and 12 is not, it also opens the next component
 * step on top.
 */
using Global;
using TinyFrameWork;
using UnityEngine;

public class UITeachUpgradeComponent : UIBaseWindow
{
    private Transform btnNext;

    public override void ShowWindow()
    {
        // base.ShowWindow is not called, so anything it does on show is skipped for this window.
        gameObject.SetActive(true);
        EnterAnimation(null);
    }

    public override void InitWindowOnAwake()
    {
        FishGuideFlg.isDoGuide = true;
        windowID = WindowID.WindowID_TeachUpgradeComponent;
        base.InitWindowOnAwake();
        InitWindowData();
        btnNext = GameUtility.FindDeepChild(base.gameObject, "btnMain");
        UIEventListener.Get(btnNext.gameObject).onClick = delegate
        {
            FishGuideFlg.isDoGuide = false;
            UIManager.GetInstance().HideWindow(WindowID.WindowID_TeachUpgradeComponent);
            UIManager.GetInstance().ShowWindow(WindowID.WindowID_Carupgrade);
            bool item = false;
            // For example, with flag 10 present and flag 12 absent,
            // WindowID_TeachUpgradeComponent1 opens. If flag 12 is already recorded, or flag 10 is
            // not yet, only the car upgrade window opens.
            if (!APP.AppConfig.g_pInfo.IsFishGuideFlgExist(12) && APP.AppConfig.g_pInfo.IsFishGuideFlgExist(10) && !item)
            {
                item = true;
                UIManager.GetInstance().ShowWindow(WindowID.WindowID_TeachUpgradeComponent1);
            }
        };
    }

    public override void InitWindowData()
    {
        base.InitWindowData();
        windowData.showMode = UIWindowShowMode.DoNothing;
        windowData.windowType = UIWindowType.PopUp;
        windowData.colliderMode = UIWindowColliderMode.WithBg;
    }

    public void SetContent(string content)
    {
    }

    public void SetBtnCallBack(UIEventListener.VoidDelegate callback)
    {
        // Replaces the default handler set in InitWindowOnAwake, including its check for the
        // follow-up step.
        UIEventListener.Get(btnNext.gameObject).onClick = callback;
    }

    public void EnterAnimation(EventDelegate.Callback onComplete)
    {
    }

    public void QuitAnimation(EventDelegate.Callback onComplete)
    {
    }

    public void ResetAnimation()
    {
    }

    public override void ResetWindow()
    {
        base.ResetWindow();
        // The animation is reset only after the base reset has run.
        ResetAnimation();
    }
}
