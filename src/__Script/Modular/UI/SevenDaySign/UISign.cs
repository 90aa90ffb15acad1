/*
 * Monthly sign-in window with three tabs: a daily list, an accumulated-days list and a newcomer
 * seven-day list. Each tab is filled from the shared player info into a UIList of UISignListItem
 * rows. On each show it registers OnSuccess with the top bar, writes the month and signed-day
 * header, refreshes the red dots and fills only the list of the toggle that is on. Rows send the
 * sign request themselves. The server result comes back through the top bar callback to OnSuccess,
 * which opens the reward window and shows this window again when that one hides.
 */
using System.Collections.Generic;
using APP;
using UnityEngine;

public class UISign : TinyFrameWork.UIBaseWindow
    {
        /// <summary>
        /// 每日签到累计签到Label
        /// </summary>
        private UILabel signedDaysLabel;

        /// <summary>
        /// 每日签到当前月份Label
        /// </summary>
        private UILabel monthLabel;

        /// <summary>
        /// 每日签到List
        /// </summary>
        private UIList dailySignList;

        /// <summary>
        /// 新手签到List
        /// </summary>
        private UIList newerSignList;

        /// <summary>
        /// 连续签到List
        /// </summary>
        private UIList continueSignList;
        private UIDragScrollView dragSprite;

        /// <summary>
        /// Collected from children in hierarchy order on awake. SwitchSignData reads each toggle's
        /// name to pick a tab.
        /// </summary>
        public UIToggle[] toggles;

        /// <summary>
        /// Expected to hold at least three entries, one per tab in hierarchy order, since
        /// SwitchSignData indexes 0 to 2 directly.
        /// </summary>
        private UIReddot[] redDots;

        public UISign()
            : base()
        {
        }

        /// <summary>
        ///     每个Windows只被执行一次
        /// </summary>
        public override void InitWindowOnAwake()
        {
            this.windowID = WindowID.WindowID_UISign;
            this.preWindowID = WindowID.WindowID_MainMenu;
            base.InitWindowOnAwake();
            InitWindowData();
            this.signedDaysLabel = TinyFrameWork.GameUtility.FindDeepChild<UILabel>(this.gameObject, "SignedDays_Label");
            this.monthLabel = TinyFrameWork.GameUtility.FindDeepChild<UILabel>(this.gameObject, "Month_Label");
            this.dailySignList = TinyFrameWork.GameUtility.FindDeepChild<UIList>(this.gameObject, "Tab_Content 1/Scroll View");
            this.continueSignList = TinyFrameWork.GameUtility.FindDeepChild<UIList>(this.gameObject, "Tab_Content 2/Scroll View");
            this.newerSignList = TinyFrameWork.GameUtility.FindDeepChild<UIList>(this.gameObject, "Tab_Content 3/Scroll View");
            this.dragSprite = TinyFrameWork.GameUtility.FindDeepChild<UIDragScrollView>(this.gameObject, "Drag_Sprite");
            toggles = this.transform.GetComponentsInChildren<UIToggle>();
            redDots = this.transform.GetComponentsInChildren<UIReddot>();
        }



        /// <summary>
        ///     初始化窗口数据
        /// </summary>
        public override void InitWindowData()
        {
            base.InitWindowData();
            this.windowData.windowType = UIWindowType.Normal;
            this.windowData.showMode = UIWindowShowMode.HideOther;
            this.windowData.colliderMode = UIWindowColliderMode.None;
        }

        /// <summary>
        ///     每次显示窗口都会被执行
        /// </summary>
        public override void ShowWindow()
        {
            base.ShowWindow();

            Core.PlayAlphaAnimation(this.transform.gameObject);
            // Must be set before any row can send a sign request, since OnSuccess is how the claim
            // result reaches this window.
            TinyFrameWork.UITopBar.Instance.successCallBack = this.OnSuccess;
            InitSignPanel();
            // Every toggle passes through SwitchSignData. Each call refreshes the red dots, but
            // only the toggle whose value is true fills its list.
            for (int i = 0; i < toggles.Length; i++)
            {
              
                SwitchSignData(toggles[i]);
            }
        }

        /// <summary>
        ///     每次隐藏窗口都会被执行
        /// </summary>
        public override void HideWindow(System.Action action = null)
        {
            // Removing the callback on hide means sign results no longer reach this window while
            // it is hidden.
            TinyFrameWork.UITopBar.Instance.successCallBack = null;
            base.HideWindow(action);
        }

        public void SwitchSignData(UIToggle toggle)
        {
            bool tip1;
            bool tip2;
            bool tip3;
            APP.AppConfig.g_pInfo.TipSign(out tip1, out tip2, out tip3);

            // All three red dots are refreshed from the flags TipSign returns, whichever toggle
            // was passed.
            redDots[0].RedDot.enabled =tip1;
            redDots[1].RedDot.enabled = tip2;
            redDots[2].RedDot.enabled = tip3;
            // Both header labels are turned back on before the switch, so leaving the newcomer
            // tab, which hides them, restores them.
            monthLabel.enabled = true;
            signedDaysLabel.enabled = true;
            // Inactive toggles stop here, after the red dot refresh.
            if (!toggle.value) return;
            string name = toggle.name;
            switch (name)
                {
                    case "Tab1":
                        InitDailySignListData();
                        // The shared drag area is pointed at the scroll view of the tab being
                        // shown, so dragging it scrolls that list.
                        this.dragSprite.scrollView = this.dailySignList.GetComponent<UIScrollView>();
                        break;
                    case "Tab2":
                        InitContinueSignListData();
                        this.dragSprite.scrollView = this.continueSignList.GetComponent<UIScrollView>();
                    break;
                    case "Tab3":
                    InitNewerSignListData();
                    this.dragSprite.scrollView = this.newerSignList.GetComponent<UIScrollView>();
                    // The month and signed-day counts belong to the monthly sign-in, so the
                    // newcomer tab hides them.
                    monthLabel.enabled = false;
                    signedDaysLabel.enabled = false;
                        break;
                }
        }

        /// <summary>
        /// 初始化签到头部信息
        /// </summary>
        private void InitSignPanel()
        {
            int month = 0;
            int sign = 0;
            // Only the month and signed-day count are used here. The returned reward array is
            // dropped and read again by InitDailySignListData.
            APP.AppConfig.g_pInfo.Get30DaySignData(out month, out sign);
            this.signedDaysLabel.text = sign.ToString();
            this.monthLabel.text = month.ToString();

        }

        /// <summary>
        /// 初始化每日签到列表
        /// </summary>
        private void InitDailySignListData()
        {
            int month = 0;
            int sign = 0;
            APP.SignConfig.SignReward[] signRwds = APP.AppConfig.g_pInfo.Get30DaySignData(out month,out sign);
            // A null reward table shows the global tip toast and leaves the list as it was.
            if (signRwds == null)
            {
                UIToast.Instance.SetText(GlobalManager.Instance.TIP);
                return;
            }
            Sign[] signs = new Sign[signRwds.Length];
            for (int i = 0; i < signs.Length; i++)
            {
                signs[i] = new Sign();
                APP.SignConfig.Reward reward = signRwds[i].reward;
                ResInfo resInfo = reward.GetResInfo();
                // Daily rows show a single reward whose label is the count prefixed with X, e.g. a
                // count of 50 gives "X50". Their rewards stay null, so the row draws no nested
                // reward list.
                signs[i].labelName = string.Format("X{0}", reward.reward.nCnt);
                signs[i].iconName = resInfo.strResID;
                IKartMaterial ikart = (IKartMaterial)reward.CreateTemplate();
                int substyle;
                int pve;
                int power;
                int group;
                int quality;
                // Only quality is used. It indexes the background sprite table, so it must lie
                // within that table's range.
                ikart.GetIntFlg(out substyle, out pve, out power, out group, out quality);
                UnityEngine.Color col = Color.white;
                UnityEngine.Color.TryParseHexString(GlobalManager.Instance.backColorCol[quality], out col);
                signs[i].iconColor = GlobalManager.Instance.backColorSpr[quality];
                signs[i].signState = signRwds[i].GetState();
                signs[i].rewards = null;
                // The config entry is kept on the row so its sign button can send it back in the
                // sign request.
                signs[i].signRwd = signRwds[i];
            }
            // Existing rows are reset with null before Count changes. Then the first signs.Length
            // rows get new data and the list is laid out again. InitData relies on Count having
            // produced at least that many rows.
            this.ClearData(this.dailySignList);
            this.dailySignList.Count = signs.Length;
            this.InitData(this.dailySignList, signs);
            this.dailySignList.Reposition();
        }
        /// <summary>
        /// 初始化新手签到列表
        /// </summary>
        private void InitNewerSignListData()
        {
            APP.SignConfig.FishReward[]  signRwds = APP.AppConfig.g_pInfo.GetFish7DaySignData();
            if (signRwds == null)
            {
                UIToast.Instance.SetText(GlobalManager.Instance.TIP);
                return;
            }
            Sign[] signs = new Sign[signRwds.Length];
            for (int i = 0; i < signs.Length; i++)
            {
                signs[i] = new Sign();
                APP.SignConfig.Reward[] rwds = signRwds[i].pRewards;
                // Row text names the day from the array position, so entry 0 reads as day 1.
                signs[i].labelName = string.Format("第{0}天登录，可获得：", i+1);
                signs[i].iconName = string.Empty;
                signs[i].signState = signRwds[i].GetState();
                signs[i].rewards = ParseReward(rwds);
                signs[i].signRwd = signRwds[i];
            }
            this.ClearData(this.newerSignList);
            this.newerSignList.Count = signs.Length;
            this.InitData(this.newerSignList, signs);
            this.newerSignList.Reposition();
        }
        /// <summary>
        /// 初始化连续签到列表
        /// </summary>
        private void InitContinueSignListData()
        {
            APP.SignConfig.AccmltReward[] acclReward =APP.AppConfig.g_pInfo.GetAcclSignReward();
            if (acclReward == null)
            {
                UIToast.Instance.SetText(GlobalManager.Instance.TIP);
                return;
            }
            Sign[] signs = new Sign[acclReward.Length];
            for (int i = 0; i < signs.Length; i++)
            {
                signs[i] = new Sign();
                APP.SignConfig.Reward[] rwds = acclReward[i].pRewards;
                // Row text takes each entry's minimum accumulated sign count rather than its
                // position.
                signs[i].labelName = string.Format("本月累计签到{0}天，可获得：", acclReward[i].nMinAccumulateSign);
                signs[i].iconName = string.Empty;
                signs[i].signState = acclReward[i].GetState();
                signs[i].rewards = ParseReward(rwds);
                signs[i].signRwd = acclReward[i];
            }
            this.ClearData(this.continueSignList);
            this.continueSignList.Count = signs.Length;
            this.InitData(this.continueSignList, signs);
            this.continueSignList.Reposition();
        }

        /// <summary>
        /// Each existing row gets null, which in UISignListItem.InitData runs only the base reset
        /// and returns before touching the row's own fields. Rows that are not UISignListItem are
        /// skipped.
        /// </summary>
        private void ClearData(UIList list)
        {
            if (list.List == null)
            {
                return;
            }
            for (int i = 0; i < list.List.Count; i++)
            {
                UISignListItem component = list.List[i] as UISignListItem;
                if (component != null)
                {
                    component.InitData(null);
                }
            }
        }
        /// <summary>
        /// Converts config rewards into display Reward objects in the same order. Each gets the id,
        /// an "X" plus count label, icon, name and description from the resource info, and a
        /// background sprite chosen by quality as in the daily list.
        /// </summary>
        private Reward[] ParseReward(APP.SignConfig.Reward[] pRewards)
        {
            Reward[] rewards = new Reward[pRewards.Length];
            for (var i = 0; i < rewards.Length; i++)
            {
                APP.SignConfig.Reward reward = pRewards[i];
                rewards[i] = new Reward();
                rewards[i].nID =reward.reward.nID;
                ResInfo resInfo = reward.GetResInfo();
                rewards[i].labelName = string.Format("X{0}", reward.reward.nCnt);
                rewards[i].iconName = resInfo.strResID;
                rewards[i].itemName = resInfo.strName;
                rewards[i].strDescrption = resInfo.strDescription;
                IKartMaterial ikart = (IKartMaterial)reward.CreateTemplate();
                int substyle;
                int pve;
                int power;
                int group;
                int quality;
                ikart.GetIntFlg(out substyle, out pve, out power, out group, out quality);
                rewards[i].iconColor = GlobalManager.Instance.backColorSpr[quality];
            }
            return rewards;
        }

        private void InitData(UIList list, Sign[] signs)
        {
            // Walks the data, not the rows, so every index below signs.Length must exist in
            // list.List. Rows that are not UISignListItem are skipped.
            for (var i = 0; i < signs.Length; i++)
            {
                UISignListItem listItem = list.List[i] as UISignListItem;
                if (listItem == null)
                {
                    continue;
                }
                listItem.InitData(signs[i]);
            }
        }
        /// <summary>
        /// Top bar callback for network results. Only the sign reward command is handled; other
        /// commands arriving through the same callback are ignored.
        /// </summary>
        private void OnSuccess(object sender, bool bOk, NetUpdateUICmd cmd, int nFlg, object pData)
    {
        if (cmd != NetUpdateUICmd.Cmd_SignReward_Obj)
        {
            return;
        }
        if (!bOk)
        {
            // A failed claim only shows a toast, and the rows stay as they were.
            UIToast.Instance.SetText("领取失败");
            return;
        }
        var rewardWindow = TinyFrameWork.UIManager.GetInstance().ShowWindow(WindowID.WindowID_Reward) as UIReward;
        // When the reward window hides, this sign-in window is shown again.
        rewardWindow.RegisterHideAction(RewardWindowHideAction);
        APP.SignConfig.SignReward ssr;
        APP.SignConfig.FishReward fishReward;
        APP.SignConfig.AccmltReward accmltReward;
        // The payload is the config entry the row sent, and its concrete type tells which tab it
        // came from. A daily SignReward carries one reward, which is wrapped in a one-element
        // array. Newcomer and accumulated entries carry arrays that are passed on as they are. A
        // payload of none of these types leaves the reward window without data.
        APP.SignConfig.ISignRwd signRwdm =pData as APP.SignConfig.ISignRwd;
        ssr = signRwdm as APP.SignConfig.SignReward;
        if (ssr == null)
        {
            fishReward = signRwdm as APP.SignConfig.FishReward;
            if (fishReward == null)
            {
                accmltReward = signRwdm as APP.SignConfig.AccmltReward;
                if (accmltReward != null)
                {
                    rewardWindow.InitRewardData(accmltReward.pRewards);
                }
            }
            else
            {
                rewardWindow.InitRewardData(fishReward.pRewards);
            }
        }
        else
        {
            APP.SignConfig.Reward[] rewards = new APP.SignConfig.Reward[] { ssr.reward };
            rewardWindow.InitRewardData(rewards);
        }
    }

        private void RewardWindowHideAction()
        {
            TinyFrameWork.UIManager.GetInstance().ShowWindow(WindowID.WindowID_UISign);
        }
    }
