/*
 * Runs the garage car upgrade window: it shows one kart's class, name, score, lock state, unlock
 * price and attribute bars, lets the player step through karts, and sends buy, unlock or upgrade
 * requests. Widgets are found by child path when the window wakes, and buttons are bound to
 * handler methods by name. ShowWindow picks the selected kart and swaps in the best unlocked kart
 * if the selected one is locked. It then fills the panel through ShowCarInfo, and PreOne and
 * ProOne move the shown index by one and refresh the same panel. Network replies arrive through
 * OnSuccess, which is hooked to the top bar only while the window is shown; it hides the waiting
 * overlay and opens the upgrade-effect or unlock window.
 */
using System;
using System.Collections.Generic;
using APP;
using TinyFrameWork;
using UnityEngine;

/// <summary>
/// Class car upgrade.
/// </summary>
public class UICarupgrade : UIBaseWindow
{
    /// <summary>
    /// Child names of the previous and next buttons; PRE is also looked up as a direct child to get
    /// its tween.
    /// </summary>
    const string PRE = "Pre_Button";
    const string PRO = "Pro_Button";

    private int count = 5; 

    private UIComponentSlot[] slots;//装备基类
    private UISlider[] sliders;//一级属性
    private UISlider[] upgradeAttributeSliders;//二次增强属性
    private UIButton preButton;
    private UIButton proButton;
    private UIButton buyButton;//解锁
    private UIButton unlockButton;
    private UIButton upgradeButton;
    private UIButton Change_Skin_Button;//换肤按钮

    private GameObject lockedSprite;//锁
    private GameObject attributeObj;//属性
    private GameObject upgradeAtrObj;//强化属性

    private UIPrice carPrice;//价格
    private UILabel carHaveMessageLabel;
    private UILevel carLevel;
    private UIProgressBar carStar;//属性提示条
    private UIItem printItem;//物品
    private UIItem socreItem;

    /// <summary>
    /// Kart currently displayed; ShowWindow, ResetCarInfo, PreOne and ProOne replace it, and the
    /// buy, unlock, upgrade and blueprint handlers act on it.
    /// </summary>
    private KartInfo kartInfo;
    private bool isShowUnlockTeach = false;

    private UITweener SlotGroup;
    private UITweener Pre_Button;

    /// <summary>
    /// Count of kart switches since PlaySound last played a voice clip.
    /// </summary>
    private int number = 0;

    // Use this for initialization
    public override void InitWindowOnAwake()
    {
        // Pre_Button must be a direct child of this window; its tween is rewound so it starts from
        // the beginning when first played.
        Pre_Button = transform.FindChild(PRE).GetComponent<UITweener>();
        Pre_Button.ResetToBeginning();
        windowID = WindowID.WindowID_Carupgrade;
        base.InitWindowOnAwake();
        InitWindowData();

        attributeObj = GameUtility.FindDeepChild(gameObject, "AttributeBgSprite").gameObject;
        upgradeAtrObj = GameUtility.FindDeepChild(gameObject, "UpgradeBgSprite").gameObject;
        slots = null;
        // FindChild only searches direct children, so both attribute panels must sit directly
        // under this window; ShowCarInfo expects the first four sliders in the order speed,
        // acceleration, control, nitro.
        sliders = transform.FindChild("AttributeBgSprite").GetComponentsInChildren<UISlider>();//一级属性
        upgradeAttributeSliders = transform.FindChild("UpgradeBgSprite").GetComponentsInChildren<UISlider>();//强化属性
        lockedSprite = GameUtility.FindDeepChild(gameObject, "Locked").gameObject;
        carPrice = GameUtility.FindDeepChild<UIPrice>(gameObject, "Buy_Button/Price_Bg_Sprite");
        carHaveMessageLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "Buy_Button/haveMessageLabel");
        carLevel = GameUtility.FindDeepChild<UILevel>(gameObject, "Level_Bg_Sprite");

        carStar = GameUtility.FindDeepChild<UIProgressBar>(carLevel.gameObject, "StarProgress");
        carStar.gameObject.SetActive(false);

        printItem = GameUtility.FindDeepChild<UIItem>(gameObject, "Blueprint_Button");
        printItem.gameObject.SetActive(false);
        UIEventListener.Get(printItem.gameObject).onClick = (a) =>
        {
            OnFindBlueComp();
        };

