/*
 * Runs a garage window where the player previews, buys and applies paint colours and stickers for
 * the kart shown in the garage. On awake it finds its child widgets, loads the skin config and
 * wires click handlers; each show subscribes to network updates and rebuilds the swatches from the
 * selected kart's paint and sticker lists. Swatch clicks recolour the car renderer (material 0 is
 * the body, material 1 the sticker layer) and set buyIndex, while buyType records the active tab.
 * The exchange button then sends an unlock or an apply request, replies land in
 * G_pInstance_onUpdateFriendUI, and hiding unsubscribes and restores the kart's stored skin.
 */
using APP;
using System;
using TinyFrameWork;
using UnityEngine;


public class UICarChangeSkin : UIBaseWindow
{

    public Transform ColorGroup;//颜色分页;
    private Transform TiezhiGroup;//贴纸分页;
    private UISprite tieBtn;
    private UISprite qiBtn;
    private UILabel jiage;
    private Transform change;//用于装备车饰部分；
    private Transform buy;//用于购买车饰部分；
    private Transform DuihuanBtn;

    private CarSkinCfg mCarSkinCfg;//车辆皮肤配置表；
    private GameObject carObj;
    private Renderer carSkinColor;
    private CarSkinInfo mCarSkinInfo;//车辆皮肤配置/
    private static UICarChangeSkin instance;

    /// <summary>
    /// Written by paint swatch clicks and by selectCheTie whenever a sticker index is valid, so it
    /// holds the last item touched on either tab; buySkin and the unlock reply both send it.
    /// </summary>
    private int buyIndex = 0;//车辆换肤或买肤时用到前几个/
    private int buyType = 1;//车辆换什么样的skin，1:车漆，2:贴纸/
    public static UICarChangeSkin mUICarChangeSkin;
    /// <summary>
    /// These arrays are indexed by child position in the loops below, so ColorGroup and TiezhiGroup
    /// may hold at most five children.
    /// </summary>
    private Transform[] Tiezhi = new Transform[5];
    private Transform[] Tiezhikuang = new Transform[5];

    private Transform[] qiColor = new Transform[5];
    private Transform[] qiColorSelect = new Transform[5];
    private Transform[] kuang = new Transform[5];

    /// <summary>
    /// -1 means no stored selection: selectCheqi renders paint entry 0 in that case, and a sticker
    /// index of -1 makes the sticker layer fully transparent.
    /// </summary>
    private int carColorIndex = -1;
    private int carTieColorIndex = -1;
    public static UICarChangeSkin Instance
    {
        get { return instance; }
    }

    private UISprite GetRoseBtn;
    private KartInfo mKartInfo;

    private UILabel GoldRose_num;
    public override void InitWindowOnAwake()
    {
        windowID = WindowID.WindowID_UICarChangeSkin;
        base.InitWindowOnAwake();
        InitWindowData();

        // The static references are set before any widget lookup, and initSelectCarSkin runs last
        // because it needs every widget found above.
        instance = this;
        mUICarChangeSkin = this;
        initCarSkinInfo();
        ColorGroup = GameUtility.FindDeepChild(gameObject, "ColorGroup");
        TiezhiGroup = GameUtility.FindDeepChild(gameObject, "TiezhiGroup");
        // The paint tab starts active; the cyan tieBtn and white qiBtn tints below match the paint
        // branch of selectBtn.
        TiezhiGroup.gameObject.SetActive(false);
        tieBtn = GameUtility.FindDeepChild<UISprite>(gameObject, "changeSkBtn/tieBtn");
        qiBtn = GameUtility.FindDeepChild<UISprite>(gameObject, "changeSkBtn/qiBtn");

        DuihuanBtn = GameUtility.FindDeepChild(gameObject, "DuihuanBtn");
        buy = GameUtility.FindDeepChild(gameObject, "DuihuanBtn/buy");
        jiage = GameUtility.FindDeepChild<UILabel>(gameObject, "DuihuanBtn/buy/num");
        change = GameUtility.FindDeepChild(gameObject, "DuihuanBtn/change");

        GetRoseBtn = GameUtility.FindDeepChild<UISprite>(gameObject, "GetRoseBtn");

        GoldRose_num = GameUtility.FindDeepChild<UILabel>(gameObject, "GoldRose/num");
        GoldRose_num.text = "您当前的金花数量:" + AppConfig.g_pInfo.GoldenFlowerCnt;
        UIEventListener.Get(DuihuanBtn.gameObject).onClick = buySkin;
        UIEventListener.Get(GetRoseBtn.gameObject).onClick = (go) =>
        {
            // The protocol window is told to show the flower-earning page and records this
            // window's ID as the one to return to.
            UIProtocol ui = TinyFrameWork.UIManager.GetInstance().ShowWindow(WindowID.WindowID_Protocol) as UIProtocol;
            ui.ProtocolType = SettingsType.GetJinhua;
            ui.windowIdOld = windowID;
        };
        tieBtn.color = Core.hexToColor("00FFF4FF");
        qiBtn.color = Core.hexToColor("FFFFFFFF");

        UIEventListener.Get(tieBtn.gameObject).onClick = selectBtn;
        UIEventListener.Get(qiBtn.gameObject).onClick = selectBtn;
        initSelectCarSkin();
    }

