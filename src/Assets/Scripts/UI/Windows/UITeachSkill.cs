/*
 * Shows a skill tutorial popup whose button hides it and opens the common teach window with a
 * fixed tip. Only the common window's button, as set here, clears FishGuideFlg.isDoGuide, so the
 * guide flag stays raised across both steps.
 */
using Global;
using TinyFrameWork;
using UnityEngine;

public class UITeachSkill : UIBaseWindow
{
    private Transform btnNext;

    public override void InitWindowOnAwake()
    {
        // The flag is raised as soon as the window is created, before any show call.
        FishGuideFlg.isDoGuide = true;
        windowID = WindowID.WindowID_TeachSkill;
        base.InitWindowOnAwake();
        InitWindowData();
        btnNext = GameUtility.FindDeepChild(base.gameObject, "btnMain");
        UIEventListener.Get(btnNext.gameObject).onClick = delegate
        {
            UIManager.GetInstance().HideWindow(windowID);
            ShowWindowData showWindowData = new ShowWindowData();
            showWindowData.forceResetWindow = true;
            // The result is cast to UITeachCommon, so WindowID_TeachCommon must map to a window of
            // that type or the cast throws.
            UITeachCommon uITeachCommon = (UITeachCommon)UIManager.GetInstance().ShowWindow(WindowID.WindowID_TeachCommon, showWindowData);
            uITeachCommon.SetBtnCallBack(delegate
            {
                FishGuideFlg.isDoGuide = false;
                UIManager.GetInstance().HideWindow(WindowID.WindowID_TeachCommon);
            });
            // The content is set after the callback; both happen right after the window is shown.
            uITeachCommon.SetContent("技能等级越高，附加属性越强，比赛收益也越大哦!");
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
