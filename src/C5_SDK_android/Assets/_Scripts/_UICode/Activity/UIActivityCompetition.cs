/*
 * Shows a pop-up list of activity matches and routes the player into the one they choose. Opening
 * the window asks the server for online counts and rebuilds the list from
 * AppConfig.g_pInfo.activityMatchList. For each match whose competition is open, it clones a
 * hidden template row, and it reuses those clones on later openings. UpdateSelectActData stores
 * the chosen match, and the server's answer arrives through the onUpdateEnterCondition event. Its
 * handler either opens the next window or explains the refusal by result code. Both that handler
 * and OnSuccess read selectActData, so a match must be selected before an answer is handled.
 */
using System.Collections.Generic;
using UI.ScrollablePanel;
using UnityEngine;
using System.Text;
using APP;
using TinyFrameWork;

public class UIActivityCompetition : UIBaseWindow
{
    /// <summary>
    /// Points to the last instance that ran InitWindowOnAwake.
    /// </summary>
    public static UIActivityCompetition instance;
    List<ActivityMatchData> actCompetitionList = new List<ActivityMatchData>();
    /// <summary>
    /// Pool of cloned rows whose order is the display slot order; rows are hidden and reused on
    /// refresh, never destroyed here.
    /// </summary>
    List<GameObject> actItemObjList = new List<GameObject>();
    /// <summary>
    /// Template row found under the window; it is only cloned, and each clone is activated and
    /// parented to actGrid.
    /// </summary>
    Transform actItem;
    UIGrid actGrid;
    UIButton closeBtn;
    /// <summary>
    /// Match chosen last through UpdateSelectActData; the enter-condition handler and OnSuccess
    /// read its cost, currency, level and vehicle fields.
    /// </summary>
    private ActivityMatchData selectActData;
    private GameObject actItemObj;
    public override void InitWindowOnAwake()
    {
        // The ID is assigned before the base initialisation runs, so it is already set when the
        // base and InitWindowData execute.
        this.windowID = WindowID.WindowID_ActivityCompetition;

        base.InitWindowOnAwake();
        InitWindowData();
        instance = this;
        actItem = GameUtility.FindDeepChild(this.gameObject, "ActItem");
        actGrid = GameUtility.FindDeepChild<UIGrid>(this.gameObject, "ActGrid");
        closeBtn = GameUtility.FindDeepChild<UIButton>(this.gameObject, "CloseButton");
        // onClick is assigned rather than added, so this replaces any earlier click handler on the
        // close button.
        UIEventListener.Get(closeBtn.gameObject).onClick = (GameObject a) =>
        {
            OnClickCloseBtn();
        };
    }
    void OnEnable()
    {
        // Paired with the removal in OnDisable, so showing and hiding the window does not stack
        // subscriptions.
        NetConnection.g_pInstance.onUpdateEnterCondition += g_pInstance_onUpdateEnterCondition;
    }
    void OnDisable()
    {
        // Clears the top bar callback that the entry path points at OnSuccess, so results stop
        // reaching this window once it is hidden.
        UITopBar.Instance.successCallBack = null;
        if (NetConnection.g_pInstance != null)
        {
            NetConnection.g_pInstance.onUpdateEnterCondition -= g_pInstance_onUpdateEnterCondition;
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
    /// Records the selected match, reports a click-count analytics event for it and subscribes the
    /// enter-condition handler exactly once before the server answers.
    /// </summary>
    public void UpdateSelectActData(ActivityMatchData data)
    {
        selectActData = data;
        Dictionary<string, object> data1 = new Dictionary<string, object>();
        // Default key used when the Id matches none of the four cases; the value then stays empty,
        // so an unknown Id still sends an event under this key with an empty value.
        string key = "TClickFiftyRMBActivityMatchNum";
        string value = string.Empty;
        switch (selectActData.Id)
        {
            case "c5_huodongsai_1":
                key = "TClickWorldActivityMatchNum";
                value = "点击世界巡回赛次数";
                break;
            case "c5_huodongsai_2":
                key = "TClickFiftyRMBActivityMatchNum";
                value = "点击50元话费赛次数";
                break;
            case "c5_huodongsai_3":
                key = "TClickTwoHundredRMBActivityMatchNum";
                value = "点击200奥币赛次数";
                break;
            case "c5_huodongsai_4":
                key = "TClickOneHundredRMBActivityMatchNum";
                value = "点击100元话费赛次数";
                break;
        }
        data1.Add(key, value);
        TalkingDataGA.OnEvent(key, data1);
        // Removing before adding means repeated selections never stack the handler, so each server
        // answer is handled once.
        NetConnection.g_pInstance.onUpdateEnterCondition -= g_pInstance_onUpdateEnterCondition;
        NetConnection.g_pInstance.onUpdateEnterCondition += g_pInstance_onUpdateEnterCondition;

    }


    /// <summary>
    /// Lays out open matches in list order over the row pool. The first call, with an empty pool,
    /// clones one row per open match. Later calls reuse pooled rows slot by slot and clone only
    /// when there are more open matches than rows.
    /// </summary>
    void UpateActItems()
    {
        if (AppConfig.g_pInfo != null)
        {
            actCompetitionList = AppConfig.g_pInfo.activityMatchList;
            if (actItemObjList.Count <= 0)
            {
                for (int i = 0; i < actCompetitionList.Count; i++)
                {
                    if (AppConfig.g_pInfo.compotetionIsOpen(actCompetitionList[i].Id))
                    {
                        actItemObj = Instantiate<Transform>(actItem).gameObject;
                        actItemObj.SetActive(true);
                        // The clone name uses the index in the full match list, not the slot, so
                        // names skip numbers where closed matches sit between open ones.
                        actItemObj.name = actItem.name + i;
                        actItemObj.transform.parent = actGrid.transform;
                        actItemObj.transform.localPosition = Vector3.zero;
                        actItemObj.transform.localScale = Vector3.one;
                        actItemObj.GetComponent<UIActCompetitionItem>().SetActCompetitionData(actCompetitionList[i]);
                        actItemObjList.Add(actItemObj);
                    }

                }
            }
            else
            {
                // index counts the open matches placed so far and is the next slot to fill.
                // Example: A open, B closed, C open, with two pooled rows, puts A in slot 0 and C
                // in slot 1, and index ends at 2.
                int index = 0;
                for (int i = 0; i < actCompetitionList.Count; i++)
                {
                    if (AppConfig.g_pInfo.compotetionIsOpen(actCompetitionList[i].Id))
                    {
                        if (index < actItemObjList.Count)
                        {
                            actItemObjList[index].gameObject.SetActive(true);
                            actItemObjList[index].GetComponent<UIActCompetitionItem>().SetActCompetitionData(actCompetitionList[i]);
                        }
                        else
                        {
                            actItemObj = Instantiate<Transform>(actItem).gameObject;
                            actItemObj.SetActive(true);
                            actItemObj.name = actItem.name + i;
                            actItemObj.transform.parent = actGrid.transform;
                            actItemObj.transform.localPosition = Vector3.zero;
                            actItemObj.transform.localScale = Vector3.one;
                            actItemObj.GetComponent<UIActCompetitionItem>().SetActCompetitionData(actCompetitionList[i]);
                            actItemObjList.Add(actItemObj);
                        }
                        index++;
                    }
                    else
                    {
                        if (index < actItemObjList.Count)
                        {
                            // A closed match hides the row in the current slot without advancing
                            // index, so the next open match reactivates that same slot.
                            actItemObjList[index].gameObject.SetActive(false);
                        }
                    }
                }
                // Hides pooled rows past the last filled slot; for example, three rows and two
                // open matches hides row 2.
                for (int j = index; j < actItemObjList.Count; j++)
                {
                    actItemObjList[j].gameObject.SetActive(false);
                }
            }
            // Lays out the grid immediately after rows were activated, filled or hidden.
            actGrid.repositionNow = true;
            actGrid.Reposition();
        }
    }


    /// <summary>
    /// 显示窗口
    /// </summary>
    public override void ShowWindow()
    {
        base.ShowWindow();

        NetConnection.g_pInstance.RequestSrvForChallengeOnLineNum();
        UpateActItems();
    }
    /// <summary>
    /// Receives top bar results after entering a non-tour match. It hides the waiting indicator,
    /// and on success only kart unlock or buy commands produce a toast. On any failure it checks
    /// the coin balance against the selected match's entry cost, which int.Parse converts and which
    /// throws on non-numeric text.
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
            NetConnection.g_pInstance.IsMoneyEnough(new IDCntPair(IKartMaterial.PrefabTypeID_Coin, int.Parse(selectActData.EntryConsumption)), "金币不足");
        }
    }
    #region 接口
    /// <summary>
    /// Handles the server's answer to an enter-condition request: isEnter opens the next window,
    /// and codes 1003, 1004 and 1005 each get their own explanation. Any other code shows the
    /// server's message.
    /// </summary>
    void g_pInstance_onUpdateEnterCondition(bool isEnter, string errorMsg, int code)
    {
        UIConnectionWaiting.hideConnectionWaiting(string.Empty);
        if (isEnter)
        {
            if (selectActData != null)
            {
                // Matches with this room name open the tour match window and then unsubscribe; the
                // next UpdateSelectActData or OnEnable subscribes again.
                if (selectActData.RoomName == "城市巡回赛")
                {
                    UIManager.GetInstance().ShowWindow(WindowID.WindowID_TourMatch);
                    UITopBar.Instance.successCallBack = null;
                    if (NetConnection.g_pInstance != null)
                    {
                        NetConnection.g_pInstance.onUpdateEnterCondition -= g_pInstance_onUpdateEnterCondition;
                    }
                }
                else
                {

                    // Other matches send later top bar results to OnSuccess and hand the selected
                    // match to the entry window.
                    UITopBar.Instance.successCallBack = this.OnSuccess;
                    UIEntry uit = UIManager.GetInstance().ShowWindow(WindowID.WindowID_Entry) as UIEntry;
                    uit.InitEntryData(selectActData);
                }

            }



        }
        else if (code == 1003)
        {
            // Code 1003 means the entry cost is not met. When coin exchange is open, a package is
            // offered; otherwise the shortage is reported in the currency named by
            // EntryConsumptionID.
            if (AppConfig.g_pInfo.ActivityCoinExchangeIsOpen)
            {
                // Scans store config 4 from index 8 and opens the first package whose first
                // product count covers the entry cost, passing the same i to FindChargeItemById.
                // For example, cost 5000 against counts 3000 then 6000 picks the second; if no
                // entry covers the cost, nothing is shown.
                for (int i = 8; i < AppConfig.g_pInfo.GetStoreCfg(4).Length; i++)
                {
                    int coinCount = int.Parse(selectActData.EntryConsumption);
                    if (coinCount <= AppConfig.g_pInfo.GetStoreCfg(4)[i].produceItem[0].nCnt)
                    {
                        UIActivityPackage uac = UIManager.GetInstance().ShowWindow(WindowID.WindowID_ActivityPackage) as UIActivityPackage;
                        uac.ShowPackage(AppConfig.g_pInfo.FindChargeItemById(2, i));
                        break;
                    }
                }

            }
            else
            {
                // Only the coin type ID is checked as coins; any other consumption ID is checked
                // as diamonds.
                if (int.Parse(selectActData.EntryConsumptionID) == IKartMaterial.PrefabTypeID_Coin)
                {
                    NetConnection.g_pInstance.IsMoneyEnough(new IDCntPair(IKartMaterial.PrefabTypeID_Coin, int.Parse(selectActData.EntryConsumption)), "金币不足");
                }
                else
                {
                    NetConnection.g_pInstance.IsMoneyEnough(new IDCntPair(IKartMaterial.PrefabTypeID_Diamond, int.Parse(selectActData.EntryConsumption)), "钻石不足");
                }

            }

        }
        else if (code == 1004)
        {
            // Code 1004 shows the match's level limit in a single-button message box that only
            // closes itself.
            string text = string.Format("需要等级达到{0}级方可进入哦！", selectActData.LevelLimits);
            string btnText = "确定";
            UIManager.GetInstance().ShowMessageBox(text, "等级限制", WindowID.WindowID_UICommonMessageBox, btnText, (GameObject obj) =>
            {
                UIManager.GetInstance().HideWindow(WindowID.WindowID_UICommonMessageBox);
            });

        }
        else if (code == 1005)
        {
            StringBuilder vesselBuilder = new StringBuilder(256);
            // Code 1005 joins car names with a "、" separator and none after the last one;
            // restriction ["12","30"] gives the name for 12, then "、", then the name for 30.
            for (int i = 0; i < selectActData.VehicleRestriction.Length; i++)
            {
                if (i < selectActData.VehicleRestriction.Length - 1)
                {
                    vesselBuilder.Append(AppConfig.g_pInfo.GetCarName(int.Parse(selectActData.VehicleRestriction[i])));
                    vesselBuilder.Append("、");
                }
                else
                {
                    vesselBuilder.Append(AppConfig.g_pInfo.GetCarName(int.Parse(selectActData.VehicleRestriction[i])));
                }

            }
            string text = string.Format("仅限{0}进入哦！", vesselBuilder);
            string btnText = "立即购买";
            UIManager.GetInstance().ShowMessageBox(text, "进入限制", WindowID.WindowID_UICommonMessageBox, btnText, (GameObject obj) =>
            {
                UIManager.GetInstance().HideWindow(WindowID.WindowID_UICommonMessageBox);
                // The buy button considers only the first restricted kart and buys it only if it
                // is locked; otherwise it just closes the box.
                KartInfo kart = AppConfig.g_pInfo.FindKartById(int.Parse(selectActData.VehicleRestriction[0]));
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
    #endregion
    void OnClickCloseBtn()
    {
        UIManager.GetInstance().HideWindow(this.windowID);
    }
}
