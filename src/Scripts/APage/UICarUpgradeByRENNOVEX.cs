/*
 * Runs a garage screen that shows one kart's stats and lets the player page between karts, buy a
 * locked kart, spend grow points on four attribute tracks, or raise the kart's star tier. On awake
 * it finds its widgets by child path, wires the button handlers, subscribes to three NetConnection
 * events and asks the server for the current grow points. Each upgrade click sends a request and
 * shows a waiting overlay. The matching event handler hides the overlay, stores the returned
 * KartInfo in kartInfoData and calls ShowCarInfo, which redraws every widget from that one field.
 * OnDestroy removes the event subscriptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using APP;
using TinyFrameWork;
using UnityEngine;


public class UICarUpgradeByRENNOVEX : UIBaseWindow
{
    private const string PRE = "Pre_Button";
    private const string PRO = "Pro_Button";

    /// <summary>
    /// Set in ShowWindow and cleared in HideWindow, so it is non-null only while the window is
    /// shown.
    /// </summary>
    public static UICarUpgradeByRENNOVEX instance;

    public List<Transform> allCarsForShow = new List<Transform>();
    private UIComponentSlot[] slots;
    public UISlider[] sliders;//车辆属性滑动条
    public UISlider[] upgradeAttributeSliders;//升阶属性滑动条
    private UIButton preButton;
    private UIButton proButton;
    private UIButton buyButton;
    public UISprite upgradeRedPot;
    private Transform buyBtnChildHeart;
    private Transform buyBtnChildUpgrade;
    private UIButton unlockButton;
    private UIButton upgradeButton;
    private UIButton Change_Skin_Button;
    private UIButton getGrowUpPoint;
    private UIPrice upgradePrice;
    [HideInInspector]
    public GameObject attributeObj;//车辆属性面板
    [HideInInspector]
    public GameObject upgradeAtrObj;//车辆进阶面板
    private UIPrice carPrice;
    private UILabel carHaveMessageLabel;
    private UILevel carLevel;
    private UIProgressBar carStar;
    private UIItem socreItem;
    private UILabel growPointLabel;
    /// <summary>
    /// maxLevelSprite, stoneBtn, stoneConsumLabel and stoneRedPot are parallel arrays indexed by
    /// attribute slot 0 to 3. Their length of 4 matches the four OnStoneButtonN handlers and the
    /// four hard-coded slots in ShowCarInfo.
    /// </summary>
    private GameObject[] maxLevelSprite = new GameObject[4];
    private UIButton[] stoneBtn = new UIButton[4];
    private UILabel[] stoneConsumLabel = new UILabel[4];
    private UISprite[] stoneRedPot = new UISprite[4];
    /// <summary>
    /// The kart currently on screen. ShowCarInfo reads only this field, and it is replaced on
    /// paging, on ShowWindow and on a successful upgrade response.
    /// </summary>
    private KartInfo kartInfoData;
    public Transform carObjs;
    public GameObject lockedSprite;
    /// <summary>
    /// Overwritten in InitWindowOnAwake with the number of configured karts.
    /// </summary>
    private int count = 5;
    /// <summary>
    /// Remembers which stone button sent the last attribute request, so the response handler can
    /// pick the matching analytics event. It is not sent to the server.
    /// </summary>
    private int attributeIndex;
    private int number;
    public override void InitWindowOnAwake()
    {
        windowID = WindowID.WindowID_Carupgrade;
        preWindowID = WindowID.WindowID_MainMenu;
        base.InitWindowOnAwake();
        InitWindowData();
        attributeObj = GameUtility.FindDeepChild(gameObject, "AttributeBgSprite").gameObject;
        upgradeAtrObj = GameUtility.FindDeepChild(gameObject, "UpgradeBgSprite").gameObject;
        // For each slot i, finds MaxLevelSprite{i} and CarUpgradeButton{i} under the upgrade
        // panel. The click is bound to a method by the name string "OnStoneButton" + i, so those
        // four handler names must stay in step with this loop.
        for (int i = 0; i < maxLevelSprite.Length; i++)
        {
            maxLevelSprite[i] = GameUtility.FindDeepChild(upgradeAtrObj, "MaxLevelSprite" + i).gameObject;
            stoneBtn[i] =
                GameUtility.FindDeepChild<UIButton>(upgradeAtrObj, "CarUpgradeButton" + i);
            stoneBtn[i].onClick.Add(new EventDelegate(this, "OnStoneButton" + i));
            stoneConsumLabel[i] =
                GameUtility.FindDeepChild<UILabel>(stoneBtn[i].gameObject, "ConsumLabel");
            stoneRedPot[i] = GameUtility.FindDeepChild<UISprite>(stoneBtn[i].gameObject, "reddot");
        }
        // GetComponentsInChildren returns sliders in hierarchy order. ShowCarInfo treats indices 0
        // to 3 as speed, acceleration, control and nitro, so the child order in the prefab must
        // match.
        this.sliders = this.attributeObj.GetComponentsInChildren<UISlider>();
        this.upgradeAttributeSliders = this.upgradeAtrObj.GetComponentsInChildren<UISlider>();
        this.carPrice = GameUtility.FindDeepChild<UIPrice>(this.gameObject, "Buy_Button/Price_Bg_Sprite");
        this.carHaveMessageLabel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "Buy_Button/haveMessageLabel");
        this.carLevel = GameUtility.FindDeepChild<UILevel>(this.gameObject, "Level_Bg_Sprite");
        // The star bar lives under the level widget, so carLevel must be found first.
        this.carStar = GameUtility.FindDeepChild<UIProgressBar>(this.carLevel.gameObject, "StarProgress");
        this.carStar.gameObject.SetActive(true);
        carObjs = GameUtility.FindDeepChild(gameObject, "CarObjs");
        // Collects every child of CarObjs, in child order, as the list of showable car models.
        for (int i = 0; i < carObjs.childCount; ++i)
        {
            allCarsForShow.Add(carObjs.GetChild(i));
        }

        this.socreItem = GameUtility.FindDeepChild<UIItem>(this.gameObject, "Score_Sprite");
        this.preButton = GameUtility.FindDeepChild<UIButton>(this.gameObject, PRE);
        // Both paging buttons tween the CarObjs container, so the whole car row animates when the
        // player pages.
        this.preButton.GetComponent<UIPlayTween>().tweenTarget = carObjs.gameObject;
        this.preButton.onClick.Add(new EventDelegate(this, "PreOne"));
        this.proButton = GameUtility.FindDeepChild<UIButton>(this.gameObject, PRO);
        this.proButton.GetComponent<UIPlayTween>().tweenTarget = carObjs.gameObject;
        this.proButton.onClick.Add(new EventDelegate(this, "ProOne"));
        this.buyButton = GameUtility.FindDeepChild<UIButton>(this.gameObject, "Buy_Button");
        this.buyButton.onClick.Add(new EventDelegate(this, "OnBuyButton"));
        upgradeRedPot = GameUtility.FindDeepChild<UISprite>(buyButton.gameObject, "reddot");
        buyBtnChildHeart = GameUtility.FindDeepChild(this.buyButton.gameObject, "StartBtnEffect/effect/anniu_kejibuy");
        buyBtnChildUpgrade = GameUtility.FindDeepChild(this.buyButton.gameObject, "StartBtnEffect/effect/anniu_kejiUpgrade");
        this.unlockButton = GameUtility.FindDeepChild<UIButton>(this.gameObject, "Unlock_Button");
        this.unlockButton.onClick.Add(new EventDelegate(this, "OnUnlockButton"));
        this.unlockButton.gameObject.SetActive(false);
        this.upgradeButton = GameUtility.FindDeepChild<UIButton>(this.gameObject, "Upgrade_Button");
        this.upgradeButton.onClick.Add(new EventDelegate(this, "OnUpgradeButton"));
        this.upgradeButton.gameObject.SetActive(true);
        upgradePrice = GameUtility.FindDeepChild<UIPrice>(upgradeButton.gameObject, "Price_Bg_Sprite");
        count = AppConfig.g_pInfo.m_pKartInfo.Length;
        growPointLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "GrowPointLabel");
        getGrowUpPoint = GameUtility.FindDeepChild<UIButton>(gameObject, "UpgradeBgSprite/GetGrowUpPoint");
        // The grow-point help button opens the rule window and loads its "growUp" entry.
        UIEventListener.Get(getGrowUpPoint.gameObject).onClick = delegate(GameObject go)
        {
            UIEntryRule window =
                UIManager.GetInstance().ShowWindow(WindowID.WindowID_EntryRule, null) as UIEntryRule;
            window.InitEntryRuleData("growUp");
        };
        // These three subscriptions are paired with the removals in OnDestroy. Without those
        // removals the NetConnection singleton would keep calling a destroyed window.
        NetConnection.g_pInstance.onUpgradeCarAttribute +=
            g_pInstance_onUpgradeCarAttribute;
        NetConnection.g_pInstance.onUpgradeCarStair +=
            g_pInstance_onUpgradeCarStair;
        NetConnection.g_pInstance.IonUpdatePlayerMessage +=
            g_pInstance_IonUpdatePlayerMessage;
         // The reply arrives through IonUpdatePlayerMessage, which fills the grow-point label and
         // redraws.
         NetConnection.g_pInstance.RequestSrvForGrowPoint();
    }

    /// <summary>
    /// Ends both the startup request and the attribute-upgrade chain. It hides the overlay, shows
    /// the new balance and redraws from kartInfoData.
    /// </summary>
    private void g_pInstance_IonUpdatePlayerMessage(int growPoint)
    {
        UIConnectionWaiting.hideConnectionWaiting(string.Empty);
        growPointLabel.text = growPoint.ToString();
        ShowCarInfo();
    }

    /// <summary>
    /// Handles the star-tier (advance) reply. The analytics event is sent for every state before
    /// the switch. Only state 0 replaces kartInfoData and refreshes the red dot. Every other state
    /// leaves the old data in place.
    /// </summary>
    private void g_pInstance_onUpgradeCarStair(int state, KartInfo carUpgradeData)
    {
        UIConnectionWaiting.hideConnectionWaiting(string.Empty);
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("赛车升阶结果，0表示成功", state);
        parameters.Add("升阶次数", "点击车辆升阶次数");
        TalkingDataGA.OnEvent("TClickCarStairNum", parameters);
        switch (state)
        {
            case 0:
                kartInfoData = carUpgradeData;
                upgradeRedPot.gameObject.SetActive(AppConfig.g_pInfo.IsCarRedPotEnable());
                ShowCarInfo();
                break;
            case 1:
                UIToast.Instance.SetText("条件不足无法进阶！");
                break;
            case 2:
                UIToast.Instance.SetText("已达到最大级！");
                break;
            // State 3 runs the coin check against the cost of the next tier, read from the
            // pre-request kartInfoData. For example, with initialStar 1 it parses
            // advancedConsumption[2] as the coin amount.
            case 3:
                NetConnection.g_pInstance.IsMoneyEnough(new IDCntPair(IKartMaterial.PrefabTypeID_Coin, int.Parse(kartInfoData.advancedConsumption[kartInfoData.initialStar + 1])), "金币不足", string.Empty, 0);
                break;
            case 4:
                UIToast.Instance.SetText("有属性未达到满级！");
                break;
            default:
                UIToast.Instance.SetText("条件不足无法进阶！");
                break;
        }
    }

    /// <summary>
    /// Handles the attribute-upgrade reply. The analytics event name is chosen by attributeIndex,
    /// and an index outside 0 to 3 sends no event.
    /// </summary>
    private void g_pInstance_onUpgradeCarAttribute(int state, KartInfo carUpgradeData)
    {
        UIConnectionWaiting.hideConnectionWaiting(string.Empty);
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        if (attributeIndex == 0)
        {
            parameters.Add("属性强化结果,0表示成功", state);
            parameters.Add("Speed", "点击车辆速度属性升级次数");
            TalkingDataGA.OnEvent("TClickCarUpgradeSpeedNum", parameters);
        }
        else if (attributeIndex == 1)
        {
            parameters.Add("属性强化结果,0表示成功", state);
            parameters.Add("Acc", "点击车辆加速度属性升级次数");
            TalkingDataGA.OnEvent("TClickCarUpgradeAccNum", parameters);
        }
        else if (attributeIndex == 2)
        {
            parameters.Add("属性强化结果,0表示成功", state);
            parameters.Add("Control", "点击车辆操控属性升级次数");
            TalkingDataGA.OnEvent("TClickCarUpgradeControlNum", parameters);
        }
        else if (attributeIndex == 3)
        {
            parameters.Add("属性强化结果,0表示成功", state);
            parameters.Add("Nitro", "点击车辆氮气属性升级次数");
            TalkingDataGA.OnEvent("TClickCarUpgradeNitroNum", parameters);

        }
        switch (state)
        {
            // On success the screen is not redrawn here. A grow-point request is sent instead and
            // the overlay is reopened, so the redraw in g_pInstance_IonUpdatePlayerMessage shows
            // the new kart data and the reduced balance together.
            case 0:
                kartInfoData = carUpgradeData;
                NetConnection.g_pInstance.RequestSrvForGrowPoint();
                UIConnectionWaiting.showConnectionWaiting(string.Empty);
                break;
            case 1:
                UIToast.Instance.SetText("条件不足无法进阶！");
                break;
            case 2:
                UIToast.Instance.SetText("已达到最大级！");
                break;
            // State 3 opens the activity package offer when that activity is open, and otherwise
            // only shows a toast.
            case 3:
                if (AppConfig.g_pInfo.ActivityPackageIsOpen)
                {
                    UIActivityPackage window =
                        UIManager.GetInstance().ShowWindow(WindowID.WindowID_ActivityPackage, null) as UIActivityPackage;
                    window.ShowPackage(AppConfig.g_pInfo.FindChargeItemById(1, 19));
                }
                else
                {
                    UIToast.Instance.SetText("成长点不足！");
                }
                break;
            case 4:
                UIToast.Instance.SetText("有属性未达到满级！");
                break;
            default:
                UIToast.Instance.SetText("条件不足无法进阶！");
                break;
        }
    }

    /// <summary>
    /// HideOther mode hides the other windows while this one is open, and no background collider is
    /// added.
    /// </summary>
    public override void InitWindowData()
    {
        base.InitWindowData();
        this.windowData.windowType = UIWindowType.Normal;
        this.windowData.showMode = UIWindowShowMode.HideOther;
        this.windowData.colliderMode = UIWindowColliderMode.None;
    }

    /// <summary>
    /// Registers OnSuccess as the top-bar callback, which delivers buy, unlock and advance results.
    /// It then reloads the selected kart from AppConfig and enables the paging buttons from its
    /// index.
    /// </summary>
    public override void ShowWindow()
    {
        instance = this;
        base.ShowWindow();
        UIBaseWindow.returnWindowID = WindowID.WindowID_Carupgrade;
        if (UITopBar.Instance != null)
        {
            TinyFrameWork.UITopBar.Instance.changeButtonReturnState(false);
            TinyFrameWork.UITopBar.Instance.successCallBack = this.OnSuccess;
        }
        Debug.Log("王小明：赛车顺序，当前第几个赛车");
        this.growPointLabel.text = AppConfig.g_pInfo.growPoint.ToString();
        this.kartInfoData = AppConfig.g_pInfo.GetSelectedKartInfo();
        bool bHasNext, bHasPrev;
        AppConfig.g_pInfo.TestSelectKartNP(AppConfig.g_pInfo.GetCarIndex(this.kartInfoData.GetID()), out bHasNext,
                                               out bHasPrev);
        Core.PlayAlphaAnimation(transform.gameObject);
        // Hides the upgrade button at first. Any ShowCarInfo run with non-empty stoneCurrNumber,
        // including the call just above, may show it again.
        preButton.gameObject.SetActive(true);
        proButton.gameObject.SetActive(true);
        preButton.isEnabled = bHasPrev;
        proButton.isEnabled = bHasNext;
        ShowCarInfo();

        buyButton.gameObject.SetActive(true);
        upgradeButton.gameObject.SetActive(false);
        // The window always opens on the attribute panel. The position (30,0,0) and zero rotation
        // undo the (240,0,0) slide and the 180 degree turn that OnBuyButton applies for the
        // upgrade view.
        attributeObj.SetActive(true);
        upgradeAtrObj.SetActive(false);
        carObjs.transform.localPosition = new Vector3(30, 0, 0);
        carObjs.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("num", "加载车库场景成功次数");
        TalkingDataGA.OnEvent("enterCarPortScense", parameters);
        // Tells the garage scene to show the model at the selected kart's index, keeping
        // GarageCotroller.curShowIndex in step with kartInfoData.
        GarageCotroller.Instance.ShowCertainCar(AppConfig.g_pInfo.GetCarIndex(kartInfoData.GetID()));
    }


    /// <summary>
    /// Clears the callback so top-bar results are no longer routed to this window after it is
    /// hidden.
    /// </summary>
    public override void HideWindow(Action action = null)
    {
        instance = null;
        if (UITopBar.Instance != null)
            TinyFrameWork.UITopBar.Instance.successCallBack = null;
        base.HideWindow(action);
    }

    /// <summary>
    /// Redraws every widget from kartInfoData. This covers the name and class, the score, the
    /// lock-dependent buy button parts, the star bar, the upgrade button and price, the four
    /// attribute slider pairs and the stone buttons with their red dots.
    /// </summary>
    private void ShowCarInfo()
    {
        upgradeRedPot.gameObject.SetActive(AppConfig.g_pInfo.IsCarRedPotEnable());
        KartInfo kartInfo = kartInfoData;
        Level level = new Level();
        level.labelName = kartInfoData.carName;
        level.levelLabel = string.Empty;
        // Enum.Parse throws if carClass is not the name of a LevelType member.
        level.levelType = (LevelType)Enum.Parse(typeof(LevelType), kartInfoData.carClass);
        carLevel.InitData(level);

        Item score = new Item();
        score.labelName = string.Format("{0}", kartInfoData.CalcCompetition());
        score.iconName = "C5OL_CheliangGaiZhuang_ZongHePingFen";
        socreItem.InitData(score);

        // A locked kart shows its price and the buy effect. An unlocked kart shows the owned label
        // and the upgrade effect instead.
        bool carIsLocked = kartInfoData.IsLocked();
        lockedSprite.gameObject.SetActive(carIsLocked);
        string enableBtnIcon = carIsLocked ? "ZJM_DZDTAN" : "ZJM_DZDTAN";
        buyButton.GetComponent<UISprite>().spriteName = enableBtnIcon;
        buyButton.normalSprite = enableBtnIcon;
        buyBtnChildHeart.gameObject.SetActive(carIsLocked);
        buyBtnChildUpgrade.gameObject.SetActive(!carIsLocked);
        carPrice.gameObject.SetActive(carIsLocked);
        carHaveMessageLabel.gameObject.SetActive(!carIsLocked);
        if (carIsLocked)
        {
            upgradeAtrObj.SetActive(false);
            Price carInfoPrice = new Price();
            carInfoPrice.labelName = kartInfoData.price.ToString();
            // The token id is mapped onto PriceType by subtracting a fixed offset. The upgrade
            // prices below use the same offset.
            carInfoPrice.PriceType = (PriceType)(kartInfoData.buyTokenId - 100002);
            carPrice.InitData(carInfoPrice);
            // Each star is 0.2 of the bar. A locked kart shows initialStar stars and an unlocked
            // one shows initialStar + 1. With initialStar 2, the bar reads 0.4 when locked and 0.6
            // when unlocked.
            carStar.value = kartInfoData.initialStar * 0.2f;
        }
        else
        {
            carStar.value = (kartInfoData.initialStar + 1) * 0.2f;
            // Fills the upgrade price from the current tier's entry. The loop below overwrites it
            // with the next tier's entry when it shows the upgrade button.
            if (kartInfoData.whetherAdvanced)
            {
                Price upgradeConsum = new Price();
                upgradeConsum.labelName =
                    kartInfoData.advancedConsumption[kartInfoData.initialStar];
                upgradeConsum.PriceType =
                    (PriceType)(int.Parse(kartInfoData.advancedConsumptionID[kartInfoData.initialStar]) - 100002);
                upgradePrice.InitData(upgradeConsum);
            }
        }
        if (sliders != null && sliders.Length > 0)
        {
            // The star sprite is 23 px wide per possible star and 22 px high. For example,
            // highestStar 5 gives a width of 115.
            carStar.transform.FindChild("Sprite").GetComponent<UISprite>().
                SetDimensions(kartInfoData.highestStar * 23, 22);
            // Hides the upgrade button and stops at the first attribute still below its stone cap.
            // If every attribute is capped, each pass shows the button with the price at
            // initialStar + 1, but only while initialStar + 1 < highestStar. With highestStar 5,
            // initialStar 3 shows the button and initialStar 4 hides it.
            for (int i = 0; i < kartInfoData.stoneCurrNumber.Length; ++i)
            {

                if (kartInfoData.stoneCurrNumber[i] < int.Parse(kartInfoData.highestStoneNum[i]))
                {
                    upgradeButton.gameObject.SetActive(false);
                    break;
                }
                else
                {
                    if (kartInfoData.initialStar + 1 >= kartInfoData.highestStar)
                    {
                        upgradeButton.gameObject.SetActive(false);
                    }
                    else
                    {
                        upgradeButton.gameObject.SetActive(true);
                        Price upgradeConsum = new Price();
                        upgradeConsum.labelName =
                            kartInfoData.advancedConsumption[kartInfoData.initialStar + 1];
                        upgradeConsum.PriceType =
                            (PriceType)
                            (int.Parse(kartInfoData.advancedConsumptionID[kartInfoData.initialStar + 1]) - 100002);
                        upgradePrice.InitData(upgradeConsum);
                    }
                }
            }
            // Each star tier owns 6 entries per attribute in stoneTokenNumber, so the current
            // position is stones plus initialStar * 6 and the next cost is at currCnt + 1. For
            // example, initialStar 2 with 3 stones gives currCnt 15, and the label shows entry 16.
            int currCnt = 0;
            currCnt = kartInfoData.stoneCurrNumber[0] + kartInfoData.initialStar * 6;
            // Index 0 is passed to GetAttribute, and the result supplies all four display values
            // and raw values used below.
            KartAttribute attr = kartInfoData.GetAttribute(0);//得到属性的数据
            this.sliders[0].label.text = string.Format("{0}km/h", ((int)attr.MaxSpeed_Dsp));
            // The bar length is this kart's raw value divided by the global maximum for the same
            // slot.
            this.sliders[0].value = attr.fAttr_mxspeed/AppConfig.g_pInfo.maxAttribute[0];
            // On the last tier the cost label is not updated and keeps its previous text.
            if (kartInfoData.initialStar < kartInfoData.highestStar - 1)
            {
                stoneConsumLabel[0].text =
                    kartInfoData.stoneTokenNumber[0][currCnt + 1];
            }
            this.upgradeAttributeSliders[0].label.text =
                string.Format("{0}km/h", ((int)attr.MaxSpeed_Dsp));
            // Progress toward the cap for this tier. float.Parse makes this a float division, so 3
            // stones of 6 gives 0.5.
            upgradeAttributeSliders[0].value =
                kartInfoData.stoneCurrNumber[0]/float.Parse(kartInfoData.highestStoneNum[0]);
            currCnt = kartInfoData.stoneCurrNumber[1] + kartInfoData.initialStar * 6;
            this.sliders[1].label.text = string.Format("{0}km/s", ((int)attr.AcclSpeed_Dsp));
            this.sliders[1].value = attr.fAttr_accspeed/AppConfig.g_pInfo.maxAttribute[1];
            if (kartInfoData.initialStar < kartInfoData.highestStar - 1)
            {
                stoneConsumLabel[1].text =
                    kartInfoData.stoneTokenNumber[1][currCnt + 1];
            }
            this.upgradeAttributeSliders[1].label.text =
               string.Format("{0}km/s", ((int)attr.AcclSpeed_Dsp));
            upgradeAttributeSliders[1].value =
                kartInfoData.stoneCurrNumber[1]/float.Parse(kartInfoData.highestStoneNum[1]);
            currCnt = kartInfoData.stoneCurrNumber[2] + kartInfoData.initialStar * 6;
            this.sliders[2].label.text = string.Format("{0}gs", ((int)attr.TurnSpeed_Dsp));
            // Unlike the other three slots, the control value is truncated to int before it is
            // divided.
            this.sliders[2].value = ((int)attr.fAttr_control)/AppConfig.g_pInfo.maxAttribute[2];
            if (kartInfoData.initialStar < kartInfoData.highestStar - 1)
            {
                stoneConsumLabel[2].text =
                    kartInfoData.stoneTokenNumber[2][currCnt + 1];
            }
            this.upgradeAttributeSliders[2].label.text =
                String.Format("{0}gs", ((int)attr.TurnSpeed_Dsp));
            upgradeAttributeSliders[2].value =
                kartInfoData.stoneCurrNumber[2]/float.Parse(kartInfoData.highestStoneNum[2]);
            currCnt = kartInfoData.stoneCurrNumber[3] + kartInfoData.initialStar * 6;
            this.sliders[3].label.text = string.Format("{0}nos", ((int)attr.RushSpeed_Dsp));
            this.sliders[3].value = attr.fAttr_nitro/AppConfig.g_pInfo.maxAttribute[3];
            if (kartInfoData.initialStar < kartInfoData.highestStar - 1)
            {
                stoneConsumLabel[3].text =
                    kartInfoData.stoneTokenNumber[3][currCnt + 1];
            }
            this.upgradeAttributeSliders[3].label.text =
                String.Format("{0}nos", ((int)attr.RushSpeed_Dsp));
            upgradeAttributeSliders[3].value =
                kartInfoData.stoneCurrNumber[3]/float.Parse(kartInfoData.highestStoneNum[3]);
        }


        // For each slot, a capped attribute squashes its button to 10% height and, after 0.5 s,
        // swaps it for the max-level sprite. Otherwise the button is restored at full scale and
        // shown.
        for (int i = 0; i < maxLevelSprite.Length; i++)
        {
            if (kartInfoData.stoneCurrNumber[i] >= int.Parse(kartInfoData.highestStoneNum[i]))
            {

                stoneBtn[i].GetComponent<TweenScale>().from = new Vector3(1.0f, 1.0f, 1.0f);
                stoneBtn[i].GetComponent<TweenScale>().to = new Vector3(1.0f, 0.1f, 1.0f);
                stoneBtn[i].GetComponent<TweenScale>().ResetToBeginning();
                stoneBtn[i].GetComponent<TweenScale>().PlayForward();
                StartCoroutine(ResetStoneBtnState(i));
            }
            else
            {
                maxLevelSprite[i].gameObject.SetActive(false);
                stoneBtn[i].gameObject.SetActive(true);
                stoneBtn[i].transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                // The red dot shows when the grow-point balance covers the next stone cost. It
                // uses the same index as currCnt + 1 above.
                if (AppConfig.g_pInfo.growPoint >= int.Parse(kartInfoData.stoneTokenNumber[i][kartInfoData.stoneCurrNumber[i] + kartInfoData.initialStar * 6 + 1]))
                {
                    stoneRedPot[i].gameObject.SetActive(true);
                }
                else
                {
                    stoneRedPot[i].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Waits 0.5 s for the squash tween to run, then shows the max-level sprite and hides the
    /// button. Its from/to are reset to 0.9→1.0 so later plays of the tween give a press pulse
    /// instead of the squash.
    /// </summary>
    IEnumerator ResetStoneBtnState(int index)
    {
        yield return new WaitForSeconds(0.5f);
        maxLevelSprite[index].gameObject.SetActive(true);
        stoneBtn[index].GetComponent<TweenScale>().from = new Vector3(0.9f, 0.9f, 0.9f);
        stoneBtn[index].GetComponent<TweenScale>().to = new Vector3(1.0f, 1.0f, 1.0f);
        stoneBtn[index].gameObject.SetActive(false);
    }

    /// <summary>
    /// Derives the target index from the garage's shown index, not from kartInfoData. It selects
    /// that kart, recomputes which paging buttons stay enabled, moves the garage by one step back
    /// and redraws.
    /// </summary>
    private void PreOne()
    {
        bool bHasNext, bHasPrev;
        int nextIndex = GarageCotroller.curShowIndex - 1;
        kartInfoData = AppConfig.g_pInfo.SelectNextKart(nextIndex);
        AppConfig.g_pInfo.TestSelectKartNP(nextIndex, out bHasNext, out bHasPrev);
        Debug.Log("prev=" + bHasPrev + ",next =" + bHasNext);
        preButton.isEnabled = bHasPrev;
        proButton.isEnabled = bHasNext;
        GarageCotroller.Instance.UpdateShowCar(-1);
        ShowCarInfo();
    }

    /// <summary>
    /// Mirrors PreOne one step forward.
    /// </summary>
    private void ProOne()
    {
        bool bHasNext, bHasPrev;
        int nextIndex = GarageCotroller.curShowIndex + 1;
        kartInfoData = AppConfig.g_pInfo.SelectNextKart(nextIndex);
        AppConfig.g_pInfo.TestSelectKartNP(nextIndex, out bHasNext, out bHasPrev);
        preButton.isEnabled = bHasPrev;
        proButton.isEnabled = bHasNext;
        GarageCotroller.Instance.UpdateShowCar(1);
        ShowCarInfo();
    }

    /// <summary>
    /// For a locked kart, the buy request is sent and the overlay appears only when BuyKart returns
    /// true. The result arrives through OnSuccess.
    /// </summary>
    private void OnBuyButton()
    {
        if (kartInfoData != null)
        {
            if (kartInfoData.IsLocked())
            {
                if (NetConnection.g_pInstance.BuyKart(kartInfoData))
                {//注意购买后的回调，有点复杂
                    UIConnectionWaiting.Instance.Show("OnBuyButton");
                }
            }
            else
            {
                // For an unlocked kart, switches to the upgrade panel. ShowCarInfo runs before the
                // panel slides in, so the panel appears already filled. The car row slides from
                // wherever it is to (240,0,0) and turns 180 degrees.
                attributeObj.SetActive(false);
                upgradeAtrObj.SetActive(true);
                ShowCarInfo();
                upgradeAtrObj.GetComponent<TweenPosition>().ResetToBeginning();
                upgradeAtrObj.GetComponent<TweenPosition>().PlayForward();
                TweenPosition tween = carObjs.GetComponent<TweenPosition>();
                tween.from = carObjs.localPosition;
                tween.to = new Vector3(240f, 0f, 0f);
                tween.ResetToBeginning();
                tween.PlayForward();
                carObjs.localEulerAngles = new Vector3(0f, 180f, 0f);

                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("TClickCarUpgradeNum", "点击车辆改装次数");
                TalkingDataGA.OnEvent("TClickCarUpgradeNum", parameters);
            }
        }
    }

    /// <summary>
    /// Receives top-bar results. An advance success opens the upgrade effect window, and a buy or
    /// unlock success opens the unlock window and logs which kind it was.
    /// </summary>
    private void OnSuccess(object sender, bool bOk, NetUpdateUICmd cmd, int nFlg, object pData)
    {
        UIConnectionWaiting.Instance.Hide("UICarUp  OnSuccess");
        if (bOk)
        {
            if (cmd == NetUpdateUICmd.Cmd_EnhanceKart_Kart)//进阶
            {
                UIManager.GetInstance().ShowWindow(WindowID.WindowID_CarupgradeEffect, null);
                KartInfo temp = pData as KartInfo;
                Dictionary<string, object> parameters = new Dictionary<string, object>();

                parameters.Add(temp.GetLevel() + "BluePrintLevel" + temp.GetID(), "1");
                TalkingDataGA.OnEvent("UpGradeBLue", parameters);
            }
            else if (cmd == NetUpdateUICmd.Cmd_UnlockKart_Kart || cmd == NetUpdateUICmd.Cmd_BuyKart_Kart)
            {//购买还是解锁

                UIManager.GetInstance().ShowWindow(WindowID.WindowID_UIUnlockCar, null);
                // Plays the NPC voice clip only while the guide flag checked here is set.
                if (AppConfig.g_pInfo.IsFishGuideFlgExist(1))
                {
                    AudioManager.GetInstance.PlayNpcClip(33);
                }
                KartInfo temp = pData as KartInfo;
                string type = string.Empty;
                if (cmd == NetUpdateUICmd.Cmd_BuyKart_Kart)
                {
                    type = "Dimmond";
                }
                else if (cmd == NetUpdateUICmd.Cmd_UnlockKart_Kart)
                {
                    type = "BluePrint";
                }
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("CarIndex" + temp.GetID(), "1");
                parameters.Add(type + "CarIndex" + temp.GetID(), "1");
                TalkingDataGA.OnEvent("BuyCar", parameters);
            }
        }
        else
        {
            // On failure, the stored selection is realigned with the kart the garage is showing,
            // since paging changes the shown index.
            if (GarageCotroller.curShowIndex != AppConfig.g_pInfo.getSelectKartIndex())
            {
                AppConfig.g_pInfo.setSelectKartIndex(GarageCotroller.curShowIndex);
            }
        }
    }

    /// <summary>
    /// Each stone handler replays the button's tween and sets attributeIndex before sending the
    /// request, so the reply handler logs the right event. It sends the kart id with that slot's
    /// propertyID parsed to int. The overlay is hidden again in g_pInstance_onUpgradeCarAttribute.
    /// </summary>
    private void OnStoneButton0()
    {
        stoneBtn[0].GetComponent<TweenScale>().ResetToBeginning();
        stoneBtn[0].GetComponent<TweenScale>().PlayForward();
        attributeIndex = 0;
        NetConnection.g_pInstance.RequestSrvForAttributeUpgrade(
            kartInfoData.GetID(), int.Parse(this.kartInfoData.propertyID[0]));
        UIConnectionWaiting.showConnectionWaiting(string.Empty);

    }

    private void OnStoneButton1()
    {
        stoneBtn[1].GetComponent<TweenScale>().ResetToBeginning();
        stoneBtn[1].GetComponent<TweenScale>().PlayForward();
        attributeIndex = 1;
        NetConnection.g_pInstance.RequestSrvForAttributeUpgrade(
            kartInfoData.GetID(), int.Parse(kartInfoData.propertyID[1]));
        UIConnectionWaiting.showConnectionWaiting(string.Empty);
    }

    private void OnStoneButton2()
    {
        stoneBtn[2].GetComponent<TweenScale>().ResetToBeginning();
        stoneBtn[2].GetComponent<TweenScale>().PlayForward();
        attributeIndex = 2;
        NetConnection.g_pInstance.RequestSrvForAttributeUpgrade(
            kartInfoData.GetID(), int.Parse(kartInfoData.propertyID[2]));
        UIConnectionWaiting.showConnectionWaiting(string.Empty);
    }

    private void OnStoneButton3()
    {
        stoneBtn[3].GetComponent<TweenScale>().ResetToBeginning();
        stoneBtn[3].GetComponent<TweenScale>().PlayForward();
        attributeIndex = 3;
        NetConnection.g_pInstance.RequestSrvForAttributeUpgrade(
            kartInfoData.GetID(), int.Parse(kartInfoData.propertyID[3]));

        UIConnectionWaiting.showConnectionWaiting(string.Empty);
    }

    /// <summary>
    /// Asks the server to raise the star tier, and the reply arrives in
    /// g_pInstance_onUpgradeCarStair.
    /// </summary>
    private void OnUpgradeButton()
    {
        NetConnection.g_pInstance.RequestSrvForCarStairUpgrade(kartInfoData.GetID());
        UIConnectionWaiting.showConnectionWaiting(string.Empty);
    }

    /// <summary>
    /// The null check lets teardown proceed when the NetConnection singleton is already gone.
    /// </summary>
    public void OnDestroy()
    {
        if (NetConnection.g_pInstance != null)
        {
            NetConnection.g_pInstance.onUpgradeCarAttribute -=
                g_pInstance_onUpgradeCarAttribute;
            NetConnection.g_pInstance.onUpgradeCarStair -=
                g_pInstance_onUpgradeCarStair;
            NetConnection.g_pInstance.IonUpdatePlayerMessage -=
                g_pInstance_IonUpdatePlayerMessage;
        }
    }
}
