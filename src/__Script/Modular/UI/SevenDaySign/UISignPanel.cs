/*
 * Seven-day newcomer sign-in popup with two panels: a sign panel of UISignItem day slots and a
 * reward panel shown after a successful claim. ShowWindow shows the sign panel, builds one Sign
 * per seven-day config entry and keeps the claimable one in signData. The sign button registers
 * OnSuccess with the top bar and sends the seven-day sign request. On success, OnSuccess removes
 * the callback, switches to the reward panel and shows signData's first reward there. Hiding the
 * window runs a registered action that may push a package offer.
 */
using System;
using System.Collections.Generic;
using APP;
using TinyFrameWork;
using UnityEngine;

public class UISignPanel : UIBaseWindow
    {
        private GameObject signPanel;

        private GameObject rewardPanel;

        /// <summary>
        ///     关闭界面Button
        /// </summary>
        private GameObject closeButton;

        /// <summary>
        ///     领取Button
        /// </summary>
        private GameObject signButton;

        private GameObject texture;

        private UISprite iconSprite;

        private UILabel textLabel;

        private UILabel iconLabel;

        private GameObject closeReward;

        /// <summary>
        /// The claimable (state 0) day from the last build. OnSuccess shows its first reward.
        /// </summary>
        private Sign signData;
        /// <summary>
        /// Day slots in hierarchy order; slot i is given the config entry at index i.
        /// </summary>
        private UISignItem[] newerSignList;

        /// <summary>
        ///     每个Windows只被执行一次
        /// </summary>
        public override void InitWindowOnAwake()
        {
            windowID = WindowID.WindowID_UISign;
            base.InitWindowOnAwake();
            this.InitWindowData();
            signPanel = this.transform.FindChild("SignPanel").gameObject;
            rewardPanel = this.transform.FindChild("RewardPanel").gameObject;
            this.texture = this.rewardPanel.transform.FindChild("IconTexture").gameObject;
            this.textLabel = this.texture.GetComponentInChildren<UILabel>();
            this.iconSprite = this.rewardPanel.transform.FindChild("IconSprite").GetComponent<UISprite>();
            this.iconLabel = this.iconSprite.GetComponentInChildren<UILabel>();
            this.newerSignList=this.signPanel.transform.GetComponentsInChildren<UISignItem>();
            this.closeButton = signPanel.transform.FindChild("CloseButton").gameObject;
            // Both close buttons only hide the window, so either one goes through the registered
            // hide action.
            UIEventListener.Get(this.closeButton).onClick = (a) => { TinyFrameWork.UIManager.GetInstance().HideWindow(this.windowID); };
            this.signButton = signPanel.transform.FindChild("SignButton").gameObject;
            this.signButton.GetComponent<UIButton>().isEnabled = true;
            UIEventListener.Get(this.signButton).onClick = (a) =>
            {
                // Set just before the request so the result reaches OnSuccess, which clears it
                // again after a success.
                TinyFrameWork.UITopBar.Instance.successCallBack = this.OnSuccess;
                NetConnection.g_pInstance.SignSevenDay();
            };
            closeReward = this.rewardPanel.transform.FindChild("CloseButton").gameObject;
            UIEventListener.Get(this.closeReward).onClick = (a) => { TinyFrameWork.UIManager.GetInstance().HideWindow(windowID); };
            // The same roll as in the announcement flow: num1 is 20 to 29 and num2 1 to 99, so
            // with num1 = 22 the offer is tried for 22 of the 99 values. Here it also needs player
            // level above 1, and isPackage is neither read nor set.
            this.RegisterHideAction(() =>
            {
                if (APP.AppConfig.g_pInfo.ActivityPackageIsOpen && APP.AppConfig.g_pInfo.PlayerLevel > 1)
                {
                    int num1 = UnityEngine.Random.Range(20, 30);
                    int num2 = UnityEngine.Random.Range(1, 100);
                    if (num2 <= num1)
                    {
                        APP.ChargeItem mbox1 = APP.AppConfig.g_pInfo.GetPushPackage(19);
                        if (mbox1 != null)
                        {
                            UIActivityPackage uIActivityPackage = UIManager.GetInstance().ShowWindow(WindowID.WindowID_ActivityPackage) as UIActivityPackage;
                            uIActivityPackage.ShowPackage(mbox1);
                        }
                    }
                }
            });
        }

        /// <summary>
        ///     初始化窗口数据
        /// </summary>
        public override void InitWindowData()
        {
            base.InitWindowData();
            this.windowData.windowType = UIWindowType.PopUp;
            this.windowData.showMode = UIWindowShowMode.DoNothing;
            this.windowData.colliderMode = UIWindowColliderMode.WithBg;
        }

        /// <summary>
        ///     每次显示窗口都会被执行
        /// </summary>
        public override void ShowWindow()
        {
            base.ShowWindow();
            // Each show starts on the sign panel, even if the last show ended on the reward panel.
            this.signPanel.SetActive(true);
            this.rewardPanel.SetActive(false);
            this.InitNewerSignListData();
        }



        private void InitNewerSignListData()
        {
            APP.SignConfig.FishReward[] signRwds = APP.AppConfig.g_pInfo.GetFish7DaySignData();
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
                // Day number as text from the array position, entry 0 being day 1. The slots
                // themselves take the day from their object name.
                signs[i].labelName = (i+1).ToString();
                signs[i].iconName =string.Empty;
                signs[i].signState = signRwds[i].GetState();
                signs[i].rewards = ParseReward(rwds);
                signs[i].signRwd = signRwds[i];
                // If several entries are claimable the last one wins. If none is, signData keeps
                // its previous value, which may be null.
                if (signs[i].signState == 0)
                {
                    signData = signs[i];
                }
            }
            this.InitData(this.newerSignList, signs);
        }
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
        /// Same conversion as in the sign-in window. For each config reward, in order, it takes the
        /// id, an "X" plus count label, icon, name, description and a quality-based background.
        /// </summary>
        private Reward[] ParseReward(APP.SignConfig.Reward[] prewards)
        {
            Reward[] rewards = new Reward[prewards.Length];
            for (var i = 0; i < rewards.Length; i++)
            {
                APP.SignConfig.Reward reward = prewards[i];
                rewards[i] = new Reward();
                rewards[i].nID = reward.reward.nID;
                ResInfo resInfo = reward.GetResInfo();
                rewards[i].labelName = string.Format("X{0}", reward.reward.nCnt);
                string spriteName = resInfo.strResID;
                rewards[i].iconName = spriteName;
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

        private void InitData(UISignItem[] list, Sign[] signs)
        {
            // Loops over the slots, not the data, so signs must hold at least as many entries as
            // there are slots.
            for (var i = 0; i < list.Length; i++)
            {
                UISignItem listItem =list[i];
                if (listItem == null)
                {
                    continue;
                }
                listItem.Init(signs[i]);
            }
        }

        private void OnSuccess(object sender, bool ok, NetUpdateUICmd cmd, int flg, object data)
        {
            if (cmd != NetUpdateUICmd.Cmd_SignReward_Obj)
            {
                return;
            }
            if (!ok)
            {
                UIToast.Instance.SetText("领取失败");
                return;
            }
            // Cleared after a success, so later results no longer reach this panel until the sign
            // button is pressed again.
            UITopBar.Instance.successCallBack = null;
            this.signPanel.SetActive(false);
            rewardPanel.SetActive(true);
            // The icon is hidden now and shown after 0.6 seconds by DelayShow, while its sprite
            // and label are set below right away.
            StartCoroutine(DelayShow(iconSprite.gameObject, 0.6f, true));
            var spriteName = signData.rewards[0].iconName;
            // Two specific icon names are replaced by other sprites on the reward panel. Any other
            // name is used as it is.
            if (spriteName == "car_olx_zhujiemian_jinbi")
            {
                spriteName = "C5OL_SC_JB_4";
            }
            else if (spriteName == "car_olx_zhujiemian_zuanshi")
            {
                spriteName = "C5OL_SC_ZS_3";
            }
            this.iconSprite.spriteName = spriteName;
            this.iconSprite.MakePixelPerfect();
            // The label joins the item name and its count label, e.g. the name followed by "X100".
            this.iconLabel.text = string.Format("{0}{1}", this.signData.rewards[0].itemName, this.signData.rewards[0].labelName);
            this.texture.SetActive(false);
        }

        /// <summary>
        /// Sets obj to the opposite of show at once, waits delay seconds of scaled time, then sets
        /// it to show. It runs as a coroutine on this component, so it stops if this object is
        /// deactivated first.
        /// </summary>
        private System.Collections.IEnumerator DelayShow(GameObject obj, float delay, bool show)
        {
            obj.SetActive(!show);
            yield return new WaitForSeconds(delay);
            obj.SetActive(show);
        }
    }
