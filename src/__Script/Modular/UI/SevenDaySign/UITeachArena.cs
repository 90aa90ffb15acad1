/*
 * Arena tutorial popup. Showing it plays NPC clip 2 and sets the guide flag, and hiding it stops
 * the clip. Its main button clears the flag, hides the window, requests a match for the first
 * arena item and opens the matching window for that same item.
 */
using System;
using TinyFrameWork;
using UnityEngine;

public class UITeachArena : UIBaseWindow
{
    Transform btnNext;
    public UITeachArena()
        : base()
    { }
    public override void ShowWindow()
    {
        base.ShowWindow();

        AudioManager.GetInstance.PlayNpcClip(2);
        FishGuideFlg.isDoGuide = true;
    }
    public override void HideWindow(Action action = null)
    {
        AudioManager.GetInstance.StopPlayNpcClip(2);
        base.HideWindow(action);
    }
    public override void InitWindowOnAwake()
    {
        windowID = WindowID.WindowID_TeachArena;
        base.InitWindowOnAwake();

        InitWindowData();

        btnNext = GameUtility.FindDeepChild(gameObject, "btnMain");

        // Both the match request and the matching window read Items[0], so the arena list must
        // hold at least one item when the button is clicked.
        UIEventListener.Get(btnNext.gameObject).onClick = (GameObject a) =>
        {
            //隐藏当前界面
            FishGuideFlg.isDoGuide = false;
            UIManager.GetInstance().HideWindow(windowID);
            
            //链接服务器匹配
            NetConnection.g_pInstance.MatchRoom(UIArena.Instance.Items[0]);

            UIMatching uiMatching = UIManager.GetInstance().ShowWindow(WindowID.WindowID_Matching) as UIMatching;
            uiMatching.Init(UIArena.Instance.Items[0], false);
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
