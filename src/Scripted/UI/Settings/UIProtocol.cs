/*
 * Runs one scrolling text window for four pages: the user agreement, game help, the about page and
 * GetJinhua. The caller picks the page by setting ProtocolType after showing the window. The
 * setter fills the title and content from a Resources text asset, from the about template plus the
 * native version and app ID, or from a global string. It then scrolls back to the top. Hiding the
 * GetJinhua page reopens the player avatar window when windowIdOld says it was opened from there.
 */
using UnityEngine;
using APP;
using TinyFrameWork;

public class UIProtocol : UIBaseWindow
{
    UILabel titleLabel;
    UIScrollView scrollView;
    UILabel contentLabel;

    SettingsType protocolType;
    TextAsset text;
    TextAsset texthelp;
    TextAsset textAbout;
    UITexture cultureLog;

    /// <summary>
    /// Set by the opening code; only HideWindow reads it, to decide where GetJinhua returns.
    /// </summary>
    internal WindowID windowIdOld;
    public SettingsType ProtocolType
    {
        set
        {
            protocolType = value;
            switch (protocolType)
            {
                case SettingsType.Protocol:
                    titleLabel.text = "用户协议";
                    // The agreement and help assets are loaded once and cached in fields; the
                    // about asset is reloaded on every selection.
                    if (text == null)
                    {
                        text = Resources.Load<TextAsset>("Config/Protocol");
                    }
                    contentLabel.text = text.text;
                    cultureLog.gameObject.SetActive(false);
                    break;
                case SettingsType.Help:
                    titleLabel.text = "游戏帮助";
                    contentLabel.text = GlobalManager.Instance.PROTOCOL[0];
                    if (texthelp == null)
                    {
                        texthelp = Resources.Load<TextAsset>("Config/help");
                    }

                    contentLabel.text = texthelp.text;
                    cultureLog.gameObject.SetActive(false);
                    break;
                case SettingsType.About:
                    titleLabel.text = "关于游戏";
                    textAbout = Resources.Load<TextAsset>("Config/About");

                    string sche;

                    string tips = "\n√ 版本号：" + AppConfig.g_pInfo.NativeGetVersionName();
                    int appid = APP.AppConfig.g_pInfo.NativeGetAppId();

                    // These are the same four app IDs that hide qqLabel in the customer-service
                    // window; for them the contact line is left out.
                    if (appid == 9602 || appid == 9596 || appid == 9597 || appid == 9598)
                    {
                        sche = string.Empty;
                    }
                    else
                    {
                        sche = "\n√ 客服QQ：800123456";
                    }

                    // The about asset is a format template: {0} takes the contact line or an empty
                    // string, and {1} takes the version line.
                    contentLabel.text = string.Format(textAbout.text, sche, tips);
                    cultureLog.gameObject.SetActive(true);
                    break;
                case SettingsType.GetJinhua:
                    titleLabel.text = "如何获取金花";
                    // Only GetJinhua sets line spacing, and no other case resets it on the shared
                    // label.
                    contentLabel.spacingY = 18;
                    contentLabel.text = GlobalManager.Instance.getJinhuaTxt.Trim();
                    cultureLog.gameObject.SetActive(false);
                    break;
            }
            // Resetting after the text changes makes each page open scrolled to the top.
            scrollView.ResetPosition();
        }
    }

    public override void InitWindowOnAwake()
    {
        windowID = WindowID.WindowID_Protocol;

        base.InitWindowOnAwake();

        InitWindowData();

        titleLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "Panel_Title_Label");
        scrollView = GameUtility.FindDeepChild<UIScrollView>(gameObject, "Scroll View");
        contentLabel = GameUtility.FindDeepChild<UILabel>(scrollView.gameObject, "Label");
        cultureLog = GameUtility.FindDeepChild<UITexture>(gameObject, "CultureTexture");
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

        UITopBar.Instance.SwitchAllButtonEvent(false);
        UITopBar.Instance.SwitchReturnButtonEvent(true);
    }

    public override void HideWindow(System.Action action = null)
    {
        // Only the GetJinhua page opened from the player avatar window goes back to it; other
        // pages just hide.
        if (protocolType == SettingsType.GetJinhua && windowIdOld == WindowID.WindowID_PlayerAvatar)
        {
            UIManager.GetInstance().ShowWindow(WindowID.WindowID_PlayerAvatar);
        }

        UITopBar.Instance.SwitchAllButtonEvent(true);
        base.HideWindow(action);
    }
}
