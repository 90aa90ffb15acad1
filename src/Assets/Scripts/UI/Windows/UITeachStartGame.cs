/*
 * Start-game tutorial popup with no flow of its own. Callers set its text through SetContent and
 * its button action through SetBtnCallBack. Both rely on InitWindowOnAwake having cached lbContent
 * and btnNext.
 */
using Global;
using TinyFrameWork;
using UnityEngine;

public class UITeachStartGame : UIBaseWindow
{
    private Transform btnNext;

    private UILabel lbContent;

    public override void InitWindowOnAwake()
    {
        windowID = WindowID.WindowID_TeachStartGame;
        base.InitWindowOnAwake();
        InitWindowData();
        btnNext = GameUtility.FindDeepChild(base.gameObject, "btnMain");
        lbContent = GameUtility.FindDeepChild<UILabel>(base.gameObject, "content");
        // The guide flag is raised at creation, and nothing in this class clears it again.
        FishGuideFlg.isDoGuide = true;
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
        lbContent.text = content;
    }

    public void SetBtnCallBack(UIEventListener.VoidDelegate callback)
    {
        // Replaces any earlier click handler on the button.
        UIEventListener.Get(btnNext.gameObject).onClick = callback;
    }
}
