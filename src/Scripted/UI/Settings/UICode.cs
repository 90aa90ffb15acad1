/*
 * Runs one input window for three tasks: redeeming a code, changing the nickname and sending
 * feedback. The caller picks the task by setting CodeType after showing the window. The setter
 * reshapes the title, placeholder, length limit and box height, and it needs the widgets found in
 * InitWindowOnAwake. Submitting sends the text to the server call for the current type behind a
 * waiting overlay. While shown, the window owns the top bar's success callback, so OnSuccess
 * handles coupon, feedback and random-nickname replies. HideWindow releases that callback and
 * re-enables the top bar buttons.
 */
using System;
using UnityEngine;
using APP;
using TinyFrameWork;

public class UICode : UIBaseWindow
{
    UIButton submitButton;
    /// <summary>
    /// 兑换码输入框
    /// </summary>
    UIInput inputLabel;
    UILabel titleLabel;
    UILabel tipLabel;

    /// <summary>
    /// Until the setter runs, this holds the enum's default value.
    /// </summary>
    CodeType codeType;
    public CodeType CodeType
    {
        set
        {
            codeType = value;
            // Hidden first so that only the Feedback case turns the tip back on.
            tipLabel.gameObject.SetActive(false);
            switch (codeType)
            {
                case CodeType.Code:
                    titleLabel.text = "请输入兑换码";

                    inputLabel.label.text = "兑换码";
                    // In NGUI a characterLimit of 0 means no limit; the nickname case allows 5
                    // characters.
                    inputLabel.characterLimit = 0;
                    inputLabel.label.maxLineCount = 1;
                    inputLabel.GetComponent<UISprite>().height = 50;

                    break;
                case CodeType.Nick:
                    titleLabel.text = "请输入昵称";

                    inputLabel.label.text = AppConfig.g_pInfo.NickName;
                    inputLabel.characterLimit = 5;
                    inputLabel.label.maxLineCount = 1;
                    inputLabel.GetComponent<UISprite>().height = 50;
                    break;
                case CodeType.Feedback:
                    titleLabel.text = "用户反馈";

                    // Clears earlier input and enlarges the label and background to hold seven
                    // lines of feedback.
                    inputLabel.value = string.Empty;
                    inputLabel.label.height = 291;
                    inputLabel.label.text = "请输入你要反馈的内容......";
                    inputLabel.GetComponent<UISprite>().height = 305;
                    inputLabel.characterLimit = 0;
                    inputLabel.label.maxLineCount = 7;
                    tipLabel.gameObject.SetActive(true);

                    break;
                default:
                    break;
            }
        }
    }

    void OnEnable()
    {
        // Records this window as the return target each time it becomes enabled.
        UIBaseWindow.returnWindowID = WindowID.WindowID_Code;
    }

    public override void InitWindowOnAwake()
    {
        // Set before the base call so the ID is already in place while the base initialises.
        windowID = WindowID.WindowID_Code;

        base.InitWindowOnAwake();

        InitWindowData();

        submitButton = GameUtility.FindDeepChild<UIButton>(gameObject, "Submit_Button");
        submitButton.onClick.Add(new EventDelegate(this, "OnSubmiButton"));

        inputLabel = GameUtility.FindDeepChild<UIInput>(gameObject, "Inpu_Code_Sprite");
        // Submitting from the keyboard calls the same handler as the button.
        inputLabel.onSubmit.Add(new EventDelegate(this, "OnSubmiButton"));

        titleLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "WindowBg/Label");
        tipLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "Tip_Label");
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

        // The callback is a single slot, so while this window is shown it replaces any other
        // window's reply handler.
        UITopBar.Instance.successCallBack = OnSuccess;

        // All top bar buttons are disabled, then only the return button is turned back on.
        UITopBar.Instance.SwitchAllButtonEvent(false);
        UITopBar.Instance.SwitchReturnButtonEvent(true);
    }

    public override void HideWindow(System.Action action = null)
    {
        UITopBar.Instance.SwitchAllButtonEvent(true);
        // Releasing the callback here stops replies from reaching this window after it is hidden.
        UITopBar.Instance.successCallBack = null;
        base.HideWindow(action);
    }

    private void OnSubmiButton()
    {
        if (string.IsNullOrEmpty(inputLabel.value))
        {
            // With empty input, the title doubles as the prompt toast and no request is sent.
            UIToast.Instance.SetText(titleLabel.text);
            return;
        }

        // The overlay stays up until OnSuccess hides it.
        UIConnectionWaiting.Instance.Show("OnSubmiButton");

        switch (codeType)
        {
            case CodeType.Code:
                NetConnection.g_pInstance.ApplyCoupon(inputLabel.value);
                break;
            case CodeType.Feedback:
                NetConnection.g_pInstance.AdviceMsg(inputLabel.value);
                break;
            case CodeType.Nick:
                NetConnection.g_pInstance.ResetUserInfo_Nickname(inputLabel.value);
                break;
            default:
                break;
        }
    }

    private void OnRandomButton()
    {
        UIConnectionWaiting.Instance.Show("OnRandomButton");
        NetConnection.g_pInstance.GetRandomNickname();
    }

    private void OnSuccess(object sender, bool bOk, NetUpdateUICmd cmd, int nFlg, object pData)
    {
        // The overlay is hidden for every reply, including commands this window ignores.
        UIConnectionWaiting.Instance.Hide("UICode OnSuccess");

        if (cmd == NetUpdateUICmd.Cmd_RandomNickName_Str)
        {
            // A random-nickname reply replaces whatever is in the input.
            inputLabel.value = pData as string;
        }
        else if (cmd == NetUpdateUICmd.Cmd_CouponCode_StrOrIdPair)
        {
            if (bOk)
            {
                //返回的数据
                IDCntPair[] reward = pData as IDCntPair[];

                UIToast.Instance.SetText("提交成功");
                UIReward rewardWindow = UIManager.GetInstance().ShowWindow(WindowID.WindowID_Reward) as UIReward;
                // Closing the reward window opens the Settings window.
                rewardWindow.RegisterHideAction(RewardWindowHideAction);

                SignConfig.Reward[] rewards = new SignConfig.Reward[reward.Length];
                for (int i = 0; i < reward.Length; i++)
                {
                    var v = new SignConfig.Reward();
                    v.reward = reward[i];
                    rewards[i] = v;
                }
                rewardWindow.InitRewardData(rewards);
            }
            else
            {
                UIToast.Instance.SetText("兑换失败");
            }
        }
        else if (cmd == NetUpdateUICmd.Cmd_AdviceMessage_Flg)
        {
            if (bOk)
            {
                UIToast.Instance.SetText("提交成功");
                // A successful feedback submission returns to the previous window.
                UIManager.GetInstance().ReturnWindow();
            }
            else
            {
                // Any failed feedback reply shows the "too frequent, retry after 10 minutes"
                // message.
                UIToast.Instance.SetText("反馈过于频繁，请间隔10分钟后再试!");
            }
        }
    }

    private void RewardWindowHideAction()
    {
        UIManager.GetInstance().ShowWindow(WindowID.WindowID_Settings);
    }
}
