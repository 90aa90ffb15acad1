/*
 * Final component tutorial step. ShowWindow activates the object, calls EnterAnimation and raises
 * the guide flag without running base.ShowWindow. Its button clears the flag, hides the step,
 * tells UIEquip.Instance to equip the component and passes 12 to SetToSrvGuideFlg. That is the
 * same number the earlier component steps test with IsFishGuideFlgExist before opening this one.
 */
using Global;
using TinyFrameWork;
using UnityEngine;

public class UITeachUpgradeComponent2 : UIBaseWindow
{
    private Transform btnNext;

    public override void ShowWindow()
    {
        gameObject.SetActive(true);
        EnterAnimation(null);
        FishGuideFlg.isDoGuide = true;
    }

    public override void InitWindowOnAwake()
    {
        windowID = WindowID.WindowID_TeachUpgradeComponent2;
        base.InitWindowOnAwake();
        InitWindowData();
        btnNext = GameUtility.FindDeepChild(base.gameObject, "btnMain");
        // Clip 20 is stopped once, when the window is created.
        AudioManager.GetInstance.StopPlayNpcClip(20);
        UIEventListener.Get(btnNext.gameObject).onClick = delegate
        {
            FishGuideFlg.isDoGuide = false;
            UIManager.GetInstance().HideWindow(WindowID.WindowID_TeachUpgradeComponent2);
            // Equipping runs after this window is hidden and before the server is told.
            UIEquip.Instance.EquipConponent();
            NetConnection.g_pInstance.SetToSrvGuideFlg(12);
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
        // Replaces the default handler, so the equip call and the flag 12 report no longer run
        // unless the new callback does them.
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
        // The animation is reset only after the base reset has run.
        base.ResetWindow();
        ResetAnimation();
    }
}
