/*
 * Drives the lottery screen. Two tab buttons switch between the draw panel and a roll-pan panel,
 * and two draw buttons each buy one draw of a lottery config through NetConnection. Purchase
 * replies come back through the top bar's successCallBack, which ShowWindow points at OnSuccess. A
 * success starts BuyLottory, which plays an effect, opens the reward window and refreshes the
 * labels. isClickBtn stops a second purchase from being sent while one is pending; it is cleared
 * on a failed reply or by UpdateInfo. ShowWindow subscribes to the guide-step event and HideWindow
 * unsubscribes, so the two must stay paired.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using APP;
using TinyFrameWork;


public class UILottery : UIBaseWindow
{
    private Transform lotteryButton;
    private Transform luckRollPanButton;
    private Transform fortunatelyChestButton;
    private UIButton platinumLotteryButton;
    private UIButton purpleGoldLotteryButton;

    private UILabel lbTipbaijin;
    private UILabel lbTipzijin;
    private UILabel lbIntrobaijin;
    private UILabel lbIntrozijin;

    private UISprite spBtnPlatina;
    private UISprite spBtnVioletgold;

    public static UILottery instance;
    /// <summary>
    /// True from a sent purchase until its reply arrives; OnPlatinumButton and OnPurpleGoldButton
    /// send nothing while it is set.
    /// </summary>
    private bool isClickBtn;

    /// <summary>
    /// Stored when a draw button is pressed, so BuyLottory can pick the effect position for the
    /// button that was pressed.
    /// </summary>
    private ILottery.Type lotteryType;
    private Transform lotteryObj;
    private Transform rollPanObj;

    public override void ShowWindow()
    {
        gameObject.SetActive(true);
        instance = this;
        // PlayerPrefs returns 0 for a missing key, so the clip plays on the first showing and the
        // stored 1 suppresses it afterwards.
        if (PlayerPrefs.GetInt("NpcClip38") == 0)
        {
            AudioManager.GetInstance.PlayNpcClip(38);
            PlayerPrefs.SetInt("NpcClip38", 1);
        }
        Core.PlayAlphaAnimation(transform.gameObject);
        // This replaces whatever callback the top bar held, so purchase replies reach OnSuccess
        // only while this window is the last one to assign it.
        TinyFrameWork.UITopBar.Instance.successCallBack = OnSuccess;
        UpdateInfo();

        NetConnection.g_pInstance.onUpdateGuideStep += g_pInstance_onUpdateGuideStep;
        // Asks the server for the guide flags. The waiting overlay shown next is hidden when the
        // reply raises onUpdateGuideStep.
        NetConnection.g_pInstance.GetFromSrvGuideFlg();
        UIConnectionWaiting.showConnectionWaiting();
    }

    void g_pInstance_onUpdateGuideStep(bool isGuideBack)
    {
        UIConnectionWaiting.hideConnectionWaiting();
        // Opens the teaching window only when the server has answered and guide flag 10 is not yet
        // recorded.
        if (isGuideBack && !AppConfig.g_pInfo.IsFishGuideFlgExist(10))
        {
            UIManager.GetInstance().ShowWindow(WindowID.WindowID_TeachGameFail1);
        }
    }

    private void OnSuccess(object sender, bool bOk, NetUpdateUICmd cmd, int nFlg, object pData)
    {
        // Only the lottery-bought command is handled; every other command falls through both
        // branches.
        if (cmd == NetUpdateUICmd.Cmd_LotteryBought_Obj && bOk)
        {
            LotteryResult lr = pData as LotteryResult;
            // The coroutine hides the waiting overlay itself, so only the failure branch below
            // hides it directly.
            StartCoroutine(BuyLottory(lr));
            if (!AppConfig.g_pInfo.IsFishGuideFlgExist(10))
            {
                // Records flag 10 on the server after the first successful purchase, so the check
                // in g_pInstance_onUpdateGuideStep stops opening the teaching window.
                NetConnection.g_pInstance.SetToSrvGuideFlg(10);
            }
            if (bOk)
            {
                Dictionary<string, object> dic = new Dictionary<string, object>();
                // Logs an analytics event keyed by the runtime type name of the drawn lottery's
                // config.
                dic.Add(lr.pLottery.GetType().ToString(), "1");
                TalkingDataGA.OnEvent("GetLottory", dic);
            }

        }
        else if (cmd == NetUpdateUICmd.Cmd_LotteryBought_Obj)
        {
            // A failed reply clears the lock so the player can press a draw button again.
            isClickBtn = false;
            UIConnectionWaiting.Instance.Hide("UILottery OnSuccess");
        }
    }
    /// <summary>
    /// Registered on the reward window, so dismissing that window shows this one again.
    /// </summary>
    void RewardWindowHideAction()
    {
        UIManager.GetInstance().ShowWindow(WindowID.WindowID_Lottory);
    }

    public override void InitWindowOnAwake()
    {
		windowID = WindowID.WindowID_Lottory;
		preWindowID = WindowID.WindowID_MainMenu;

        base.InitWindowOnAwake();
        InitWindowData();

        lotteryObj = GameUtility.FindDeepChild(gameObject, "LotteryGameObject");
        rollPanObj = GameUtility.FindDeepChild(gameObject, "RollPan");

        lotteryButton = GameUtility.FindDeepChild(gameObject, "Title/btn1");
        // Assigning onClick on an NGUI event listener replaces any handler already on that object.
        UIEventListener.Get(lotteryButton.gameObject).onClick = (GameObject a) => { 
            OnClickLotteryButton(); };
        luckRollPanButton = GameUtility.FindDeepChild(gameObject, "Title/btn2");
        UIEventListener.Get(luckRollPanButton.gameObject).onClick = (GameObject a) => {
            OnClickRollPanButton(); 
        };
        fortunatelyChestButton = GameUtility.FindDeepChild(gameObject, "Title/btn3");
        UIEventListener.Get(fortunatelyChestButton.gameObject).onClick = (GameObject a) => {
            // The third tab only shows a toast and has no panel.
            UIToast.Instance.SetText("此功能暂未开启，敬请关注！");
        };

        platinumLotteryButton = GameUtility.FindDeepChild<UIButton>(gameObject, "btnPlatina");
        // EventDelegate finds the method by its name string, so renaming OnPlatinumButton or
        // OnPurpleGoldButton silently breaks these buttons.
        platinumLotteryButton.onClick.Add(new EventDelegate(this, "OnPlatinumButton"));
        purpleGoldLotteryButton = GameUtility.FindDeepChild<UIButton>(gameObject, "btnVioletgold");
        purpleGoldLotteryButton.onClick.Add(new EventDelegate(this, "OnPurpleGoldButton"));

        lbTipbaijin = GameUtility.FindDeepChild<UILabel>(gameObject, "LotteryGameObject/tipbaijin-Label");
        lbTipzijin = GameUtility.FindDeepChild<UILabel>(gameObject, "LotteryGameObject/tipzijin-Label");
        lbIntrobaijin = GameUtility.FindDeepChild<UILabel>(gameObject, "LotteryGameObject/baijinintro-Label");
        
        ILottery platinum = AppConfig.g_pInfo.GetLotteryConfig(ILottery.Type.Component1);
        // The intro text embeds the price count of one draw. It is read once here and UpdateInfo
        // never rewrites it.
        lbIntrobaijin.text = string.Format("花费{0}钻石即可随机获得蓝色，紫色，金色部件\nB级，A级图纸，零件等", platinum.GetPrice(1).nCnt + "");
        lbIntrozijin = GameUtility.FindDeepChild<UILabel>(gameObject, "LotteryGameObject/zijinintro-Label");
        
        ILottery purplegold = AppConfig.g_pInfo.GetLotteryConfig(ILottery.Type.Component2);
        lbIntrozijin.text = string.Format("花费{0}金币随机获得绿色，蓝色，紫色部件\nC级，B级图纸，零件等", purplegold.GetPrice(1).nCnt + "");
        spBtnPlatina = GameUtility.FindDeepChild<UISprite>(gameObject, "btnPlatina/name");
        spBtnVioletgold = GameUtility.FindDeepChild<UISprite>(gameObject, "btnVioletgold/name");

        // The window starts on the draw tab.
        OnClickLotteryButton();
    }

    public void OnClickLotteryButton()
    {
        lotteryObj.gameObject.SetActive(true);
        rollPanObj.gameObject.SetActive(false);

        lotteryButton.FindChild("BgSprite").GetComponent<UISprite>().enabled = true;
        luckRollPanButton.FindChild("BgSprite").GetComponent<UISprite>().enabled = false;
    }

    public void OnClickRollPanButton()
    {
        // When the wheel flag is off, the tab only shows a toast and the panel that was active
        // stays active.
        if (!AppConfig.g_pInfo.m_bWheelFortuneEnabled)
        {
            UIToast.Instance.SetText("此功能暂未开启，敬请关注！");
            return;
        }
        lotteryObj.gameObject.SetActive(false);
        rollPanObj.gameObject.SetActive(true);

        lotteryButton.FindChild("BgSprite").GetComponent<UISprite>().enabled = false;
        luckRollPanButton.FindChild("BgSprite").GetComponent<UISprite>().enabled = true;
    }
    /// <summary>
    /// Refreshes both draw buttons and tip labels from the current lottery configs and clears
    /// isClickBtn. It runs on every ShowWindow and after each reward is shown.
    /// </summary>
    private void UpdateInfo()
    {
        ILottery platinum = AppConfig.g_pInfo.GetLotteryConfig(ILottery.Type.Component1);
        ILottery purplegold = AppConfig.g_pInfo.GetLotteryConfig(ILottery.Type.Component2);
        	
		// 更新免费文字
		if (platinum.IsFree()) {
            // A free draw swaps the name sprite, and each sprite gets its own width: 150 versus 95
            // for platinum, and 154 versus 97 for purple-gold below.
            spBtnPlatina.spriteName = "C5OL_DB_MFDB";
            spBtnPlatina.GetComponent<UIWidget>().width = 150;
        } else {
            spBtnPlatina.spriteName = "C5OL_DB_DBYC";
            spBtnPlatina.GetComponent<UIWidget>().width = 95;
        }
		// The text uses NGUI color markup, and GetRestLuckCount fills the highlighted {0} slot
		// between the colored segments.
		lbTipbaijin.text = string.Format("[00D4FFFF]再夺宝[-][FFC300FF]{0}[-][00D4FFFF]次，必得[-][FFC300FF]A级[-][00D4FFFF]赛车一辆[-]", platinum.GetRestLuckCount());
        
		// 更新免费文字
        if (purplegold.IsFree()) {
            spBtnVioletgold.spriteName = "C5OL_DB_MFDB2";
            spBtnVioletgold.GetComponent<UIWidget>().width = 154;
        } else {
            spBtnVioletgold.spriteName = "C5OL_DB_DBYC_2";
            spBtnVioletgold.GetComponent<UIWidget>().width = 97;
        }
		lbTipzijin.text = string.Format("[00D4FFFF]再夺宝[-][FFC300FF]{0}[-][00D4FFFF]次，必得[-][FFC300FF]金色部件[-]", purplegold.GetRestLuckCount());
        isClickBtn = false;
    }

    public void OnPlatinumButton()
    {
        lotteryType = ILottery.Type.Component1;
        ILottery lt = AppConfig.g_pInfo.GetLotteryConfig(lotteryType);
        // isClickBtn is checked before BuyLottery, so a pending purchase sends nothing. The lock
        // and the waiting overlay are set only when BuyLottery returns true.
        if(!isClickBtn && NetConnection.g_pInstance.BuyLottery(lt, 1))
        {
            isClickBtn = true;
            UIConnectionWaiting.Instance.Show("OnPlatinumButton");
        }
    }
    void OnPurpleGoldButton ()
    {
        lotteryType = ILottery.Type.Component2;
        ILottery lt = AppConfig.g_pInfo.GetLotteryConfig(lotteryType);
        if(!isClickBtn && NetConnection.g_pInstance.BuyLottery(lt, 1))
        {
            isClickBtn = true;
            UIConnectionWaiting.Instance.Show("OnPurpleGoldButton");
        }
    }

    /// <summary>
    /// Runs after a successful purchase reply. The 1.2 second wait lets the reward effect play
    /// before the reward window opens over it.
    /// </summary>
    IEnumerator BuyLottory(LotteryResult pResult)
    {
        UIConnectionWaiting.Instance.Hide("UILottery OnSuccess");
        // Component1 uses -321 and any other type uses 310 as the first position value passed to
        // PlayGetReward.
        int pos = lotteryType == ILottery.Type.Component1 ? -321 : 310;
        MonoSingleton<EffectManager>.instance.PlayGetReward(UIManager.GetInstance().UIEffect, pos, -9, 1f);
        yield return new WaitForSeconds(1.2f);
        UIReward ur = UIManager.GetInstance().ShowWindow(WindowID.WindowID_Reward) as UIReward;
        ur.RegisterHideAction(RewardWindowHideAction);
        
        // Each raw reward is wrapped in a SignConfig.Reward because InitLotteryRewardData takes
        // that type. An empty result gives an empty array.
        SignConfig.Reward[] rewards = new SignConfig.Reward[pResult.pRewards.Length];
        for (int i = 0, pLen = pResult.pRewards.Length; i < pLen; i++)
        {
            rewards[i].reward = pResult.pRewards[i];
        }
        ur.InitLotteryRewardData(rewards, 0);
        // Refreshing last re-reads the free state and counters after the draw and clears
        // isClickBtn.
        UpdateInfo();
    }

    public override void InitWindowData()
    {
        base.InitWindowData();
        windowData.showMode = UIWindowShowMode.HideOther;
        windowData.windowType = UIWindowType.Normal;
        windowData.colliderMode = UIWindowColliderMode.None;
    }

    public override void HideWindow(System.Action action = null)
    {
        base.HideWindow(action);

        // Pairs with the subscription in ShowWindow, so repeated showings don't stack handlers.
        NetConnection.g_pInstance.onUpdateGuideStep -= g_pInstance_onUpdateGuideStep;
    }
}
