/*
 * Runs the city stake-and-draw popup. Widgets are bound once on awake; each ShowWindow fills the
 * coin labels, subscribes to four NetConnection stake events and starts a 5-second refresh of
 * everyone's stakes. End-time pushes from the server drive a countdown in Update. When the
 * countdown passes zero, StartRoll sends a highlight sprite round the 18 slots, and the
 * draw-result event sets a step count so the highlight stops on each of the three results in turn
 * while ShowRewards reveals them one by one. HideWindow removes the handlers and stops the
 * refresh, so each ShowWindow needs a matching HideWindow.
 */
using UnityEngine;
using System.Collections;
using TinyFrameWork;
using System.Collections.Generic;
using APP;

/// <summary>
/// The static instance field is set on awake, and UIHorseLampItem reads horseLamp_timetag through
/// it. currentRollNum counts the reveals 0–2, and index is the next of the 18 slots the highlight
/// will move to.
/// </summary>
public class UIGameCity : UIBaseWindow
{
    #region 成员变量
    //单例
    public static UIGameCity instance;
    //我的AOCoil
    private UILabel myAoCoin;
    //我的金币
    [HideInInspector]
    public UILabel myCoin;
    //本期压注
    public UILabel thisStakedLabel;
    //剩余时间
    public UILabel leaveTimeLabel;
    //剩余时间Ojb
    private GameObject timeObj;
    //开奖中ObjS
    private GameObject openResultObj;
    //规则面板
    private GameObject ruleObj;
    //下注物格
    private UIGrid stakeGrid;
    //所有玩家下注物格
    private UIGrid stakeRewardGrid;
    //下注滚动播报
    private Transform stakeRewardItem;
    //物品数组
    private Transform[] stakeItems = new Transform[7];
    //所有玩家下注物格
    public UISprite[] stakeSlots = new UISprite[18];
    //Aocoin按钮
    private UIButton aoCoinShop;
    //规则按钮
    private UIButton ruleButton;
    //关闭按钮
    private UIButton closeButton;
    //滚动
    private UISprite stakeSprite;
    //抽奖物品精灵
    public UISprite[] stakeResultSprites = new UISprite[3];
    //滚动奖品图片需要予以显示
    public UISprite[] rollSpriteResult = new UISprite[3];
    //抽奖按钮
    public UIButton[] stakeButtons = new UIButton[7];
    // 当前摇奖的是第几个（0-2）
    int currentRollNum = 0;
    //滚动转动到的位置
    public int index = 0;
    //滚动用时
    private float time = 0;
    //滚动用时间隔
    private float timeTag = 0.0f;
    //是否开始滚动
    private bool isStartRoll = false;
    //是否结束滚动
    public bool isFinishRoll = false;
    //结束滚动播报用时
    private int totalIndex;
    //是否显示结果
    private bool isShowResult = false;
    //时间倒计时
    public float s_time = 0;
    //是否需要倒计时
    private bool isCountDown = false;
    //跑马灯颜色时间
    [HideInInspector]
    public float horseLamp_timetag = 0.2f;
    /// <summary>
    /// Replaced from Stake.g_pInfo on show and on each draw-info event, and turned into rows only
    /// by UpdateStakeRewardBroad. stakeRewardAllItem below starts as an empty list rather than
    /// null, so StartRoll can begin rolling before any result arrives.
    /// </summary>
    List<APP.RewarInfo> stakeRewardInfoList = new List<APP.RewarInfo>();
    // 抽奖结果
    List<APP.RewarAllItem> stakeRewardAllItem = new List<APP.RewarAllItem>();
    #endregion

