/*
 * Skill-unlock tutorial popup tied to NPC voice clips. Showing it plays clip 11 and raises the
 * guide flag. Hiding it stops clip 11 and plays clip 12. Its button clears the flag, hides this
 * window and opens the player info window.
 */
using Global;
using System;
using TinyFrameWork;
using UnityEngine;

public class UITeachSkillUnlock : UIBaseWindow
{
    private Transform btnNext;

    public override void ShowWindow()
    {
        base.ShowWindow();
        AudioManager.GetInstance.PlayNpcClip(11);
        FishGuideFlg.isDoGuide = true;
    }

    public override void HideWindow(Action action = null)
    {
        // Clip 11 is stopped before clip 12 starts, and both happen before the base hide runs.
        AudioManager.GetInstance.StopPlayNpcClip(11);
        AudioManager.GetInstance.PlayNpcClip(12);
        base.HideWindow(action);
    }

    public override void InitWindowOnAwake()
    {
        windowID = WindowID.WindowID_TeachSkillUnLock;
        base.InitWindowOnAwake();
        InitWindowData();
        btnNext = GameUtility.FindDeepChild(base.gameObject, "btnMain");
        UIEventListener.Get(btnNext.gameObject).onClick = delegate
        {
            // The flag is cleared before the window switch, so the player info window opens with
            // the guide flag already down.
            FishGuideFlg.isDoGuide = false;
            UIManager.GetInstance().HideWindow(windowID);
            UIManager.GetInstance().ShowWindow(WindowID.WindowID_PlayerInfo);
        };
    }

    public override void InitWindowData()
    {
        base.InitWindowData();
        windowData.showMode = UIWindowShowMode.DoNothing;
        windowData.windowType = UIWindowType.PopUp;
        windowData.colliderMode = UIWindowColliderMode.WithBg;
    }
}
