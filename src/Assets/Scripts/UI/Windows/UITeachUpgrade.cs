/*
 * Upgrade tutorial popup. Showing it plays NPC clip 22 and raises the guide flag; hiding it stops
 * clip 22 and plays clip 23. The button clears the flag, hides the window, asks UIUpgrade to
 * upgrade a component and passes 3 to SetToSrvGuideFlg.
 */
using Global;
using System;
using TinyFrameWork;
using UnityEngine;

public class UITeachUpgrade : UIBaseWindow
{
    private Transform btnNext;

    public override void InitWindowOnAwake()
    {
        windowID = WindowID.WindowID_TeachUpgrade;
        base.InitWindowOnAwake();
        InitWindowData();
        btnNext = GameUtility.FindDeepChild(base.gameObject, "btnMain");
        // Clip 21 is stopped once, when the window is created, before ShowWindow plays clip 22.
        AudioManager.GetInstance.StopPlayNpcClip(21);
        UIEventListener.Get(btnNext.gameObject).onClick = delegate
        {
            FishGuideFlg.isDoGuide = false;
            UIManager.GetInstance().HideWindow(windowID);
            // base.gameObject here is this tutorial window's own object, passed as the argument to
            // UpgradeConponent.
            UIUpgrade.Instance.UpgradeConponent(base.gameObject);
            NetConnection.g_pInstance.SetToSrvGuideFlg(3);
        };
    }

    public override void InitWindowData()
    {
        base.InitWindowData();
        windowData.showMode = UIWindowShowMode.DoNothing;
        windowData.windowType = UIWindowType.PopUp;
        windowData.colliderMode = UIWindowColliderMode.WithBg;
    }

    public override void ShowWindow()
    {
        base.ShowWindow();
        AudioManager.GetInstance.PlayNpcClip(22);
        FishGuideFlg.isDoGuide = true;
    }

    public override void HideWindow(Action action = null)
    {
        // Clip 22 is stopped before clip 23 starts and before the base hide runs.
        AudioManager.GetInstance.StopPlayNpcClip(22);
        AudioManager.GetInstance.PlayNpcClip(23);
        base.HideWindow(action);
    }
}
