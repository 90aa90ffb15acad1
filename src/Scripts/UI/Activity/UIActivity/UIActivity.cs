/*
 * Runs the activity window. Awake wires the tab toggles and two buttons. ShowWindow subscribes to
 * network UI updates and shows the page whose tab is already on, and HideWindow unsubscribes. The
 * online-reward page rebuilds its grid from AppConfig. While the next reward is still waiting,
 * Update rechecks the countdown every frame and redraws the page when it reaches zero. A network
 * reward update also redraws the page, but only while that page is visible.
 */
using System;
using APP;
using TinyFrameWork;
using UnityEngine;

/// <summary>
/// The activity window: a row of tabs, each showing its page. Callers pick a page by turning its tab on
/// (Toggles[3].value = true shows the lottery).
/// </summary>
public class UIActivity : UIBaseWindow
{
    //pages: online reward, cumulative recharge, single recharge, lottery, lucky wheel, packages
    const int PAGE_ONLINE = 0;
    const int PAGE_RECHARGE = 1;         //累计充值
    const int PAGE_SINGLE_RECHARGE = 2;  //单笔充值
    const int PAGE_LOTTERY = 3;

    public UIToggle[] Toggles;      //the tabs, in page order
    /// <summary>
    /// Pages[1] and Pages[2] may refer to the same object. ShowPage compares objects, so that
    /// shared page stays active for either recharge tab.
    /// </summary>
    public GameObject[] Pages;      //the page of each tab; the two recharge tabs share one
    public UIGrid onLineGrid;       //its first child is the template of an online reward
    public UIButton onLineGetButton;
    public UIButton shopButton;
    private bool m_bOnLineWaiting;  //the next online reward shows 未达成 until its wait is over

    public override void InitWindowOnAwake()
    {
        windowID = WindowID.WindowID_Activity;
        base.InitWindowOnAwake();
        InitWindowData();

        foreach (UIToggle toggle in Toggles)
        {
            toggle.onChange.Add(new EventDelegate(OnToggle));
        }
        UIEventListener.Get(onLineGetButton.gameObject).onClick = (GameObject a) =>
        {
            NetConnection.g_pInstance.RequsetSrvForGetOnLineReward();
            // The waiting overlay stays up while the reward request is pending.
            UIConnectionWaiting.showConnectionWaiting("UIActivity OnLineReward");
        };
        UIEventListener.Get(shopButton.gameObject).onClick = (GameObject a) =>
        {
            UIShop shop = UIManager.GetInstance().ShowWindow(WindowID.WindowID_Shop) as UIShop;
            shop.isActivity = true;
        };
    }

    public override void InitWindowData()
    {
        base.InitWindowData();
        windowData.windowType = UIWindowType.Normal;
        windowData.showMode = UIWindowShowMode.HideOther;
        windowData.colliderMode = UIWindowColliderMode.None;
    }

    public override void ShowWindow()
    {
        base.ShowWindow();
        NetConnection.g_pInstance.onNetUpdateUI += g_pInstance_onNetUpdateUI;
        // This picks the first tab that is on. If none is on, no page is shown.
        int nPage = Array.FindIndex(Toggles, (UIToggle t) => t.value);
        if (nPage >= 0)
        {
            ShowPage(nPage);
        }
    }

    public override void HideWindow(Action action = null)
    {
        if (NetConnection.g_pInstance != null)
        {
            NetConnection.g_pInstance.onNetUpdateUI -= g_pInstance_onNetUpdateUI;
        }
        base.HideWindow(action);
    }

    void g_pInstance_onNetUpdateUI(object sender, bool bOk, NetUpdateUICmd cmd, int nFlg, object pData)
    {
        // Only the online-reward command is handled, and only while its page is active. A hidden
        // page is redrawn when it is next shown.
        if (cmd == NetUpdateUICmd.Cmd_OnLineGetReward && Pages[PAGE_ONLINE].activeSelf)
        {
            ShowOnLineReward();
        }
    }