        socreItem = GameUtility.FindDeepChild<UIItem>(gameObject, "Score_Sprite");

        preButton = GameUtility.FindDeepChild<UIButton>(gameObject, PRE);
        // The play tween on each arrow targets the garage's car object, so an arrow click also
        // plays tweens on the cars.
        preButton.GetComponent<UIPlayTween>().tweenTarget = GarageCotroller.Instance.carsObj;
        // NGUI's EventDelegate binds by method name string, so renaming PreOne, ProOne or the
        // other handlers breaks the click without a compile error.
        preButton.onClick.Add(new EventDelegate(this, "PreOne"));

        proButton = GameUtility.FindDeepChild<UIButton>(gameObject, PRO);
        proButton.GetComponent<UIPlayTween>().tweenTarget = GarageCotroller.Instance.carsObj;
        proButton.onClick.Add(new EventDelegate(this, "ProOne"));

        buyButton = GameUtility.FindDeepChild<UIButton>(gameObject, "Buy_Button");
        buyButton.onClick.Add(new EventDelegate(this, "OnBuyButton"));

        unlockButton = GameUtility.FindDeepChild<UIButton>(gameObject, "Unlock_Button");
        unlockButton.onClick.Add(new EventDelegate(this, "OnUnlockButton"));
        unlockButton.gameObject.SetActive(false);

        upgradeButton = GameUtility.FindDeepChild<UIButton>(gameObject, "Upgrade_Button");
        upgradeButton.onClick.Add(new EventDelegate(this, "OnUpgradeButton"));
        upgradeButton.gameObject.SetActive(false);