    /// <summary>
    /// The waiting indicator is hidden for every command. A null obj1 means the request failed and
    /// obj2 holds the message shown; otherwise the request succeeded.
    /// </summary>
    public void G_pInstance_onUpdateFriendUI(object sender, NetUpdateFriendUICmd nFlg, object obj1, object obj2)
    {
        UIConnectionWaiting.Instance.Hide();
        if (nFlg == NetUpdateFriendUICmd.Cmd_UpdateFriendResetKartClr_obj_strOrNull)
        {
            if (obj1 == null)
            {
                UIToast.Instance.SetText(obj2.ToString());
            }
            else
            {
                UIToast.Instance.SetText("设置成功");
            }
        }
        else if (nFlg == NetUpdateFriendUICmd.Cmd_UpdateFriendUnlockKartClr_obj_strOrNull)
        {
            if (obj1 == null)
            {
                UIToast.Instance.SetText(obj2.ToString());
            }
            else
            {
                // After an unlock the count label is refreshed and changeBtn rebuilds the lock
                // overlays and button state, then the bought item is applied at once with the same
                // buyIndex and buyType.
                GoldRose_num.text = "您当前的金花数量:" + AppConfig.g_pInfo.GoldenFlowerCnt;
                changeBtn();
                NetConnection.g_pInstance.ResetCurrentKartColor(mKartInfo, buyIndex, buyType);
                UIToast.Instance.SetText("购买成功");
            }
        }
    }

    /// <summary>
    /// Unsubscribing here balances the subscription made in ShowWindow, and resetSkin drops any
    /// unconfirmed preview by reapplying the kart's stored indices.
    /// </summary>
    public override void HideWindow(Action action = null)
    {
        UITopBar.Instance.successCallBack = null;
        if (NetConnection.g_pInstance != null)
        {
            NetConnection.g_pInstance.onUpdateFriendUI -= G_pInstance_onUpdateFriendUI;
        }
        resetSkin();
        base.HideWindow(action);
    }

    /// <summary>
    /// 确认购买皮肤click事件
    /// </summary>
    /// <param name="go"></param>
    void buySkin(GameObject go)
    {
        //购买皮肤//
        if (buy.gameObject.activeSelf)
        {
            // Which branch runs depends on whether checkIsBuyQi or checkIsBuyTie last showed the
            // buy or the change child. For example, a locked paint 2 shows buy and sends
            // UnlockKartColor(kart, 2, 1). Both branches show the indicator that the reply handler
            // hides.
            UIConnectionWaiting.Instance.Show("buySkin##buyIndex" + buyIndex + "##buyType:" + buyType);
            NetConnection.g_pInstance.UnlockKartColor(mKartInfo, buyIndex, buyType);
        }
        else if (change.gameObject.activeSelf)
        {
            UIConnectionWaiting.Instance.Show("buySkin##buyIndex" + buyIndex + "##buyType:" + buyType);
            NetConnection.g_pInstance.ResetCurrentKartColor(mKartInfo, buyIndex, buyType);
        }
    }
    /// <summary>
    /// 初始化车辆皮肤的配置表
    /// </summary>
    public void initCarSkinInfo()
    {
        // Takes the garage car child at the current show index and clears the sticker material to
        // transparent, so no sticker shows until one is chosen.
        carObj = GarageCotroller.Instance.carsObj.transform.GetChild(GarageCotroller.curShowIndex).gameObject;
        carSkinColor = carObj.GetComponent<Renderer>();
        mCarSkinCfg = new CarSkinCfg();
        mCarSkinCfg.init();
        carSkinColor.materials[1].color = new Color(0, 0, 0, 0);
    }

