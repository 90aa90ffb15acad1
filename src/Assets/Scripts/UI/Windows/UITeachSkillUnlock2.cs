/*
 * Second skill-unlock tutorial popup. Showing it raises the guide flag. Its button clears the
 * flag, hides the window, passes 8 to SetToSrvGuideFlg and logs a TalkingData click event.
 */
using Global;
using System.Collections.Generic;
using TinyFrameWork;
using UnityEngine;

public class UITeachSkillUnlock2 : UIBaseWindow
{
    private Transform btnNext;

    public override void ShowWindow()
    {
        base.ShowWindow();
        FishGuideFlg.isDoGuide = true;
    }

    public override void InitWindowOnAwake()
    {
        windowID = WindowID.WindowID_TeachSkillUnLock1;
        base.InitWindowOnAwake();
        InitWindowData();
        btnNext = GameUtility.FindDeepChild(base.gameObject, "btnMain");
        UIEventListener.Get(btnNext.gameObject).onClick = delegate
        {
            FishGuideFlg.isDoGuide = false;
            UIManager.GetInstance().HideWindow(windowID);
            // The server call happens after the window is hidden and before the analytics event is
            // sent.
            NetConnection.g_pInstance.SetToSrvGuideFlg(8);
            // The event carries one parameter, key "btn1" with a fixed label value, under the
            // event name "Click_Gerenxinxi".
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("btn1", "点击个人信息次数");
            TalkingDataGA.OnEvent("Click_Gerenxinxi", dictionary);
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
