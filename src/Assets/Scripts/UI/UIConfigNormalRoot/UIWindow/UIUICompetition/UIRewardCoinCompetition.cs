/*
 * Popup window that lists bounty matches and handles the server's reply when the player tries to
 * enter one. ShowWindow requests online counts and the bounty list and shows a waiting overlay.
 * The bounty-list event hides the overlay and rebuilds the item grid, showing only competitions
 * that AppConfig.g_pInfo reports open. Item views call UpdateSelectBountyData, which records the
 * chosen match for the enter-condition handler and OnSuccess and logs an analytics event. Event
 * handlers are attached in OnEnable and detached in OnDisable.
 */
using TinyFrameWork;
using APP;
using System.Collections.Generic;
using UnityEngine;
using System.Text;

public class UIRewardCoinCompetition : UIBaseWindow
{
    /// <summary>
    /// Set in InitWindowOnAwake so other scripts can reach the latest awakened window.
    /// </summary>
    public static UIRewardCoinCompetition Instance;
    private UIButton closeBtn;
    /// <summary>
    /// Latest list from the server, replaced whole on each update.
    /// </summary>
    private List<BountyData> bountyDataList = new List<BountyData>();
    private UIGrid bountyGrid;
    /// <summary>
    /// Pooled item objects; their order follows the open competitions, not bountyDataList indices.
    /// </summary>
    private List<GameObject> bountyItemObjList = new List<GameObject>();
    private Transform bountyItem;
    /// <summary>
    /// Match the player last picked. The enter-condition and purchase callbacks read its costs,
    /// limits and restrictions, so it must be set before those replies arrive.
    /// </summary>
    private BountyData selectBountyData;
    private GameObject bountyItemObj;

    public override void InitWindowOnAwake()
    {
        windowID = WindowID.WindowID_RewardCoin;
        base.InitWindowOnAwake();
        // Window data is set up before Instance and the child lookups; the close button hides this
        // window by its windowID.
        InitWindowData();
        Instance = this;
        bountyGrid = GameUtility.FindDeepChild<UIGrid>(gameObject, "BountyGrid");
        bountyItem = GameUtility.FindDeepChild(this.gameObject, "BountyItem");
        closeBtn = GameUtility.FindDeepChild<UIButton>(this.gameObject, "CloseButton");
        UIEventListener.Get(closeBtn.gameObject).onClick = delegate(GameObject a)
        {
            this.OnClickCloseBtn();
        };
    }



    void OnEnable()
    {
        // Subscribed on enable and removed on disable so a hidden window stops reacting to these
        // events; removing a newly built delegate works because delegates compare by target and
        // method.
        NetConnection.g_pInstance.onUpdateBountyNum += new NetEvt_UpdateBountyRemainNum(g_pInstance_onUpdateBountyNum);
        NetConnection.g_pInstance.onUpdateEnterCondition += new NetEvt_EnterCondition(g_pInstance_onUpdateEnterCondition);
        // Takes over the top bar's single success callback while visible; OnDisable clears it.
        UITopBar.Instance.successCallBack = new UITopBar.CallBack(this.OnSuccess);
    }

    void OnDisable()
    {
        UITopBar.Instance.successCallBack = null;
        if (NetConnection.g_pInstance != null)
        {
            NetConnection.g_pInstance.onUpdateBountyNum -= new NetEvt_UpdateBountyRemainNum(g_pInstance_onUpdateBountyNum);
            NetConnection.g_pInstance.onUpdateEnterCondition -= new NetEvt_EnterCondition(g_pInstance_onUpdateEnterCondition);
        }
    }

    public void UpdateSelectBountyData(BountyData data)
    {
        selectBountyData = data;
        Dictionary<string, object> dic = new Dictionary<string, object>();
        string eventId = "TClickFreeBountyMatchNum";
        string eventLabe = string.Empty;
        // An ID outside the five listed keeps the free-match event ID with an empty label.
        switch (selectBountyData.Id)
        {
            case "c5_shangjin_1":
                eventId = "TClickFreeBountyMatchNum";
                eventLabe = "点击赏金赛免费场次数";
                break;
            case "c5_shangjin_2":
                eventId = "TClickOneThousandBountyMatchNum";
                eventLabe = "点击赏金赛1000金币场次数";
                break;
            case "c5_shangjin_3":
                eventId = "TClickFiveThousandBountyMatchNum";
                eventLabe = "点击赏金赛5000金币场次数";
                break;
            case "c5_shangjin_4":
                eventId = "TClickTenThousandBountyMatchNum";
                eventLabe = "点击赏金赛10000金币场次数";
                break;
            case "c5_shangjin_5":
                eventId = "TClickFiftyThousandBountyMatchNum";
                eventLabe = "点击赏金赛50000金币场次数";
                break;
        }
        dic.Add(eventId, eventLabe);
        TalkingDataGA.OnEvent(eventId, dic);
    }

