/*
 * Runs the settings window, which copies stored preferences onto its toggles when shown and writes
 * each change back through AppConfig. It saves them when hidden. The music toggle also starts or
 * stops the menu background clip. The bind toggle stores the inverse of its own value as the
 * controller setting. Buttons open the shared protocol or code window and then set its type, and
 * the exchange input sends a coupon request straight from here.
 */
using System;
using UnityEngine;
using APP;
using TinyFrameWork;

public class UISettings : UIBaseWindow
{
    UILabel versionLabel;

    /// <summary>
    /// 音乐
    /// </summary>
    UIToggle musicToggle;
    /// <summary>
    /// 音效
    /// </summary>
    UIToggle soundToggle;
    /// <summary>
    /// 震动
    /// </summary>
    UIToggle virbrationToggle;
    /// <summary>
    /// 新手绑定
    /// </summary>
    UIToggle bindToggle;
    /// <summary>
    /// 用户协议
    /// </summary> 
    UIButton protocolButton;
    /// <summary>
    /// 游戏帮助
    /// </summary>
    UIButton helpButton;
    /// <summary>
    /// 关于我们
    /// </summary>
    UIButton aboutButton;
    /// <summary>
    /// 意见反馈
    /// </summary>
    UIButton feedbackButton;
    /// <summary>
    /// 兑换码
    /// </summary>
    UIButton exchangeButton;
    /// <summary>
    /// 兑换码输入框
    /// </summary>
    UIInput exchangeCodeInput;

    public override void InitWindowOnAwake()
    {
        windowID = WindowID.WindowID_Settings;

        base.InitWindowOnAwake();

        InitWindowData();

        versionLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "Version_Label");

        musicToggle = GameUtility.FindDeepChild<UIToggle>(gameObject, "Music_Toggle");
        musicToggle.onChange.Add(new EventDelegate(this, "OnMusicToggle"));

        soundToggle = GameUtility.FindDeepChild<UIToggle>(gameObject, "Sound_Toggle");
        soundToggle.onChange.Add(new EventDelegate(this, "OnSoundToggle"));

        virbrationToggle = GameUtility.FindDeepChild<UIToggle>(gameObject, "Vibration_Toggle");
        virbrationToggle.onChange.Add(new EventDelegate(this, "OnVirbrationToggle"));

        bindToggle = GameUtility.FindDeepChild<UIToggle>(gameObject, "Bind_Button");
        bindToggle.onChange.Add(new EventDelegate(this, "OnBindButton"));

        protocolButton = GameUtility.FindDeepChild<UIButton>(gameObject, "Protocol_Button");
        protocolButton.onClick.Add(new EventDelegate(this, "OnProtocolButton"));

        helpButton = GameUtility.FindDeepChild<UIButton>(gameObject, "Help_Button");
        helpButton.onClick.Add(new EventDelegate(this, "OnHelpButton"));

        aboutButton = GameUtility.FindDeepChild<UIButton>(gameObject, "About_Button");
        aboutButton.onClick.Add(new EventDelegate(this, "OnAboutButton"));

        feedbackButton = GameUtility.FindDeepChild<UIButton>(gameObject, "Feedback_Button");
        feedbackButton.onClick.Add(new EventDelegate(this, "OnFeedbackButton"));

