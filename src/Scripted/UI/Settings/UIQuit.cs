/*
 * Runs an exit confirmation popup. OK notifies the native layer and quits the application, and
 * Cancel returns to the previous window. Each show plays a randomly chosen NPC voice clip.
 */
using UnityEngine;
using APP;
using TinyFrameWork;

public class UIQuit : UIBaseWindow
{
    UIButton okButton,noButton;
    public override void InitWindowOnAwake()
    {
        windowID = WindowID.WindowID_Quit;

        base.InitWindowOnAwake();

        InitWindowData();

        okButton = GameUtility.FindDeepChild<UIButton>(gameObject, "BtnOK");
        okButton.onClick.Add(new EventDelegate(this, "OnOkButton"));

        noButton = GameUtility.FindDeepChild<UIButton>(gameObject, "BtnCancle");
        noButton.onClick.Add(new EventDelegate(this, "OnNoButton"));
    }

    public override void InitWindowData()
    {
        base.InitWindowData();

        windowData.windowType = UIWindowType.PopUp;
        windowData.showMode = UIWindowShowMode.HideOther;
        windowData.colliderMode = UIWindowColliderMode.None;
    }

    public override void ShowWindow()
    {
        base.ShowWindow();
        // 播放NPC，没道理的点击退出 ++++
        int random = UnityEngine.Random.Range(26, 28);
        // Random.Range with int arguments excludes the upper bound, so the clip index is 26 or 27.
        AudioManager.GetInstance.PlayNpcClip(random);
    }

    void OnOkButton()
    {
        // The native layer is notified before the application quits.
        AppConfig.g_pInfo.NativeOnExitGame();
        Application.Quit();
    }

    void OnNoButton()
    {
        UIManager.GetInstance().ReturnWindow();
    }
}