    void g_pInstance_onUpdateBountyNum(List<BountyData> abountyDataList)
    {
        UIConnectionWaiting.hideConnectionWaiting(string.Empty);
        this.bountyDataList = abountyDataList;

        UpdateBountyItems();
    }

    /// <summary>
    /// Does nothing until AppConfig.g_pInfo exists. On the first fill it clones one item per open
    /// competition. Later it walks the list with j counting open competitions, so pooled item j
    /// shows the j-th open one, while each item receives its index in the full list. Example: a
    /// pool of 4 and 5 entries with 3 open fills items 0 to 2, and the final loop hides item 3.
    /// </summary>
    void UpdateBountyItems()
    {
        if (AppConfig.g_pInfo != null)
        {
            if (bountyItemObjList.Count <= 0)
            {
                for (int i = 0; i < bountyDataList.Count; i++)
                {
                    if (AppConfig.g_pInfo.compotetionIsOpen(bountyDataList[i].Id))
                    {
                        bountyItemObj = Instantiate(bountyItem).gameObject;
                        bountyItemObj.SetActive(true);
                        bountyItemObj.name = bountyItem.name + i;
                        bountyItemObj.transform.parent = bountyGrid.transform;
                        bountyItemObj.transform.localPosition = Vector3.zero;
                        bountyItemObj.transform.localScale = Vector3.one;
                        bountyItemObj.GetComponent<UIBountyItem>().SetBoutnyItemData(bountyDataList[i], i);
                        bountyItemObjList.Add(bountyItemObj);
                    }
                }
            }
            else
            {
                int j = 0;
                for (int i = 0; i < bountyDataList.Count; i++)
                {
                    if (AppConfig.g_pInfo.compotetionIsOpen(bountyDataList[i].Id))
                    {
                        // Reuses a pooled item when one exists at j, otherwise grows the pool.
                        if (j < bountyItemObjList.Count)
                        {
                            bountyItemObjList[j].gameObject.SetActive(true);
                            bountyItemObjList[j].GetComponent<UIBountyItem>().SetBoutnyItemData(bountyDataList[i], i);
                        }
                        else
                        {
                            bountyItemObj = Instantiate(bountyItem).gameObject;
                            bountyItemObj.SetActive(true);
                            bountyItemObj.name = bountyItem.name + i;
                            bountyItemObj.transform.parent = bountyGrid.transform;
                            bountyItemObj.transform.localPosition = Vector3.zero;
                            bountyItemObj.transform.localScale = Vector3.one;
                            bountyItemObj.GetComponent<UIBountyItem>().SetBoutnyItemData(bountyDataList[i], i);
                            bountyItemObjList.Add(bountyItemObj);
                        }
                        j++;
                    }
                    else
                    {
                        // A closed competition hides the item at j, which stays hidden unless a
                        // later open competition fills the same slot.
                        if (j < bountyItemObjList.Count)
                        {
                            bountyItemObjList[j].gameObject.SetActive(false);
                        }
                    }
                }
                // Hides pooled items past the last open competition.
                for (; j < bountyItemObjList.Count; j++)
                {
                    bountyItemObjList[j].gameObject.SetActive(false);
                }
            }

            bountyGrid.repositionNow = true;
            bountyGrid.Reposition();
        }
    }
    /// <summary>
    /// The waiting overlay stays up until the bounty-list reply hides it.
    /// </summary>
    public override void ShowWindow()
    {
        base.ShowWindow();
        //查询在线人数
        NetConnection.g_pInstance.RequestSrvForChallengeOnLineNum();
        //查询赏金赛
        NetConnection.g_pInstance.RequestSrvForBountyNum();
        UIConnectionWaiting.showConnectionWaiting(string.Empty);
    }

