/*
 * Builds and drives the arena room-selection window: on awake it finds its child widgets, creates
 * one UIArenaRommItem per ArenaItem from AppConfig, and wires up the start, rule, gold and
 * add-friend buttons. Choosing a room, either by clicking a room button or through ShowWindow's
 * call with index 0, goes through UpdateChosen. UpdateChosen highlights the button, eases the
 * progress bar toward a target in Update, switches the right-hand panel, fills the reward icons
 * and shows the entry cost. The start button runs CheckStartMatch against the room at curIndex.
 * Reward icons call back through the static Instance to show and hide an info panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using APP;
using System;

namespace TinyFrameWork
{
    public class UIArena : UIBaseWindow
    {

        #region
        // 点击开始按钮，开始匹配或付赏金
        public GameObject BtnStart;
        #endregion

        private bool isHadShown;

        /// <summary>
        /// Arena configs from AppConfig.g_pInfo.GetArenaItems; position i is the room whose button
        /// carries index i, so curIndex indexes straight into this array.
        /// </summary>
        public ArenaItem[] Items;

        /// <summary>
        /// Reward icon widgets found under this window; FillItem writes reward i of the chosen room
        /// into entry i.
        /// </summary>
        private List<UIArenaItem> listArenaItem = new List<UIArenaItem>();

        /// <summary>
        /// Room buttons created in InitWindowOnAwake, one per Items entry and in the same order.
        /// </summary>
        private List<UIArenaRommItem> listArenaRoom = new List<UIArenaRommItem>();

        #region
        /*******************************
     * 一些描述比赛规则！！
     * 
     **************************************/
        private string ruleStr0 = "1、本场匹配方式为2人、3人、4人随机自由匹配！\n2、本场免费进入，第1名最高可获得200金币！\n3、本场一局比赛时间约为60-90秒！\n4、本赛事赛道设置有增益或减益型赛道事件或障碍等！\n5、收集氮气瓶可使用氮气加速，速度成倍提升哦！\n6、本赛事赛道放置有免费道具，道具最多可携带1个，仅限本局有效，灵活利用道具可助您取得优势";
        private string ruleStr1 = "1、本场匹配方式为2人、3人、4人随机自由匹配！\n2、本场单局需缴纳参赛费2000金币，根据参赛人数第1名最高可获得5100金币（4人场）！\n3、本场一局比赛时间约为60-90秒！\n4、本赛事赛道设置有增益或减益型赛道事件或障碍等！\n5、收集氮气瓶可使用氮气加速，速度成倍提升哦！\n6、本赛事赛道放置有免费道具，道具最多可携带1个，仅限本局有效，灵活利用道具可助您取得优势";
        private string ruleStr2 = "1、本场匹配方式为2人、3人、4人随机自由匹配！\n2、本场单局需缴纳参赛费5000金币，根据参赛人数第1名最高可获得12750金币（4人场）！\n3、本场一局比赛时间约为60-90秒！\n4、本赛事赛道设置有增益或减益型赛道事件或障碍等！\n5、收集氮气瓶可使用氮气加速，速度成倍提升哦！\n6、本赛事赛道放置有免费道具，道具最多可携带1个，仅限本局有效，灵活利用道具可助您取得优势";
        private string ruleStr3 = "1、本场匹配方式为2人、3人、4人随机自由匹配！\n2、本场单局需缴纳参赛费10000金币，根据参赛人数第1名最高可获得25500金币（4人场）！\n3、本场一局比赛时间约为60-90秒！\n4、本赛事赛道设置有增益或减益型赛道事件或障碍等！\n5、收集氮气瓶可使用氮气加速，速度成倍提升哦！\n6、本赛事赛道放置有免费道具，道具最多可携带1个，仅限本局有效，灵活利用道具可助您取得优势";
        private string ruleStr4 = "1、本场匹配方式为2人、3人、4人随机自由匹配！\n2、本场单局需缴纳参赛费20000金币，根据参赛人数第1名最高可获得51000金币（4人场）！\n3、本场一局比赛时间约为60-90秒！\n4、本赛事赛道设置有增益或减益型赛道事件或障碍等！\n5、收集氮气瓶可使用氮气加速，速度成倍提升哦！\n6、本赛事赛道放置有免费道具，道具最多可携带1个，仅限本局有效，灵活利用道具可助您取得优势";
        private string ruleStr5 = "1、系统每日会根据在线时长分5次赠送一定数量的金币，等级越高赠送越多；\n2、当金币数量低于3000时，系统会根据等级，自动回复金币，等级越高，回复上限越高；\n3、新手登陆前7天，每天均可领取新手福利，记得及时领取；\n4、每日签到可获得数量不等的金币，连续签到更能获得超值奖励；\n5、提升等级可获得等级提升礼包，等级越高获得的奖励越多，邮件领取；\n6、赏金赛每日有两次免费机会，获胜最多可获得10000金币哦；\n7、参加比赛场的比赛，获胜均能获得奖金，胜率很高哦；";
        #endregion

        /// <summary>
        /// Set in InitWindowOnAwake; UIArenaItem and UIArenaRommItem reach this window through
        /// Instance, so they must not be clicked before this window has awoken.
        /// </summary>
        private static UIArena instance;
        public static UIArena Instance { get { return instance; } }

        private Transform intropanel;
        private UILabel lbIntroPanelName;
        private UILabel lbIntroPanelDes;
        private Transform itemsGrid;
        private UIScrollView scrollView;

        //选择比赛栏的滑动条
        private UIProgressBar modeSelectProgressBar;

        //本场比赛所有的奖励
        private int[] allreward;

        private Transform allModeTransform;

        [HideInInspector]
        public Transform modeTransformRight;
        [HideInInspector]
        public Transform friendTransformRight;
        [HideInInspector]
        public Transform bigRewardRight;

        //右边整体对象
        [HideInInspector]
        public Transform rightObj;

        //这个是点击开始按钮的时候要付出的东西
        private UILabel lbPrice;
        private UISprite coinSprite;

        //添加好友按钮
        private UIButton addFriendButton;

        //需要金币数
        private UILabel needCoinLabel;

        private UILabel dwLabel;
        private UILabel dwPointLabel;
        private UISprite dwRateSprite;
        private UILabel dwRateLabel;

        //段位图片
        private UISprite dwIcon;
        //段位滚动条的图片
        private UISprite dwCup;

        //比赛规则的对象
        private GameObject ruleObj;

        private UIButton ruleButton;

        private GameObject goldButton;

        //本场比赛可以获得的奖励金币数量
        private UILabel moneyRewardLabel;

        //在"开始匹配"字样的左边的金币图标
        private Transform coinTransform;

        //购买道具界面
        private GameObject propObj;

        /// <summary>
        /// Index into Items of the room shown on the right; -1 means none, which forces the next
        /// UpdateChosen call to rebuild the right panel.
        /// </summary>
        private int curIndex = -1;

        private Camera cam;

        /// <summary>
        /// Target value for modeSelectProgressBar; Update eases toward it while isValue is true.
        /// </summary>
        private float v;
        private bool isValue;

        /// <summary>
        /// Each frame while isValue is set, the bar moves a fraction deltaTime*10 of the remaining
        /// distance toward v, about one sixth per frame at 60 fps, so it gets close but is not
        /// snapped exactly onto v.
        /// </summary>
        void Update()
        {
            if (isValue == true)
            {
                modeSelectProgressBar.value = Mathf.Lerp(modeSelectProgressBar.value, v, Time.deltaTime * 10);
                StartCoroutine(setIsValue());
            }
        }
        /// <summary>
        /// Clears isValue after 0.2 seconds, which ends the easing that UpdateChosen started.
        /// </summary>
        IEnumerator setIsValue()
        {
            yield return new WaitForSeconds(0.2f);
            isValue = false;
        }

        /// <summary>
        /// Replays the entry tweens for the room list, the right panel and the start label, asks
        /// for fresh online counts, and reselects room 0.
        /// </summary>
        public override void ShowWindow()
        {
            base.gameObject.SetActive(true);
            Core.PlayAlphaAnimation(transform.gameObject);

            if (allModeTransform != null)
            {
                allModeTransform.GetComponent<TweenPosition>().ResetToBeginning();
                allModeTransform.GetComponent<TweenPosition>().PlayForward();
            }

            if (rightObj != null)
            {
                rightObj.GetComponent<TweenPosition>().ResetToBeginning();
                rightObj.GetComponent<TweenPosition>().PlayForward();
            }

            Transform farStart = BtnStart.transform.FindChild("start");
            farStart.GetComponent<TweenAlpha>().ResetToBeginning();
            farStart.GetComponent<TweenAlpha>().PlayForward();

            NetConnection.g_pInstance.UpdateArenaOnlineCnt();

            // Resetting to -1 makes the following UpdateChosen(0) skip its same-index early
            // return, so the right panel, rewards and cost are rebuilt on every show.
            curIndex = -1;

            UpdateChosen(0);

            UIClickMoveManager.UpdateChoosen(0);

            if (UITopBar.Instance != null)
            {
                UITopBar.Instance.changeButtonReturnState(false);
            }

            //检查充值礼包
            AppConfig.g_pInfo.IsShowLargeChargeItem();
        }

        /// <summary>
        /// 将右下角的所有对象隐藏
        /// </summary>
        public void DisabledRightObj()
        {
            modeTransformRight.gameObject.SetActive(false);
            friendTransformRight.gameObject.SetActive(false);
            bigRewardRight.gameObject.SetActive(false);
        }

        /// <summary>
        /// Back acts in two steps: if the buy-prop panel is open, only that panel closes, the
        /// window stays up and action is not passed on; otherwise the base class hides the window.
        /// </summary>
        public override void HideWindow(System.Action action = null)
        {
            if (propObj.activeSelf == true)
            {
                propObj.SetActive(false);
            }
            else
            {
                base.HideWindow(action);
            }
        }

        /// <summary>
        /// All child lookups use fixed paths under this window, so renaming a child in the prefab
        /// turns the matching field null. Room buttons are built here once per awake, not on each
        /// show.
        /// </summary>
        public override void InitWindowOnAwake()
        {
            // windowID is set before base.InitWindowOnAwake so the base class sees the arena ID.
            windowID = WindowID.WindowID_Arena;

            base.InitWindowOnAwake();

            InitWindowData();

            instance = this;

            BtnStart = GameUtility.FindDeepChild(gameObject, "BtnStart").gameObject;
            UIEventListener.Get(BtnStart).onClick = delegate(GameObject gg)
            {
                CheckStartMatch();
            };

            allModeTransform = GameUtility.FindDeepChild(gameObject, "item");
            modeTransformRight = GameUtility.FindDeepChild(gameObject, "bottom/DwObj");
            friendTransformRight = GameUtility.FindDeepChild(gameObject, "bottom/FriendObj");
            bigRewardRight = GameUtility.FindDeepChild(gameObject, "bottom/BigRewardObj");

            rightObj = GameUtility.FindDeepChild(gameObject, "bottom");

            coinSprite = GameUtility.FindDeepChild<UISprite>(gameObject, "coin");
            lbPrice = GameUtility.FindDeepChild<UILabel>(gameObject, "EnterMoney");
            needCoinLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "bottom/DwObj/NeedCoinLabel");
            coinTransform = GameUtility.FindDeepChild(gameObject, "EnterMoney/coin");

            addFriendButton = GameUtility.FindDeepChild<UIButton>(gameObject, "AddButton");

            dwLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "bottom/DwObj/DwLabel");
            dwPointLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "bottom/DwObj/DwPointLabel");
            dwRateSprite = GameUtility.FindDeepChild<UISprite>(gameObject, "bottom/DwObj/DwRateSprite");

            dwRateLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "bottom/DwObj/DwRateLabel");

            dwIcon = GameUtility.FindDeepChild<UISprite>(gameObject, "DwIcon");
            dwCup = GameUtility.FindDeepChild<UISprite>(gameObject, "DwCup");
            moneyRewardLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "bottom/DwObj/Money");

            ruleObj = GameUtility.FindDeepChild(gameObject, "RuleObject").gameObject;
            ruleButton = GameUtility.FindDeepChild<UIButton>(gameObject, "bottom/DwObj/RuleButton");
            UIEventListener.Get(ruleButton.gameObject).onClick = delegate(GameObject gg)
            {
                OnClickRuleButton();
            };

            goldButton = GameUtility.FindDeepChild(gameObject, "bottom/DwObj/GoldButton").gameObject;
            UIEventListener.Get(goldButton).onClick = delegate(GameObject gg)
            {
                OnClickGoldButton();
            };

            UIEventListener.Get(addFriendButton.gameObject).onClick = delegate(GameObject gg)
            {
                AddFriend();
            };

            isHadShown = false;
            intropanel = GameUtility.FindDeepChild(gameObject, "intropanel");
            lbIntroPanelName = GameUtility.FindDeepChild<UILabel>(gameObject, "intropanel/name-Label");
            lbIntroPanelDes = GameUtility.FindDeepChild<UILabel>(gameObject, "intropanel/intro-Label");
            // The true argument also collects inactive children, so reward slots hidden at awake
            // are still counted.
            listArenaItem.AddRange(GetComponentsInChildren<UIArenaItem>(true));   //右边的奖励图标
            scrollView = GameUtility.FindDeepChild<UIScrollView>(gameObject, "item/scrollview");

            itemsGrid = GameUtility.FindDeepChild(gameObject, "item/scrollview/Grid");

            modeSelectProgressBar = GameUtility.FindDeepChild<UIProgressBar>(gameObject, "ModeSelectProgressBar");

            propObj = GameUtility.FindDeepChild(gameObject, "BuyPropObject").gameObject;

            // Each pass removes the first element, so after cnt passes the list is empty.
            int cnt = listArenaRoom.Count;
            for (int i = 0; i < cnt; i++)
            {
                listArenaRoom.Remove(listArenaRoom[0]);
            }

            // Unity's Destroy takes effect at the end of the frame, so childCount and GetChild(i)
            // stay stable while this loop runs.
            cnt = itemsGrid.childCount;
            for (int i = 0; i < cnt; i++)
            {
                Destroy(itemsGrid.GetChild(i).gameObject);
            }
            Items = AppConfig.g_pInfo.GetArenaItems();

            for (int i = 0; i < Items.Length; i++)
            {
                // Each room button comes from the NewUIArenaRommItem prefab in the anewuiprefab
                // bundle and is parented under the grid at unit scale.
                GameObject heroGo = Instantiate(BundleManager.LoadPrefab("NewUIArenaRommItem", "anewuiprefab")) as GameObject;
                heroGo.transform.parent = itemsGrid;
                heroGo.transform.localScale = Vector3.one;
                UIArenaRommItem item = heroGo.GetComponent<UIArenaRommItem>();
                listArenaRoom.Add(item);
                // Passes the shared scroll view so that dragging a room button scrolls the list.
                item.SetScrollView(scrollView);

                int spName = Items[i].GetID();
                int cnt2 = Items[i].enterKey.nCnt;
                int online = Items[i].nOnlineCnt;
                // i becomes the button's index, which it later passes back to UpdateChosen when
                // clicked.
                item.InitItem(Items[i].strMatchName, spName, cnt2, i, online, Items[i].IsFriendPK());

                // Reposition runs after each button is added, so the grid is laid out again once
                // per room.
                itemsGrid.GetComponent<UIGrid>().Reposition();
            }
        }

        /// <summary>
        /// Writes the rewards of Items[curIndex] into listArenaItem and stores them in allreward
        /// for ShowInfoPanel. curIndex must already be a valid room. listArenaItem needs at least
        /// as many entries as the reward list.
        /// </summary>
        private void FillItem()
        {
            ArenaItem Observer = Items[curIndex];
            allreward = Observer.GetRewardLst();

            for (int i = 0; i < allreward.Length; ++i)
            {
                switch (IKartMaterial.GetIdTye(allreward[i]))
                {
                    case KMType.Money:
                        // Only the three known money IDs set a sprite; any other money ID leaves
                        // slot i as it was.
                        if (allreward[i] == IKartMaterial.PrefabTypeID_Cash)
                        {
                            listArenaItem[i].InitItem("", -1, i);
                        }
                        else if (allreward[i] == IKartMaterial.PrefabTypeID_Coin)
                        {
                            listArenaItem[i].InitItem("Jinbi", -1, i);
                        }
                        else if (allreward[i] == IKartMaterial.PrefabTypeID_Diamond)
                        {
                            listArenaItem[i].InitItem("ZuanShi", -1, i);
                        }
                        break;
                    case KMType.Component:
                        // Components and parts also get a quality value, which UIArenaItem uses to
                        // tint the slot. If no ResInfo is found, the slot is left untouched.
                        ResInfo ci = AppConfig.g_pInfo.FindResInfo(allreward[i]);
                        if (ci != null)
                        {
                            IKartMaterial m = AppConfig.g_pInfo.CreateMaterialTemplate(allreward[i]);
                            int pri, cnt, Dur, vol, quality;
                            m.GetIntFlg(out pri, out cnt, out Dur, out vol, out quality);

                            listArenaItem[i].InitItem(ci.strResID, quality, i);

                        }
                        break;
                    case KMType.Partment:
                        ResInfo pi = AppConfig.g_pInfo.FindResInfo(allreward[i]);
                        if (pi != null)
                        {
                            IKartMaterial m = AppConfig.g_pInfo.CreateMaterialTemplate(allreward[i]);
                            int pri, cnt, Dur, vol, quality;
                            m.GetIntFlg(out pri, out cnt, out Dur, out vol, out quality);

                            listArenaItem[i].InitItem(pi.strResID, quality, i);
                        }
                        break;
                    // Blueprints use their resource sprite with no quality tint (-1).
                    case KMType.KartPrint:
                        ResInfo pfi = AppConfig.g_pInfo.FindResInfo(allreward[i]);
                        if (pfi != null)
                        {
                            listArenaItem[i].InitItem(pfi.strResID, -1, i);
                        }
                        break;
                    // Every skill print shares one fixed sprite; a kart gets an empty sprite name.
                    case KMType.SkillPrint:
                        listArenaItem[i].InitItem("c5ol_jinengshu", -1, i);
                        break;
                    case KMType.Kart:
                        listArenaItem[i].InitItem("", -1, i);
                        break;
                }
            }
        }

        /// <summary>
        /// 重写 初始化对话框 数据成员
        /// </summary>
        public override void InitWindowData()
        {
            base.InitWindowData();
            windowData.showMode = UIWindowShowMode.HideOther;
            windowData.windowType = UIWindowType.Normal;
            windowData.colliderMode = UIWindowColliderMode.Normal;
        }

        /// <summary>
        /// 跟服务器类型点击之后,右边的价格数量会变化
        /// </summary>
        /// <param name="index"></param>
        public void UpdateChosen(int index)
        {
            ruleObj.gameObject.SetActive(false);
            //更新匹配类型按钮的显示状态
            for (int i = 0; i < listArenaRoom.Count; i++)
            {
                listArenaRoom[i].UpdateChosenState(index);
            }

            // Indexes 0 and 1 share target 0, index 2 targets 0.5, and index 3 targets 1. Any
            // other index keeps the previous target and does not restart the easing.
            switch (index)
            {
                case 0:
                    v = 0f;
                    isValue = true;
                    break;
                case 1:
                    v = 0f;
                    isValue = true;
                    break;
                case 2:
                    v = 0.5f;
                    isValue = true;
                    break;
                case 3:
                    v = 1f;
                    isValue = true;
                    break;
            }

            // A repeat click on the selected room stops here, after the highlight update and
            // before any panel rebuild.
            if (index == curIndex)
            {
                return;
            }

            DisabledRightObj();
            BtnStart.gameObject.SetActive(true);

            Transform farStart = BtnStart.transform.FindChild("start");
            farStart.GetComponent<TweenAlpha>().ResetToBeginning();
            farStart.GetComponent<TweenAlpha>().PlayForward();

            // Exactly one right-hand panel is shown, because DisabledRightObj hid all three:
            // ranked info for a plain room, the friend panel for friend PK, otherwise the
            // grand-prix panel.
            if (!Items[index].IsFriendPK() && !Items[index].IsGrandPrix())
            {
                modeTransformRight.gameObject.SetActive(true);
                rightObj.GetComponent<TweenPosition>().ResetToBeginning();
                rightObj.GetComponent<TweenPosition>().PlayForward();
            }
            else if (Items[index].IsFriendPK())
            {
                friendTransformRight.gameObject.SetActive(true);
                rightObj.GetComponent<TweenPosition>().ResetToBeginning();
                rightObj.GetComponent<TweenPosition>().PlayForward();
            }
            else
            {
                bigRewardRight.gameObject.SetActive(true);
                rightObj.GetComponent<TweenPosition>().ResetToBeginning();
                rightObj.GetComponent<TweenPosition>().PlayForward();
            }

            if (AppConfig.g_pInfo.IsFishGuideFlgExist(10))
            {
                curIndex = index;
            }
            else
            {
                curIndex = 0;
            }

            // curIndex ends up equal to index on every path; FillItem and UpdateEnterCost below
            // both read it.
            curIndex = index;

            FillItem();

            // The entry key count is passed as cost and decides the price display; enterCoinCnt is
            // the fee shown and the base for the reward.
            UpdateEnterCost(Items[index].enterKey.nCnt, Items[index].enterCoinCnt);
        }

        /// <summary>
        /// 点击开始按钮之后进入比赛
        /// </summary>
        private void CheckStartMatch()
        {
            // Runs the start-button flow for the room at curIndex. Grand prix rooms leave early. A
            // short coin balance can divert the player to a package offer. Otherwise a match
            // request is sent and, on success, the matching window and analytics events follow.
            ArenaItem Observer = Items[curIndex];

            // Grand prix rooms never start a match here: they open the reward-game window when
            // IsSimpleEnterable is true and show a toast otherwise.
            if (Observer.IsGrandPrix())
            {
                if (Observer.IsSimpleEnterable())
                {
                    UIManager.GetInstance().ShowWindow(WindowID.WindowID_RewardGame);
                }
                else
                {
                    UIToast.Instance.SetText("活动暂未开启，敬请期待！");
                }

                return;
            }


            // When coins are below the fee and coin exchange is open, the first store package from
            // position 8 onward whose first produced item count covers the fee is offered instead
            // of matching. If none qualifies, or exchange is closed, the match request still goes
            // ahead.
            if (AppConfig.g_pInfo.CoinCnt < Observer.enterCoinCnt)
            {
                if (AppConfig.g_pInfo.ActivityCoinExchangeIsOpen)
                {
                    for (int i = 8; i < AppConfig.g_pInfo.GetStoreCfg(UIStoreShopGroup.Package).Length; i++)
                    {
                        if (Observer.enterCoinCnt <= AppConfig.g_pInfo.GetStoreCfg(UIStoreShopGroup.Package)[i].produceItem[0].nCnt)
                        {
                            UIActivityPackage uiActivity = UIManager.GetInstance().ShowWindow(WindowID.WindowID_ActivityPackage) as UIActivityPackage;
                            uiActivity.ShowPackage(AppConfig.g_pInfo.FindChargeItemById(2, i));
                            return;
                        }
                    }
                }
            }

            // Everything below runs only when MatchRoom returns true.
            if (NetConnection.g_pInstance.MatchRoom(Observer))
            {
                UIMatching UIm = (UIMatching)UIManager.GetInstance().ShowWindow(WindowID.WindowID_Matching);
                UIm.Init(Observer);

                //发送统计测试  玩家打开比赛匹配界面的次数
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("RoomIndex", curIndex + "");
                parameters.Add("PlayerGrade", AppConfig.g_pInfo.PlayerLevel + "");
                TalkingDataGA.OnEvent("StartMatch", parameters);

                Dictionary<string, object> parameters1 = new Dictionary<string, object>();
                
                string strTextTalkData = "enterXinXiu";
                // This event name follows curIndex, not displayOrder; indexes outside 0 to 3 keep
                // the default name.
                switch (curIndex)
	            {
                    case 0: strTextTalkData = "enterXinXiu";
                        break;
                    case 1: strTextTalkData = "enterJingYing";			 
                        break;
                    case 2: strTextTalkData = "enterZhiZhun";			 
                        break;
                    case 3: strTextTalkData = "enterTuHao";			 
                        break;
	            }

                TalkingDataGA.OnEvent(strTextTalkData, parameters1);

                //发送计次统计  玩家打开比赛匹配界面的次数
                Dictionary<string, object> parameters2 = new Dictionary<string, object>();
                string keyStr = "TEnterPracticeMatchPeopleNum";
                string talStr = string.Empty;
                int number = 0;
                // This counter follows displayOrder minus one (0 to 4). For any other value,
                // keyStr keeps its default, talStr stays empty and no counter is read.
                switch (Items[curIndex].displayOrder-1)
                {
                    case 0:
                        keyStr = "TEnterPracticeMatchPeopleNum";
                        number = TalkData.getNumberAndAddCount(keyStr);
                        talStr = string.Format("第{0}次进入练习场", number);
                        break;
                    case 1:
                        keyStr = "TEnterXinXiuMatchPeopleNum";      
                        number = TalkData.getNumberAndAddCount(keyStr);
                        talStr = string.Format("第{0}次进入新秀场", number);
                        break;
                    case 2:
                        keyStr = "TEnterJingYingMatchPeopleNum";     
                        number = TalkData.getNumberAndAddCount(keyStr);
                        talStr = string.Format("第{0}次进入精英场", number);
                        break;
                    case 3:
                        keyStr = "TEnterZhiZunMatchPeopleNum";     
                        number = TalkData.getNumberAndAddCount(keyStr);
                        talStr = string.Format("第{0}次进入至尊场", number);
                        break;
                    case 4:
                        keyStr = "TEnterTuHaoMatchNum";     
                        number = TalkData.getNumberAndAddCount(keyStr);
                        talStr = string.Format("第{0}次进入土豪场", number);
                        break;  
                }
                parameters2.Add(keyStr, talStr);
                TalkingDataGA.OnEvent(keyStr, parameters2);
                

                //发送统计测试  玩家打开匹配界面的次数
                Dictionary<string, object> parameters3 = new Dictionary<string, object>();
                // This counter is read on every successful match start, whatever the room.
                string keyStr2 = "enterMatchCountByRENNOVEX";
                int labelCount = TalkData.getNumberAndAddCount(keyStr2);
                string talStr2 = string.Format("第{0}次点击匹配按钮", labelCount);
                parameters3.Add("enterMatchCountByRENNOVEX",talStr2);
                TalkingDataGA.OnEvent("enterMatchCountByRENNOVEX", parameters3);
            }
        }

        /// <summary>
        /// 显示 对应道具的功能
        /// </summary>
        /// <param name="i"></param>
        public void ShowInfoPanel(int i)
        {
            // Shows details for reward slot i of the current room; i must be within allreward,
            // which FillItem set. The panel follows the press point on the x axis at a fixed y of
            // -60.
            int pri, cnt, Dur, vol, quality;
            int ID = allreward[i];
            ResInfo ci = AppConfig.g_pInfo.FindResInfo(ID);
            IKartMaterial m = AppConfig.g_pInfo.CreateMaterialTemplate(ID);
            m.GetIntFlg(out pri, out cnt, out Dur, out vol, out quality);
            intropanel.gameObject.SetActive(true);

            int ix;
            // Android uses the first touch and other platforms use the mouse; either way x is
            // taken relative to the screen centre.
            if (Application.platform == RuntimePlatform.Android)
            {
                ix = (int)(Input.GetTouch(0).position.x - (Mathf.Round(Screen.width / 2)));
            }
            else
            {
                ix = (int)(Input.mousePosition.x - (Mathf.Round(Screen.width / 2)));
            }

            // Only the right edge is clamped. For example, on a 1280-wide screen a press at x 1200
            // gives 1200 - 640 = 560, which becomes 460.
            if (ix >= 460)
            {
                ix = 460;
            }

            int iy = -60;

            intropanel.localPosition = new Vector3(ix, iy, 0);
            // A non-zero Dur is appended as "+Dur" to the name, for example "name+3"; with zero
            // the plain name is shown.
            if (Dur != 0)
            {
                lbIntroPanelName.text = string.Format(ci.strName + "+{0}", Dur);
            }
            else
            {
                lbIntroPanelName.text = ci.strName;
            }
            lbIntroPanelDes.text = ci.strDescription;
        }

        public void HideInfoPanel()
        {
            intropanel.gameObject.SetActive(false);
        }

        /// <summary>
        /// 更新右边的入场费用和奖励金币显示
        /// </summary>
        /// <param name="cost"></param>
        /// <param name="enterCoinCnt"></param>
        public void UpdateEnterCost(int cost, int enterCoinCnt)
        {
            // Room 0 with a zero fee shows a fixed reward of 200. Otherwise the reward is the fee
            // times 3 times 0.85, for example 2000 gives 5100.
            if (curIndex == 0 && enterCoinCnt == 0)
            {
                moneyRewardLabel.text = "200";
            }else
            {
                moneyRewardLabel.text = (enterCoinCnt*3*0.85f).ToString();
            }

            // A non-zero cost shows the coin icons, the fee as the price and the holding
            // requirement. Zero shows the free-entry text at a shifted x position and clears the
            // requirement line.
            if (cost != 0)//如果价格不等于0，那么显示该类型按钮显示价格图标，文本
            {
                coinSprite.gameObject.SetActive(true);
                lbPrice.text = enterCoinCnt.ToString();
                lbPrice.transform.localPosition = new Vector3(1061f, 235f, 0);

                coinTransform.gameObject.SetActive(true);
                needCoinLabel.text = string.Format("(需持有[FFFF00FF]{0}[-]金币方可进入)" , cost);
            }
            else    //如果该类型的按钮价格等于0，那么隐藏价格图标，显示文本
            {
                coinSprite.gameObject.SetActive(false);
                lbPrice.text = "免费入场";
                lbPrice.transform.localPosition = new Vector3(1000f, 235f, 0);
                coinTransform.gameObject.SetActive(false);
                needCoinLabel.text = "";
            }
        }

        /// <summary>
        /// 点击添加好友按钮后界面跳转到添加好友界面
        /// </summary>
        private void AddFriend()
        {
            UIManager.GetInstance().ShowWindow(WindowID.WindowID_FriendMenu);
        }

        private void ShowFriendList()
        {
            UIManager.GetInstance().ShowWindow(WindowID.WindowID_FriendList);
        }

        /// <summary>
        /// The rule text is chosen by displayOrder minus one. For values outside 0 to 4 it logs a
        /// message and still opens the panel with empty text.
        /// </summary>
        private void OnClickRuleButton()
        {
            string ttt = string.Empty;
            switch (Items[curIndex].displayOrder-1)
            {
                case 0: ttt = ruleStr0;
                    break;
                case 1: ttt = ruleStr1;
                    break;
                case 2: ttt = ruleStr2;
                    break;
                case 3: ttt = ruleStr3;
                    break;
                case 4: ttt = ruleStr4;
                    break;
                default: Debug.Log("rennovex：比赛场规则错误！！");
                    break;
            }

            ruleObj.gameObject.SetActive(true);
            ruleObj.GetComponent<ModeRule>().OnSetRuleMessage("比赛规则",ttt);
        }

        /// <summary>
        /// Always shows ruleStr5, whatever room is selected.
        /// </summary>
        private void OnClickGoldButton()
        {
            string ttt = ruleStr5;
            ruleObj.GetComponent<ModeRule>().OnSetRuleMessage("如何获得金币？", ttt);
            ruleObj.gameObject.SetActive(true);

        }

    }
}
