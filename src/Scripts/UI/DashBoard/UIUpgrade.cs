/*
 * Shows the upgrade screen for one component slot of the selected kart: the current part, the part
 * it upgrades into, the stat gains, and up to four required materials. A caller sets the slot with
 * SetComponentType. ShowWindow then defers ConponentUpgrade by a frame. ConponentUpgrade fills the
 * current side and calls DrawUpGrade, which calls DrawLingjian to fill the material slots and set
 * isLackMat. That flag decides whether the upgrade button is enabled and whether UpgradeConponent
 * sends a request; the server reply comes back through the top bar's successCallBack into
 * OnSuccess, which opens the result window and redraws.
 */
using UnityEngine;
using System.Collections;
using APP;
using System.Collections.Generic;


namespace TinyFrameWork
{


    public class UIUpgrade : UIBaseWindow
    {
        const float MaxNumBer = 1200;

        private Transform btnCurIcon;
        private UISprite spCurConIcon;

        private UILabel lbIntro;

        private Transform btnSwitch;
        private Transform btnUpgrade;

        private UILabel lbCurConItro;

        /// <summary>
        /// Slot shown by this window, set from outside through SetComponentType and read when
        /// drawing, when opening UIEquip and when opening the result window.
        /// </summary>
        private ComponentType componentType;
        private UISprite spNextIcon;
        private UILabel lbNextIntro;
        /// <summary>
        /// Component in the selected slot, cached by ConponentUpgrade so the upgrade request and
        /// OnSuccess work on the same object that was drawn.
        /// </summary>
        private KartComponent pComponent;

        private UISprite spCurConColor;
        private UISprite spNextConColor;
        /// <summary>
        /// Scratch color shared by every hex parse; each parse overwrites it just before it is
        /// assigned to a sprite or label.
        /// </summary>
        private Color backColor;
        private UILabel lbCurConFramereWork;
        private UILabel lbNextConFramereWork;

        /// <summary>
        /// Four material slots, item0 to item3, found in InitWindowOnAwake; DrawLingjian indexes
        /// them 0 to 3.
        /// </summary>
        private List<UIMatItem> matList = new List<UIMatItem>();

        private UISprite spBtnUpgrade;

        /// <summary>
        /// Set when any shown material has fewer collected than needed; it is set only in
        /// DrawLingjian and cleared only in ShowWindow.
        /// </summary>
        private bool isLackMat = false;

        private UISprite spRedDot;
        private UILevel carLevel;
        private UIItem socreItem;

        private UILabel lbLevel;
        private UILabel lbPara1;
        private UILabel lbPara2;
        private UILabel lbPara3;

        /// <summary>
        /// Assigned in InitWindowOnAwake, so Instance returns null until the window has woken.
        /// </summary>
        private static UIUpgrade instance;

        bool isShowTeach = false;

        public UIUpgrade()
        {

        }

        public override void ShowWindow()
        {
            gameObject.SetActive(true);
            // Cleared before the deferred draw so the flag reflects only the materials counted for
            // this showing.
            isLackMat = false;
            Core.PlayAlphaAnimation(transform.gameObject);
            // Routes network replies from the top bar to this window until HideWindow clears it.
            UITopBar.Instance.successCallBack = OnSuccess;
            // Removing before adding keeps a single subscription: delegates built from the same
            // instance and method compare equal, so repeated shows, or the subscription made in
            // InitWindowOnAwake, are not doubled.
            NetConnection.g_pInstance.onUpdateGuideStep -= new NetEvt_UpdateGuideStep(g_pInstance_onUpdateGuideStep);
            NetConnection.g_pInstance.onUpdateGuideStep += new NetEvt_UpdateGuideStep(g_pInstance_onUpdateGuideStep);
            // Drawing waits for the end of the frame, so a SetComponentType call made right after
            // ShowWindow in the same frame is already in effect when the slot is read.
            StartCoroutine(_ConponentUpgrade());
        }



