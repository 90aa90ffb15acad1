/*
 * Runs a prize-wheel draw in which a highlight sprite hops between the reward slot objects, first
 * at a fast fixed pace, then slowing to stop on the slot the server picked. A click spends a spin
 * through NetConnection.SpinWheel and starts the hopping. The spin result arrives later on the
 * network UI event, where WaitFinishRoll turns the result index into a countdown of remaining
 * hops. At zero, Update starts ShowRewards, which opens the shared reward window. A six-second
 * coroutine resets the wheel if no result has arrived, and the start button stays disabled until
 * one of these endings.
 */
using System.Collections;
using APP;
using UnityEngine;
using Object = UnityEngine.Object;
using TinyFrameWork;
using System.Collections.Generic;
using System;

public class UIRollPan : MonoBehaviour
{
    public GameObject[] rewardObjs;
    /// <summary>
    /// Static, so every instance shares it; Update only steps the highlight while it is true.
    /// </summary>
    public static bool isStartRoll;
    public GameObject rollSprite;
    private int index = 0;
    /// <summary>
    /// time is the Time.time at which the next hop is due, timeTag the gap between hops, and
    /// totalIndex the hops left once a result is known.
    /// </summary>
    private float time = 0;
    private float timeTag = 0;
    private float rollSpeed = 1;
    public UIButton startButton;
    private int totalIndex = 0;
    private bool isFinishRoll = false;
    private int getRewardIndex = 0;
    private UILabel canUseNum;
    private UISprite startDraw;
    private WheelFortuneSpinResult rollRewardResult;

    private WheelFortuneItem[] rollFortuneItemList;

    void Awake()
    {
        rollSprite = GameUtility.FindDeepChild(gameObject, "RollSprite").gameObject;
        startButton = GameUtility.FindDeepChild<UIButton>(gameObject, "StartButton");
        canUseNum = GameUtility.FindDeepChild<UILabel>(this.gameObject, "NumLabel");
        startDraw= GameUtility.FindDeepChild<UISprite>(this.gameObject, "StartDrawSprite");

        UIEventListener.Get(startButton.gameObject).onClick = delegate(GameObject a)
        {
            OnClickRoll();
        };

        // The start sprite variant depends on whether any spins remain; the network handler
        // repeats this test after each result.
        if (AppConfig.g_pInfo.m_nRestWheelSpinCnt <= 0)
        {
            startDraw.spriteName = "car_olx_zhuanpan_choujiang1";
        }
        else
        {
            startDraw.spriteName = "car_olx_zhuanpan_choujiang0";
        }
    }
    void OnEnable()
    {
        InitRollData();
        NetConnection.g_pInstance.onNetUpdateUI += g_pInstance_onNetUpdateUI;
    }
    //接收抽奖奖品
    private void g_pInstance_onNetUpdateUI(object sender, bool bOk, NetUpdateUICmd cmd, int nFlg, object pData)
    {
        if (cmd == NetUpdateUICmd.Cmd_WheelFortuneSpinResult_ObjOrStr)
        {
            if (bOk)
            {
                var temp = pData as WheelFortuneSpinResult;
                rollRewardResult = (WheelFortuneSpinResult) temp;

                canUseNum.text = "剩余" + AppConfig.g_pInfo.m_nRestWheelSpinCnt.ToString() + "次";
                if (AppConfig.g_pInfo.m_nRestWheelSpinCnt <= 0)
                {
                    startDraw.spriteName = "car_olx_zhuanpan_choujiang1";
                }
                else
                {
                    startDraw.spriteName = "car_olx_zhuanpan_choujiang0";
                }
                // The label and sprite update before the countdown starts, so they reflect the
                // count after this spin.
                WaitFinishRoll(temp.IndexOfResult());
            }
            else
            {
                // On failure the hopping stops, but the button stays disabled until rollFail's
                // timeout re-enables it.
                isStartRoll = false;
                UIToast.Instance.SetText("抽奖失败！");
            }
        }
    }