    #region 初始化
    /// <summary>
    /// Binds widgets by child name once. The arrays keep their declared lengths, so the prefab
    /// needs children StakeItem0–6, StakeSlot0–17, ResultSprite0–2, RollResultSprite0–2 and
    /// StakeButton0–6.
    /// </summary>
    public override void InitWindowOnAwake()
    {
        instance = this;
        base.InitWindowOnAwake();

        windowID = WindowID.WindowID_GameCity;
   
        InitWindowData();
        //Aoin,等数据显示
        myAoCoin = GameUtility.FindDeepChild<UILabel>(gameObject, "MyAoCoinLabel");
        myCoin = GameUtility.FindDeepChild<UILabel>(gameObject, "MyCoinLabel");
        thisStakedLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "ThisPeriodLabel");
        leaveTimeLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "TimeLabel");

        //时间画面和结果
        timeObj = GameUtility.FindDeepChild(gameObject, "TimeObject").gameObject;
        openResultObj = GameUtility.FindDeepChild(gameObject, "OpenResultObject").gameObject;

        ruleObj = GameUtility.FindDeepChild(gameObject, "RuleObj").gameObject;
        ruleButton = GameUtility.FindDeepChild<UIButton>(gameObject, "RuleButton");
        UIEventListener.Get(ruleButton.gameObject).onClick = delegate(GameObject a) { OnClickRuleButton(); };

        //我的下注物品和奖品
        stakeGrid = GameUtility.FindDeepChild<UIGrid>(gameObject, "StakeGrid");
        for (int i = 0; i < stakeItems.Length; i++)
        {
            stakeItems[i] = GameUtility.FindDeepChild(gameObject, "StakeItem" + i);
        }

        //抽奖转播
        stakeRewardGrid = GameUtility.FindDeepChild<UIGrid>(gameObject, "StakeRewardGrid");
        stakeRewardItem = GameUtility.FindDeepChild(gameObject, "StakeRewardItem");

        // 抽中的奖品
        for (int i = 0; i < stakeSlots.Length; i++)
        {
            // Each sprite sits under a StakeSlotN parent, and the roll highlight moves to that
            // parent's localPosition, so the order here is the order the highlight travels.
            stakeSlots[i] = GameUtility.FindDeepChild<UISprite>(gameObject, "StakeSlot" + i + "/" + "Sprite");
        }
        //Aocoin按钮
        aoCoinShop = GameUtility.FindDeepChild<UIButton>(gameObject, "AoCoinShopButton");
        UIEventListener.Get(aoCoinShop.gameObject).onClick = delegate(GameObject a)
        {
            // Only an empty flag shows the not-yet-open toast; any other value makes the click do
            // nothing.
            if (APP.Stake.g_pInfo.isAoBiShopOpen == string.Empty)
            {
                UIToast.Instance.SetText("此功能暂未开放，敬请期待！");
            }
            };
        //关闭按钮
        closeButton = GameUtility.FindDeepChild<UIButton>(gameObject, "CloseButton");
        UIEventListener.Get(closeButton.gameObject).onClick = delegate(GameObject a) { TinyFrameWork.UIManager.GetInstance().HideWindow(windowID);
        };
        //滚动的框图
        stakeSprite = GameUtility.FindDeepChild<UISprite>(gameObject, "RollSprite");
        for (int j = 0; j < stakeResultSprites.Length; j++)
        {
            //抽中的东西
            stakeResultSprites[j] = GameUtility.FindDeepChild<UISprite>(gameObject, "ResultSprite" + j);
            rollSpriteResult[j] = GameUtility.FindDeepChild<UISprite>(gameObject, "RollResultSprite" + j);
        }

        for (int j = 0; j < stakeButtons.Length; j++)
        {
            // Buttons are bound in reverse: stakeButtons[j] is the object StakeButton(6-j) and
            // carries stake ID j+1. So server sId 1 maps to stakeButtons[0], which is
            // StakeButton6.
            stakeButtons[j] = GameUtility.FindDeepChild<UIButton>(gameObject, "StakeButton" +(stakeButtons.Length-j-1));
            stakeButtons[j].GetComponent<UIStakeButtonSlot>().OnSetStakeID(j + 1);
        }
    }
    #endregion
    #region 抽奖Panel的BeginShow和HideWindows
    //抽奖Panel
    public override void ShowWindow()
    {
        base.ShowWindow();
        gameObject.SetActive(true);
        ruleObj.SetActive(false);
        Core.PlayAlphaAnimation(gameObject);//启动画面的背景图标

        myAoCoin.text = AppConfig.g_pInfo.AoCoinCnt.ToString();
        myCoin.text = AppConfig.g_pInfo.CoinCnt.ToString();

        // Reveals restart from the first of the three result sprites.
        currentRollNum = 0;

        //播报信息
        stakeRewardInfoList = Stake.g_pInfo.m_lstRewarInfo;

        // Clears every item first, so items absent from the current server list do not keep values
        // from the last show.
        ClearAllPlayerStakeMessage();
        OnUpdateAllPlayerStake();

        // Started by name so that HideWindow's StopCoroutine("UpdateAllStake") can stop it; Unity
        // stops only string-started coroutines that way.
        StartCoroutine("UpdateAllStake");

        //所有玩家的下注信息
        NetConnection.g_pInstance.getStakeTime(true);
        //倒计时时间
        NetConnection.g_pInstance.onUpdateStakeEndTime += new NetEvt_UpdateStakeEndTime(g_pInstance_onUpdateStakeEndTime);
        //下注结果
        NetConnection.g_pInstance.onUpdateStakePut += new NetEvt_UpdateStakePut(g_pInstance_onUpdateStakePut);
        //下注奖品
        NetConnection.g_pInstance.onUpdateStakeOverItem += new NetEvt_UpdateStakeOverItem(g_pInstance_onUpdateStakeOverItem);
        //抽奖结果消息
        NetConnection.g_pInstance.onUpdateStakeOverInfo += new NetEvt_UpdateStakeOverInfo(g_pInstance_onUpdateStakeOverInfo);

        //背景音乐
        AudioManager.GetInstance.StopPlay(AudioManager.GetInstance.UIMenuBackgroundClip);
        AudioManager.GetInstance.Play(AudioManager.GetInstance.gameCityBg, transform.localPosition, true, (float)0);
    }
    /// <summary>
    /// Ignores its argument and re-reads the list from Stake.g_pInfo. Rows are rebuilt only later
    /// by UpdateStakeRewardBroad.
    /// </summary>
    void g_pInstance_onUpdateStakeOverInfo(System.Collections.Generic.List<RewarInfo> mRewarInfo)
    {
        //有玩家抽奖的播报信息
        stakeRewardInfoList = Stake.g_pInfo.m_lstRewarInfo;
    }

    /// <summary>
    /// Stores the three draw results and lets FinishStake work out where the running highlight must
    /// stop.
    /// </summary>
    void g_pInstance_onUpdateStakeOverItem(System.Collections.Generic.List<RewarAllItem> mRewarAllItem)
    {
        stakeRewardAllItem = mRewarAllItem;

        FinishStake(stakeRewardAllItem);
    }
    //下注结果消息
    void g_pInstance_onUpdateStakePut(bool isStakeOk, System.Collections.Generic.List<RewarMyInfo> m_lstRewarMyInfo)
    {
        // On success, refreshes the per-button data, the all-player totals and the coins. This
        // period's stake is then shown as the sum of sNum times 1000; for example, sNum 3 and 2
        // give 5000.
        if (isStakeOk == true)
        {
            //滚动时间，开动横动时间，
            OnUpdateStakeButton(m_lstRewarMyInfo);
            OnUpdateAllPlayerStake();
            myCoin.text = AppConfig.g_pInfo.CoinCnt.ToString();

            int stakeValue = 0;
            for (int i = 0; i < m_lstRewarMyInfo.Count; i++)
            {
                stakeValue += m_lstRewarMyInfo[i].sNum * 1000;
            }
            thisStakedLabel.text = stakeValue.ToString();
        }
    }

    //倒计时时间的消息
    void g_pInstance_onUpdateStakeEndTime(int endTime)
    {
        //提取总时间
        s_time = endTime;
        OnUpdateStakeButton(Stake.g_pInfo.m_lstRewarMyInfo);
        // A positive end time opens a new betting period. Result sprites and markers are hidden,
        // the draw flags are cleared so StartRoll can fire again at zero, and every broadcast row
        // except the grid's first child is destroyed.
        if (s_time > 0)
        {
            //显示时间，刷新动画/
            timeObj.SetActive(true);
            openResultObj.SetActive(false);
            for (int i = 0; i < rollSpriteResult.Length; i++)
            {
                rollSpriteResult[i].gameObject.SetActive(false);
            }

            isShowResult = false;
            isCountDown = false;
            isStartRoll = false;
            //抽奖时间动画，
            for (int i = 1; i < stakeRewardGrid.transform.childCount; i++)
            {
                Destroy(stakeRewardGrid.transform.GetChild(i).gameObject);
            }
        }
        else
        {
            // A zero or negative end time means the draw is already over. isShowResult blocks
            // StartRoll, and results appear directly, without a roll, only when all three are
            // already held.
            isShowResult = true;
            if (stakeRewardAllItem != null && stakeRewardAllItem.Count >= stakeResultSprites.Length)
            {
                
                //显示结果，不用刷新倒计时
                timeObj.SetActive(false);
                openResultObj.SetActive(true);
                for (int i = 0; i < stakeResultSprites.Length; i++)
                {
                    stakeResultSprites[i].gameObject.SetActive(true);
                    stakeResultSprites[i].transform.parent.FindChild("BgResultSprite").gameObject.SetActive(false);
                    // itemId is 1-based. For example, itemId 7 takes stakeSlots[6]'s sprite and
                    // places the marker on that slot's parent.
                    stakeResultSprites[i].spriteName = stakeSlots[stakeRewardAllItem[i].itemId - 1].spriteName;
                    rollSpriteResult[i].gameObject.SetActive(true);
                    rollSpriteResult[i].transform.localPosition = stakeSlots[stakeRewardAllItem[i].itemId - 1].transform.parent.localPosition;
                    stakeSprite.gameObject.SetActive(false);

                    UpdateStakeRewardBroad();
                }
            }
        }
    }
    /// <summary>
    /// Rebuilds the broadcast rows. It keeps the grid's first child, clones the stakeRewardItem
    /// template once per entry at zero offset and unit scale, then enables the grid so it lays the
    /// rows out. An empty list leaves the existing rows untouched.
    /// </summary>
    public void UpdateStakeRewardBroad()
    {
        if (stakeRewardInfoList.Count > 0)
        {
            for (int i = 1; i < stakeRewardGrid.transform.childCount; i++)
            {
                Destroy(stakeRewardGrid.transform.GetChild(i).gameObject);
            }
            for (int i = 0; i < stakeRewardInfoList.Count; i++)
            {
                //播报列
                Transform tmp = Instantiate(stakeRewardItem);
                tmp.gameObject.SetActive(true);
                tmp.parent = stakeRewardGrid.transform;
                tmp.transform.localPosition = Vector3.zero;
                tmp.transform.localScale = Vector3.one;
                tmp.GetComponent<UIStakeRewardItem>().OnSetStakeRewardBroadCast(stakeRewardInfoList[i]);
            }
            stakeRewardGrid.enabled = true;
            myCoin.text = AppConfig.g_pInfo.CoinCnt.ToString();
        }
    }
    /// <summary>
    /// sId is 1-based into stakeButtons. Only buttons named in the list are updated; the others
    /// keep their earlier data.
    /// </summary>
    public void OnUpdateStakeButton(List<RewarMyInfo> _myStakeButtonListInfo)
    {
        for (int i = 0; i < _myStakeButtonListInfo.Count; i++)
        {
            stakeButtons[_myStakeButtonListInfo[i].sId - 1].GetComponent<UIStakeButtonSlot>().OnSetStakeRateData(_myStakeButtonListInfo[i]);
        }
    }
    //刷新数据
    IEnumerator UpdateAllStake()
    {
        // Re-reads the cached Stake.g_pInfo totals every 5 seconds for as long as the window is
        // shown.
        while (true)
        {
            yield return new WaitForSeconds(5.0f);
            OnUpdateAllPlayerStake();
        }
    }
    public void ClearAllPlayerStakeMessage()
    {
        for (int i = 0; i < stakeItems.Length; i++)
        {
            stakeItems[i].GetComponent<UIStakeItem>().ClearStakeItem();
        }
    }
    /// <summary>
    /// Sums aMoney over all entries first, then gives that total to each item, indexed by its
    /// 1-based aId. For example, two items with 200 and 300 each receive the total 500 alongside
    /// their own amount.
    /// </summary>
    public void OnUpdateAllPlayerStake()
    {
        List<RewarAllInfo> stakedItemInfo = Stake.g_pInfo.m_lstRewarAllInfo;
        int stakeTotalValue = 0;
        for (int i = 0; i < stakedItemInfo.Count; i++)
        {
            stakeTotalValue += stakedItemInfo[i].aMoney;
        }
        for (int i = 0; i < stakedItemInfo.Count; i++)
        {
            stakeItems[stakedItemInfo[i].aId - 1].GetComponent<UIStakeItem>().OnSetStakedItemData(stakedItemInfo[i], stakeTotalValue);
        }
    }
    #endregion

    /// <summary>
    /// Hides the three revealed results and shows their backgrounds without rotation.
    /// StartStakeRoll then spins only the background of the current reveal.
    /// </summary>
    private void ClearResultSprites()
    {
        for (int i = 0; i < stakeResultSprites.Length; i++)
        {
            stakeResultSprites[i].gameObject.SetActive(false);
            stakeResultSprites[i].transform.parent.FindChild("BgResultSprite").gameObject.SetActive(true);
            stakeResultSprites[i].transform.parent.FindChild("BgResultSprite").GetComponent<TweenRotation>().enabled = false;
        }
    }

    /// <summary>
    /// Resets the highlight to slot 0 with a 0.05 s step and a fast lamp interval. No stop count is
    /// set here, so the highlight keeps cycling until FinishStake or ShowRewards sets isFinishRoll
    /// and totalIndex.
    /// </summary>
    private void StartStakeRoll()
    {
        AudioManager.GetInstance.Play(AudioManager.GetInstance.gameCityStart, transform.localPosition, false, (float)0);
        stakeSprite.transform.gameObject.SetActive(true);
        // time is the timestamp of the next step. Update advances it by timeTag and moves at most
        // one slot per frame, so at low frame rates the steps fall behind the 0.05 s pace.
        time = Time.time;
        timeTag = 0.05f;
        index = 0;
        isStartRoll = true;
        horseLamp_timetag = 0.05f;
        if (currentRollNum < 3)
        {
            stakeResultSprites[currentRollNum].transform.parent.FindChild("BgResultSprite").gameObject.SetActive(true);
            stakeResultSprites[currentRollNum].transform.parent.FindChild("BgResultSprite").GetComponent<TweenRotation>().enabled = true;
        }
    }

    private IEnumerator rollFail()
    {
        yield return new WaitForSeconds(2.0f);

        isFinishRoll = true;
        totalIndex = 36 + stakeSlots.Length - index + 8 + 1; ;

        if (!isFinishRoll)
        {
            UIToast.Instance.SetText("摇奖失败！！");
        }
    }

    #region 开始摇奖（不断的赋值）
    //开通摇奖
    void Update()
    {
        if (leaveTimeLabel != null)
        {
            s_time -= Time.deltaTime;

            // Casting truncates toward zero, so this branch runs once s_time reaches -15 or less.
            // It then runs every frame until a new end time from the server resets s_time: it asks
            // for the time again and clears the buttons, items, stake label and lamp speed.
            if ((int)s_time <= -15)//封台时间可以自己改的参数
            {
                NetConnection.g_pInstance.getStakeTime(false);
                for (int i = 0; i < stakeButtons.Length; i++)
                {
                    stakeButtons[i].GetComponent<UIStakeButtonSlot>().ClearStakeButtonMEssage();
                    
                }
                ClearAllPlayerStakeMessage();
                thisStakedLabel.text = "0";
                horseLamp_timetag = 0.5f;
                myAoCoin.text = AppConfig.g_pInfo.AoCoinCnt.ToString();
            }

            if (s_time > 0f)
            {
                // Formats the time as MM.SS. For example, s_time 125.7 gives total_m 2, m1 0, m0
                // 2, s0 0 and s1 5, which displays as 02.05.
                int total_m = (int)s_time / 60;
                int m0 = total_m % 10;
                int m1 = total_m / 10;
                int s0 = ((int)s_time - total_m * 60) / 10;
                int s1 = ((int)s_time - total_m * 60) % 10;

                leaveTimeLabel.text = m1.ToString() + m0.ToString() + "." + s0.ToString() + s1.ToString();
            }
            else
            {
                // Called every frame while s_time is not positive; StartRoll's flags let the roll
                // start only once per period.
                StartRoll();
            }
        }
        if (isStartRoll)
        {
            // On each elapsed timeTag, places the highlight on stakeSlots[index], then advances
            // index modulo 18.
            if (time < Time.time)
            {
                time += timeTag;
                // 如果已经随机到物品则缓慢指向
                stakeSprite.transform.localPosition = stakeSlots[index].transform.parent.localPosition;
                index++;
                if (index >= stakeSlots.Length)
                    index = 0;

                // Once a stop count is set, each step uses one. The last five steps slow to 0.1 s,
                // and at zero the roll halts and ShowRewards reveals the current result.
                if (isFinishRoll)
                {
                    totalIndex--;

                    if (totalIndex <= 5 && totalIndex > 0)
                    {
                        timeTag = 0.1f;
                    }
                    else if (totalIndex <= 0)
                    {
                        isStartRoll = false;
                        StartCoroutine(ShowRewards(stakeRewardAllItem));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Starts the first of the three rolls only if no roll is counting down, results are not
    /// already shown and the result list is not null. ShowRewards clears isCountDown and nulls the
    /// list after the third reveal.
    /// </summary>
    private void StartRoll()
    {
        if (!isCountDown && stakeRewardAllItem != null && !isShowResult)
        {
            isCountDown = true;
            currentRollNum = 0;
            timeObj.SetActive(false);
            openResultObj.SetActive(true);
            ClearResultSprites();
            StartStakeRoll();
        }
    }
    /// <summary>
    /// Sets the step count so the highlight stops on the first result: 18 + 18 - index + itemId
    /// steps from the next slot, with index taken as 0 if no roll is running. For example, index 4
    /// and itemId 7 give 39 steps; the last lands on slot (4+38) mod 18 = 6, which is
    /// stakeSlots[itemId-1], after two full laps. The list must hold at least one item.
    /// </summary>
    public void FinishStake(List<RewarAllItem> stakeAllResult)
    {
        currentRollNum = 0;
        //结束滚动的动画时间
        totalIndex = 18;
        if (currentRollNum < 3)
        {
            totalIndex = totalIndex + stakeSlots.Length - (isStartRoll ? index : 0) + stakeAllResult[currentRollNum].itemId;
        }
        isFinishRoll = true;
    }
    #endregion

    #region 再次开启rewards开始摇奖
    // 结果随机到后的额外动画表现（当前设计为逐个显示开奖结果）
    // 直到最后一个随机到后摇奖停止
    private IEnumerator ShowRewards(List<RewarAllItem> stakeAllResult)
    {
        // Clearing isFinishRoll stops Update from using up steps. The reveal then shows result
        // currentRollNum in its sprite and moves its marker onto the won slot.
        isFinishRoll = false;
        stakeSprite.transform.gameObject.SetActive(false);
        stakeResultSprites[currentRollNum].gameObject.SetActive(true);

        stakeResultSprites[currentRollNum].transform.parent.FindChild("BgResultSprite").gameObject.SetActive(false);
        stakeResultSprites[currentRollNum].spriteName = stakeSlots[stakeAllResult[currentRollNum].itemId - 1].spriteName;

        rollSpriteResult[currentRollNum].gameObject.SetActive(true);
        rollSpriteResult[currentRollNum].transform.localPosition = stakeSlots[stakeRewardAllItem[currentRollNum].itemId - 1].transform.parent.localPosition;

        AudioManager.GetInstance.StopPlay(AudioManager.GetInstance.gameCityStart);
        // The first two reveals share one clip, and the third plays a different one.
        switch (currentRollNum)
        {
            case 0:
                AudioManager.GetInstance.Play(AudioManager.GetInstance.gameCityGet, transform.localPosition, false, (float)0);
                break;
            case 1:
                AudioManager.GetInstance.Play(AudioManager.GetInstance.gameCityGet, transform.localPosition, false, (float)0);
                break;
            case 2:
                AudioManager.GetInstance.Play(AudioManager.GetInstance.gameCityGet1, transform.localPosition, false, (float)0);
                break;
            default:
                break;
        }

        // After half a second, either ends the draw or rolls again for the next result.
        yield return new WaitForSeconds(0.5f);

        currentRollNum++;
        // After the third reveal, resets state for the next period. Nulling stakeRewardAllItem
        // keeps StartRoll from firing again until the result event stores a new list.
        if (currentRollNum >= 3)//两个是摇两次，三个是摇三次
        {
            isCountDown = false;
            isFinishRoll = false;
            stakeRewardAllItem = null;
            isStartRoll = false;
            stakeSprite.transform.gameObject.SetActive(false);
            stakeSprite.transform.localPosition = stakeSlots[0].transform.parent.localPosition;
            AudioManager.GetInstance.Play(AudioManager.GetInstance.gameCityWin, transform.localPosition, false, (float)1);
            //播报
            UpdateStakeRewardBroad();
        }
        else
        {
            // StartStakeRoll resets index to 0, so the count 36 + itemId again ends on
            // stakeSlots[itemId-1]. For example, itemId 3 stops on slot 2 after 39 steps.
            StartStakeRoll();
            isFinishRoll = true;
            //动画表现时间
            totalIndex = 18;
            totalIndex = totalIndex + stakeSlots.Length - index + stakeAllResult[currentRollNum].itemId;
        }
    }
    #endregion

    #region 规则按钮
    public void OnClickRuleButton()
    {
        ruleObj.SetActive(true);
    }
    public void OnClickCloseRuleObj()
    {
        ruleObj.SetActive(false);
    }
    #endregion
    #region 抽奖窗口未销毁
    public override void InitWindowData()
    {
        base.InitWindowData();
        windowData.showMode = UIWindowShowMode.DoNothing;
        windowData.windowType = UIWindowType.PopUp;
        windowData.colliderMode = UIWindowColliderMode.WithBg;
    }
    public override void HideWindow(System.Action action = null)
    {
        UITopBar.Instance.successCallBack = null;
        // C# removes each handler by matching target and method, so the fresh delegates here undo
        // the subscriptions made in ShowWindow.
        NetConnection.g_pInstance.onUpdateStakeEndTime -= new NetEvt_UpdateStakeEndTime(g_pInstance_onUpdateStakeEndTime);
        NetConnection.g_pInstance.onUpdateStakePut -= new NetEvt_UpdateStakePut(g_pInstance_onUpdateStakePut);
        NetConnection.g_pInstance.onUpdateStakeOverItem -= new NetEvt_UpdateStakeOverItem(g_pInstance_onUpdateStakeOverItem);
        NetConnection.g_pInstance.onUpdateStakeOverInfo -= new NetEvt_UpdateStakeOverInfo(g_pInstance_onUpdateStakeOverInfo);

        StopCoroutine("UpdateAllStake");
        bool tmp = AppConfig.g_pInfo.IsMusicOn();
        AppConfig.g_pInfo.SetMusicOn(tmp);
        AudioManager.GetInstance.onMusic = tmp;
        // The menu track is restarted and the city track stopped only when music is on.
        if (tmp == true)
        {
            AudioManager.GetInstance.Play(AudioManager.GetInstance.UIMenuBackgroundClip, Vector3.zero, true, (float)0, 0.6f);
            AudioManager.GetInstance.StopPlay(AudioManager.GetInstance.gameCityBg);
        }

        base.HideWindow(action);
    }
    #endregion
}
