/*
 * Runs the end-of-race results screen. On awake it picks one of three sets of four result rows and
 * a matching header, depending on whether the current room's arena is a grand prix, a friend match
 * or neither, and it hooks up the return button. Start fills those rows in order from the current
 * reward array. It also works out whether the local racer placed within the leading places for
 * that field size, and may open an activity package window when the racer did not. Returning to
 * the menu leaves the race, clears road items and loads the main menu scene through a loading
 * prefab.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common;
using APP;

namespace TinyFrameWork
{
    public class UIMatchResult : UIBaseWindow
    {
        /// <summary>
        /// Assigned in InitWindowOnAwake, so it points at whichever instance awoke most recently.
        /// </summary>
        public static UIMatchResult instance;
        Transform resultItem0;
        Transform resultItem1;
        Transform resultItem2;
        Transform resultItem3;
        /// <summary>
        /// Holds the row components in display order, filled once in InitWindowOnAwake. Start
        /// indexes it by reward position, so a reward array longer than the four rows added here
        /// would index past its end.
        /// </summary>
        List<UIMatchResultItem> resultItemList = new List<UIMatchResultItem>();

        GameObject btnReturn;
        GameObject btnRestart;
        UILabel rateLabel;
        UILabel rateTitleLabel;
        Transform rewardTitle;
        Transform friendTitle;
        Transform title;
        Transform rateTitle;
        UISprite topIconSprite;

        /// <summary>
        /// Set in Start to true only when the local racer's reward entry is at index 0.
        /// </summary>
        bool win;

        /// <summary>
        /// Set in Start when the local racer is found in the rewards and is within the leading
        /// places for the field size. ReturnMainMenu reads it to decide whether to stop an NPC
        /// voice clip.
        /// </summary>
        bool iswin;

        public UIMatchResult()
            : base()
        { }

        /// <summary>
        /// Stops the two race clips before playing the result clip at the origin with its last
        /// argument false, then sends two analytics events.
        /// </summary>
        public override void ShowWindow()
        {
            gameObject.SetActive(true);
            AudioManager.GetInstance.StopPlay(AudioManager.GetInstance.comeonClip);
            AudioManager.GetInstance.StopPlay(AudioManager.GetInstance.races);
            AudioManager.GetInstance.Play(AudioManager.GetInstance.resultClip, Vector3.zero, false);

            #region 统计点
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            TalkingDataGA.OnEvent("EndGame", dictionary);

            // The second event carries the counter value returned for this key, formatted into a
            // Chinese label string.
            Dictionary<string, object> gameCountServerByRENNOVEX = new Dictionary<string, object>();
            string key = "endGameCountByRENNOVEX";
            int count = TalkData.getNumberAndAddCount(key);
            string ccc = string.Format("第{0}次局结束", count);
            gameCountServerByRENNOVEX.Add("endGameCountByRENNOVEX", ccc);
            TalkingDataGA.OnEvent("endGameCountByRENNOVEX", gameCountServerByRENNOVEX);
            #endregion
        }

        /// <summary>
        /// Dereferences the current room to choose the layout, so that room must already be set
        /// when this window awakes.
        /// </summary>
        public override void InitWindowOnAwake()
        {
            instance = this;
            windowID = WindowID.WindowID_MatchResult;
            base.InitWindowOnAwake();

            // Sets the window's show mode, type and collider mode through the override below.
            InitWindowData();

            btnReturn = GameUtility.FindDeepChild(gameObject, "BtnReturn").gameObject;
            UIEventListener.Get(btnReturn).onClick += ReturnMainMenu;
            title = GameUtility.FindDeepChild(gameObject, "title");
            rewardTitle = GameUtility.FindDeepChild(gameObject, "BigRewardtitle");
            rateTitle = GameUtility.FindDeepChild(gameObject, "RateRewardtitle");
            friendTitle = GameUtility.FindDeepChild(gameObject, "FriendRewardtitle");

            topIconSprite = GameUtility.FindDeepChild<UISprite>(gameObject, "TopIconSprite");
            // A null arena item skips both special layouts and falls through to the default rows.
            APP.ArenaItem areaItem = APP.AppConfig.g_pInfo.pCurrentRoom.GetAreanItem();
            if (areaItem != null && areaItem.IsGrandPrix())
            {
                // The grand prix layout uses the item_N objects and shows only the big-reward
                // header.
                resultItem0 = GameUtility.FindDeepChild(gameObject, "item_0");
                resultItem1 = GameUtility.FindDeepChild(gameObject, "item_1");
                resultItem2 = GameUtility.FindDeepChild(gameObject, "item_2");
                resultItem3 = GameUtility.FindDeepChild(gameObject, "item_3");
                resultItemList.Add(resultItem0.GetComponent<UIMatchResultItem>());
                resultItemList.Add(resultItem1.GetComponent<UIMatchResultItem>());
                resultItemList.Add(resultItem2.GetComponent<UIMatchResultItem>());
                resultItemList.Add(resultItem3.GetComponent<UIMatchResultItem>());

                title.gameObject.SetActive(false);
                rateTitle.gameObject.SetActive(false);
                rewardTitle.gameObject.SetActive(true);
                friendTitle.gameObject.SetActive(false);
            }
            else if (areaItem != null && areaItem.IsFriendPK())
            {
                // The friend match layout uses the friend_N objects and shows only the friend
                // header.
                resultItem0 = GameUtility.FindDeepChild(gameObject, "friend_0");
                resultItem1 = GameUtility.FindDeepChild(gameObject, "friend_1");
                resultItem2 = GameUtility.FindDeepChild(gameObject, "friend_2");
                resultItem3 = GameUtility.FindDeepChild(gameObject, "friend_3");
                resultItemList.Add(resultItem0.GetComponent<UIMatchResultItem>());
                resultItemList.Add(resultItem1.GetComponent<UIMatchResultItem>());
                resultItemList.Add(resultItem2.GetComponent<UIMatchResultItem>());
                resultItemList.Add(resultItem3.GetComponent<UIMatchResultItem>());

                title.gameObject.SetActive(false);
                rateTitle.gameObject.SetActive(false);
                rewardTitle.gameObject.SetActive(false);
                friendTitle.gameObject.SetActive(true);
            }
            else
            {
                // The default layout uses the itemN objects and shows the plain title header.
                resultItem0 = GameUtility.FindDeepChild(gameObject, "item0");
                resultItem1 = GameUtility.FindDeepChild(gameObject, "item1");
                resultItem2 = GameUtility.FindDeepChild(gameObject, "item2");
                resultItem3 = GameUtility.FindDeepChild(gameObject, "item3");
                resultItemList.Add(resultItem0.GetComponent<UIMatchResultItem>());
                resultItemList.Add(resultItem1.GetComponent<UIMatchResultItem>());
                resultItemList.Add(resultItem2.GetComponent<UIMatchResultItem>());
                resultItemList.Add(resultItem3.GetComponent<UIMatchResultItem>());

                if (!APP.AppConfig.g_pInfo.IsGambingEnabled)
                {
                    rateTitle.gameObject.SetActive(false);
                    title.gameObject.SetActive(true);
                    // The rows are stacked 80 units apart, at y = -32, -112, -192 and -272.
                    resultItem0.localPosition = Vector3.down * 32;
                    resultItem1.localPosition = Vector3.down * 112;
                    resultItem2.localPosition = Vector3.down * 192;
                    resultItem3.localPosition = Vector3.down * 272;
                }
                else
                {
                    rateTitle.gameObject.SetActive(false);
                    title.gameObject.SetActive(true);
                    resultItem0.localPosition = Vector3.down * 32;
                    resultItem1.localPosition = Vector3.down * 112;
                    resultItem2.localPosition = Vector3.down * 192;
                    resultItem3.localPosition = Vector3.down * 272;
                }
                rewardTitle.gameObject.SetActive(false);
                friendTitle.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Runs after InitWindowOnAwake has filled resultItemList, and builds every row from
        /// AppConfig.g_pInfo.pCurrentReward.
        /// </summary>
        void Start()
        {
            APP.AppConfig entity = APP.AppConfig.g_pInfo;
            RewardData[] rwd = entity.pCurrentReward;
            // With two rewards both filled rows move down one slot. Row 0 is copied before row 1
            // is overwritten, so in the default layout row 0 goes from -32 to -112 and row 1 goes
            // from -112 to -192.
            if (rwd != null && rwd.Length == 2)
            {
                resultItemList[0].transform.localPosition = resultItemList[1].transform.localPosition;
                resultItemList[1].transform.localPosition = resultItemList[2].transform.localPosition;
            }
            if (rwd != null && rwd.Length > 0)
                topIconSprite.spriteName = "c5OL_pp_tx" + entity.GetRoomedRacerIcon(rwd[0].nRacerIndexInRoom, rwd[0].strRacerID);
            if (rwd != null)
            {
                int temp_bankerReward = 0;
                string temp_bankerName = string.Empty;
                for (int i = 0; i < rwd.Length; i++)
                {
                    // Each row is cleared before being filled. Rows past rwd.Length are not
                    // touched here and keep whatever state they already had.
                    resultItemList[i].DeInitItem();
                    resultItemList[i].InitItem(rwd[i], i, rwd.Length);
                    // The local racer is identified by the racer id of the in-game car controller,
                    // not by the user id.
                    if (rwd[i].strRacerID == InGameCtrl.Instance.carCtrl.carAttri.strRacerid)
                    {
                        iswin = true;
                        // The cutoff for placing is that 2 racers count only the first, while 3 or
                        // 4 racers count the first two. Any other length leaves iswin true. For
                        // example, with 4 racers and the local racer at index 2, iswin becomes
                        // false.
                        switch (rwd.Length)
                        {
                            case 2:
                                if (i >= 1)
                                {
                                    iswin = false;
                                }
                                break;
                            case 3:
                                if (i >= 2)
                                {
                                    iswin = false;
                                }
                                break;
                            case 4:
                                if (i >= 2)
                                {
                                    iswin = false;
                                }
                                break;
                            default:
                                break;
                        }
                        // The total starts as the base reward plus the gambling reward.
                        int rewardcount = rwd[i].nRewardType + rwd[i].nRewardGambling;
                        //多人PK模式电竞币奖励去掉竞猜的奖励数量（因为竞猜目前只有两人或三人赛排行榜）
                        APP.ArenaItem arenaItem = APP.AppConfig.g_pInfo.pCurrentRoom.GetAreanItem();
                        if (arenaItem != null && arenaItem.IsGrandPrix())
                        {
                            rewardcount = rwd[i].nRewardType;
                        }

                        #region 统计点
                        // Sent for the local racer whether or not it placed, with a zero-based
                        // position. Third of four gives "4个参赛者" and "我的排名2".
                        Dictionary<string, object> gameCountServerByRENNOVEX = new Dictionary<string, object>();
                        string totalPeopleCount = string.Format("{0}个参赛者", rwd.Length);
                        string myPlace = string.Format("我的排名{0}", i);
                        gameCountServerByRENNOVEX.Add("totalPlayerNum", totalPeopleCount);
                        gameCountServerByRENNOVEX.Add("myPlace", myPlace);
                        TalkingDataGA.OnEvent("winGame", gameCountServerByRENNOVEX);
                        #endregion

                        // A racer that did not place gets push package 0, but only when the
                        // activity package is open and that package exists.
                        if (!iswin)
                        {
                            if (APP.AppConfig.g_pInfo.ActivityPackageIsOpen)
                            {
                                APP.ChargeItem charge = APP.AppConfig.g_pInfo.GetPushPackage(0);

                                if (charge != null)
                                {
                                    UIActivityPackage package = UIManager.GetInstance().ShowWindow(WindowID.WindowID_ActivityPackage) as UIActivityPackage;
                                    package.ShowPackage(charge);
                                }
                            }

                        }
                        win = (i == 0);
                    }
                    // The banker's gambling reward and display name are captured only when the
                    // banker finished at index 0.
                    if (rwd[i].strRacerID == APP.AppConfig.g_pInfo.pCurrentRoom.strBankerID && i == 0)
                    {
                        temp_bankerReward = rwd[i].nRewardGambling;
                        temp_bankerName = entity.GetRoomedRacerName(rwd[i].nRacerIndexInRoom, rwd[i].strRacerID);
                    }

                }
            }
            // Runs even when the reward array is null, so the connection-waiting overlay is always
            // hidden here.
            UIConnectionWaiting.Instance.Hide("UIMatchRe Start");
        }

        /// <summary>
        /// Called from InitWindowOnAwake after the base awake logic.
        /// </summary>
        public override void InitWindowData()
        {
            base.InitWindowData();
            windowData.showMode = UIWindowShowMode.HideOther;
            windowData.windowType = UIWindowType.Normal;
            windowData.colliderMode = UIWindowColliderMode.Normal;
        }


        /// <summary>
        /// This overload matches the UIEventListener click delegate and forwards to the
        /// parameterless version.
        /// </summary>
        void ReturnMainMenu(GameObject go)
        {
            ReturnMainMenu();
            // 退出场景后，界面会被销毁。销毁的界面会出现BUG
            //移除监听
            UIEventListener.Get(btnReturn).onClick -= ReturnMainMenu;
        }

        /// <summary>
        /// Every branch below sets the main menu as the next window. They differ only in whether
        /// guide flag 0 is sent to the server or an NPC clip is stopped.
        /// </summary>
        private void ReturnMainMenu()
        {
            #region 统计点
            Dictionary<string, object> gameCountServerByRENNOVEX = new Dictionary<string, object>();
            string key = "endGameBackCountByRENNOVEX";
            int count = TalkData.getNumberAndAddCount(key);
            string ccc = string.Format("第{0}次局结束游戏返回匹配", count);
            gameCountServerByRENNOVEX.Add("endGameBackCountByRENNOVEX", ccc);

            TalkingDataGA.OnEvent("endGameBackCountByRENNOVEX", gameCountServerByRENNOVEX);
            #endregion

            // When neither guide flag is set, or the player is new, guide flag 0 is sent to the
            // server before the next window is chosen.
            if (!APP.AppConfig.g_pInfo.IsFishGuideFlgExist(
                                                            (int)FishGuideFlg.PANZHUANG_PERSON_OK) &&
                                                            !APP.AppConfig.g_pInfo.IsFishGuideFlgExist(
                                                            (int)FishGuideFlg.SSCC_PERSON_OK)
            )
            {
                NetConnection.g_pInstance.SetToSrvGuideFlgGameIn(0);
                GlobalManager.Instance.SetNextWindow(WindowID.WindowID_MainMenu);
            }
            else if (APP.AppConfig.g_pInfo.isNewPlayer)
            {
                NetConnection.g_pInstance.SetToSrvGuideFlgGameIn(0);
                GlobalManager.Instance.SetNextWindow(WindowID.WindowID_MainMenu);
            }
            else if (!APP.AppConfig.g_pInfo.IsFishGuideFlgExist(
                                                            (int)FishGuideFlg.AD_END) &&
                                                            APP.AppConfig.g_pInfo.IsFishGuideFlgExist(
                                                            (int)FishGuideFlg.PANZHUANG_PERSON_OK))
            {
                // Indexes the first arena item, so the arena list must not be empty. The
                // PLAYER_AD_4 clip is stopped when the racer did not place or that arena's enter
                // count is 2.
                if (!iswin || APP.AppConfig.g_pInfo.GetArenaItems()[0].nEnterCount == 2)
                {
                    GlobalManager.Instance.SetNextWindow(WindowID.WindowID_MainMenu);
                    AudioManager.GetInstance.StopPlayNpcClip((int)TgcConfig.Id.PLAYER_AD_4);
                }
                else
                {
                    GlobalManager.Instance.SetNextWindow(WindowID.WindowID_MainMenu);
                }
            }
            else if (APP.AppConfig.g_pInfo.GetArenaItems()[0].nEnterCount == 0)
            {
                GlobalManager.Instance.SetNextWindow(WindowID.WindowID_MainMenu);
            }
            else
            {
                GlobalManager.Instance.SetNextWindow(WindowID.WindowID_MainMenu);
            }

            // Leaves the race and destroys the road items before the loading prefab starts loading
            // the MainMenu scene.
            NetConnection.g_pInstance.ExitRace();
            RoadItemManager.Instance.DestoryALLItem();

            GameObject go = UnityEngine.Object.Instantiate(BundleManager.LoadPrefab("Loading", "uiprefab")) as GameObject;
            // The loading prefab is parented under the UI root and reset to unit scale at the
            // local origin.
            go.transform.parent = UIManager.GetInstance().UIRoot;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            go.GetComponent<Loading>().LoadScene("MainMenu");
        }




        /// <summary>
        /// Counts the label up from 0 by max(1, number / 50) per frame. For number 120 the step is
        /// 2, so the label shows 0, 2 … 120 over 61 frames. For 125 the last value shown is 124. A
        /// negative number leaves the label unchanged.
        /// </summary>
        IEnumerator ScrollNumber(UILabel label, int number)
        {
            int from = 0;
            int offset = Mathf.Max(1, number / 50);
            while (from <= number)
            {
                label.text = from.ToString();
                yield return null;
                from += offset;
            }
        }


    }
}
