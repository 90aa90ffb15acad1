/*
 * Shows two lottery draws with their prices, free state and guaranteed-reward counters, and runs
 * one purchase at a time. A button press sets lotteryType and calls BuyLottery, and the top bar
 * result then reaches OnSuccess. On success, a coroutine plays a reward effect, opens the reward
 * window, refreshes the labels and hides the activity window. Hiding the reward window later
 * reopens the activity window. isClickBtn blocks new purchases from the moment a request is
 * accepted until a result arrives.
 */
using System.Collections;
using System.Collections.Generic;
using UI.ScrollablePanel;
using UnityEngine;

public class UIActivityLottery : MonoBehaviour
{
    public static UIActivityLottery instance;

    private UIButton platinumLotteryButton;
    private UIButton purpleGoldLotteryButton;
    private UILabel lbTipbaijin;
    private UILabel lbTipzijin;
    private UILabel lbIntrobaijin;
    private UILabel lbIntrozijin;
    private UILabel spBtnPlatina;
    private UILabel spBtnVioletgold;
    /// <summary>
    /// Set when a purchase request is accepted, and cleared on a failed result or by UpdateInfo
    /// after a successful one.
    /// </summary>
    private bool isClickBtn;
    /// <summary>
    /// Type of the draw requested last; BuyLottory reads it to position the reward effect.
    /// </summary>
    private APP.ILottery.Type lotteryType;
    private Transform lotteryObj;

    void Awake()
    {
        lotteryObj = TinyFrameWork.GameUtility.FindDeepChild(this.gameObject, "LotteryGameObject");
        platinumLotteryButton = TinyFrameWork.GameUtility.FindDeepChild<UIButton>(gameObject, "btnPlatina");
        // EventDelegate binds by method name given as text, so renaming OnPlatinumButton or
        // OnPurpleGoldButton breaks these buttons without a compile error.
        platinumLotteryButton.onClick.Add(new EventDelegate(this, "OnPlatinumButton"));
        purpleGoldLotteryButton = TinyFrameWork.GameUtility.FindDeepChild<UIButton>(gameObject, "btnVioletgold");
        purpleGoldLotteryButton.onClick.Add(new EventDelegate(this, "OnPurpleGoldButton"));
        lbTipbaijin = TinyFrameWork.GameUtility.FindDeepChild<UILabel>(gameObject, "tipbaijin-Label");
        lbTipzijin = TinyFrameWork.GameUtility.FindDeepChild<UILabel>(gameObject, "tipzijin-Label");
        lbIntrobaijin = TinyFrameWork.GameUtility.FindDeepChild<UILabel>(gameObject, "baijinintro-Label");
        APP.ILottery baijin = APP.AppConfig.g_pInfo.GetLotteryConfig(APP.ILottery.Type.Component1);
        // The intro shows the single-draw price (count 1) of Component1 in diamonds; the
        // Component2 intro below is priced in coins.
        lbIntrobaijin.text = string.Format("花费{0}钻石即可随机获得蓝色，紫色，金色部件\nB级，A级图纸，零件等", baijin.GetPrice(1) .nCnt+ string.Empty);
        lbIntrozijin = TinyFrameWork.GameUtility.FindDeepChild<UILabel>(gameObject, "zijinintro-Label");
        APP.ILottery zijin = APP.AppConfig.g_pInfo.GetLotteryConfig(APP.ILottery.Type.Component2);
        lbIntrozijin.text = string.Format("花费{0}金币随机获得绿色，蓝色，紫色部件\nC级，B级图纸，零件等", zijin.GetPrice(1) .nCnt+ string.Empty);
        spBtnPlatina = TinyFrameWork.GameUtility.FindDeepChild<UILabel>(gameObject, "btnPlatina/Label");
        spBtnVioletgold = TinyFrameWork.GameUtility.FindDeepChild<UILabel>(gameObject, "btnVioletgold/Label");
        // The top bar holds a single callback that other windows also assign, so results go to
        // whichever window set it last.
        TinyFrameWork.UITopBar.Instance.successCallBack = this.OnSuccess;

    }
    /// <summary>
    /// Only lottery purchase results are handled; every other command is ignored.
    /// </summary>
    void OnSuccess(object sender, bool bOk, NetUpdateUICmd cmd, int nFlg, object pData)
    {
        if (cmd == NetUpdateUICmd.Cmd_LotteryBought_Obj)
        {
            if (bOk)
            {
                APP.LotteryResult pResult = pData as APP.LotteryResult;
                StartCoroutine(BuyLottory(pResult));
                // Guide flag 10 is sent to the server only if it is not already set.
                if (!APP.AppConfig.g_pInfo.IsFishGuideFlgExist(10))
                {
                    NetConnection.g_pInstance.SetToSrvGuideFlg(10);
                }

                if (bOk == true)
                {
                    Dictionary<string, object> data = new Dictionary<string, object>();
                    // The analytics payload key is the runtime type name of the drawn lottery.
                    data.Add(pResult.pLottery.GetType().ToString(), "1");
                    TalkingDataGA.OnEvent("GetLottory", data);
                }
            }
            else
            {
                isClickBtn = false;
                UIConnectionWaiting.Instance.Hide("UILottery OnSuccess");
            }
        }
    }



