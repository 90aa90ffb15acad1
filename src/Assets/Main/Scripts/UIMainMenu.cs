using System;
using APP;
using TinyFrameWork;
using UnityEngine;

/// <summary>The main menu window; the other windows open from it.</summary>
public class UIMainMenu : UIBaseWindow
{
    public static UIMainMenu instance;
    public UIButton onLineRewardButton;
    public GameObject chatRedDot;
    public UIButton chatButton;
    public UIButton firstPackageButton;
    public UIGrid buttonGrid;   //the buttons of table EventControl, each with its ResourceId as sprite, after the online reward
    public UIGrid windowGrid;   //a plain button for each other window reached from here

    public override void InitWindowOnAwake()
    {
        instance = this;
        windowID = WindowID.WindowID_MainMenu;
        base.InitWindowOnAwake();
        InitWindowData();

        //each button of the two grids is named after the window it opens
        foreach (UIGrid grid in new UIGrid[] { buttonGrid, windowGrid })
        {
            foreach (Transform button in grid.transform)
            {
                if (button != onLineRewardButton.transform)
                    UIEventListener.Get(button.gameObject).onClick = OnWindowButton;
            }
        }
        UIEventListener.Get(onLineRewardButton.gameObject).onClick = (GameObject a) =>
        {
            UIActivity activity = UIManager.GetInstance().ShowWindow(WindowID.WindowID_Activity) as UIActivity;
            activity.Toggles[0].value = true;
        };
        UIEventListener.Get(chatButton.gameObject).onClick = (GameObject a) =>
        {
            chatRedDot.SetActive(false);
            UIManager.GetInstance().ShowWindow(WindowID.WindowID_Chat);
        };
        UIEventListener.Get(firstPackageButton.gameObject).onClick = (GameObject a) =>
        {
            UIActivityPackage package = UIManager.GetInstance().ShowWindow(WindowID.WindowID_ActivityPackage) as UIActivityPackage;
            package.ShowPackage(Array.Find(AppConfig.g_pInfo.GetStoreCfg(3), (ChargeItem p) => p.strPaySDKProductType.Contains("shouchong")));
        };
        NetConnection.g_pInstance.IUpdateFirstPackage += OnUpdateFirstPackage;
        ShowTableButtons();
    }

    public override void InitWindowData()
    {
        base.InitWindowData();
        windowData.windowType = UIWindowType.Normal;
        windowData.showMode = UIWindowShowMode.HideOther;
        windowData.colliderMode = UIWindowColliderMode.None;
    }

    void OnDestroy()
    {
        if (NetConnection.g_pInstance != null)
        {
            NetConnection.g_pInstance.IUpdateFirstPackage -= OnUpdateFirstPackage;
            NetConnection.g_pInstance.onUpdateGuideStep -= g_pInstance_onUpdateGuideStep;
        }
    }

    // the top bar stands over the lobby windows opened from here, with the return button
    public override void ShowWindow()
    {
        base.ShowWindow();
        UIManager.GetInstance().ShowWindow(WindowID.WindowID_TopBar);
        onLineRewardButton.gameObject.SetActive(AppConfig.g_pInfo.onLineRewardIsOver);
        buttonGrid.repositionNow = true;
        OnUpdateFirstPackage(AppConfig.g_pInfo.IsBuyFirstPackage);

        NetConnection.g_pInstance.onUpdateGuideStep -= g_pInstance_onUpdateGuideStep;
        NetConnection.g_pInstance.onUpdateGuideStep += g_pInstance_onUpdateGuideStep;
        NetConnection.g_pInstance.GetFromSrvGuideFlg();
    }

    public override void HideWindow(Action action = null)
    {
        NetConnection.g_pInstance.onUpdateGuideStep -= g_pInstance_onUpdateGuideStep;
        base.HideWindow(action);
    }

    void OnWindowButton(GameObject go)
    {
        UIManager.GetInstance().ShowWindow((WindowID)Enum.Parse(typeof(WindowID), "WindowID_" + go.name));
    }

    // the table's buttons in their display order; those not open are hidden
    void ShowTableButtons()
    {
        if (AppConfig.g_pInfo.BtnPosItems == null)
            return;
        UIMainBtnPosData[] items = (UIMainBtnPosData[])AppConfig.g_pInfo.BtnPosItems.Clone();
        Array.Sort(items, (UIMainBtnPosData a, UIMainBtnPosData b) => a.DisPlayOrder.CompareTo(b.DisPlayOrder));
        int nIndex = 1;     //after the online reward button
        foreach (UIMainBtnPosData item in items)
        {
            foreach (Transform button in buttonGrid.transform)
            {
                UISprite sprite = button.GetComponent<UISprite>();
                if (sprite != null && sprite.spriteName == item.ResourceId)
                {
                    button.gameObject.SetActive(item.IsShow);
                    button.SetSiblingIndex(nIndex++);
                    break;
                }
            }
        }
        buttonGrid.Reposition();
    }

    // the first-charge package is offered while it is open and not bought
    void OnUpdateFirstPackage(bool bBought)
    {
        firstPackageButton.gameObject.SetActive(AppConfig.g_pInfo.IsOpenFirstPackage && !bBought);
    }

    // the guide of the first step not done, in the order the steps need each other: the first race (step 0 is sent
    // when it ends), unlocking a kart (1), the skills (8), upgrading the kart (6), the lottery (10), a component (12),
    // the friends (17); once for each showing, as the pop-ups shown over the menu ask again. The garage shown has no
    // guide of its own: steps 1 and 6 are sent as their guides show
    void g_pInstance_onUpdateGuideStep(bool isGuideBack)
    {
        NetConnection.g_pInstance.onUpdateGuideStep -= g_pInstance_onUpdateGuideStep;
        if (!isGuideBack)
            return;
        AppConfig pApp = AppConfig.g_pInfo;
        WindowID id = WindowID.WindowID_Invaild;
        if (!pApp.IsFishGuideFlgExist(0))
            id = WindowID.WindowID_TeachMainMneu;
        else if (!pApp.IsFishGuideFlgExist(1))
        {
            id = WindowID.WindowID_TeachMainMneu2;
            NetConnection.g_pInstance.SetToSrvGuideFlg(1);
        }
        else if (!pApp.IsFishGuideFlgExist(8))
            id = WindowID.WindowID_TeachSkillUnLock;
        else if (!pApp.IsFishGuideFlgExist(6) && pApp.GetSelectedKartInfo().IsUpgradeable())
        {
            id = WindowID.WindowID_TeachUpgradeCar1;
            NetConnection.g_pInstance.SetToSrvGuideFlg(6);
        }
        else if (!pApp.IsFishGuideFlgExist(10))
            id = WindowID.WindowID_TeachGameFail;
        else if (!pApp.IsFishGuideFlgExist(12))
            id = WindowID.WindowID_TeachUpgradeComponent;
        else if (!pApp.IsFishGuideFlgExist(17))
            id = WindowID.WindowID_TeachFriendFirst;
        if (id != WindowID.WindowID_Invaild)
            UIManager.GetInstance().ShowWindow(id);
    }

    /// <summary>A chat message came: the chat button shows its dot.</summary>
    public void OnUpdateChat()
    {
        if (chatRedDot != null)
            chatRedDot.SetActive(true);
    }
}