    //抽奖界面初始化
    public void InitRollData()
    {
        //先取出服务器上的抽奖配置数据-->WheelFortuneItem[]
        rollFortuneItemList = AppConfig.g_pInfo.WheelFortuneLst;

        if (rollFortuneItemList != null)
        {
            for (int i = 0; i < rollFortuneItemList.Length; i++)
            {
                // Slot children must be named Sprite0, Sprite1 and so on, and rewardObjs must hold
                // at least as many entries as the server list.
                rewardObjs[i] = GameUtility.FindDeepChild(this.gameObject, "Sprite" + i).gameObject;
                rewardObjs[i].GetComponent<UIRollPanSlot>().OnSetRollPanSlotData(rollFortuneItemList[i]);
            }

        }
        else
        {
            Debuger.Log("初始化抽奖界面无数据！");
        }
        canUseNum.text = "剩余" + AppConfig.g_pInfo.m_nRestWheelSpinCnt.ToString() + "次";
    }
    void Update()
    {
        if (isStartRoll&&time < Time.time)
        {     
            // Adding timeTag to the due time rather than to Time.time keeps a fixed schedule, with
            // at most one hop per frame.
            time += timeTag;
            rollSprite.transform.localPosition = rewardObjs[index].transform.localPosition;
            index++;
            if (index >= rewardObjs.Length)
            {
                index = 0;
            }

            // Deceleration starts only after the server result: with ten or fewer hops left the
            // gap becomes 0.2 s, with four or fewer 0.3 s, and at zero the wheel stops and the
            // rewards are shown.
            if (true==isFinishRoll)
            {
                totalIndex--;
                if (totalIndex <= 10 && totalIndex > 4)
                {
                    timeTag = 0.2f;
                }
                else if (totalIndex <= 4 && totalIndex > 0)
                {
                    timeTag = 0.3f;
                }
                else if (totalIndex <= 0)
                {
                    isStartRoll = false;

                    StartCoroutine(ShowRewards(rollRewardResult));
                    
                }

            }
           
        }
    }
    #region button 事件
    public void OnClickRoll()
    {
        if (AppConfig.g_pInfo.m_nRestWheelSpinCnt <= 0 )
        {
            UIToast.Instance.SetText("充值10元获得1次机会!");
            return;
        }
        // Spin state is set only when the request is sent; disabling the collider blocks further
        // clicks until ShowRewards or rollFail re-enables it.
        if (NetConnection.g_pInstance.SpinWheel())
        {
            //开始滚动
            isStartRoll = true;
            isFinishRoll = false;
            time = Time.time;
            timeTag = 0.04f; //具体间隔时间
            index = 0;
            startButton.GetComponent<BoxCollider>().enabled = false;

            StartCoroutine(rollFail());
            
        }
        else
        {
            UIToast.Instance.SetText("抽奖失败");
        }
    }

    IEnumerator rollFail()
    {
        yield return new WaitForSeconds(6f);
        // A result that arrived within six seconds has set isFinishRoll, so this coroutine then
        // does nothing.
        if (!isFinishRoll)
        {
            isStartRoll = false;
            //错误处理
            UIToast.Instance.SetText("抽奖失败！");
            rollSprite.transform.localPosition = rewardObjs[0].transform.localPosition;
            startButton.GetComponent<BoxCollider>().enabled = true;
        }
    }

    void WaitFinishRoll(int _rewardindex)
    {
        isFinishRoll = true;
        getRewardIndex = _rewardindex + 1;
        totalIndex = 48;
        timeTag = 0.04f;
        // index is the next slot to light, so hop k lands on (index + k - 1) mod Length. With 8
        // slots, index 3 and result 5: totalIndex = 48 + 8 - 3 + 6 = 59, and the last hop lands on
        // (3 + 58) mod 8 = 5. The stop matches the result whenever the slot count divides 48.
        totalIndex = totalIndex + rewardObjs.Length - index + getRewardIndex;
    }

    IEnumerator ShowRewards(WheelFortuneSpinResult _rollRewardResult)
    {
        yield return new WaitForSeconds(0.6f);
        startButton.GetComponent<BoxCollider>().enabled = true;

        //打开窗口
        UIReward reward = UIManager.GetInstance().ShowWindow(WindowID.WindowID_Reward) as UIReward;
        //注册回调函数
        reward.RegisterHideAction(RewardWindowHideAction);

        #region 轮盘翻转之后弹出奖励弹框
        //先将服务器返回过来的物品转化为reward（SignConfig.Reward）类型
        IDCntPair[] codeReward = _rollRewardResult.pReward;
        SignConfig.Reward[] rewards = new SignConfig.Reward[codeReward.Length];
        for (int i = 0; i < codeReward.Length; i++)
        {
            SignConfig.Reward _reward = new SignConfig.Reward();
            _reward.reward = codeReward[i];
            // Physical rewards are skipped and their array entries stay null; the full result is
            // still passed alongside.
            if (_rollRewardResult.IsPhyReward(_reward.reward))
            {
                //是实物
                continue;
            }

            rewards[i] = _reward;
        }

        //为UI赋值
        reward.InitRollPanRewardData(rewards,_rollRewardResult);

        #endregion

        
    }
    #endregion

    private void RewardWindowHideAction()
    {

    }

    //析构
    public void OnDestroy()
    {
        if (NetConnection.g_pInstance != null)
            NetConnection.g_pInstance.onNetUpdateUI -= g_pInstance_onNetUpdateUI;
    }
}