        public static UIUpgrade Instance
        {
            get
            {
                return instance;
            }
        }

        public override void InitWindowOnAwake()
        {
            windowID = WindowID.WindowID_UIUpgrade;
            base.InitWindowOnAwake();

            InitWindowData();

            instance = this;

            btnCurIcon = GameUtility.FindDeepChild(gameObject, "btnIcon");
            // The current-part icon and btnSwitch both open UIEquip for this same slot.
            UIEventListener.Get(btnCurIcon.gameObject).onClick = delegate(GameObject go)
            {

                UIEquip window = UIManager.GetInstance().ShowWindow(WindowID.WindowID_UIEquip) as UIEquip;
                window.SetComponentType(componentType);
            };
            spCurConIcon = GameUtility.FindDeepChild<UISprite>(gameObject, "btnIcon/icon");
            lbCurConItro = GameUtility.FindDeepChild<UILabel>(gameObject, "btnIcon/intro-Label");
            lbCurConFramereWork = GameUtility.FindDeepChild<UILabel>(gameObject, "btnIcon/framework");

            // These four stat labels sit under the current-part icon; DrawUpGrade writes the
            // current value plus the gain into each.
            lbLevel = GameUtility.FindDeepChild<UILabel>(btnCurIcon.gameObject, "dengji2-Label");
            lbPara1 = GameUtility.FindDeepChild<UILabel>(btnCurIcon.gameObject, "speed2-Label ");
            lbPara2 = GameUtility.FindDeepChild<UILabel>(btnCurIcon.gameObject, "time2-Label");
            lbPara3 = GameUtility.FindDeepChild<UILabel>(btnCurIcon.gameObject, "miaoshu2-Label");

            lbIntro = GameUtility.FindDeepChild<UILabel>(gameObject, "intro-Label");

            // Finds item0 through item3, matching the four-slot limit that DrawLingjian clamps to.
            for (int i = 0; i <= 3; i++)
            {

                Transform item = GameUtility.FindDeepChild(gameObject, "downitem/item" + i);

                matList.Add(item.GetComponent<UIMatItem>());

            }


            btnSwitch = GameUtility.FindDeepChild(gameObject, "btnSwitch");
            UIEventListener.Get(btnSwitch.gameObject).onClick = delegate(GameObject go)
            {
                UIEquip window = UIManager.GetInstance().ShowWindow(WindowID.WindowID_UIEquip) as UIEquip;
                window.SetComponentType(componentType);
            };

            btnUpgrade = GameUtility.FindDeepChild(gameObject, "btnUpgrade");
            UIEventListener.Get(btnUpgrade.gameObject).onClick = UpgradeConponent;

            spNextIcon = GameUtility.FindDeepChild<UISprite>(gameObject, "btnIconAfter/icon");
            lbNextIntro = GameUtility.FindDeepChild<UILabel>(gameObject, "btnIconAfter/intro-Label");
            lbNextConFramereWork = GameUtility.FindDeepChild<UILabel>(gameObject, "btnIconAfter/framework");

            spCurConColor = GameUtility.FindDeepChild<UISprite>(gameObject, "btnIcon/color");
            spNextConColor = GameUtility.FindDeepChild<UISprite>(gameObject, "btnIconAfter/color");

            spBtnUpgrade = GameUtility.FindDeepChild<UISprite>(gameObject, "btnUpgrade/Background");

            spRedDot = GameUtility.FindDeepChild<UISprite>(gameObject, "btnUpgrade/reddot");

            carLevel = GameUtility.FindDeepChild<UILevel>(gameObject, "Level_Bg_Sprite");
            socreItem = GameUtility.FindDeepChild<UIItem>(gameObject, "Score_Sprite");

            // First subscription of the guide-step handler; ShowWindow removes and re-adds it, and
            // HideWindow removes it.
            NetConnection.g_pInstance.onUpdateGuideStep += new NetEvt_UpdateGuideStep(g_pInstance_onUpdateGuideStep); 
        }


