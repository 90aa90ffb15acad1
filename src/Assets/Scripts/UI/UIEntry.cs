/*
 * Shows the sign-up popup for one match room and drives sign-up through the shared network
 * connection. InitEntryData must run before any button is used, because it stores the table row
 * whose Id, vehicle restriction and room name the click handlers read, and fills the labels for
 * that row's type. Pressing entry may change the selected kart and then asks the network to match.
 * The network answers through onJoinSuccess and onCancelMatch, which are hooked in
 * InitWindowOnAwake and unhooked in OnDestroy. JoinSuccess shows the waiting panel and starts the
 * CountDown coroutine, and either JoinSuccess (once the match starts) or CancelMatch stops it by
 * name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using APP;
using TinyFrameWork;

public class UIEntry : UIBaseWindow
{

    UILabel entryTitleLabel;
    UILabel entryConditionLabel;
    UILabel entryTimeLabel;
    UILabel entryFeeLabel;
    UILabel entryCountLabel;
    UILabel entryRewardLabel;

    /// <summary>
    /// These three labels sit under entrySuccessSprite and are looked up inside that panel only.
    /// </summary>
    UILabel entrySuccessPeopleLabel;       //报名成功界面
    UILabel entrySuccessWaitLabel;
    UILabel entrySuccessWaitingLabel;


    UISprite coinSprite;
    UISprite entryFeeSprite;

    GameObject ruleButton;
    GameObject recordButton;
    GameObject rewardButton;
    GameObject entryButton;

    GameObject closeButton;
    /// <summary>
    /// Looked up inside the EntrySuccess panel, so it is that panel's own BtnClose and not the
    /// window's close button.
    /// </summary>
    GameObject cancelButton;//取消按钮

    /// <summary>
    /// Hidden on awake. JoinSuccess treats its inactive state as the sign that this is the first
    /// join callback.
    /// </summary>
    GameObject entrySuccessSprite;      //报名成功界面

    /// <summary>
    /// Set by every JoinSuccess call and sent by the cancel button, so cancelling before any join
    /// callback sends an unset id.
    /// </summary>
    string roomId;
    /// <summary>
    /// A copy of tableData.Id taken in InitEntryData and passed to the record and reward windows.
    /// </summary>
    string entryId;
    ParentTableData tableData;

    /// <summary>
    /// The three atlases are hidden from the inspector. InitEntryData switches coinSprite between
    /// them by row type: bounty uses this one, tour uses tourAtlas, and challenge and activity both
    /// use challengeAtlas.
    /// </summary>
    [HideInInspector]
    public UIAtlas bountyAtlas;
    [HideInInspector]
    public UIAtlas tourAtlas;
    [HideInInspector]
    public UIAtlas challengeAtlas;

    public UIEntry()
    {
    }

    public override void InitWindowOnAwake()
    {
        // The close handler and HideWindow use this id.
        this.windowID = WindowID.WindowID_Entry;
        base.InitWindowOnAwake();

        this.InitWindowData();

        this.entryTitleLabel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "LabelTitle");
        this.entryConditionLabel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "LabelCondition");
        this.entryTimeLabel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "LabelTime");
        this.entryFeeLabel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "LabelFee");
        this.entryCountLabel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "CountLabel");
        this.entryRewardLabel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "LabelReward");
        this.coinSprite = GameUtility.FindDeepChild<UISprite>(this.gameObject, "SpriteIcon");
        this.entryFeeSprite = GameUtility.FindDeepChild<UISprite>(this.gameObject, "SpriteFee");
        this.ruleButton = this.transform.FindChild("BtnRule").gameObject;
        this.recordButton = this.transform.FindChild("BtnRecord").gameObject;
        this.rewardButton = this.transform.FindChild("BtnReward").gameObject;
        this.entryButton = this.transform.FindChild("BtnEntry").gameObject;
        this.closeButton = GameUtility.FindDeepChild(this.gameObject, "BtnClose").gameObject;
        this.entrySuccessSprite = this.transform.FindChild("EntrySuccess").gameObject;
        this.cancelButton = GameUtility.FindDeepChild(entrySuccessSprite, "BtnClose").gameObject;
        this.entrySuccessPeopleLabel = GameUtility.FindDeepChild<UILabel>(entrySuccessSprite, "LabelPeople");
        this.entrySuccessWaitLabel = GameUtility.FindDeepChild<UILabel>(entrySuccessSprite, "LabelWait");
        this.entrySuccessWaitingLabel = GameUtility.FindDeepChild<UILabel>(entrySuccessSprite, "Label");
        // Starting hidden makes the first JoinSuccess call take the branch that opens the panel
        // and logs analytics.
        this.entrySuccessSprite.SetActive(false);

        UIEventListener.Get(this.ruleButton).onClick = (go) =>
        {
            UIEntryRule entryRule = UIManager.GetInstance().ShowWindow(WindowID.WindowID_EntryRule, null) as UIEntryRule;
            // Dereferences tableData, so this needs InitEntryData to have run.
            entryRule.InitEntryRuleData(tableData.RoomName);
        };

        UIEventListener.Get(this.recordButton).onClick = (go) =>
        {
            UIEntryRecord entryRecord = UIManager.GetInstance().ShowWindow(WindowID.WindowID_EntryRecord, null) as UIEntryRecord;
            entryRecord.InitEntryRecordData(entryId);
        };

        UIEventListener.Get(this.rewardButton).onClick = (go) =>
        {
            UIEntryReward entryReward = UIManager.GetInstance().ShowWindow(WindowID.WindowID_EntryReward, null) as UIEntryReward;
            entryReward.InitEntryRewardData(entryId);
        };


        UIEventListener.Get(this.entryButton).onClick = (go) =>
        {
            //检查限制
            bool ispassrestriction = false;
            // The check runs only when the restriction list is non-empty and its first id is not
            // 0. For example, with restriction ["3","7"], selected kart 5, kart 7 unlocked and
            // kart 3 locked, the first loop finds no match and the second selects kart 7's index.
            // If no listed kart is unlocked, the selection stays unchanged.
            if (tableData.VehicleRestriction != null && tableData.VehicleRestriction.Length > 0
                && int.Parse(tableData.VehicleRestriction[0]) != 0)
            {

                for (int i = 0; i < tableData.VehicleRestriction.Length; i++)
                {
                    // Passes only when the currently selected kart is both listed and unlocked.
                    if (AppConfig.g_pInfo.IsKartUnlocked(int.Parse(tableData.VehicleRestriction[i]))
                        && AppConfig.g_pInfo.GetSelectedKartInfo().GetID() == int.Parse(tableData.VehicleRestriction[i]))
                    {
                        ispassrestriction = true;
                        break;
                    }
                }

                if (!ispassrestriction)
                {
                    // Picks the first unlocked kart in list order, not the best one.
                    for (int i = 0; i < tableData.VehicleRestriction.Length; i++)
                    {
                        if (AppConfig.g_pInfo.IsKartUnlocked(int.Parse(tableData.VehicleRestriction[i])))
                        {
                            int index = AppConfig.g_pInfo.GetCarIndex(int.Parse(tableData.VehicleRestriction[i]));
                            AppConfig.g_pInfo.setSelectKartIndex(index);
                            break;
                        }
                    }

                }



            }





            // Sent whether or not a restricted kart was found. Success comes back later through
            // onJoinSuccess.
            NetConnection.g_pInstance.MatchRoom(tableData);

            // Only tour rooms and c5_shangjin_1 open the matching window here and log on click;
            // every other room logs in JoinSuccess instead.
            if (tableData.Id.Contains("xunhuisai") || tableData.Id == "c5_shangjin_1")
            {

                UIMatching machingWin = UIManager.GetInstance().ShowWindow(WindowID.WindowID_Matching, null) as UIMatching;
                machingWin.Init(null, false);

                Dictionary<string, System.Object> eventParam = new Dictionary<string, System.Object>();

                // An Id that passes the test but has no case below keeps this default id with an
                // empty event name.
                string eventId = "TEnterFreeBountyMatchPeopleNum";
                string eventName = string.Empty;
                switch (tableData.Id)
                {
                    case "c5_shangjin_1":
                        eventId = "TEnterFreeBountyMatchPeopleNum";
                        eventName = "进入赏金赛免费场人数";
                        break;
                    case "c5_xunhuisai_1":
                        eventId = "TEnterWorldActivityOneMatchNum";
                        eventName = "进入巡回赛第一场人数";
                        break;
                    case "c5_xunhuisai_2":
                        eventId = "TEnterWorldActivityTwoMatchNum";
                        eventName = "进入巡回赛第二场人数";
                        break;
                    case "c5_xunhuisai_3":
                        eventId = "TEnterWorldActivityThreeMatchNum";
                        eventName = "进入巡回赛第三场人数";
                        break;
                    case "c5_xunhuisai_4":
                        eventId = "TEnterWorldActivityFourMatchNum";
                        eventName = "进入巡回赛第四场人数";
                        break;
                    case "c5_xunhuisai_5":
                        eventId = "TEnterWorldActivityFiveMatchNum";
                        eventName = "进入巡回赛第五场人数";
                        break;
                    case "c5_xunhuisai_6":
                        eventId = "TEnterWorldActivitySixMatchNum";
                        eventName = "进入巡回赛第六场人数";
                        break;

                }



                eventParam.Add(eventId, eventName);
                // The parameter dictionary holds a single entry keyed by the event id itself.
                TalkingDataGA.OnEvent(eventId, eventParam);


            }
        };

        UIEventListener.Get(this.closeButton).onClick = (go) =>
        {
            UIManager.GetInstance().HideWindow(this.windowID);
        };

        UIEventListener.Get(this.cancelButton).onClick = (go) =>//取消匹配
        {

            // Uses roomId from the last JoinSuccess call. The result arrives through
            // onCancelMatch.
            NetConnection.g_pInstance.CancelMatch(roomId);

        };

        // Hooked once on awake and paired with the unhook in OnDestroy, so the singleton does not
        // keep calling into a destroyed window.
        NetConnection.g_pInstance.onJoinSuccess += this.JoinSuccess;
        NetConnection.g_pInstance.onCancelMatch += this.CancelMatch;

    }

    void OnDestroy()
    {
        // Skips unhooking when the connection instance no longer exists.
        if (NetConnection.g_pInstance != null)
        {
            NetConnection.g_pInstance.onJoinSuccess -= this.JoinSuccess;
            NetConnection.g_pInstance.onCancelMatch -= CancelMatch;
        }
    }

    public override void InitWindowData()
    {
        base.InitWindowData();
        // The window opens as a popup, does nothing to other windows when shown, and gets a
        // background collider.
        this.windowData.windowType = UIWindowType.PopUp;
        this.windowData.showMode = UIWindowShowMode.DoNothing;
        this.windowData.colliderMode = UIWindowColliderMode.WithBg;
    }

    /// <summary>
    /// Fills every label from the row's concrete type, builds the reward text str1, and publishes
    /// the match id, type and reward text to GlobalManager. If td matches none of the four types,
    /// the labels keep their earlier values and strMatchReward becomes empty.
    /// </summary>
    public void InitEntryData(ParentTableData td)
    {
        tableData = td;
        entryId = tableData.Id;

        string str1 = string.Empty;
        if (tableData is BountyData)
        {
            BountyData bd = tableData as BountyData;

            this.entryTitleLabel.text = bd.RoomName;

            // A maximum of 0 or less shows "none" and a 60-second estimate. Otherwise it shows a
            // player-count condition with a 6-8 minute estimate.
            if (bd.MaxPlayerNum <= 0)
            {
                this.entryConditionLabel.text = "无";

                this.entryTimeLabel.text = string.Format("约 {0}秒", "60");

            }
            else
            {
                this.entryConditionLabel.text = string.Format("满 {0}人", bd.MaxPlayerNum);

                this.entryTimeLabel.text = string.Format("约 {0}分钟", "6-8");
            }

            // EntryConsumption is a string, and int.Parse throws FormatException if it is not an
            // integer. A fee of 0 or less shows "none".
            if (int.Parse(bd.EntryConsumption) <= 0)
            {
                this.entryFeeLabel.text = "无";
            }
            else
            {
                this.entryFeeLabel.text = string.Format("{0}", bd.EntryConsumption);
            }

            this.entryRewardLabel.text = string.Format("{0}", bd.MaxMoneyReward);
            // The reward amount is hidden when MaxMoneyReward is 0.
            this.entryRewardLabel.gameObject.SetActive(bd.MaxMoneyReward != 0);

            // The coin reward text that GlobalManager.strMatchReward receives for bounty rooms.
            str1 = string.Format("{0}金币", bd.MaxMoneyReward);
            this.coinSprite.atlas = this.bountyAtlas;
            // The sprite name is suffixed with the row Index, so Index 2 gives
            // "C5_OL_shangjinsai_gold2".
            this.coinSprite.spriteName = "C5_OL_shangjinsai_gold" + bd.Index;

            // The fee icon is the resource name looked up from EntryConsumptionID.
            this.entryFeeSprite.spriteName = AppConfig.g_pInfo.FindResInfo(int.Parse(bd.EntryConsumptionID)).strResID;

            this.recordButton.gameObject.SetActive(true);
            this.rewardButton.gameObject.SetActive(true);
        }
        else if (tableData is ChallengeMatchData)//挑战赛
        {
            ChallengeMatchData challengeMatch = tableData as ChallengeMatchData;
            this.entryTitleLabel.text = challengeMatch.RoomName;

            if (challengeMatch.MaxPlayerNum <= 0)
            {
                this.entryConditionLabel.text = "无";
            }
            else
            {
                this.entryConditionLabel.text = string.Format("满 {0}人", challengeMatch.MaxPlayerNum);
            }

            this.entryTimeLabel.text = string.Format("约 {0}分钟", "6-8");
            this.entryFeeLabel.text = string.Format("{0}", challengeMatch.EntryConsumption);

            this.entryRewardLabel.text = string.Format("{0}", 0);
            this.entryRewardLabel.gameObject.SetActive(false);

            this.coinSprite.atlas = this.challengeAtlas;
            // The prize kind comes from the room name. A name containing "奥币" picks the aobi
            // sprite; any other name picks the huafei sprite. RoomPrizes fills both the sprite
            // suffix and str1.
            if (challengeMatch.RoomName.Contains("奥币"))
            {
                this.coinSprite.spriteName = string.Format("c5_ol_tiaozhansai_aobi_{0}",challengeMatch.RoomPrizes);
                str1 = string.Format("{0}奥币", challengeMatch.RoomPrizes);
            }
            else
            {
                this.coinSprite.spriteName=string.Format("c5_ol_tiaozhansai_huafei_{0}", challengeMatch.RoomPrizes) ;
                str1 = string.Format("{0}元话费", challengeMatch.RoomPrizes);
            }

            this.entryFeeSprite.spriteName = AppConfig.g_pInfo.FindResInfo(int.Parse(challengeMatch.EntryConsumptionID)).strResID;

            this.recordButton.gameObject.SetActive(true);
            this.rewardButton.gameObject.SetActive(true);
        }
        else if (tableData is TourMatchData)//巡回赛
        {
            // Tour rows show fixed condition and time text. str1 stays empty, so strMatchReward is
            // cleared for tour rooms.
            TourMatchData tm = tableData as TourMatchData;
            this.entryTitleLabel.text = tm.RoomName;

            this.entryConditionLabel.text = "无";
            this.entryTimeLabel.text = "60-90秒";
            if (int.Parse(tm.EntryConsumption) <= 0)
            {
                this.entryFeeLabel.text = "无";
            }
            else
            {
                this.entryFeeLabel.text = string.Format("{0}", tm.EntryConsumption);
            }

            this.entryFeeLabel.text = string.Format("{0}", tm.EntryConsumption);

            this.entryRewardLabel.text = string.Format("{0}", 0);
            this.entryRewardLabel.gameObject.SetActive(false);

            this.coinSprite.atlas = this.tourAtlas;
            // The sprite suffix is Index plus 1, so Index 0 gives "car_olx_chengshi_ditutubiao1".
            this.coinSprite.spriteName = "car_olx_chengshi_ditutubiao" + (tm.Index + 1);

            this.entryFeeSprite.spriteName = AppConfig.g_pInfo.FindResInfo(int.Parse(tm.EntryConsumptionID)).strResID;

            // Tour rooms hide the record and reward buttons that the other types show.
            this.recordButton.gameObject.SetActive(false);
            this.rewardButton.gameObject.SetActive(false);
        }
        else if (tableData is ActivityMatchData)//淘汰赛
        {
            ActivityMatchData activityMatch = tableData as ActivityMatchData;
            this.entryTitleLabel.text = activityMatch.RoomName;

            if (activityMatch.MaxPlayerNum <= 0)
            {
                this.entryConditionLabel.text = "无";
            }
            else
            {
                this.entryConditionLabel.text = string.Format("满 {0}人", activityMatch.MaxPlayerNum);
            }

            this.entryTimeLabel.text = string.Format("约 {0}分钟", "6-8");
            if (int.Parse(activityMatch.EntryConsumption) <= 0)
            {
                this.entryFeeLabel.text = "无";
            }
            else
            {
                this.entryFeeLabel.text = string.Format("{0}", activityMatch.EntryConsumption);
            }
            this.entryFeeLabel.text = string.Format("{0}", activityMatch.EntryConsumption);

            this.entryRewardLabel.text = string.Format("{0}", 0);
            this.entryRewardLabel.gameObject.SetActive(false);

            this.coinSprite.atlas = this.challengeAtlas;

            // The activity prize amount comes from the room name, not from a field. An aobi name
            // always gives 200. Otherwise a name containing "50" gives 50 and any other name gives
            // 100.
            if (activityMatch.RoomName.Contains("奥币"))
            {
                this.coinSprite.spriteName = string.Format("c5_ol_tiaozhansai_aobi_{0}", 200);
                str1 = string.Format("{0}奥币", 200);
            }
            else
            {
                this.coinSprite.spriteName = string.Format("c5_ol_tiaozhansai_huafei_{0}", activityMatch.RoomName.Contains("50") ? 50 : 100);
                str1 = string.Format("{0}元话费", activityMatch.RoomName.Contains("50") ? 50 : 100);
            }

            this.entryFeeSprite.spriteName = AppConfig.g_pInfo.FindResInfo(int.Parse(activityMatch.EntryConsumptionID)).strResID;

            this.recordButton.gameObject.SetActive(true);
            this.rewardButton.gameObject.SetActive(true);
        }


        // NGUI resizes the sprite to the native size of whichever sprite was just assigned.
        this.coinSprite.MakePixelPerfect();
        this.entryCountLabel.text = AppConfig.g_pInfo.compotetionOnLineNum(tableData.Id).ToString();


        // These globals carry the chosen match to code outside this window.
        GlobalManager.Instance.strMatchId = tableData.Id;
        GlobalManager.Instance.nMatchType = tableData.MatchType;
        GlobalManager.Instance.strMatchReward = str1;

        // Called for its effect only; the return value is discarded.
        AppConfig.g_pInfo.IsShowLargeChargeItem();//是否显示大额充值奖励
    }
    //报名成功界面
    private void JoinSuccess(string roomid, int people, bool start)//报名成功的回调事件    roomid:当前要加入的比赛房间，people是开赛还需的人数，start 是否开赛
    {
        // Only the first callback for a sign-up opens the panel, starts the countdown and logs.
        // Later calls only refresh roomId and the people count.
        if (this.entrySuccessSprite.activeSelf == false)
        {
            this.entrySuccessSprite.SetActive(true);
            this.cancelButton.SetActive(false);//取消按钮  =false
            // Started by string name with an argument, because StopCoroutine("CountDown") can stop
            // only coroutines started by name.
            StartCoroutine("CountDown", 0);

            Dictionary<string, System.Object> eventParam = new Dictionary<string, System.Object>();

            // Rooms with no case below keep this default id and an empty name.
            string eventId = "TEnterOneThousandBountyMatchPeopleNum";
            string eventName = string.Empty;
            switch (tableData.Id)
            {
                case "c5_shangjin_2":
                    eventId = "TEnterOneThousandBountyMatchPeopleNum";
                    eventName = "进入赏金赛1000金币场人数";
                    break;
                case "c5_shangjin_3":
                    eventId = "TEnterFiveThousandBountyMatchPeopleNum";
                    eventName = "进入赏金赛5000金币场人数";
                    break;
                case "c5_shangjin_4":
                    eventId = "TEnterTenThousandBountyMatchPeopleNum";
                    eventName = "进入赏金赛10000金币场人数";
                    break;
                case "c5_shangjin_5":
                    eventId = "TEnterFiftyThousandBountyMatchPeopleNum";
                    eventName = "进入赏金赛50000金币场人数";
                    break;
                case "c5_tiaozhan_1":
                    eventId = "TEnterOneRMBChallengeMatchPeopleNum";
                    eventName = "进入挑战赛1元话费赛人数";
                    break;
                case "c5_tiaozhan_2":
                    eventId = "TEnterTwoRMBChallengeMatchPeopleNum";
                    eventName = "进入挑战赛2元话费赛人数";
                    break;
                case "c5_tiaozhan_3":
                    eventId = "TEnterFiveRMBChallengeMatchPeopleNum";
                    eventName = "进入挑战赛5元话费赛人数";
                    break;
                case "c5_tiaozhan_4":
                    eventId = "TEnterTenRMBChallengeMatchPeopleNum";
                    eventName = "进入挑战赛10元话费赛人数";
                    break;
                case "c5_tiaozhan_5":
                    eventId = "TEnterFiftyAoBiChallengeMatchPeopleNum";
                    eventName = "进入挑战赛50奥币赛人数";
                    break;
                case "c5_tiaozhan_6":
                    eventId = "TEnterOneHundredAoBiChallengeMatchPeopleNum";
                    eventName = "进入挑战赛100奥币赛人数";
                    break;
                case "c5_huodongsai_2":
                    eventId = "TEnterFiftyRMBActivityMatchPeopleNum";
                    eventName = "进入活动赛事50元话费赛人数";
                    break;
                case "c5_huodongsai_3":
                    eventId = "TEnterTwoHundredRMBActivityMatchPeopleNum";
                    eventName = "进入活动赛事200奥币赛人数";
                    break;
                case "c5_huodongsai_4":
                    eventId = "TEnterOneHundredRMBActivityMatchPeopleNum";
                    eventName = "进入活动赛事100元话费赛人数";
                    break;

            }



            eventParam.Add(eventId, eventName);
            TalkingDataGA.OnEvent(eventId, eventParam);

            // MatchType 2 also bumps a stored counter and logs the running sign-up count.
            if (tableData.MatchType == 2) //淘汰赛
            {
                Dictionary<string, System.Object> eventParam1 = new Dictionary<string, System.Object>();
                int clickCount = TalkData.getNumberAndAddCount("TClickEliminateSignSuccessNum");
                string str = string.Format("第{0}次淘汰赛报名成功", clickCount);
                eventParam1.Add("TClickEliminateSignSuccessNum", str);
                TalkingDataGA.OnEvent("TClickEliminateSignSuccessNum", eventParam1);
            }
        }



        roomId = roomid;//比赛房间id
        // The [99ff66]...[-] markup is NGUI colour syntax and colours only the count.
        this.entrySuccessPeopleLabel.text = string.Format("再进入[99ff66]{0}[-]人即可开赛...", people);//报名成功界面下方文字
        // When start is true, the countdown stops, the panel closes and the wait window opens with
        // the room id and the row's PromotionNum.
        if (start)//是否开赛
        {
            StopCoroutine("CountDown");
            this.entrySuccessSprite.SetActive(false);

            UIEntryWait entryWait = UIManager.GetInstance().ShowWindow(WindowID.WindowID_EntryWait, null) as UIEntryWait;
            entryWait.Init(roomId, 0, tableData.PromotionNum, false);
           

            Dictionary<string, System.Object> eventParam1 = new Dictionary<string, System.Object>();
            // getNumberAndAddCount returns a stored count for this key that is also incremented,
            // and the count becomes part of the logged text.
            int clickCount = TalkData.getNumberAndAddCount("TEnterEliminateSignWaitNum");
            string str = string.Format("第{0}次进入淘汰赛报名等待", clickCount);
            eventParam1.Add("TEnterEliminateSignWaitNum", str);
            TalkingDataGA.OnEvent("TEnterEliminateSignWaitNum", eventParam1);
        }
    }
    private void CancelMatch(bool success)
    {
        // On success the countdown stops and the panel hides, so the next JoinSuccess counts as a
        // fresh first call. On failure only a toast is shown and the panel stays open.
        if (success)
        {
            StopCoroutine("CountDown");
            this.entrySuccessSprite.SetActive(false);

            Dictionary<string, System.Object> eventParam = new Dictionary<string, System.Object>();
            eventParam.Add("TEliminateSignWaitReturnNum", "取消报名次数");
            TalkingDataGA.OnEvent("TEliminateSignWaitReturnNum", eventParam);
        }
        else
        {
            UIToast.Instance.SetText("当前比赛已经开始，不可取消");
        }
    }

    /// <summary>
    /// Shows a random expected wait and an elapsed-time clock that ticks once a second. Both use a
    /// DateTime starting at zero formatted as mm:ss, so 30 seconds reads "00:30".
    /// </summary>
    private IEnumerator CountDown(int count)
    {
        DateTime dt2 = new DateTime();
        // Unity's integer Range excludes the upper bound, giving 18 to 44 seconds.
        int dt = UnityEngine.Random.Range(18, 45);//求出时间
        DateTime dt1 = new DateTime();
        dt1 = dt1.AddSeconds(dt);

        this.entrySuccessWaitingLabel.text = string.Format("预计时间:{0}", dt1.ToString("mm:ss"));

        // Starting from count 0, this runs dt + 1 ticks. With dt = 30 the clock reaches 00:31
        // before the cancel button appears.
        while (count <= dt)
        {
            yield return new WaitForSeconds(1.0f);
            count += 1;
            dt2 = dt2.AddSeconds(1);
            this.entrySuccessWaitLabel.text = string.Format("实际时间:{0}", dt2.ToString("mm:ss"));
        }

        this.cancelButton.SetActive(true);//取消按钮显示
        // count only grows, so this loop keeps ticking until JoinSuccess or CancelMatch stops the
        // coroutine.
        while (count > dt)
        {
            yield return new WaitForSeconds(1.0f);
            count += 1;
            dt2 = dt2.AddSeconds(1);
            this.entrySuccessWaitLabel.text = string.Format("实际时间:{0}", dt2.ToString("mm:ss"));
        }
        this.entrySuccessWaitLabel.text = string.Empty;



    }

}