    /// <summary>
    /// 当前选择的车辆；
    /// </summary>
    public void changeCarSkinInfo(int curShowIndex)
    {
        carObj = GarageCotroller.Instance.carsObj.transform.GetChild(curShowIndex).gameObject;
        carSkinColor = carObj.GetComponent<Renderer>();
        // The config entry is picked by garage show index, while mKartInfo comes from the selected
        // kart, so the two are expected to describe the same car.
        mCarSkinInfo = mCarSkinCfg.mCarSkinInfo[curShowIndex];

        mKartInfo = AppConfig.g_pInfo.GetSelectedKartInfo();
        carColorIndex = mKartInfo.ClrCurrentIndex_Paint;
        carTieColorIndex = mKartInfo.ClrCurrentIndex_Sticker;

        // Called with no object, so it renders the stored paint index, or entry 0 with the
        // exchange button hidden when nothing is stored.
        selectCheqi();

        if (TiezhiGroup != null)
        {
            for (int i = 0; i < TiezhiGroup.childCount; i++)
            {
                Tiezhi[i] = TiezhiGroup.GetChild(i);
                Tiezhi[i].name = "Tiezhi" + i;
                Tiezhi[i].gameObject.SetActive(false);
                // A sticker slot is shown only when the kart's sticker list reaches that index and
                // the config entry has a texture; its icon sprite is the texture name plus
                // "_icon".
                if (i < mKartInfo.GetClrLst_Sticker().Count && mCarSkinInfo.CarSkin[i].tie_MainTex != null)
                {
                    Tiezhi[i].GetComponent<UISprite>().spriteName = mCarSkinInfo.CarSkin[i].tie_MainTex.name + "_icon";
                    Tiezhi[i].gameObject.SetActive(true);

                }
            }
        }
    }
    /// <summary>
    /// Rebuilds both swatch rows. Each name ends in its index because selectCheqi and selectCheTie
    /// parse the last character of the clicked object's name; one digit covers the five slots.
    /// </summary>
    public void changeBtn()
    {
        for (int i = 0; i < ColorGroup.childCount; i++)
        {
            qiColor[i] = ColorGroup.GetChild(i);
            qiColor[i].name = "lingt" + i;
            qiColor[i].gameObject.SetActive(false);
            if (i < mKartInfo.GetClrLst_Paint().Count)
            {
                qiColor[i].gameObject.SetActive(true);
                UIEventListener.Get(qiColor[i].gameObject).onClick = selectCheqi;
                kuang[i] = qiColor[i].GetChild(0);
                kuang[i].gameObject.SetActive(carColorIndex == i ? true : false);
                qiColor[i].GetComponent<UISprite>().color = mCarSkinInfo.CarSkin[i].shen_Color;
                if (buyType == 1)
                {
                    // Each call sets the lock overlay for swatch i but also overwrites the
                    // buy/change state and price, so the final call with carColorIndex decides
                    // what the button shows.
                    checkIsBuyQi(i);
                }
            }

        }

        if (buyType == 1)
        {
            checkIsBuyQi(carColorIndex);
        }

        // The sticker loop leaves slot visibility as changeCarSkinInfo set it and refreshes lock
        // overlays only while the sticker tab is active.
        for (int i = 0; i < TiezhiGroup.childCount; i++)
        {
            Tiezhi[i] = TiezhiGroup.GetChild(i);
            Tiezhi[i].name = "Tiezhi" + i;
            UIEventListener.Get(Tiezhi[i].gameObject).onClick = selectCheTie;
            Tiezhikuang[i] = Tiezhi[i].GetChild(0);
            Tiezhikuang[i].gameObject.SetActive(carTieColorIndex == i ? true : false);

            if (i < mKartInfo.GetClrLst_Sticker().Count && buyType == 2)
            {
                checkIsBuyTie(i);
            }
        }

        if (buyType == 2)
        {
            checkIsBuyTie(carTieColorIndex);
        }


    }