    IEnumerator BuyLottory(APP.LotteryResult pResult)
    {
        UIConnectionWaiting.Instance.Hide("UILottery OnSuccess");
        // The effect's x position depends on the draw type: -113 for Component1 and 310 otherwise,
        // with y fixed at -9.
        int pos=lotteryType ==APP.ILottery.Type.Component1 ? -113 : 310;
        MonoSingleton<EffectManager>.instance.PlayGetReward(TinyFrameWork.UIManager.GetInstance().UIEffect, pos, -9);
        // The reward window opens 1.2 seconds after the effect starts.
        yield return new WaitForSeconds(1.2f);
        UIReward window = TinyFrameWork.UIManager.GetInstance().ShowWindow(TinyFrameWork.WindowID.WindowID_Reward) as UIReward;
        window.RegisterHideAction(RewardWindowHideAction);
        // Wraps each result reward in a SignConfig.Reward entry, one per reward, in the same
        // order.
        APP.SignConfig.Reward[] rewards = new APP.SignConfig.Reward[pResult.pRewards.Length];
        for (int i = 0; i < pResult.pRewards.Length; i++)
        {
            rewards[i].reward = pResult.pRewards[i];
        }
        window.InitLotteryRewardData(rewards, 0);
        // The labels refresh before the activity window is hidden, and UpdateInfo also clears
        // isClickBtn so the buttons work again.
        UpdateInfo();
        TinyFrameWork.UIManager.GetInstance().HideWindow(TinyFrameWork.WindowID.WindowID_Activity);
    }


    /// <summary>
    /// Reopens the activity window and selects its fourth toggle (index 3); if the cast yields
    /// null, the toggle is skipped.
    /// </summary>
    void RewardWindowHideAction()
    {
        UIActivity uac = TinyFrameWork.UIManager.GetInstance().ShowWindow(TinyFrameWork.WindowID.WindowID_Activity) as UIActivity;
        if(uac!=null)
        uac.Toggles[3].value = true;
    }
    public void UpdateInfo()
    {
        // Re-runs Awake to re-fetch the labels, refresh the intro prices and reinstall OnSuccess
        // as the top bar callback.
        Awake();
        APP.ILottery baijin = APP.AppConfig.g_pInfo.GetLotteryConfig(APP.ILottery.Type.Component1);
        APP.ILottery zijin = APP.AppConfig.g_pInfo.GetLotteryConfig(APP.ILottery.Type.Component2);

        if (baijin.IsFree())
        {
            spBtnPlatina.text = "免费夺宝";
        }
        else
        {
            spBtnPlatina.text = "夺宝";
        }
        // The count comes from GetRestLuckCount; the bracketed codes are NGUI colour tags, and [-]
        // closes each one.
        lbTipbaijin.text = string.Format("[00D4FFFF]再夺宝[-][FFC300FF]{0}[-][00D4FFFF]次，必得[-][FFC300FF]A级[-][00D4FFFF]赛车一辆[-]", baijin.GetRestLuckCount());
        if (zijin.IsFree())
        {
            spBtnVioletgold.text = "免费夺宝";
        }
        else
        {
            spBtnVioletgold.text = "夺宝";
        }
        lbTipzijin.text = string.Format("[00D4FFFF]再夺宝[-][FFC300FF]{0}[-][00D4FFFF]次，必得[-][FFC300FF]金色部件[-]", zijin.GetRestLuckCount());
        isClickBtn = false;
    }

    public void OnPlatinumButton()
    {
        lotteryType = APP.ILottery.Type.Component1;
        APP.ILottery lotteryInfo = APP.AppConfig.g_pInfo.GetLotteryConfig(lotteryType);

        // Presses are ignored while a request is outstanding, and the flag is set only when
        // BuyLottery returns true, so a refused request leaves the buttons usable.
        if (!isClickBtn)
            if (NetConnection.g_pInstance.BuyLottery(lotteryInfo, 1))
            {
                isClickBtn = true;
                UIConnectionWaiting.Instance.Show("OnPlatinumButton");
            }
    }
    void OnPurpleGoldButton()
    {
        lotteryType = APP.ILottery.Type.Component2;
        APP.ILottery lotteryInfo = APP.AppConfig.g_pInfo.GetLotteryConfig(lotteryType);

        if (!isClickBtn)
        {
            if (NetConnection.g_pInstance.BuyLottery(lotteryInfo, 1))
            {
                isClickBtn = true;
                UIConnectionWaiting.Instance.Show("OnPurpleGoldButton");
            }
        }
    }
}