        void g_pInstance_onUpdateGuideStep(bool isGuideBack)
        {
            // The connection-waiting overlay is hidden on every guide-step reply; the teaching
            // window is considered only when isGuideBack is true.
            UIConnectionWaiting.hideConnectionWaiting(string.Empty);

            if (isGuideBack)
            {
                ShowTeach();
            }
        }

        IEnumerator _ConponentUpgrade()
        {
            yield return new WaitForEndOfFrame();
            ConponentUpgrade();
        }

        private void ConponentUpgrade()
        {
            KartInfo info = AppConfig.g_pInfo.GetSelectedKartInfo();
            ResInfo resInfo = info.GetResInfo();


            Level lev = new Level();
            lev.labelName = resInfo.strName;
            lev.levelLabel = "Lv" + info.GetLevel();
            // Enum.Parse throws if strClassId is not the name of a LevelType member.
            lev.levelType = (LevelType)System.Enum.Parse(typeof(LevelType), info.strClassId);
            carLevel.InitData(lev);


            Item socreInfo = new Item();
            socreInfo.labelName = string.Format("{0}", info.CalcCompetition());
            socreInfo.iconName = "C5OL_CheliangGaiZhuang_ZongHePingFen";
            socreItem.InitData(socreInfo);



            // The slot index is the ComponentType value itself, while the replaceability check
            // below passes that value plus one.
            pComponent = info.GetComponentBySlotIndex((int)componentType);
            int level;
            int smalltype;
            int framework;
            int nStartCnt;
            int nQuality;

            // Only framework and nQuality are used here; nQuality indexes GlobalManager's color
            // string arrays.
            pComponent.GetIntFlg(out level, out smalltype, out framework, out nStartCnt, out nQuality);

            ResInfo cResinfo = pComponent.GetResInfo();

            lbCurConItro.text = cResinfo.strName;
            lbIntro.text = cResinfo.strDescription;


            // The sprite background takes its color from backColorCol, and the framework label
            // from backColorColTxt, both indexed by quality.
            Color.TryParseHexString(GlobalManager.Instance.backColorCol[nQuality], out backColor);
            spCurConColor.color = backColor;

            spCurConIcon.spriteName = cResinfo.strResID;

            // A framework of 0 leaves the label empty; otherwise a value such as 3 is shown as
            // "+3", tinted by quality.
            if (framework != 0)
            {
                Color.TryParseHexString(GlobalManager.Instance.backColorColTxt[nQuality], out backColor);
                lbCurConFramereWork.text = "+" + framework;
                lbCurConFramereWork.color = backColor;
            }
            else
            {
                lbCurConFramereWork.text = string.Empty;
            }

            // Must run before the isLackMat check below, because DrawLingjian is what sets the
            // flag.
            DrawUpGrade(pComponent);




            if (AppConfig.g_pInfo.GetSelectedKartInfo().IsComponentReplaceable((int)componentType + 1))
            {
                btnSwitch.gameObject.SetActive(true);
            }
            else
            {
                btnSwitch.gameObject.SetActive(false);
            }




            // When materials are short, the button component and red dot are disabled;
            // UpgradeConponent also checks the flag again before sending anything.
            if (isLackMat)
            {
                btnUpgrade.GetComponent<UIButton>().enabled = false;

                spRedDot.enabled = false;
            }
            else
            {
                btnUpgrade.GetComponent<UIButton>().enabled = true;

                spRedDot.enabled = true;
            }
        }


