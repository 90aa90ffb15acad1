using TinyFrameWork;
using UnityEngine;

/// <summary>The main menu window; the other windows open from it.</summary>
public class UIMainMenu : UIBaseWindow
{
    public static UIMainMenu instance;
    public UIButton onLineRewardButton;
    public GameObject chatRedDot;

    public override void InitWindowOnAwake()
    {
        instance = this;
        windowID = WindowID.WindowID_MainMenu;
        base.InitWindowOnAwake();
        InitWindowData();
    }

    public override void InitWindowData()
    {
        base.InitWindowData();
        windowData.windowType = UIWindowType.Normal;
        windowData.showMode = UIWindowShowMode.HideOther;
        windowData.colliderMode = UIWindowColliderMode.None;
    }

    // the top bar stands over the lobby windows opened from here
    public override void ShowWindow()
    {
        base.ShowWindow();
        UIManager.GetInstance().ShowWindow(WindowID.WindowID_TopBar);
    }

    /// <summary>A chat message came: the chat button shows its dot.</summary>
    public void OnUpdateChat()
    {
        if (chatRedDot != null)
            chatRedDot.SetActive(true);
    }
}