    /// <summary>
    /// Handles the server's answer to an entry attempt for selectBountyData. Entry opens the entry
    /// window with that match. Otherwise, depending on the code, the handler offers a purchase,
    /// shows a level-limit notice, shows a vehicle-restriction notice with a buy option, or toasts
    /// the server's message.
    /// </summary>
    void g_pInstance_onUpdateEnterCondition(bool isEnter, string errorMsg, int code)
    {
        UIConnectionWaiting.hideConnectionWaiting(string.Empty);
        if (isEnter)
        {
            UIEntry m_UIEntry = UIManager.GetInstance().ShowWindow(WindowID.WindowID_Entry) as UIEntry;
            m_UIEntry.InitEntryData(selectBountyData);
        }
        else if (code == 1003)
        {
            // With the coin-exchange activity open, scans store config 4 from index 8 for the
            // first pack whose first produced item count covers the entry cost, and shows it; with
            // no such pack nothing is shown.
            if (AppConfig.g_pInfo.ActivityCoinExchangeIsOpen)
            {
                for (int i = 8; i < AppConfig.g_pInfo.GetStoreCfg(4).Length; i++)
                {
                    if (int.Parse(selectBountyData.EntryConsumption) <= AppConfig.g_pInfo.GetStoreCfg(4)[i].produceItem[0].nCnt)
                    {
                        UIActivityPackage activityPackage = UIManager.GetInstance().ShowWindow(WindowID.WindowID_ActivityPackage) as UIActivityPackage;
                        activityPackage.ShowPackage(AppConfig.g_pInfo.FindChargeItemById(2, i));
                        return;
                    }
                }
            }
            else
            {
                // Otherwise the entry currency ID picks coins or diamonds, and IsMoneyEnough is
                // asked about the entry cost.
                if (int.Parse(selectBountyData.EntryConsumptionID) == IKartMaterial.PrefabTypeID_Coin)
                {
                    NetConnection.g_pInstance.IsMoneyEnough(new IDCntPair(IKartMaterial.PrefabTypeID_Coin, int.Parse(selectBountyData.EntryConsumption)), "金币不足");
                }
                else
                {
                    NetConnection.g_pInstance.IsMoneyEnough(new IDCntPair(IKartMaterial.PrefabTypeID_Diamond, int.Parse(selectBountyData.EntryConsumption)), "钻石不足");
                }
            }
        }
        else if (code == 1004)
        {
            string message = string.Format("需要等级达到{0}级方可进入哦！", selectBountyData.LevelLimits);
            string buttonOk = "确定";
            UIManager.GetInstance().ShowMessageBox(message, "等级限制", WindowID.WindowID_UICommonMessageBox, buttonOk, delegate(GameObject obj)
            {
                UIManager.GetInstance().HideWindow(WindowID.WindowID_UICommonMessageBox);
            });
        }
        else if (code == 1005)
        {
            // Joins the restricted car names with "、", with no separator after the last one.
            StringBuilder random = new StringBuilder(256);
            for (int i = 0; i < selectBountyData.VehicleRestriction.Length; i++)
            {
                if (i < selectBountyData.VehicleRestriction.Length - 1)
                {
                    random.Append(AppConfig.g_pInfo.GetCarName(int.Parse(selectBountyData.VehicleRestriction[i])));
                    random.Append("、");
                }
                else
                {
                    random.Append(AppConfig.g_pInfo.GetCarName(int.Parse(selectBountyData.VehicleRestriction[i])));
                }
            }
            Debug.Log("李明：赛车限制=" + random);
            string message = string.Format("仅限{0}进入哦！", random);
            string buttonOk = "立即购买";
            UIManager.GetInstance().ShowMessageBox(message, "进入限制", WindowID.WindowID_UICommonMessageBox, buttonOk, delegate(GameObject obj)
            {
                UIManager.GetInstance().HideWindow(WindowID.WindowID_UICommonMessageBox);
                // The buy button acts only on the first restricted car, and only if it is still
                // locked.
                KartInfo kart = AppConfig.g_pInfo.FindKartById(int.Parse(selectBountyData.VehicleRestriction[0]));
                if (kart.IsLocked())
                {
                    NetConnection.g_pInstance.BuyKart(kart);
                }
            });
        }
        else
        {
            UIToast.Instance.SetText(errorMsg);
        }
    }


    public override void InitWindowData()
    {
        base.InitWindowData();
        windowData.windowType = UIWindowType.PopUp;
        windowData.showMode = UIWindowShowMode.DoNothing;
        windowData.colliderMode = UIWindowColliderMode.None;
    }

    /// <summary>
    /// Receives top-bar results while the window is visible. A successful kart unlock or purchase
    /// shows a success toast; any failure re-runs the coin check for the selected match's entry
    /// cost.
    /// </summary>
    void OnSuccess(object sender, bool bOk, NetUpdateUICmd cmd, int nFlg, object pData)
    {
        UIConnectionWaiting.hideConnectionWaiting(string.Empty);
        if (bOk)
        {
            if (cmd == NetUpdateUICmd.Cmd_UnlockKart_Kart || cmd == NetUpdateUICmd.Cmd_BuyKart_Kart)
            {
                UIToast.Instance.SetText("购买成功！");
            }
        }
        else
        {
            NetConnection.g_pInstance.IsMoneyEnough(new IDCntPair(IKartMaterial.PrefabTypeID_Coin, int.Parse(selectBountyData.EntryConsumption)), "金币不足");
        }

    }

    private void OnClickCloseBtn()
    {
        UIManager.GetInstance().HideWindow(this.windowID);
    }
}