    /// <summary>
    /// A negative index hides the exchange button. A locked colour shows its overlay, the buy child
    /// and the price, so nPrice 50 reads "X50"; an owned colour shows the change child instead.
    /// </summary>
    private void checkIsBuyQi(int i)
    {
        if (i < 0)
        {
            DuihuanBtn.gameObject.SetActive(false);
            return;
        }
        DuihuanBtn.gameObject.SetActive(true);
        if (mKartInfo.GetClrLst_Paint()[i].Islocked())
        {
            qiColor[i].Find("LockbgBlack").gameObject.SetActive(true);
            change.gameObject.SetActive(false); ;
            buy.gameObject.SetActive(true);

            jiage.text = "X" + mKartInfo.GetClrLst_Paint()[i].nPrice;
        }
        else
        {
            change.gameObject.SetActive(true);
            buy.gameObject.SetActive(false);
            qiColor[i].Find("LockbgBlack").gameObject.SetActive(false);
        }
    }

    private void checkIsBuyTie(int i)
    {
        if (i < 0)
        {
            DuihuanBtn.gameObject.SetActive(false);
            return;
        }
        DuihuanBtn.gameObject.SetActive(true);
        if (mKartInfo.GetClrLst_Sticker()[i].Islocked())
        {
            Tiezhi[i].Find("LockbgBlack").gameObject.SetActive(true);
            change.gameObject.SetActive(false); ;
            buy.gameObject.SetActive(true);

            jiage.text = "X" + mKartInfo.GetClrLst_Sticker()[i].nPrice;
        }
        else
        {
            change.gameObject.SetActive(true);
            buy.gameObject.SetActive(false);
            Tiezhi[i].Find("LockbgBlack").gameObject.SetActive(false);
        }
    }
    //为车辆换肤
    private void selectCheqi(GameObject go = null)
    {
        resetKuang();
        if (go != null)
        {
            // The index is the last character of the swatch name, so "lingt3" gives 3.
            carColorIndex = int.Parse(go.name.Substring(go.name.Length - 1, 1));
            carSkinColor.materials[1].color = mCarSkinInfo.CarSkin[carColorIndex].tie_Color;
            buyIndex = carColorIndex;
        }
        if (carColorIndex < 0)
        {
            carColorIndex = 0;
            if (DuihuanBtn != null)
            {
                DuihuanBtn.gameObject.SetActive(false);
            }
        }
        // The body material takes all four shading values from the chosen paint entry.
        carSkinColor.materials[0].SetColor("_Color", mCarSkinInfo.CarSkin[carColorIndex].shen_Color);
        carSkinColor.materials[0].SetColor("_SpecColor", mCarSkinInfo.CarSkin[carColorIndex].shen_SpecColor);
        carSkinColor.materials[0].SetFloat("_Shininess", mCarSkinInfo.CarSkin[carColorIndex].shen_Shininess);
        carSkinColor.materials[0].SetColor("_ReflectColor", mCarSkinInfo.CarSkin[carColorIndex].shen_ReflectColor);
        // The sticker tint and emission come from the paint entry, not the sticker entry, so
        // changing paint also recolours the current sticker.
        if (carTieColorIndex >= 0)
        {
            carSkinColor.materials[1].color = mCarSkinInfo.CarSkin[carColorIndex].tie_Color;

            carSkinColor.materials[1].SetColor("_EmissionColor", mCarSkinInfo.CarSkin[carColorIndex].tie_EmissionColor);
        }
        else
        {
            carSkinColor.materials[1].color = new Color(0, 0, 0, 0);
        }

        // kuang is still empty when this runs from changeCarSkinInfo before changeBtn, so the
        // frame and button update are skipped then.
        if (kuang[carColorIndex] != null)
        {
            kuang[carColorIndex].gameObject.SetActive(true);
            checkIsBuyQi(carColorIndex);
        }
    }