    void Update()
    {
        if (m_bOnLineWaiting && Pages[PAGE_ONLINE].activeSelf && OnLineTimeLeft() <= 0)
        {
            ShowOnLineReward();
        }
    }

    //the wait of the last update, counted down since it came
    static int OnLineTimeLeft()
    {
        AppConfig pApp = AppConfig.g_pInfo;
        // The result is rounded up, so the reward counts as ready only when the whole wait has
        // passed. Example: with onLineNeedTime 300, onLineUpdateTime 100 and Time.time 399.5, the
        // result is ceil(0.5) = 1, so the reward is not ready yet.
        return Mathf.CeilToInt(pApp.onLineNeedTime - (Time.time - pApp.onLineUpdateTime));
    }

    void OnToggle()
    {
        // Changes that turn a tab off are ignored, so a page is shown only for the tab that was
        // turned on.
        if (UIToggle.current.value)
        {
            ShowPage(Array.IndexOf(Toggles, UIToggle.current));
        }
    }

    void ShowPage(int nPage)
    {
        foreach (GameObject page in Pages)
        {
            // Every page except the chosen one is hidden, so only one page is visible at a time.
            page.SetActive(page == Pages[nPage]);
        }
        switch (nPage)
        {
            case PAGE_ONLINE:
                ShowOnLineReward();
                break;
            case PAGE_RECHARGE:
                // The two recharge tabs fill the same component with the same list. The second
                // argument, 1 or 2, selects the cumulative or the single-purchase view.
                Pages[nPage].GetComponent<UICumulativeRecharge>().SetPromptRechargeReward(AppConfig.g_pInfo.rechargeRewardList, 1);
                break;
            case PAGE_SINGLE_RECHARGE:
                Pages[nPage].GetComponent<UICumulativeRecharge>().SetPromptRechargeReward(AppConfig.g_pInfo.rechargeRewardList, 2);
                break;
            case PAGE_LOTTERY:
                Pages[nPage].GetComponent<UIActivityLottery>().UpdateInfo();
                break;
        }
    }

    //在线奖励：已领取，可领取，未达成
    void ShowOnLineReward()
    {
        AppConfig pApp = AppConfig.g_pInfo;
        Transform grid = onLineGrid.transform;
        // Child 0 is the template. It stays hidden, and reward i goes in child i + 1.
        Transform template = grid.GetChild(0);
        template.gameObject.SetActive(false);
        m_bOnLineWaiting = false;
        for (int i = 0; i < pApp.onLineRewardList.Count; i++)
        {
            // Existing children are reused. A new copy is instantiated only when the grid runs
            // out, and since it is appended last it lands at index i + 1.
            Transform item = i + 1 < grid.childCount ? grid.GetChild(i + 1) : Instantiate(template, grid);
            item.name = template.name + i;
            item.gameObject.SetActive(true);
            // The states are 0 for claimed, 1 for claimable and 2 for not reached. Example: with 5
            // rewards and onLineCanGetRewardIndex 2, rewards 0 and 1 are claimed. Reward 2 is
            // claimable once its wait is over; until then it stays not reached and sets the
            // waiting flag. Rewards 3 and 4 are not reached.
            int nState = 2;
            if (i < pApp.onLineCanGetRewardIndex)
            {
                nState = 0;
            }
            else if (i == pApp.onLineCanGetRewardIndex && OnLineTimeLeft() <= 0)
            {
                nState = 1;
            }
            else if (i == pApp.onLineCanGetRewardIndex)
            {
                m_bOnLineWaiting = true;
            }
            item.GetComponent<UIOnLineRewardItem>().OnSetOnLineRewardItemData(nState, pApp.onLineRewardList[i]);
        }
        // Children left over from a longer earlier list are hidden rather than destroyed.
        for (int i = pApp.onLineRewardList.Count + 1; i < grid.childCount; i++)
        {
            grid.GetChild(i).gameObject.SetActive(false);
        }
        onLineGrid.Reposition();
    }
}