        Change_Skin_Button = GameUtility.FindDeepChild<UIButton>(gameObject, "Change_Skin_Button");
        Change_Skin_Button.onClick.Add(new EventDelegate(this, "On_Change_Skin_Button"));
        Change_Skin_Button.gameObject.SetActive(false);
        count = AppConfig.g_pInfo.m_pKartInfo.Length;
    }

    // Use this for initialization
    public override void InitWindowData()
    {
        base.InitWindowData();
        windowData.windowType = UIWindowType.Normal;
        windowData.showMode = UIWindowShowMode.HideOther;
        windowData.colliderMode = UIWindowColliderMode.None;
    }

    // Use this for post-initialization
    public override void ShowWindow()
    {
        base.ShowWindow();
        // Network replies reach OnSuccess only while this window is visible; HideWindow removes
        // the hook.
        UITopBar.Instance.successCallBack = OnSuccess;
        kartInfo = APP.AppConfig.g_pInfo.GetSelectedKartInfo();
        // ResetCarInfo runs before the arrows and the panel are filled, so they describe the kart
        // actually shown, which may be the substituted unlocked one.
        ResetCarInfo();

        bool bIsProgress = false;
        bool bIsResverce = false;
        // bIsResverce drives the previous arrow and bIsProgress the next arrow.
        AppConfig.g_pInfo.TestSelectKartNP(out bIsProgress, out bIsResverce);


        Core.PlayAlphaAnimation(transform.gameObject);

        preButton.isEnabled = bIsResverce;
        proButton.isEnabled = bIsProgress;
        ShowCarInfo();
        // Garage cars are made visible every time the window opens.
        GarageCotroller.Instance.carsObj.SetActive(true);
        var data = new Dictionary<string, object>();
        data.Add("num", "加载车库场景成功次数");
        // Analytics event counting successful garage scene loads, sent on every show.
        TalkingDataGA.OnEvent("enterCarPortScense", data);
    }

    public override void HideWindow(System.Action action = null)
    {
        // The hook is cleared first so late network replies no longer call OnSuccess after the
        // window is hidden.
        UITopBar.Instance.successCallBack = null;
        base.HideWindow(action);
    }

    /// <summary>
    /// Resets the car info to the best unlocked kart when the current one is locked.
    /// </summary>
    private void ResetCarInfo()
    {
        // Only a locked kart is replaced; an unlocked selection is kept and the garage view is
        // left as is.
        if (kartInfo.IsLocked())
        {
            kartInfo = APP.AppConfig.g_pInfo.SelectBestUnlockKart();
            var karts = AppConfig.g_pInfo.m_pKartInfo;
            for (int i = 0; i < karts.Length; i++)
            {
                // Matching is by reference, so the garage shows the array index that holds the
                // chosen kart; if no element matches, the shown car is not changed.
                if (karts[i] == kartInfo)
                {
                    GarageCotroller.Instance.ShowCertainCar(i);
                }
            }
        }
    }

    /// <summary>
    /// Shows the car info.
    /// </summary>
    private void ShowCarInfo()
    {
        var resinfo = kartInfo.GetResInfo();

        Level level = new Level();
        level.labelName = resinfo.strName;
        level.levelLabel = string.Empty;
        // Enum.Parse needs strClassId to be a LevelType member name or numeric value; any other
        // string throws ArgumentException.
        level.levelType = (LevelType)System.Enum.Parse(typeof(LevelType), kartInfo.strClassId);

        carLevel.InitData(level);

        Item _socreItem = new Item();
        // Score label is the competition value as plain text, e.g. 1250 shows "1250".
        _socreItem.labelName = string.Format("{0}", kartInfo.CalcCompetition());
        _socreItem.iconName = "C5OL_CheliangGaiZhuang_ZongHePingFen";
        socreItem.InitData(_socreItem);
        // Lock state decides the layout: locked karts show the lock and the price with both
        // attribute panels hidden, and unlocked karts show the owned label and the base attribute
        // panel.
        bool isUnlock = !kartInfo.IsLocked();
        lockedSprite.gameObject.SetActive(!isUnlock);
        string strUnlockImage = isUnlock ? "ZJM_DZDTAN" : "ZJM_DZDTAN";
        buyButton.GetComponent<UISprite>().spriteName = strUnlockImage;
        buyButton.normalSprite = strUnlockImage;

        carPrice.gameObject.SetActive(!isUnlock);
        carHaveMessageLabel.gameObject.SetActive(isUnlock);

        if (!isUnlock)
        {
            attributeObj.SetActive(false);
            upgradeAtrObj.SetActive(false);
            Price _price = new Price();
            int moneyType, fMoney;
            bool bOK = kartInfo.GetUnLockMoney(out moneyType, out fMoney);
            _price.labelName = fMoney.ToString();
            // PriceType is the money type id minus a fixed offset, e.g. 100003 becomes
            // (PriceType)1.
            _price.PriceType = (PriceType)(moneyType - 100002);
            carPrice.InitData(_price);
        }
        else
        {
            attributeObj.SetActive(true);
            // The enhanced attribute panel stays hidden until OnBuyButton is pressed on an
            // unlocked kart.
            upgradeAtrObj.SetActive(false);
        }

        // Bar fill comes from GetAttribute_percent, and the label text comes from the
        // GetAttribute(0) display values cast to int, e.g. 187.6 becomes "187km/h".
        if (sliders != null && sliders.Length > 0)
        {
            KartAttribute attr = kartInfo.GetAttribute(0);
            sliders[0].value = kartInfo.GetAttribute_percent().fAttr_mxspeed;
            sliders[0].label.text = string.Format("{0}km/h", (int)attr.MaxSpeed_Dsp);
            sliders[1].value = kartInfo.GetAttribute_percent().fAttr_accspeed;
            sliders[1].label.text = string.Format("{0}M/s²", (int)attr.AcclSpeed_Dsp);
            sliders[2].value = kartInfo.GetAttribute_percent().fAttr_control;
            sliders[2].label.text = string.Format("{0}Nm", (int)attr.TurnSpeed_Dsp);
            sliders[3].value = kartInfo.GetAttribute_percent().fAttr_nitro;
            sliders[3].label.text = string.Format("{0}Nos", (int)attr.RushSpeed_Dsp);
        }
        if (slots != null)
        {
            for (int i = 0; i < slots.Length; i++)
            {
                KartComponent kcom = kartInfo.GetComponentBySlotIndex(i);
                CarComponent term = new CarComponent();
                if (kcom == null)
                {
                    term.labelName = GlobalManager.Instance.Component[i];
                    term.iconName = "ck_jh";
                    term.iconColor = Color.white;
                    term.labelColor = Color.white;
                }
                else
                {
                    var coResInfo = kcom.GetResInfo();
                    int iPart, iClass, iLevel, iStar, iQuality;
                    kcom.GetIntFlg(out iPart, out iClass, out iLevel, out iStar, out iQuality);

                    var color = Color.white;
                    Color.TryParseHexString(GlobalManager.Instance.backColorCol[iQuality], out color);

                    term.labelName = coResInfo.strName;
                    term.iconName = coResInfo.strResID;
                    term.iconColor = color;
                    term.levelLabel = iLevel == 0 ? string.Empty : string.Format("+{0}", iLevel);
                    Color.TryParseHexString(GlobalManager.Instance.backColorColTxt[iQuality], out color);
                    term.labelColor = color;
                }
                term.nflag = kartInfo.TipComponentSolt(i);
                term.isEmpty = term.nflag == -1;
                term.index = i;
                term.componentType = (ComponentType)i;
                slots[i].InitData(term);


            }
        }


    }

    /// <summary>
    /// Pres the one.
    /// </summary>
    private void PreOne()
    {
        bool bIsProgress = false;
        bool bIsResverce = false;


        // Target is the shown index minus one, read from the garage before UpdateShowCar moves it.
        int togoId = GarageCotroller.curShowIndex - 1;

        // The kart for togoId becomes kartInfo, and the flags for the same index set both arrows
        // before the panel is refilled.
        kartInfo = APP.AppConfig.g_pInfo.SelectNextKart(togoId);
        APP.AppConfig.g_pInfo.TestSelectKartNP(togoId, out bIsProgress, out bIsResverce);


        preButton.isEnabled = bIsResverce;
        proButton.isEnabled = bIsProgress;
        ShowCarInfo();
        // The garage view steps one car back to match the panel.
        GarageCotroller.Instance.UpdateShowCar(-1);
        PlaySound();
    }
    private void PlaySound()
    {
        // Voice plays only on locked karts. Random.Range with ints excludes the max, so the
        // threshold is 2 to 4 and the clip id is 28 to 32. For example, number 3 with a roll of 4
        // just increments to 4, and the counter also grows on unlocked karts.
        if (kartInfo.IsLocked() && number >= UnityEngine.Random.Range(2, 5))
        {
            number = 0;
            var infotmp = UnityEngine.Random.Range(28, 33);
            AudioManager.GetInstance.PlayNpcClip(infotmp);
        }
        else
        {
            number++;
        }
    }

    /// <summary>
    /// Pros the one.
    /// </summary>
    private void ProOne()
    {
        bool bIsProgress = false;
        bool bIsResverce = false;

        // Same flow as PreOne, but one index forward, with the garage view stepped by +1.
        int togoId = GarageCotroller.curShowIndex + 1;

        kartInfo = APP.AppConfig.g_pInfo.SelectNextKart(togoId);
        APP.AppConfig.g_pInfo.TestSelectKartNP(togoId, out bIsProgress, out bIsResverce);
        preButton.isEnabled = bIsResverce;
        proButton.isEnabled = bIsProgress;
        ShowCarInfo();
        GarageCotroller.Instance.UpdateShowCar(1);
        PlaySound();
    }
    private void On_Change_Skin_Button()
    {
        UIManager.GetInstance().ShowWindow(WindowID.WindowID_UICarChangeSkin);
        // The skin window is shown first, and then its singleton's handler is added to the
        // connection's friend-update event.
        NetConnection.g_pInstance.onUpdateFriendUI += UICarChangeSkin.Instance.G_pInstance_onUpdateFriendUI;
    }

    /// <summary>
    /// 购买载具
    /// </summary>
    private void OnBuyButton()
    {

        if (kartInfo != null)
        {
            // A locked kart sends a buy request, and the waiting overlay is shown only if BuyKart
            // reports the request was sent; OnSuccess hides it again.
            if (kartInfo.IsLocked()) // locked
            {
                if (NetConnection.g_pInstance.BuyKart(kartInfo))
                    UIConnectionWaiting.Instance.Show("OnBuyButton");
            }
            else
            {
                // On an unlocked kart the button swaps the base attribute panel for the enhanced
                // one.
                attributeObj.SetActive(false);
                upgradeAtrObj.SetActive(true);
            }
            return;
        }
    }


    /// <summary>
    /// Ons the unlock button.
    /// </summary>
    private void OnUnlockButton()
    {
        if (kartInfo != null)
        {
            // The slot group tween plays forward before the unlock request is sent.
            SlotGroup = gameObject.transform.FindChild("SlotGroup").GetComponent<UITweener>();
            SlotGroup.PlayForward();

            // The waiting overlay is hidden again in OnSuccess when the reply arrives.
            UIConnectionWaiting.Instance.Show("OnUnlockButton");
            NetConnection.g_pInstance.UnlockKart(kartInfo);
            return;
        }

    }

    /// <summary>
    /// Ons the upgrade button.
    /// </summary>
    private void OnUpgradeButton()
    {
        // The upgrade request is sent only when IsUpgradeable passes; otherwise a toast reports
        // insufficient materials and nothing is sent.
        bool correct = kartInfo.IsUpgradeable();

        if (correct)
        {
            UIConnectionWaiting.Instance.Show("OnUpgradeButton");
            NetConnection.g_pInstance.EnhanceKart(kartInfo);
            
        }
        else
        {
            UIToast.Instance.SetText("材料不足");
        }

    }
    /// <summary>
    /// 展示解锁页面
    /// </summary>
    [ContextMenu("TestUnlock")]
    public void TestUICarUnlock()
    {
        // ContextMenu exposes this in the Inspector's component menu, so the unlock window can be
        // opened without a purchase.
        UIManager.GetInstance().ShowWindow(WindowID.WindowID_UIUnlockCar);
    }
    /// <summary>
    /// 打开图纸搜索窗口
    /// </summary>
    private void OnFindBlueComp()
    {
        // The shown window must be a FindCompent and the material list must hold at least one
        // entry, or this throws; only the first material is passed on.
        FindCompent window = UIManager.GetInstance().ShowWindow(WindowID.WindowID_FindCompent) as FindCompent;
        List<ItemUpgradeObj> infoList = kartInfo.GetEnhanceMaterialLst();

        ItemUpgradeObj info = infoList[0];
        window.SetTypeCompent(info); // 设置部件种类
    }



    /// <summary>
    /// Ons the success.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="bOk">If set to <c>true</c> is ok.</param>
    private void OnSuccess(object sender, bool bOk, NetUpdateUICmd cmd, int nFlg, object pData)
    {
        // The waiting overlay is hidden for every reply, success or failure.
        UIConnectionWaiting.Instance.Hide("UICarUp  OnSuccess");
        if (bOk)
        {
           // On success the command picks the follow-up: enhancement opens the upgrade effect
           // window, and unlock or buy opens the unlock window.
           if (cmd == NetUpdateUICmd.Cmd_EnhanceKart_Kart)
            {
                UIManager.GetInstance().ShowWindow(WindowID.WindowID_CarupgradeEffect);
                // pData must be the KartInfo the command acted on; otherwise the as cast yields
                // null and building the analytics key throws.
                var info = pData as APP.KartInfo;
                Dictionary<string, object> Blue = new Dictionary<string, object>();
                // The key joins level and id, e.g. level 3 of kart 12 gives "3BluePrintLevel12".
                Blue.Add(info.GetLevel() + "BluePrintLevel" + info.GetID() , "1");

                TalkingDataGA.OnEvent("UpGradeBLue", Blue);
            }
            else if (cmd == NetUpdateUICmd.Cmd_UnlockKart_Kart || cmd == NetUpdateUICmd.Cmd_BuyKart_Kart)
            {
                UIManager.GetInstance().ShowWindow(WindowID.WindowID_UIUnlockCar);
                // Voice clip 33 plays only once guide flag 1 is set.
                if (AppConfig.g_pInfo.IsFishGuideFlgExist(1))
                    AudioManager.GetInstance.PlayNpcClip(33);
                var info = pData as APP.KartInfo;

                // Buy uses "Dimmond" and unlock uses "BluePrint"; the empty default is never kept,
                // because the outer test admits only these two commands.
                string Key = string.Empty;
                if (cmd == NetUpdateUICmd.Cmd_BuyKart_Kart)
                {
                    Key = "Dimmond";
                }
                else if (cmd == NetUpdateUICmd.Cmd_UnlockKart_Kart)
                {
                    Key = "BluePrint";
                }


                var areanValue = new Dictionary<string, object>();
                // Two keys are sent per event, e.g. a buy of kart 12 sends "CarIndex12" and
                // "DimmondCarIndex12".
                areanValue.Add("CarIndex" + info.GetID(), "1");
                areanValue.Add(Key + "CarIndex" + info.GetID(), "1");

                TalkingDataGA.OnEvent("BuyCar" , areanValue);

            }
        }
        else
        {
            // On failure, the stored selected index is pulled back to the car the garage is
            // showing, so the two stay in step.
            if (GarageCotroller.curShowIndex != AppConfig.g_pInfo.getSelectKartIndex())
            {
                AppConfig.g_pInfo.setSelectKartIndex(GarageCotroller.curShowIndex);
            }
        }
    }
    private void ShowGuide()
    {
        if (!AppConfig.g_pInfo.IsFishGuideFlgExist(1) && !isShowUnlockTeach)
        {
            UITeachUpgradeCar window1 = UIManager.GetInstance().ShowWindow(WindowID.WindowID_TeachUpgradeCar) as UITeachUpgradeCar;
            window1.SetBtnCallBack((go) =>
            {
                UIManager.GetInstance().HideWindow(WindowID.WindowID_TeachUpgradeCar);
                OnUnlockButton();
                isShowUnlockTeach = true;
                AudioManager.GetInstance.StopPlayNpcClip(9);

                NetConnection.g_pInstance.SetToSrvGuideFlg(1);
            });
            window1.SetContent("图纸数量已达成，点击解锁吧！", "已收集[FF0000]10[-]/10图纸");
            window1.SetBtnName("C5OL_CheliangGaiZhuang_JieSuo");

            AudioManager.GetInstance.PlayNpcClip(9);
        }
        else if (isShowUnlockTeach)
        {
            UITeachStartGame window1 = UIManager.GetInstance().ShowWindow(WindowID.WindowID_TeachStartGame) as UITeachStartGame;
            window1.SetBtnCallBack((go) =>
            {
                FishGuideFlg.isDoGuide = false;
                UIManager.GetInstance().HideWindow(WindowID.WindowID_TeachStartGame);
                UIManager.GetInstance().ShowWindow(WindowID.WindowID_Arena);
                AudioManager.GetInstance.StopPlayNpcClip(10);
            });
            window1.SetContent("再来一局吧！");
            AudioManager.GetInstance.PlayNpcClip(10);
            isShowUnlockTeach = false;
        }
        else if (AppConfig.g_pInfo.IsFishGuideFlgExist(12) && !AppConfig.g_pInfo.IsFishGuideFlgExist(13))
        {
            UITeachUpgradeCar2 window1 = UIManager.GetInstance().ShowWindow(WindowID.WindowID_TeachUpgradeCar2) as UITeachUpgradeCar2;
            window1.SetScoreLabel(AppConfig.g_pInfo.GetSelectedKartInfo().CalcCompetition().ToString());
            window1.SetContent("装配部件可提升赛车评分哦！");

            NetConnection.g_pInstance.SetToSrvGuideFlg(13);
            window1.SetBtnCallBack((go) =>
            {
                FishGuideFlg.isDoGuide = false;
                UIManager.GetInstance().HideWindow(WindowID.WindowID_TeachUpgradeCar2);

                NetConnection.g_pInstance.GetFromSrvGuideFlg();
                UIConnectionWaiting.showConnectionWaiting(string.Empty);

                AudioManager.GetInstance.StopPlayNpcClip(15);

            });
            AudioManager.GetInstance.PlayNpcClip(15);
        }
        else if (!AppConfig.g_pInfo.IsFishGuideFlgExist(6) && kartInfo.IsUpgradeable() && AppConfig.g_pInfo.IsFishGuideFlgExist(1) && AppConfig.g_pInfo.IsFishGuideFlgExist(8))
        {
            UITeachUpgradeCar window1 = UIManager.GetInstance().ShowWindow(WindowID.WindowID_TeachUpgradeCar) as UITeachUpgradeCar;
            window1.SetBtnCallBack((go) =>
            {
                FishGuideFlg.isDoGuide = false;
                UIManager.GetInstance().HideWindow(WindowID.WindowID_TeachUpgradeCar);
                OnUpgradeButton();

                NetConnection.g_pInstance.SetToSrvGuideFlg(6);

                AudioManager.GetInstance.StopPlayNpcClip(14);
            });
            window1.SetContent("强化赛车需消耗图纸哦！", printItem.NameLabel.text);
            window1.SetBtnName("C5OL_CheliangGaiZhuang_XingNengTiSheng");
            AudioManager.GetInstance.PlayNpcClip(14);
        }
    }
}
