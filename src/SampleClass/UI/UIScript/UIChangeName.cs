/*
 * Runs the nickname change window: it prefills the input with the current nickname, sends either a
 * rename or a random-name request, and reacts to the server's reply. While shown, it takes over
 * UITopBar's success callback so that replies arrive in OnSuccess, and it disables the top bar's
 * buttons except Return. HideWindow restores both. Each request shows the connection-waiting
 * overlay, and OnSuccess hides it on any reply.
 */
using UnityEngine;
using TinyFrameWork;

public class UIChangeName : UIBaseWindow
{
    private UIInput nameInput;
    private UIButton submitButton;
    private GameObject randomButton;

    public UIChangeName()
    {
    }

    public override void InitWindowOnAwake()
    {
        windowID = WindowID.WindowID_ChangeName;
        base.InitWindowOnAwake();
        InitWindowData();

        submitButton = GameUtility.FindDeepChild<UIButton>(this.gameObject, "Submit_Button");
        submitButton.onClick.Add(new EventDelegate(this, "OnSubmiButtonClick"));

        nameInput = GameUtility.FindDeepChild<UIInput>(this.gameObject, "Inpu_Code_Sprite");

        randomButton = GameUtility.FindDeepChild(this.gameObject, "RandomButton").gameObject;
        UIEventListener.Get(randomButton).onClick = (GameObject go)=>
        {
            OnRandomButtonClick();
        };

        // The input starts with the stored nickname, which the submit handler compares against to
        // skip a needless request.
        nameInput.value = APP.AppConfig.g_pInfo.NickName;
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
        UITopBar.Instance.successCallBack = OnSuccess;
        UITopBar.Instance.SwitchAllButtonEvent(false);
        UITopBar.Instance.SwitchReturnButtonEvent(true);
    }

    public override void HideWindow(System.Action action = null)
    {
        UITopBar.Instance.SwitchAllButtonEvent(true);
        UITopBar.Instance.successCallBack = null;
        base.HideWindow(action);
    }

    /// <summary>
    /// Empty input only shows a toast. A name equal to the stored one closes the window without a
    /// request. Otherwise the rename goes to the server, and the window stays open until the reset
    /// reply arrives.
    /// </summary>
    private void OnSubmiButtonClick()
    {
        if (string.IsNullOrEmpty(nameInput.value))
        {
            UIToast.Instance.SetText("请输入昵称!");
            return;
        }
        if (nameInput.value == APP.AppConfig.g_pInfo.NickName)
        {
            closeWindow();
            return;
        }
        UIConnectionWaiting.Instance.Show("OnSubmiButtonClick");
        NetConnection.g_pInstance.ResetUserInfo_Nickname(nameInput.value);
    }

    private void OnRandomButtonClick()
    {
        UIConnectionWaiting.Instance.Show("OnRandomButtonClick");
        NetConnection.g_pInstance.GetRandomNickname();
    }

    private void closeWindow()
    {
        UIManager.GetInstance().ReturnWindow();
    }

    /// <summary>
    /// A failed reply only hides the overlay and leaves the window open. A random-name reply
    /// replaces the input text, and a reset reply closes the window.
    /// </summary>
    private void OnSuccess(object sender, bool bOk, NetUpdateUICmd cmd, int nFlg, object pData)
    {
        UIConnectionWaiting.Instance.Hide("UICode OnSuccess");
        if (bOk)
        {
            if (cmd == NetUpdateUICmd.Cmd_RandomNickName_Str)
            {
                nameInput.value = pData.ToString();
            }
            
            if (cmd == NetUpdateUICmd.Cmd_ResetUserInfo_Flg)
            {
                closeWindow();
            }
        }
    }
}
