using APP;
using UnityEngine;

namespace TinyFrameWork
{
    /// <summary>
    /// The bar over the lobby windows: the player's coins and diamonds, the return button and the buy buttons.
    /// The window that sends a request sets successCallBack; the bar hands it NetConnection's UI updates.
    /// </summary>
    public class UITopBar : UIBaseWindow
    {
        public delegate void CallBack(object sender, bool bOk, NetUpdateUICmd cmd, int nFlg, object pData);

        /// <summary>
        /// Holds the bar that woke last.
        /// </summary>
        public static UITopBar Instance;
        public CallBack successCallBack;
        public UILabel coinLabel;
        public UILabel diamondLabel;
        public UILabel onLineTimeLabel;
        public UIButton returnButton;
        public UIButton coinButton;
        public UIButton diamondButton;
        private float m_fOnLineEndTime;

        public override void InitWindowOnAwake()
        {
            Instance = this;
            windowID = WindowID.WindowID_TopBar;
            base.InitWindowOnAwake();
            InitWindowData();
            // Unsubscribed in OnDestroy. There the connection may already be gone, hence the null
            // check.
            NetConnection.g_pInstance.onNetUpdateUI += OnNetUpdateUI;
            UIEventListener.Get(returnButton.gameObject).onClick = OnReturn;
            UIEventListener.Get(coinButton.gameObject).onClick = (go) => UIManager.GetInstance().ShowWindow(WindowID.WindowID_Shop);
            UIEventListener.Get(diamondButton.gameObject).onClick = (go) => UIManager.GetInstance().ShowWindow(WindowID.WindowID_Shop);
        }

        public override void InitWindowData()
        {
            base.InitWindowData();
            // A pop-up, so showing normal windows neither hides it nor is hidden by it. Without a
            // collider, taps pass to the window beneath.
            windowData.windowType = UIWindowType.PopUp;
            windowData.showMode = UIWindowShowMode.DoNothing;
            windowData.colliderMode = UIWindowColliderMode.None;
        }

        void OnDestroy()
        {
            if (NetConnection.g_pInstance != null)
                NetConnection.g_pInstance.onNetUpdateUI -= OnNetUpdateUI;
        }

        public override void ShowWindow()
        {
            base.ShowWindow();
            // Labels are refreshed on each showing, not only on net updates.
            updateMessage();
        }

        void OnNetUpdateUI(object sender, bool bOk, NetUpdateUICmd cmd, int nFlg, object pData)
        {
            // Labels update before the requester's callback runs. Every UI update goes to
            // whichever callback was set last.
            updateMessage();
            if (successCallBack != null)
                successCallBack(sender, bOk, cmd, nFlg, pData);
        }

        /// <summary>Shows the player's money as AppConfig holds it now.</summary>
        public void updateMessage()
        {
            if (AppConfig.g_pInfo == null)
                return;
            coinLabel.text = AppConfig.g_pInfo.CoinCnt.ToString();
            diamondLabel.text = AppConfig.g_pInfo.DiamondCnt.ToString();
        }

        // closes the window that last said it is the one to return from, while it is shown, or else goes back a step
        void OnReturn(GameObject go)
        {
            WindowID id = UIBaseWindow.returnWindowID;
            // Cleared on each press, so a return target is used only once.
            UIBaseWindow.returnWindowID = WindowID.WindowID_Invaild;
            // Ignored when it is the current window or no longer shown; then the usual back step
            // applies.
            if (id != WindowID.WindowID_Invaild && id != UIManager.GetInstance().curWindowID && UIManager.GetInstance().IsWindowShown(id))
                UIManager.GetInstance().HideWindow(id);
            else
                UIManager.GetInstance().ReturnWindow();
        }

        public void SwitchAllButtonEvent(bool bEnable)
        {
            returnButton.isEnabled = bEnable;
            coinButton.isEnabled = bEnable;
            diamondButton.isEnabled = bEnable;
        }

        public void SwitchReturnButtonEvent(bool bEnable)
        {
            returnButton.isEnabled = bEnable;
        }

        // the garage and the arena call it as they show, right after saying where their return goes: the button stays
        // for that return
        public void changeButtonReturnState(bool bShow)
        {
        }

        /// <summary>Counts down the time left to the next online reward.</summary>
        public void UpdateOnLineTimeCountDown(int nSeconds)
        {
            // Stored in Time.time seconds: at Time.time 100, a 90 second countdown ends at 190.
            m_fOnLineEndTime = Time.time + nSeconds;
        }

        void Update()
        {
            // The label is optional; without it, or before login data exists, nothing is shown.
            if (onLineTimeLabel == null || AppConfig.g_pInfo == null)
                return;
            // the wait of the last online-reward update (11145: at login, after a claim), or a countdown given since
            float fEndTime = Mathf.Max(m_fOnLineEndTime, AppConfig.g_pInfo.onLineUpdateTime + AppConfig.g_pInfo.onLineNeedTime);
            // Rounded up and clamped, so 0.2 s left shows 00:01, and a passed end shows 00:00.
            int nLeft = Mathf.Max(0, Mathf.CeilToInt(fEndTime - Time.time));
            // For example, 125 s left shows "02:05". Past 99 minutes the minutes take three
            // digits.
            onLineTimeLabel.text = string.Format("{0:D2}:{1:D2}", nLeft / 60, nLeft % 60);
        }
    }
}