        private void DrawUpGrade(KartComponent pComponent)
        {

            // The next component is the material this part upgrades into; its icon, name, quality
            // color and framework fill the right-hand side the same way ConponentUpgrade fills the
            // left.
            IKartMaterial pNextComponent = pComponent.GetUpgradeToMaterial();
            ResInfo nextInfo = pNextComponent.GetResInfo();

            int level;
            int smalltype;
            int framework;
            int nStartCnt;
            int nQuality;

            pNextComponent.GetIntFlg(out level, out smalltype, out framework, out nStartCnt, out nQuality);


            spNextIcon.spriteName = nextInfo.strResID;

            lbNextIntro.text = nextInfo.strName;


            Color.TryParseHexString(GlobalManager.Instance.backColorCol[nQuality], out backColor);
            spNextConColor.color = backColor;

            if (framework != 0)
            {
                lbNextConFramereWork.text = "+" + framework;
                Color.TryParseHexString(GlobalManager.Instance.backColorColTxt[nQuality], out backColor);
                lbNextConFramereWork.color = backColor;
            }
            else
            {
                lbNextConFramereWork.text = string.Empty;
            }



            // Stats come from attribute index 0 of each part and are printed with one decimal via
            // N1.
            KartAttribute kart = pComponent.GetAttribute(0);
            lbLevel.text = string.Format("{0:N1}", kart.MaxSpeed_Dsp);
            lbPara1.text = string.Format("{0:N1}", kart.AcclSpeed_Dsp);
            lbPara2.text = string.Format("{0:N1}", kart.TurnSpeed_Dsp);
            lbPara3.text = string.Format("{0:N1}", kart.RushSpeed_Dsp);


            // The difference is appended in NGUI color markup closed by [-]; for example, a max
            // speed of 120.0 rising to 125.5 reads "120.0 [00FF0CFF]+5.5Km/h[-]".
            KartAttribute Nextkart = pNextComponent.GetAttribute(0);
            lbLevel.text +=
                string.Format(" [00FF0CFF]+{0:N1}Km/h[-]", Nextkart.MaxSpeed_Dsp - kart.MaxSpeed_Dsp);
            lbPara1.text +=
                string.Format(" [00FF0CFF]+{0:N1}M/s²[-]", Nextkart.AcclSpeed_Dsp - kart.AcclSpeed_Dsp);
            lbPara2.text +=
                string.Format(" [00FF0CFF]+{0:N1}Nm[-]", Nextkart.TurnSpeed_Dsp - kart.TurnSpeed_Dsp);
            lbPara3.text +=
                string.Format(" [00FF0CFF]+{0:N1}Nos[-]", Nextkart.RushSpeed_Dsp - kart.RushSpeed_Dsp);




            // The material requirements are taken from the current component, not from the upgrade
            // target.
            List<ItemUpgradeObj> kartList = pComponent.GetUpgradeMaterialLst();

            DrawLingjian(kartList);
        }

        public override void InitWindowData()
        {
            base.InitWindowData();
            // While open, this window hides the others and uses no background collider.
            windowData.showMode = UIWindowShowMode.HideOther;
            windowData.windowType = UIWindowType.Normal;
            windowData.colliderMode = UIWindowColliderMode.None;
        }

        public void SetComponentType(ComponentType type)
        {
            componentType = type;
        }

        public void UpgradeConponent(GameObject go)
        {
            // When short on materials, only a toast is shown; otherwise the waiting overlay stays
            // up until OnSuccess hides it for the Cmd_UpgradeMaterial reply.
            if (isLackMat)
            {
                UIToast.Instance.SetText("材料不足！！！");
            }
            else
            {

                UIConnectionWaiting.Instance.Show("UpgradeConponent");
                Debug.Log("++++++++++++++++++++++++++++++++++++");
                // pComponent is the part most recently drawn by ConponentUpgrade.
                NetConnection.g_pInstance.UpgradeMaterial(pComponent);
            }

        }