    //为车辆换贴纸
    private void selectCheTie(GameObject go = null)
    {
        resetCheTieKuang();
        if (go != null)
        {
            carTieColorIndex = int.Parse(go.name.Substring(go.name.Length - 1, 1));
        }
        if (carTieColorIndex < 0)
        {
            carSkinColor.materials[1].color = new Color(0, 0, 0, 0);
        }
        else
        {
            if (carColorIndex < 0)
            {
                carColorIndex = 0;
            }

            // The texture comes from the sticker entry and the tint from the paint entry;
            // carColorIndex is forced to 0 above so the tint lookup has a valid index.
            carSkinColor.materials[1].mainTexture = (Texture)mCarSkinInfo.CarSkin[carTieColorIndex].tie_MainTex;
            carSkinColor.materials[1].color = mCarSkinInfo.CarSkin[carColorIndex].tie_Color;
            Tiezhikuang[carTieColorIndex].gameObject.SetActive(true);
            checkIsBuyTie(carTieColorIndex);
            buyIndex = carTieColorIndex;
        }
    }

    /// <summary>
    /// Switches tabs: the active tab button turns white and the other cyan. The explicit check
    /// after the preview call is needed because selectCheTie skips checkIsBuyTie for index -1, and
    /// checkIsBuyTie(-1) then hides the exchange button.
    /// </summary>
    private void selectBtn(GameObject go)
    {
        if (go.name.Equals("tieBtn"))
        {
            buyType = 2;
            tieBtn.color = Core.hexToColor("FFFFFFFF");
            qiBtn.color = Core.hexToColor("00FFF4FF");
            TiezhiGroup.gameObject.SetActive(true);
            ColorGroup.gameObject.SetActive(false);
            selectCheTie();
            checkIsBuyTie(carTieColorIndex);
        }
        else
        {
            buyType = 1;
            tieBtn.color = Core.hexToColor("00FFF4FF");
            qiBtn.color = Core.hexToColor("FFFFFFFF");
            TiezhiGroup.gameObject.SetActive(false);
            ColorGroup.gameObject.SetActive(true);
            selectCheqi();
            checkIsBuyQi(carColorIndex);
        }
    }

    public override void InitWindowData()
    {
        base.InitWindowData();

        windowData.windowType = UIWindowType.Normal;
        // HideOther means other windows are hidden while this one shows.
        windowData.showMode = UIWindowShowMode.HideOther;
        windowData.colliderMode = UIWindowColliderMode.None;
    }
    public override void ShowWindow()
    {
        base.ShowWindow();
        NetConnection.g_pInstance.onUpdateFriendUI += G_pInstance_onUpdateFriendUI;
        initSelectCarSkin();
    }

    /// <summary>
    /// changeCarSkinInfo loads the config and stored indices, changeBtn fills the swatch and frame
    /// arrays, and the second selectCheqi can then show the paint frame and button state. A locked
    /// kart gets no exchange button.
    /// </summary>
    private void initSelectCarSkin()
    {
        changeCarSkinInfo(GarageCotroller.curShowIndex);
        changeBtn();
        selectCheqi();
        mKartInfo = AppConfig.g_pInfo.GetSelectedKartInfo();
        if (mKartInfo.IsLocked())
        {
            DuihuanBtn.gameObject.SetActive(false);
        }

    }
    /// <summary>
    /// 重置车辆颜色框；
    /// </summary>
    private void resetKuang()
    {
        for (int i = 0; i < kuang.Length; i++)
        {
            if (kuang[i] != null)
            {
                kuang[i].gameObject.SetActive(false);
            }

        }
    }

    /// <summary>
    /// 重置车辆贴纸颜色框
    /// </summary>
    private void resetCheTieKuang()
    {
        // Unlike resetKuang there is no null check, so changeBtn must have filled Tiezhikuang
        // before this runs.
        for (int i = 0; i < Tiezhikuang.Length; i++)
        {
            Tiezhikuang[i].gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Reloading the kart's stored paint and sticker indices undoes any preview that was not bought
    /// or applied.
    /// </summary>
    private void resetSkin()
    {
        changeCarSkinInfo(GarageCotroller.curShowIndex);
    }
}
