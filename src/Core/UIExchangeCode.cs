/*
 * Lets the player type a redeem code and submit it to the server. Showing the window fades it in
 * and clears the input field. Clicking the button rejects empty input with a toast and otherwise
 * shows a waiting indicator before sending the code through ApplyCoupon.
 */
using UnityEngine;
using TinyFrameWork;

public class UIExchangeCode : UIBaseWindow
{
    private UIInput exchangeCodeInput;
    private UIButton exchangeButton;

    public override void InitWindowOnAwake()
    {
        windowID = WindowID.WindowID_ExchangeCode;

       base.InitWindowOnAwake();

        InitWindowData();

        exchangeButton = gameObject.FindDeepChild<UIButton>("Exchange_Info/Sprite");

        // EventDelegate binds by method name, so renaming exchangeButtonClick silently breaks the
        // button.
        exchangeButton.onClick.Add(new EventDelegate(this, "exchangeButtonClick"));

        exchangeCodeInput = gameObject.FindDeepChild<UIInput>("Input");
    }

	public override void ShowWindow()
	{
        base.ShowWindow();

        Core.PlayAlphaAnimation(transform.gameObject);

        exchangeCodeInput.value = string.Empty;
    }

	public override void InitWindowData()
    {
        base.InitWindowData();

        windowData.windowType = UIWindowType.Normal;

        windowData.showMode = UIWindowShowMode.HideOther;

        windowData.colliderMode = UIWindowColliderMode.None;
    }

    public override void HideWindow(System.Action action = null)
    {
        base.HideWindow(action);
    }

    private void exchangeButtonClick()
    {
        if (string.IsNullOrEmpty(exchangeCodeInput.value))
        {
            UIToast.Instance.SetText("请输入兑换码!");

            return;
        }
        
        // The indicator is shown before the request, keyed by the string "exchangeButtonClick".
        UIConnectionWaiting.Instance.Show("exchangeButtonClick");

        NetConnection.g_pInstance.ApplyCoupon(exchangeCodeInput.value);
    }
}
