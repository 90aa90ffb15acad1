/*
 * Runs the matchmaking window: it shows up to four racer slots, counts down the match timer, and
 * loads the race map in the background once the server reports a match. InitWindowOnAwake
 * subscribes handlers to NetConnection events, and OnDestroy removes them. ShowWindow resets
 * per-match state, then half a second later calls Init with no arena item, unless a caller has
 * already called Init. RoomMatchedPeople fills the slots and sets matchedPeople, which
 * PlayEffectWaitLoading uses to show loading bars before it starts LoadScene. The held scene load
 * is released by EnterScene, or by a cancel that arrives after loading has reached 0.9.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using APP;
using TinyFrameWork;
using UnityEngine;

namespace TinyFrameWork
{
    public class UIMatching : UIBaseWindow
    {
        /// <summary>
        /// Slot components in the order Item0 to Item3; indexes 0 to 3 act as racer positions in
        /// RoomMatchedPeople, Init and PlayEffectWaitLoading.
        /// </summary>
        private List<UIMatchingItem> matchingItemList = new List<UIMatchingItem>();
        private GameObject matchItemsObj;
        private GameObject matchTopTimeObj;
        private Transform matchingItem0;
        private Transform matchingItem1;
        private Transform matchingItem2;
        private Transform matchingItem3;
        private Transform tBtnReuturn;
        private UILabel lbCountDown;
        const string RATE_TIP = "坐庄成功可通杀所有对手！赔率[FFA900]{1}[-]";
        private static TinyFrameWork.UIMatching instance;
        /// <summary>
        /// Racer count from the last room update; it is reset to 0 when an update carries no
        /// racers, and it limits how many loading bars are shown.
        /// </summary>
        int matchedPeople = 0;
        /// <summary>
        /// Set once LoadScene sees the load progress reach 0.9; it decides whether a cancel during
        /// loading releases the scene or only flags the loss.
        /// </summary>
        private bool isLoadSuccess = false;
        private UILabel lbUpTip;
        /// <summary>
        /// Seconds left on the countdown; PlaySound subtracts one per tick, a bidding event sets it
        /// to 5 and a successful match sets it to 30.
        /// </summary>
        private float totalMatchTime = 0;
        /// <summary>
        /// Makes sure ForceExitRoom is sent at most once per showing; ShowWindow clears it.
        /// </summary>
        private bool isReconnect = false;
        private int nMapid;
        private int nItemid;

        int rateNumber = 0;
        private bool isInviter;
        /// <summary>
        /// Arena item ID from Init, or 0 when Init gets no item; an ID of 4 keeps the return button
        /// visible even after several racers have matched.
        /// </summary>
        private int roomIndex;
        public GameObject MatchEffect;

        public UIMatching()
        {

        }

        /// <summary>
        /// Clears the per-match flags and the landlord ID, and calls EndMatch on the connection
        /// before it schedules DelayInit. The countdown starts again from the configured match
        /// time.
        /// </summary>
        public override void ShowWindow()
        {
            base.ShowWindow();
            totalMatchTime = APP.AppConfig.g_pInfo.GetMatchTime;
            rateNumber = 0;
            isLoadSuccess = false;
            isReconnect = false;
            isInviter = false;
            zhuangjiaID = string.Empty;
            NetConnection.g_pInstance.EndMatch();
            StartCoroutine(DelayInit());
        }

        /// <summary>
        /// The four slots must exist as Item0 to Item3 under this object, because GetComponent is
        /// called straight on each find result. The handlers subscribed here stay attached until
        /// OnDestroy, so events also arrive while the window is hidden; only the bidding handler
        /// checks activeSelf.
        /// </summary>
        public override void InitWindowOnAwake()
        {
            instance = this;
            this.windowID = WindowID.WindowID_Matching;
            base.InitWindowOnAwake();
            this.InitWindowData();
            matchItemsObj = GameUtility.FindDeepChild(gameObject, "MatchItemsObject").gameObject;
            matchingItem0 = GameUtility.FindDeepChild(gameObject, "Item0");
            matchingItem1 = GameUtility.FindDeepChild(gameObject, "Item1");
            matchingItem2 = GameUtility.FindDeepChild(gameObject, "Item2");
            matchingItem3 = GameUtility.FindDeepChild(gameObject, "Item3");
            matchingItemList.Add(matchingItem0.GetComponent<UIMatchingItem>());
            matchingItemList.Add(matchingItem1.GetComponent<UIMatchingItem>());
            matchingItemList.Add(matchingItem2.GetComponent<UIMatchingItem>());
            matchingItemList.Add(matchingItem3.GetComponent<UIMatchingItem>());
            lbCountDown = GameUtility.FindDeepChild<UILabel>(gameObject, "CountDown");
            NetConnection.g_pInstance.onRoomMatched += RoomMatchedPeople;
            NetConnection.g_pInstance.loadGameScene += LoadingGameScene;
            NetConnection.g_pInstance.onSceneLoadingSynced += SyncingSceneLoading;
            NetConnection.g_pInstance.onEnterScene += EnterScene;
            NetConnection.g_pInstance.onMatchCanceled += g_pInstance_onMatchCanceled;
            NetConnection.g_pInstance.onRacerBidding += G_pInstance_onRacerBidding;
            NetConnection.g_pInstance.onUpdateFriendUI += G_pInstance_onUpdateFriendUI;
            tBtnReuturn = GameUtility.FindDeepChild(gameObject, "btnReturn");
            // The click only asks the connection to cancel; the window itself is hidden later by
            // the onMatchCanceled handler through BackArena.
            UIEventListener.Get(tBtnReuturn.gameObject).onClick = (GameObject a) =>
            {
                NetConnection.g_pInstance.CancelMatch();
            };
            lbUpTip = GameUtility.FindDeepChild<UILabel>(gameObject, "uptip-Label");
            tipLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "TipLabel");
            roundLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "RoundLabel");
        }

        /// <summary>
        /// Only the friend-left-room flag is handled: obj2 is put into a toast message, and every
        /// other flag is ignored.
        /// </summary>
        void G_pInstance_onUpdateFriendUI(object sender, NetUpdateFriendUICmd nFlg, object obj1, object obj2)
        {
            if (nFlg == NetUpdateFriendUICmd.Cmd_UpdateFriendLeaveRoom_str_str)
            {
                UIToast.Instance.SetText(string.Format("{0}离开了房间", obj2));
            }
        }

        string zhuangjiaID;
        private int rWin;
        /// <summary>
        /// Events are ignored while the window is hidden, when the landlord ID is empty, or when it
        /// repeats the current one, so each new landlord is handled once per showing. zhuangjiaID
        /// must be non-null for the Equals call; ShowWindow sets it to an empty string.
        /// </summary>
        void G_pInstance_onRacerBidding(string strLandlordId, int nBiddingPoint)
        {
            if (!gameObject.activeSelf)
            {
                return;
            }
            if (string.IsNullOrEmpty(strLandlordId))
            {
                return;
            }
            if (zhuangjiaID.Equals(strLandlordId))
            {
                return;
            }
            zhuangjiaID = strLandlordId;
            RaycastHit raycastHit = new RaycastHit();
            Physics.Raycast(Vector3.zero, Vector3.up, out raycastHit, 1f, 1);
            int notBiddingCount = 0;
            IDCntPair raiseCnt = AppConfig.g_pInfo.pCurrentRoom.GetAreanItem().ClickCnt2RaiseInfo(nBiddingPoint, matchedPeople, out notBiddingCount);
            string raiseCntInfo = string.Empty;
            raiseCntInfo = string.Format("[FFB000]{0}X[-]", raiseCnt.nID);
            for (int i = 0; i < matchingItemList.Count; ++i)
            {
                UIMatchingItem item = matchingItemList[i];
                bool isZhuang = strLandlordId.Equals(item.racerid);
            }

            // With MaxRaiseCnt 5, bid points 0 to 3 take the else branch and cut the countdown to
            // 5 seconds, while points 4 and above leave the countdown unchanged.
            if (nBiddingPoint >= AppConfig.g_pInfo.pCurrentRoom.GetAreanItem().MaxRaiseCnt - 1)
            {
                raiseCntInfo = "[FF0000]MAX[-]";
            }
            else
            {
                totalMatchTime = 5;
            }
        }

        /// <summary>
        /// While a scene load is pending, a cancel before progress 0.9 only sets isShowLost; after
        /// that point it lets the held scene activate and clears the loading flag. With no load,
        /// the window returns to the main menu, and a failure message appears only when
        /// strCancelMsg is non-empty. That message goes to the match-failed window if it exists,
        /// otherwise to a toast.
        /// </summary>
        void g_pInstance_onMatchCanceled(object sender, string strCancelMsg)
        {
            if (async != null)
            {
                if (!isLoadSuccess)
                {
                    GlobalManager.Instance.isShowLost = true;
                }
                else
                {
                    async.allowSceneActivation = true;
                    GlobalManager.Instance.isLoadingScene = false;
                }
            }
            else
            {
                BackArena();
                if (!string.IsNullOrEmpty(strCancelMsg))
                {
                    if (UIMatchFailed.Instance != null)
                    {
                        UIMatchFailed.Instance.SetText("匹配失败~请重新匹配！");
                    }
                    else
                    {
                        UIToast.Instance.SetText("匹配失败~请重新匹配！");
                    }
                }
            }
        }

        /// <summary>
        /// Hides this window and brings back the top bar and the main menu.
        /// </summary>
        private void BackArena()
        {
            UIManager.GetInstance().HideWindow(windowID);
            UIManager.GetInstance().ShowWindow(WindowID.WindowID_TopBar);
            UIManager.GetInstance().ShowWindow(WindowID.WindowID_MainMenu);
        }

        /// <summary>
        /// Lets the scene held by LoadScene activate, then logs an analytics event. It relies on
        /// LoadScene having already set async.
        /// </summary>
        private void EnterScene(object sender, CompetitorInfoWithID[] pRacersInfo)
        {
            async.allowSceneActivation = true;
            GlobalManager.Instance.isLoadingScene = false;
            Dictionary<string, object> dic = new Dictionary<string, object>();
            string value = string.Format("ID：{0}_轮数：{1}_次数：{2}", GlobalManager.Instance.strMatchId, GlobalManager.Instance.nMatchRound, GlobalManager.Instance.nEnterTime);
            dic.Add("strMatchId_nMatchRound_nEnterTime", value);
            TalkingDataGA.OnEvent("TEnterEliminateRoundLoadNum", dic);
        }

        /// <summary>
        /// Updates the slot whose racerid equals nRacerId, then sets every AI slot to 1.15 times
        /// the same percentage, clamped to 100. For example, 80 gives 92 and 90 gives 100.
        /// LoadScene also calls this for the local player, so the AI bars follow whichever update
        /// came last.
        /// </summary>
        private void SyncingSceneLoading(object sender, string nRacerId, int nPercent)
        {
            UIMatchingItem item = matchingItemList.FirstOrDefault(c => c.racerid.Equals(nRacerId));
            if (item != null)
            {
                item.UpdateLoadingProgress(nPercent);
            }
            foreach (UIMatchingItem matchingItem in matchingItemList)
            {
                if (MatchedRacerInfo.IsAI(matchingItem.racerid))
                {
                    matchingItem.UpdateLoadingProgress(Mathf.Clamp((int)(nPercent * 1.15f), 0, 100));
                }
            }
        }

        private void LoadingGameScene(object sender, bool bOK, int nLoadMpID, int nItemID)
        {
            PlayEffectWaitLoading(sender, bOK, nLoadMpID, nItemID);
        }
        /// <summary>
        /// 播放匹配结束特效
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="bOK"></param>
        /// <param name="nLoadMpID"></param>
        /// <param name="nItemID"></param>
        private void PlayEffectWaitLoading(object sender, bool bOK, int nLoadMpID, int nItemID)
        {
            MatchEffect.SetActive(true);
            // The countdown is raised to 30 before the bOK check, so it applies on the failure
            // path as well.
            totalMatchTime = 30;
            if (!bOK)
            {
                GlobalManager.Instance.OutGameShowReconnectWindow();
                return;
            }
            Dictionary<string, object> dic1 = new Dictionary<string, object>();
            string key1 = "successMatchCountByRENNOVEX";
            // The success count returned by TalkData is put into the label of the analytics event.
            int nums = TalkData.getNumberAndAddCount(key1);
            string value1 = string.Format("第{0}次匹配成功", nums);
            dic1.Add(key1, value1);
            TalkingDataGA.OnEvent("successMatchCountByRENNOVEX", dic1);

            lbUpTip.text = "匹配成功！正在进入房间";
            nMapid = nLoadMpID;
            nItemid = nItemID;
            // Only the first matchedPeople slots get a bar; these are the slots RoomMatchedPeople
            // filled from the front.
            for (int i = 0; i < matchedPeople; ++i)
            {
                matchingItemList[i].ShowLoadingBar();
            }
            GlobalManager.Instance.SetMapId(nMapid, nItemID);
            // Stops the countdown that Init started by name; a coroutine started by name can only
            // be stopped by that same name. This keeps the timeout exit from firing during
            // loading.
            StopCoroutine("PlaySound");
            StartCoroutine(LoadScene(nMapid));
        }

        /// <summary>
        /// A null room or racer array sends the player back to the arena and clears the count.
        /// Otherwise the first RacerCount slots, up to four, get racers and the rest are emptied,
        /// so pRacers must hold at least that many entries. With two or more racers the return
        /// button is hidden, unless roomIndex is 4.
        /// </summary>
        private void RoomMatchedPeople(object sender, MatchedRoomInfo pRoomInfo, string strErrMsg, int matchEnd)
        {
            if (pRoomInfo == null || pRoomInfo.pRacers == null)
            {
                BackArena();
                matchedPeople = 0;
                return;
            }
            matchedPeople = pRoomInfo.RacerCount;
            for (int i = 0; i < 4; ++i)
            {
                if (i < matchedPeople)
                {
                    MatchedRacerInfo info = pRoomInfo.pRacers[i];
                    matchingItemList[i].InitItem(info);
                }
                else
                {
                    matchingItemList[i].InitItem(null);
                }
            }
            if (matchedPeople > 1)
            {
                if (roomIndex != 4)
                {
                    tBtnReuturn.gameObject.SetActive(false);
                }
            }
        }

        float startTime;
        /// <summary>
        /// Every 5 seconds of frame time, a random entry from GlobalManager.matchingTips is put
        /// into the tip label. startTime begins at 0, so the first tip appears on the first frame.
        /// </summary>
        void Update()
        {
            startTime -= Time.deltaTime;
            if (startTime <= 0f)
            {
                startTime = 5;
                
                int tipIndex = UnityEngine.Random.Range(0, GlobalManager.Instance.matchingTips.Length - 1);
                tipLabel.text = string.Format("提示:{0}", GlobalManager.Instance.matchingTips[tipIndex]);

                
            }
        }

        bool init = false;
        UILabel tipLabel;
        UILabel roundLabel;
        /// <summary>
        /// Called by other code with an arena item, or by DelayInit with null; setting init stops
        /// DelayInit from calling it a second time. A null item hides the return button and gives a
        /// roomIndex of 0. With no racers known, the player's own info goes into slot 0; otherwise
        /// it goes into the last filled slot, and only when that slot already holds info.
        /// </summary>
        public void Init(ArenaItem item, bool isInviter = false)
        {
            init = true;
            tBtnReuturn.gameObject.SetActive((item != null));
            if (item != null)
            {
                //匹配保存比赛id
                GlobalManager.Instance.strMatchId = item.strMatchMode;
                GlobalManager.Instance.nMatchType = item.matchType;
            }
            this.isInviter = isInviter;
            MatchedRacerInfo info = AppConfig.g_pInfo.MkMyMatchInfo(item);
            if (matchedPeople > 0)
            {
                if (matchingItemList[matchedPeople - 1].m_info != null)
                {
                    matchingItemList[matchedPeople - 1].InitItem(info);
                }
            }
            else
            {
                matchingItemList[0].InitItem(info);
            }
            roomIndex = item != null ? item.GetID() : 0;
            lbUpTip.text = "匹配中";
            StartCoroutine("PlaySound");

            // Shown only for match type 2 when a reward text is present. nMatchRound + 1 is the
            // upcoming round: round 4 gets the final wording, and other rounds show 3 -
            // nMatchRound wins to go. For example, nMatchRound 1 gives round 2 with 2 wins left.
            if(GlobalManager.Instance.nMatchType==2 && !string.IsNullOrEmpty(GlobalManager.Instance.strMatchReward))
            {
                if(GlobalManager.Instance.nMatchRound + 1 == 4)
                {
                    roundLabel.text = string.Format("[56DCFFFF]即将开始[FF6A00FF]第{0}轮[-]终极对决，本轮获得第1名即可获得[FF6A00FF]{1}[-]！[-]", GlobalManager.Instance.nMatchRound+1, GlobalManager.Instance.strMatchReward);
                }
                else
                {
                    roundLabel.text = string.Format("[56DCFFFF]即将开始[FF6A00FF]第{0}轮[-]比赛，再获胜[FF6A00FF]{1}轮[-]即可获得[FF6A00FF]{2}[-]！[-]", GlobalManager.Instance.nMatchRound + 1, 3- GlobalManager.Instance.nMatchRound, GlobalManager.Instance.strMatchReward);
                }
                
            }
            else
            {
                roundLabel.gameObject.SetActive(false);
            }
        }

        public override void InitWindowData()
        {
            base.InitWindowData();
            // Sets the show mode, window type and collider mode in the window data after the base
            // defaults.
            windowData.showMode = UIWindowShowMode.NoNeedBack;
            windowData.windowType = UIWindowType.Normal;
            windowData.colliderMode = UIWindowColliderMode.Normal;
        }

        AsyncOperation async;
        /// <summary>
        /// Loads the scene "Map" plus mapid in the background, with negative IDs becoming Map0, and
        /// holds activation back until EnterScene or a late cancel releases it. While Unity reports
        /// less than 0.9, which is as far as a held load gets, the inner loop steps a local
        /// percentage from 1 to 100, one step per frame. Each step is sent to the server and to the
        /// player's own slot. After 100, the outer loop just waits one frame per check.
        /// </summary>
        IEnumerator LoadScene(int mapid)
        {
            GlobalManager.Instance.isLoadingScene = true;

            Dictionary<string, object> dic = new Dictionary<string, object>();
            string value = string.Format("ID：{0}_轮数：{1}_次数：{2}", GlobalManager.Instance.strMatchId, GlobalManager.Instance.nMatchRound, GlobalManager.Instance.nEnterTime);
            dic.Add("strMatchId_nMatchRound_nEnterTime", value);
            TalkingDataGA.OnEvent("TEnterEliminateRoundMatchSuccessNum", dic);

            if (mapid < 0)
            {
                mapid = 0;
            }
            async = Application.LoadLevelAsync("Map" + mapid);
            async.allowSceneActivation = false;
            int progressValue = 0;
            int targetProgress = 100;
            while (async.progress < 0.9f)
            {
                while (progressValue < targetProgress)
                {
                    ++progressValue;
                    NetConnection.g_pInstance.SyncSceneLoading(progressValue);
                    SyncingSceneLoading(this, APP.AppConfig.g_pInfo.UserID, progressValue);
                    yield return new WaitForEndOfFrame();
                }
                yield return null;
            }
            isLoadSuccess = true;
            GlobalManager.Instance.SetNextWindow(WindowID.WindowID_InGame);
            Dictionary<string, object> dic2 = new Dictionary<string, object>();
            string value2 = string.Format("ID：{0}_轮数：{1}_次数：{2}", GlobalManager.Instance.strMatchId, GlobalManager.Instance.nMatchRound, GlobalManager.Instance.nEnterTime);
            dic2.Add("strMatchId_nMatchRound_nEnterTime", value2);
            TalkingDataGA.OnEvent("TEnterEliminateRoundLoadSuccessNum", dic2);
            // A held AsyncOperation does not finish until allowSceneActivation is set to true, so
            // the coroutine waits here until then.
            yield return async;
        }

        /// <summary>
        /// Removes the same seven handlers that were added in InitWindowOnAwake; this is skipped
        /// when the connection instance is null.
        /// </summary>
        void OnDestroy()
        {
            if (NetConnection.g_pInstance != null)
            {
                NetConnection.g_pInstance.onRoomMatched -= RoomMatchedPeople;
                NetConnection.g_pInstance.loadGameScene -= LoadingGameScene;
                NetConnection.g_pInstance.onSceneLoadingSynced -= SyncingSceneLoading;
                NetConnection.g_pInstance.onEnterScene -= EnterScene;
                NetConnection.g_pInstance.onMatchCanceled -= g_pInstance_onMatchCanceled;
                NetConnection.g_pInstance.onRacerBidding -= G_pInstance_onRacerBidding;
                NetConnection.g_pInstance.onUpdateFriendUI -= G_pInstance_onUpdateFriendUI;
            }
        }



        /// <summary>
        /// Returns only the seconds part of t, truncated toward zero. For example, 75.5 gives 15 (1
        /// minute removed) and -7 gives -7 (0 minutes).
        /// </summary>
        private int FormatTime(float t)
        {
            int minTime = (int)(t / 60);
            int secTime = (int)t - minTime * 60;
            return secTime;
        }

        /// <summary>
        /// Plays a tick each second, takes one off totalMatchTime and shows the seconds, clamped so
        /// they never go below 0. When the seconds drop below -5, for example at -6 (six ticks
        /// after 0 is first shown), it forces the player out of the room once and ends.
        /// </summary>
        private IEnumerator PlaySound()
        {
            AudioClip clip = AudioManager.GetInstance.pipeidaojishi;
            while (true)
            {
                AudioManager.GetInstance.Play(clip, Vector3.zero, false, 0f);
                this.totalMatchTime -= 1;
                int sec = FormatTime(totalMatchTime);
                if (sec < -5)
                {
                    if (!isReconnect)
                    {
                        NetConnection.g_pInstance.ForceExitRoom();
                        isReconnect = true;
                    }
                    break;
                }
                string time = string.Format("{0}", Mathf.Clamp(sec, 0, int.MaxValue));
                lbCountDown.text = time;
                yield return new WaitForSeconds(1f);
            }
        }

        /// <summary>
        /// The half-second wait gives other code time to call Init with a real arena item before
        /// the null fallback is used.
        /// </summary>
        IEnumerator DelayInit()
        {
            yield return new WaitForSeconds(0.5f);
            if (!init)
            {
                Init(null);
            }
        }
    }
}