        exchangeCodeInput = GameUtility.FindDeepChild<UIInput>(gameObject, "Exchange_Info/Input");
        exchangeButton = GameUtility.FindDeepChild<UIButton>(gameObject, "Exchange_Info/Sprite");
        // NGUI binds the handler by its name string, so it must match the method
        // exchangeButtonClick.
        exchangeButton.onClick.Add(new EventDelegate(this, "exchangeButtonClick"));
    }

    public override void InitWindowData()
    {
        base.InitWindowData();

        windowData.windowType = UIWindowType.Normal;
        windowData.showMode = UIWindowShowMode.HideOther;
        windowData.colliderMode = UIWindowColliderMode.None;
    }

    public override void ShowWindow()
    {
        base.ShowWindow();
        Core.PlayAlphaAnimation(transform.gameObject);

        // Assigning these values can fire the onChange handlers wired in InitWindowOnAwake, which
        // write the same values back to AppConfig.
        musicToggle.value = AppConfig.g_pInfo.IsMusicOn();
        soundToggle.value = AppConfig.g_pInfo.IsEffectOn();
        virbrationToggle.value = AppConfig.g_pInfo.IsVibratoOn();

        // Inverted: the bind toggle is on when the controller setting is off.
        bindToggle.value = !AppConfig.g_pInfo.IsControllerOn();
    }

    public override void HideWindow(Action action = null)
    {
        // Settings are saved once here, on hide, rather than in each toggle handler.
        AppConfig.g_pInfo.SaveSetting();
        base.HideWindow(action);
    }

    void OnMusicToggle()
    {
        var ison = musicToggle.value;
        AppConfig.g_pInfo.SetMusicOn(ison);
        AudioManager.GetInstance.onMusic = ison;

        // Turning music on replays the menu background clip; turning it off stops that clip.
        if (ison == true)
            AudioManager.GetInstance.Play(AudioManager.GetInstance.UIMenuBackgroundClip, Vector3.zero, true, 0.0f, 0.6f);
        else
            AudioManager.GetInstance.StopPlay(AudioManager.GetInstance.UIMenuBackgroundClip);
    }

    void OnSoundToggle()
    {
        var ison = soundToggle.value;
        AppConfig.g_pInfo.SetEffectOn(ison);
        AudioManager.GetInstance.onSound = ison;
    }
    void OnVirbrationToggle()
    {
        var ison = virbrationToggle.value;
        AppConfig.g_pInfo.SetVibratoOn(ison);
    }

    void exchangeButtonClick()
    {
        // With empty input only a "please enter a code" toast is shown and no request is sent.
        if (string.IsNullOrEmpty(exchangeCodeInput.value))
        {
            UIToast.Instance.SetText("请输入兑换码!");
            return;
        }

        UIConnectionWaiting.Instance.Show("exchangeButtonClick");
        NetConnection.g_pInstance.ApplyCoupon(exchangeCodeInput.value);
    }

    private void OnBindButton()
    {
        // Inverted again, matching ShowWindow: a checked toggle stores the controller as off.
        var ison = !bindToggle.value;
        AppConfig.g_pInfo.SetControllerOn(ison);
    }

    private void OnProtocolButton()
    {
        UIProtocol windowProtocol = UIManager.GetInstance().ShowWindow(WindowID.WindowID_Protocol) as UIProtocol;
        // The window must be shown first so the call returns its instance; setting the type then
        // fills the page.
        windowProtocol.ProtocolType = SettingsType.Protocol;
    }

    private void OnCodeButton()
    {
        UICode uiCode = UIManager.GetInstance().ShowWindow(WindowID.WindowID_Code) as UICode;
        uiCode.CodeType = CodeType.Code;
    }

    private void OnHelpButton()
    {
        UIProtocol windowProtocol = UIManager.GetInstance().ShowWindow(WindowID.WindowID_Protocol) as UIProtocol;
        windowProtocol.ProtocolType = SettingsType.Help;
    }

    private void OnAboutButton()
    {
        UIProtocol windowProtocol = UIManager.GetInstance().ShowWindow(WindowID.WindowID_Protocol) as UIProtocol;
        windowProtocol.ProtocolType = SettingsType.About;
    }

    private void OnFeedbackButton()
    {
        UICode uiCode = UIManager.GetInstance().ShowWindow(WindowID.WindowID_Code) as UICode;
        // The same code window is reused in Feedback mode, which enlarges the input and shows the
        // tip.
        uiCode.CodeType = CodeType.Feedback;
    }
}
