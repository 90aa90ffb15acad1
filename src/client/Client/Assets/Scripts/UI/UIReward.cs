/*
 * Runs a popup window that shows rewards from treasure boxes, lotteries, wheel spins, plain reward
 * lists and cumulative tickets. Each Init entry point turns its source into Reward items (icon,
 * count text, description, a colour sprite from GlobalManager.backColorSpr, value text). It then
 * clears a UIList, sets its Count, fills its UIRewardListItem entries and repositions it.
 * SwitchPanel chooses between the normal panel and the box result panel. SwitchReward toggles the
 * box icon, result lists and effect, plays a sound, and sets hideWindow, which decides whether the
 * next Continue press closes the window or plays the box effect.
 */
using UnityEngine;
using System.Collections;
using APP;
using TinyFrameWork;


public class UIReward : UIBaseWindow
    {
        UILabel titleLabel;
        UILabel downLabel;

        UISprite boxIconSprite;
        UISprite boxIconSpriteChild;
        UIButton continueButton;
        Transform rewardEffect;
        UITweener boxTweener;
        UIList rewardList;
        /// <summary>
        /// Set by SwitchReward: true once rewards are revealed, so that OnContinueButton closes the
        /// window instead of playing the box effect.
        /// </summary>
        bool hideWindow = false;
        UIGrid resultGrid;
        /// <summary>
        /// One UIList per reward group of a treasure box, indexed like the groups returned by
        /// GetSortedRewards; it must hold at least as many lists as the box has groups.
        /// </summary>
        UIList[] resultList;

        GameObject panel_normal;
        GameObject panel_result;

        /// <summary>
        /// InitWindowData runs before the widget lookups. Lookups under panel_normal and
        /// panel_result need those panels to be found first.
        /// </summary>
        public override void InitWindowOnAwake()
        {
            windowID = WindowID.WindowID_Reward;
            base.InitWindowOnAwake();
            InitWindowData();
            panel_normal = GameUtility.FindDeepChild(gameObject, "Panel_Nomal").gameObject;
            titleLabel = GameUtility.FindDeepChild<UILabel>(panel_normal, "Panel_Title_Label");
            downLabel = GameUtility.FindDeepChild<UILabel>(panel_normal, "DownLabel");
            downLabel.text = string.Empty;
            panel_result = GameUtility.FindDeepChild(gameObject, "Panel_Result").gameObject;
            boxIconSprite = GameUtility.FindDeepChild<UISprite>(panel_result, "Reward_Icon_Sprite");
            boxIconSpriteChild = GameUtility.FindDeepChild<UISprite>(boxIconSprite.gameObject, "Sprite");
            UIRollPanList = GameUtility.FindDeepChild(gameObject, "UIRollPanList").gameObject;
            phyObj = GameUtility.FindDeepChild(gameObject, "PhyItem").gameObject;
            phyName = GameUtility.FindDeepChild<UILabel>(gameObject, "PhyItem/Name_Label");
            phySprite = GameUtility.FindDeepChild<UISprite>(gameObject, "PhyItem/Icon_Sprite");
            bigPackageName = GameUtility.FindDeepChild<UILabel>(gameObject, "BigPackageItem/Name_Label");
            bigPackageSprite = GameUtility.FindDeepChild<UISprite>(gameObject, "BigPackageItem/Icon_Sprite");
            bigPackBgSprite = GameUtility.FindDeepChild<UISprite>(gameObject, "BigPackBgSprite");
            boxTweener = boxIconSpriteChild.GetComponent<UITweener>();
            continueButton = GameUtility.FindDeepChild<UIButton>(gameObject, "Continue_Button");
            // The delegate is bound by method name, so OnContinueButton must keep that exact name.
            continueButton.onClick.Add(new EventDelegate(this, "OnContinueButton"));
            // This is the first UIList found under the normal panel, and every non-box entry point
            // fills it.
            rewardList = panel_normal.GetComponentInChildren<UIList>();

            effect = GameUtility.FindDeepChild(gameObject, "LotryRewardEffect").transform;
            particles = effect.GetComponentsInChildren<ParticleSystem>();
            resultGrid = panel_result.GetComponentInChildren<UIGrid>();
            // resultList follows the hierarchy order of the result panel's children, and that
            // order is the group index used in InitTreasureBoxRewardData.
            resultList = panel_result.GetComponentsInChildren<UIList>();
        }

        /// <summary>
        /// Configures the window as a popup before any widget lookup, then starts an alpha
        /// animation on the window object.
        /// </summary>
        public override void InitWindowData()
        {
            base.InitWindowData();
            windowData.windowType = UIWindowType.PopUp;
            windowData.showMode = UIWindowShowMode.DoNothing;
            windowData.colliderMode = UIWindowColliderMode.None;
            Core.PlayAlphaAnimation(gameObject);
        }

        public override void HideWindow(System.Action action = null)
        {
            StopCoroutine(PlayEffect());
            base.HideWindow(action);
        }

        /// <summary>
        /// Treasure box entry point: shows the result panel and sets the closed box icon from the
        /// box's resource ID. The child sprite gets the same ID with "2" appended; for example
        /// "box1" becomes "box12".
        /// </summary>
        public void InitRewardData(TreasureBox box)
        {
            SwitchPanel(false);
            ResInfo info = box.GetBoxResInfo();
            boxIconSprite.spriteName = info.strResID;
            boxIconSprite.MakePixelPerfect();
            boxIconSpriteChild.spriteName = info.strResID + "2";
            boxIconSpriteChild.MakePixelPerfect();
            InitTreasureBoxRewardData(box);
        }

        /// <summary>
        /// Builds one Reward array per group and loads group j into resultList[j]. It ends with
        /// SwitchReward(false), which keeps the box visible and the lists hidden until Continue
        /// runs PlayEffect.
        /// </summary>
        void InitTreasureBoxRewardData(TreasureBox box)
        {
            inintPanelShow(false);
            IDCntPair[][] itemlist = box.GetSortedRewards();
            for (int j = 0; j < itemlist.Length; j++)
            {
                Reward[] rewards = new Reward[itemlist[j].Length];
                for (int i = 0; i < itemlist[j].Length; i++)
                {
                    rewards[i] = new Reward();
                    ResInfo info = box.GetResInfo(ref itemlist[j][i]);
                    int addValue = AppConfig.g_pInfo.GetTBoxAddValue(ref itemlist[j][i]);
                    // With a bonus, the count text carries a green NGUI colour tag: a count of 5
                    // with a bonus of 2 shows "X5+[00FF00]2[-]".
                    if (addValue == 0)
                        rewards[i].itemName = string.Format("X{0}", itemlist[j][i].nCnt);
                    else
                        rewards[i].itemName = string.Format("X{0}+[00FF00]{1}[-]", itemlist[j][i].nCnt, addValue);
                    rewards[i].strDescrption = info.strDescription;
                    rewards[i].nID = itemlist[j][i].nID;

                    rewards[i].iconName = info.strResID;
                    rewards[i].labelName = info.strName;

                    IKartMaterial pResult = box.CreateMaterial(ref itemlist[j][i]);
                    int nParts;
                    int nPart;
                    int nValue;
                    int nTier;
                    int nOriginality;
                    // Only nValue and nOriginality are used. nOriginality indexes backColorSpr for
                    // the background sprite, so it must be a valid index; nValue becomes the frame
                    // label text.
                    pResult.GetIntFlg(out nParts, out nPart, out nValue, out nTier, out nOriginality);
                    rewards[i].iconColor = GlobalManager.Instance.backColorSpr[nOriginality];

                    rewards[i].iconFrame = nValue.ToString();
                }
                // A group with no items gets a zero-length array, and its list is hidden.
                if (rewards == null || rewards.Length == 0)
                {
                    resultList[j].gameObject.SetActive(false);
                }
                else
                {
                    resultList[j].gameObject.SetActive(true);
                    // Order: ClearData resets the existing items, Count resizes the list, InitData
                    // fills the first rewards.Length items, and Reposition lays them out.
                    ClearData(resultList[j]);
                    resultList[j].Count = rewards.Length;
                    InitData(resultList[j], rewards);
                    resultList[j].Reposition();
                }

            }

            SwitchReward(false);
        }

        /// <summary>
        /// Kept between Continue presses: with two or more lottery rewards, the next press shows
        /// index 1 and then clears this field.
        /// </summary>
        SignConfig.Reward[] lottyRewards;
        string[] backColorCol = new string[5] { "ffffffff", "52ff00ff", "002bffff", "bc3dffff", "ff7900ff" };
        /// <summary>
        /// Builds only rewards[index] and leaves the other slots null, while the list Count stays
        /// the full length. UIRewardListItem.InitData returns right after the base call when it
        /// gets null. Example: with two rewards, the first call shows slot 0, and Continue calls
        /// again with index 1.
        /// </summary>
        public void InitLotteryRewardData(SignConfig.Reward[] pRewards, int index = 0)
        {
            inintPanelShow(false);
            lottyRewards = pRewards;
            SwitchPanel(true);
            Reward[] rewards = new Reward[lottyRewards.Length];
            
            // The braced block below has no loop, so only the reward at index is built.
            int i = index;

            {
                rewards[i] = new Reward();
                ResInfo info = lottyRewards[i].GetResInfo();
                rewards[i].strDescrption = info.strDescription;
                rewards[i].nID = lottyRewards[i].reward.nID;
                rewards[i].itemName = string.Format("X{0}", lottyRewards[i].reward.nCnt);
                rewards[i].iconName = info.strResID;
                rewards[i].labelName = info.strName;

                
                IKartMaterial pResult = lottyRewards[i].CreateTemplate();
                int nParts;
                int nPart;
                int nValue;
                int nTier;
                int nOriginality;
                pResult.GetIntFlg(out nParts, out nPart, out nValue, out nTier, out nOriginality);
                rewards[i].iconColor = GlobalManager.Instance.backColorSpr[nOriginality];
                
                rewards[i].iconFrame = nValue.ToString();
            }

            ClearData(rewardList);
            rewardList.Count = lottyRewards.Length;
            InitData(rewardList, rewards);
            rewardList.Reposition();

            SwitchReward(true);
        }

        GameObject UIRollPanList = null;

        GameObject normalPanList = null;


        GameObject phyObj = null;
        UILabel phyName = null;
        UISprite phySprite = null;

        UILabel bigPackageName = null;
        UISprite bigPackageSprite = null;
        UISprite bigPackBgSprite = null;
        /// <summary>
        /// Root of the box opening effect. SwitchReward shows it while the box is closed and hides
        /// it once rewards are revealed; PlayEffect plays its particles.
        /// </summary>
        Transform effect;
        /// <summary>
        /// Picks one of three layouts, in order. If the first reward is a physical prize, it shows
        /// that prize's name and icon from WheelFortuneLst at the result index and returns. If
        /// there is more than one reward, it uses the roll-pan list. Otherwise it uses the normal
        /// list. Icons here use the reward ID as the sprite name, not the resource ID.
        /// </summary>
        public void InitRollPanRewardData(SignConfig.Reward[] pRewards, WheelFortuneSpinResult wheelFortuneSpinResult)
        {
            inintPanelShow(false);
            SwitchPanel(true);
            Reward[] rewards = new Reward[pRewards.Length];

            // pRewards must hold at least one element, because element 0 is read before any length
            // check.
            if (wheelFortuneSpinResult.IsPhyReward(pRewards[0].reward))
            {
                UIRollPanList.SetActive(false);
                rewardList.gameObject.SetActive(false);

                phyObj.SetActive(true);
                phyName.text = APP.AppConfig.g_pInfo.WheelFortuneLst[wheelFortuneSpinResult.IndexOfResult()].FindResInfo().strName;
                phySprite.spriteName = APP.AppConfig.g_pInfo.WheelFortuneLst[wheelFortuneSpinResult.IndexOfResult()].nRewardID.ToString();
                SwitchReward(true);
                return;
            }

            if (pRewards.Length > 1)
            {
                UIRollPanList.SetActive(true);
                // The background is 120 wide per reward: three rewards give 360 by 120.
                bigPackBgSprite.SetDimensions(120 * pRewards.Length, 120);

                rewardList.gameObject.SetActive(false);
                phyObj.SetActive(false);

                bigPackageSprite.spriteName = APP.AppConfig.g_pInfo.WheelFortuneLst[wheelFortuneSpinResult.IndexOfResult()].nRewardID.ToString();
                bigPackageName.text = APP.AppConfig.g_pInfo.WheelFortuneLst[wheelFortuneSpinResult.IndexOfResult()].FindResInfo().strName;

                for (int i = 0; i < pRewards.Length; i++)
                {
                    rewards[i] = new Reward();
                    ResInfo info = pRewards[i].GetResInfo();
                    rewards[i].strDescrption = info.strDescription;
                    rewards[i].nID = pRewards[i].reward.nID;
                    rewards[i].itemName = string.Format("X{0}", pRewards[i].reward.nCnt);
                    // The numeric ID string is also what UIRewardListItem parses to choose the
                    // icon atlas.
                    rewards[i].iconName = pRewards[i].reward.nID.ToString();
                    rewards[i].labelName = info.strName;

                    IKartMaterial pResult = pRewards[i].CreateTemplate();
                    int nParts;
                    int nPart;
                    int nValue;
                    int nTier;
                    int nOriginality;
                    pResult.GetIntFlg(out nParts, out nPart, out nValue, out nTier, out nOriginality);
                    rewards[i].iconColor = GlobalManager.Instance.backColorSpr[nOriginality];

                    rewards[i].iconFrame = nValue.ToString();
                }

                // Same clear, size, fill and reposition order as the other lists, applied to the
                // UIList on UIRollPanList.
                ClearData(UIRollPanList.GetComponent<UIList>());
                UIRollPanList.GetComponent<UIList>().Count = pRewards.Length;
                InitData(UIRollPanList.GetComponent<UIList>(), rewards);
                UIRollPanList.GetComponent<UIList>().Reposition();

                SwitchReward(true);
            }
            else
            {
                UIRollPanList.SetActive(false);

                rewardList.gameObject.SetActive(true);
                phyObj.SetActive(false);
                for (int i = 0; i < pRewards.Length; i++)
                {
                    rewards[i] = new Reward();
                    ResInfo info = pRewards[i].GetResInfo();
                    rewards[i].strDescrption = info.strDescription;
                    rewards[i].nID = pRewards[i].reward.nID;
                    rewards[i].itemName = string.Format("X{0}", pRewards[i].reward.nCnt);
                    rewards[i].iconName = pRewards[i].reward.nID.ToString();
                    rewards[i].labelName = info.strName;

                    IKartMaterial pResult = pRewards[i].CreateTemplate();
                    int nParts;
                    int nPart;
                    int nValue;
                    int nTier;
                    int nOriginality;
                    pResult.GetIntFlg(out nParts, out nPart, out nValue, out nTier, out nOriginality);
                    rewards[i].iconColor = GlobalManager.Instance.backColorSpr[nOriginality];

                    rewards[i].iconFrame = nValue.ToString();
                }

 

                ClearData(rewardList);
                rewardList.Count = pRewards.Length;
                InitData(rewardList, rewards);
                rewardList.Reposition();

                SwitchReward(true);
            }
        }

        /// <summary>
        /// Plain reward list: every entry is built, shown on the normal panel and revealed at once
        /// with SwitchReward(true).
        /// </summary>
        public void InitRewardData(SignConfig.Reward[] pRewards)
        {
            inintPanelShow(false);
            SwitchPanel(true);
            Reward[] rewards = new Reward[pRewards.Length];
            for (int i = 0; i < pRewards.Length; i++)
            {
                rewards[i] = new Reward();
                ResInfo info = pRewards[i].GetResInfo();
                rewards[i].strDescrption = info.strDescription;
                rewards[i].nID = pRewards[i].reward.nID;
                rewards[i].itemName = string.Format("X{0}", pRewards[i].reward.nCnt);
                rewards[i].iconName = info.strResID;
                rewards[i].labelName = info.strName;

                IKartMaterial pResult = pRewards[i].CreateTemplate();
                int nParts;
                int nPart;
                int nValue;
                int nTier;
                int nOriginality;
                pResult.GetIntFlg(out nParts, out nPart, out nValue, out nTier, out nOriginality);
                rewards[i].iconColor = GlobalManager.Instance.backColorSpr[nOriginality];

                rewards[i].iconFrame = nValue.ToString();

            }

            ClearData(rewardList);
            rewardList.Count = pRewards.Length;
            InitData(rewardList, rewards);
            rewardList.Reposition();
            
            SwitchReward(true);
        }
        /// <summary>
        /// Cumulative ticket rewards: the title and bottom text show the current and next ticket
        /// thresholds in red NGUI colour tags. Unlike the other builders, labelName holds the count
        /// text and itemName holds the resource name.
        /// </summary>
        public void InitBigRewardGameData(IDCntPair[] pRewards, int currentTicket, int nextCurrentTicket)
        {
            inintPanelShow(false);
            SwitchPanel(true);
            titleLabel.text = "累计奖券数量已达到[FF000FFF]" + currentTicket + "[-],恭喜您获得：";
            downLabel.text = "累积奖券数量达到[FF000FFF]" + nextCurrentTicket + "[-],可领取下阶段奖励";
            
            Reward[] rewards = new Reward[pRewards.Length];
            for (int i = 0; i < pRewards.Length; i++)
            {
                int currentNumber = pRewards[i].nCnt;
                // The material template is created from the reward ID through AppConfig rather
                // than from a box or sign reward.
                IKartMaterial pResult = AppConfig.g_pInfo.CreateMaterialTemplate(pRewards[i].nID);
                int nParts;
                int nPart;
                int nValue;
                int nTier;
                int nOriginality;
                pResult.GetIntFlg(out nParts, out nPart, out nValue, out nTier, out nOriginality);
                ResInfo info = pResult.GetResInfo();
                rewards[i] = new Reward();
                rewards[i].strDescrption = info.strDescription;
                rewards[i].nID = pRewards[i].nID;
                rewards[i].labelName = string.Format("X{0}", pRewards[i].nCnt);

                rewards[i].iconName = info.strResID;
                rewards[i].itemName = info.strName;
                rewards[i].iconFrame = nValue.ToString();
                IDCntPair reward = pRewards[i];
                
                rewards[i].iconColor = GlobalManager.Instance.backColorSpr[nOriginality];
            }

            ClearData(rewardList);
            rewardList.Count = pRewards.Length;
            InitData(rewardList, rewards);
            rewardList.Reposition();

            SwitchReward(true);
        }

        /// <summary>
        /// Every entry point calls this with false, which shows the normal list and hides the
        /// roll-pan list and the physical prize; InitRollPanRewardData then overrides this as
        /// needed.
        /// </summary>
        void inintPanelShow(bool isRollPan)
        {
            UIRollPanList.SetActive(isRollPan);
            rewardList.gameObject.SetActive(!isRollPan);
            phyObj.SetActive(isRollPan);
        }

        /// <summary>
        /// Calls InitData(null) on every existing item. A null List means there are no items yet,
        /// so nothing is cleared. Each item is expected to be a UIRewardListItem.
        /// </summary>
        void ClearData(UIList list)
        {
            if (list.List == null)
                return;
            for (int i = 0; i < list.List.Count; i++)
            {
                UIRewardListItem item = list.List[i] as UIRewardListItem;
                item.InitData(null);
            }
        }

        /// <summary>
        /// Assigns rewards[i] to item i and skips items that are not UIRewardListItem. Callers set
        /// Count to the reward count right before this, so the list should hold at least that many
        /// items.
        /// </summary>
        void InitData(UIList list, Reward[] rewards)
        {
            if (list.List == null)
                return;
            for (int i = 0; i < rewards.Length; i++)
            {
                UIRewardListItem item = list.List[i] as UIRewardListItem;
                if (item == null)
                    continue;
                item.InitData(rewards[i]);
            }
        }

        ParticleSystem[] particles;

        /// <summary>
        /// true reveals: plays prizeOpen, hides the box icon and the effect, shows each result list
        /// that has items, and sets hideWindow so the next Continue closes the window. false does
        /// the reverse with prizeGet and leaves the box waiting for Continue.
        /// </summary>
        void SwitchReward(bool child)
        {
            if (child)
            {
                AudioManager.GetInstance.Play(AudioManager.GetInstance.prizeOpen, Vector3.zero, false, 0f);
            }
            else
            {
                AudioManager.GetInstance.Play(AudioManager.GetInstance.prizeGet, Vector3.zero, false, 0f);
            }
            NGUITools.SetActive(boxIconSprite.gameObject, !child);
            for (int i = 0; i < resultList.Length; i++)
            {
                // Lists with Count 0 stay hidden in both cases.
                if(resultList[i].Count == 0)
                {
                    NGUITools.SetActive(resultList[i].gameObject,  false);
                }else{
                    NGUITools.SetActive(resultList[i].gameObject, child);
                }
            }
            // Repositioned after the visibility changes so the grid layout reflects the lists just
            // shown or hidden.
            resultGrid.Reposition();
            NGUITools.SetActive(effect.gameObject, !child);
            hideWindow = child;
        }
        /// <summary>
        /// Checks run in order: a pending second lottery reward is shown first; otherwise the
        /// window closes if rewards are revealed, or else the box effect plays.
        /// </summary>
        void OnContinueButton()
        {
            if(lottyRewards != null && lottyRewards.Length >= 2)
            {
                // Shows the second reward, then clears lottyRewards so that the next press reaches
                // the closing path.
                InitLotteryRewardData(lottyRewards, 1);
                lottyRewards = null;
                return;
            }

            if (hideWindow)
            {
                ShowGuide();
                
            }
            else
                StartCoroutine(PlayEffect());
        }


        /// <summary>
        /// Disables Continue during the 0.7-second box tween and particles, so a press cannot start
        /// this again. It then re-enables the button and reveals the rewards.
        /// </summary>
        IEnumerator PlayEffect()
        {

            continueButton.isEnabled = false;
            boxTweener.ResetToBeginning();
            boxTweener.PlayForward();
            for (int i = 0; i < particles.Length; i++)
            {
                particles[i].Play(true);
            }
            yield return new WaitForSeconds(0.7f);
            continueButton.isEnabled = true;
            SwitchReward(true);
        }

        /// <summary>
        /// Closes the window through the overridden HideWindow.
        /// </summary>
        private void ShowGuide()
        {
            HideWindow(null);
        }

        /// <summary>
        /// true shows the list panel used by sign, lottery, wheel and ticket rewards; false shows
        /// the box result panel.
        /// </summary>
        void SwitchPanel(bool normal)
        {
            panel_normal.SetActive(normal);
            panel_result.SetActive(!normal);
        }
    }

    /// <summary>
    /// Adds display data to Item: iconFrame holds the material value as text, and iconColor holds a
    /// sprite name from GlobalManager.backColorSpr.
    /// </summary>
    public class Reward : Item
    {
        public int number;
        public string iconFrame;
        public string iconColor;
    }

    /// <summary>
    /// Shows one Reward: a background colour sprite, a frame label, and an icon whose atlas is
    /// picked from the numeric icon name.
    /// </summary>
    public class UIRewardListItem : UIListItem
    {
        UISprite colorBgSprite;
        UILabel compensateLabel;
        UILabel iconFrameLabel;
        Reward rewardData;

        [SerializeField]
        UIMessageBoxLabelIcon messageBox;

        public UIAtlas ComponentAtlas;  //道具atlas
        public UIAtlas activityAtlas;
        public UIAtlas mainAtlas;

        /// <summary>
        /// Each child widget is optional, and every use of one checks for null; the compensate
        /// label starts hidden.
        /// </summary>
        public override void Awake()
        {
            colorBgSprite = GameUtility.FindDeepChild<UISprite>(gameObject, "Bg_Sprite");
            compensateLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "CompensateLabel");
            if (compensateLabel != null)
                compensateLabel.gameObject.SetActive(false);
            iconFrameLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "FrameLabel");
        }

        /// <summary>
        /// On null it stops after the base call, before touching any widget; ClearData resets items
        /// this way.
        /// </summary>
        public override void InitData(Item data)
        {
            base.InitData(data);
            if (data == null)
                return;
            rewardData = data as Reward;
            if (colorBgSprite != null)
                colorBgSprite.spriteName = rewardData.iconColor;

            int value = 0;
            // A non-numeric icon name, such as a resource ID, fails TryParse and leaves 0, which
            // falls through to mainAtlas.
            int.TryParse(rewardData.iconName, out value);
            // The listed IDs and the range 122001 to 122114 use activityAtlas. Other IDs from
            // 100101 to 100501 use ComponentAtlas, but listed ones inside that range, such as
            // 100301, match this first test. Everything else uses mainAtlas.
            if (value == 100002 ||
                value == 100003 ||
                value == 100301 ||
                value == 100401 ||
                value == 210001 ||
                value == 310001 ||
                value == 410001 ||
                value >= 122001 && value <= 122114)
            {
                IconSprite.atlas = activityAtlas;
            }
            else if (value >= 100101 && value <= 100501)
            {
                IconSprite.atlas = ComponentAtlas;
            }
            else
            {
                IconSprite.atlas = mainAtlas;
            }
            
            // Runs after the atlas is set, so the size matches the sprite in the chosen atlas.
            IconSprite.MakePixelPerfect();
            if (compensateLabel != null)
                compensateLabel.gameObject.SetActive(false);

            if (iconFrameLabel != null)
                iconFrameLabel.text = rewardData.iconFrame;
        }
        void OnPress(bool pressed) { }
    }