        private void DrawLingjian(List<ItemUpgradeObj> list)
        {
            // At most four requirements are shown; for example, five entries give a count of 4,
            // and the fifth is neither drawn nor checked for shortage.
            int count = Mathf.Clamp(list.Count, 0, 4);

            // All four slots are hidden first, so slots past count do not keep content from a
            // previous draw.
            for (int i = 0; i < 4; i++)
            {

                matList[i].gameObject.SetActive(false);
            }

            for (int i = 0; i < count; i++)
            {
                ItemUpgradeObj item = list[i];
                IKartMaterial pMaterial = item.pMaterial;
                int level;
                int smalltype;
                int framework;
                int nStartCnt;
                int nQuality;

                pMaterial.GetIntFlg(out level, out smalltype, out framework, out nStartCnt, out nQuality);

                ResInfo info = pMaterial.GetResInfo();

                // An uncollected material is drawn with a collected count of 0 and the flag
                // argument true; otherwise it is drawn with its actual count and false.
                if (item.nCollectedCnt == 0)
                {
                    matList[i].Init(info.strName, info.strResID, 0, item.nTargetCnt, true, nQuality, 0, pMaterial);


                }
                else
                {
                    matList[i].Init(info.strName, info.strResID, item.nCollectedCnt, item.nTargetCnt, false, nQuality, 0, pMaterial);
                }

                matList[i].gameObject.SetActive(true);


                // This only ever sets the flag: 2 of 3 collected sets it, while 3 of 3 leaves it
                // as it was.
                if (item.nCollectedCnt < item.nTargetCnt)
                {
                    isLackMat = true;
                }
            }
        }

        //升级的回调
        private void OnSuccess(object sender, bool bOk, NetUpdateUICmd cmd, int nFlg, object pData)
        {
            // Replies for other commands are ignored; for an upgrade reply the waiting overlay is
            // hidden whether the upgrade succeeded or not.
            if (cmd == NetUpdateUICmd.Cmd_UpgradeMaterial)
            {
                UIConnectionWaiting.Instance.Hide("UIUpgr OnSuccess");

                

                if (bOk == true)
                {
                    // The result window receives the slot and the same pComponent object, and then
                    // this window redraws from the kart's current data.
                    UIUpgradeResult result = UIManager.GetInstance().ShowWindow(WindowID.WindowID_UIUpgradeResult) as UIUpgradeResult;
                    result.SetComponentType(componentType, pComponent);
                    ConponentUpgrade();
                }
                else
                {
                    UIToast.Instance.SetText("失败请重试！");
                }
            }
        }

        public override void HideWindow(System.Action action = null)
        {
            base.HideWindow(action);

            // Cleared so top-bar replies no longer reach this hidden window.
            UITopBar.Instance.successCallBack = null;
            // The guide follow-up runs when guide flag 3 is set and flag 4 is not. It shows the
            // score-raised teaching window with the current competition score and a button that
            // just hides it, then sends flag 4 to the server.
            if (!AppConfig.g_pInfo.IsFishGuideFlgExist(4) && AppConfig.g_pInfo.IsFishGuideFlgExist(3))
            {
                UITeachUpgradeCar2 tuw2 = UIManager.GetInstance().ShowWindow(WindowID.WindowID_TeachUpgradeCar2) as UITeachUpgradeCar2;
                tuw2.SetScoreLabel(AppConfig.g_pInfo.GetSelectedKartInfo().CalcCompetition().ToString());
                tuw2.SetContent("您的综合评分又提升了！");
                tuw2.SetBtnCallBack(delegate(GameObject go)
                {
                    UIManager.GetInstance().HideWindow(WindowID.WindowID_TeachUpgradeCar2);
                });

                NetConnection.g_pInstance.SetToSrvGuideFlg(4);
            }


            // Removes the guide-step handler added in ShowWindow or InitWindowOnAwake.
            NetConnection.g_pInstance.onUpdateGuideStep -= new NetEvt_UpdateGuideStep(g_pInstance_onUpdateGuideStep); 
        }

        void ShowTeach()
        {
            // Opens the upgrade teaching window only when the selected kart can be upgraded and
            // guide flag 3 is not yet set.
            if (AppConfig.g_pInfo.GetSelectedKartInfo().IsUpgradeable())
            {
                if(!AppConfig.g_pInfo.IsFishGuideFlgExist(3))
                {
                    UIManager.GetInstance().ShowWindow(WindowID.WindowID_TeachUpgrade);

                    isShowTeach = true;
                }
            }
        }

    }
}
