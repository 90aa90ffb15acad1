/*
 * Shows the challenge-match list window and handles entering a match. ShowWindow asks the server
 * for online counts and shows a waiting indicator. The count event hides the indicator, takes
 * AppConfig.g_pInfo.challengeMatchList and fills one UIChallengeItem clone per open match, reusing
 * clones from earlier fills. Clicking an item's sign-up button records the match in
 * SelectChallengeData through the static Instance, then requests the entry condition. The reply
 * either opens the entry window with that match or reports why entry was refused. Event handlers
 * are attached in OnEnable and removed in OnDisable, so server replies only reach the window while
 * it is enabled.
 */
using UnityEngine;
using TinyFrameWork;
using System.Collections.Generic;
using APP;
using System;
using System.Text;

public class UIChallengeCompetition :UIBaseWindow {

    /// <summary>
    /// Set in InitWindowOnAwake. UIChallengeItem reaches the window through it to record the
    /// clicked match, so sign-up clicks depend on the window having woken first.
    /// </summary>
    public static UIChallengeCompetition Instance;
    private Transform challengeItem;   //竞猜item
    private UIGrid challengeGrid;   //竞猜背景Grid
    private UIButton closeBtn;//关闭按钮

    /// <summary>
    /// Set only by UpdateSelectChallData, before the entry-condition request goes out. The
    /// enter-condition reply and the failure branch of OnSuccess both read it, so it must hold the
    /// match the pending request was made for.
    /// </summary>
    public ChallengeMatchData SelectChallengeData; //当前选中的挑战赛
    /// <summary>
    /// Replaced by the list reference from AppConfig each time online counts arrive; it stays empty
    /// until the first reply.
    /// </summary>
    private List<ChallengeMatchData> challengeList = new List<ChallengeMatchData>();
    /// <summary>
    /// Pool of clones in grid order. Slot n holds the n-th open match, not the n-th entry of
    /// challengeList, because closed matches get no slot.
    /// </summary>
    List<GameObject> challengeItemObjList = new List<GameObject>();  //item实例化list列表
    /// <summary>
    /// Holds only the most recently created clone; it is overwritten before each use.
    /// </summary>
    private GameObject challengeItemObj;

    public override void InitWindowOnAwake()
    {
        windowID = WindowID.WindowID_ChallengeCompetition;
        base.InitWindowOnAwake();
        // InitWindowData runs after the base awake logic, so the popup settings it writes are
        // applied last.
        InitWindowData();
        Instance = this;
        // The lookups below depend on the prefab containing children with exactly these names.
        challengeItem = GameUtility.FindDeepChild(gameObject, "ChallengeItem");
        challengeGrid = GameUtility.FindDeepChild<UIGrid>(this.gameObject, "ChallengeGrid");
        closeBtn = GameUtility.FindDeepChild<UIButton>(gameObject, "CloseButton");
        // Assigning onClick replaces any earlier handler on the button rather than adding another.
        UIEventListener.Get(closeBtn.gameObject).onClick = a => { OnClickCloseBtn(); };    
    }

    void OnEnable() {
        // Paired with the removals in OnDisable, so these handlers are attached only while the
        // window is enabled.
        NetConnection.g_pInstance.onUpdateCompetitionOnLineNum += g_pInstance_onUpdateChallengeOnLineNum;
        NetConnection.g_pInstance.onUpdateEnterCondition += g_pInstance_onUpdateEnterCondition;

        // Assignment replaces whatever callback the top bar held before, so top-bar purchase
        // results come here while this window is enabled; OnDisable sets it back to null.
        UITopBar.Instance.successCallBack = OnSuccess;
    }

    void OnDisable()
    {
        UITopBar.Instance.successCallBack = null;//清空添加的方法
        // The null check lets disabling go ahead when the NetConnection instance no longer exists.
        if (NetConnection.g_pInstance != null)
        {
            NetConnection.g_pInstance.onUpdateCompetitionOnLineNum -= g_pInstance_onUpdateChallengeOnLineNum;
            NetConnection.g_pInstance.onUpdateEnterCondition -= g_pInstance_onUpdateEnterCondition;
        }
    }

    /// <summary>
    /// Answers the request sent in ShowWindow. Match data is read from AppConfig.g_pInfo, where the
    /// items also look up their online counts when filled.
    /// </summary>
    void g_pInstance_onUpdateChallengeOnLineNum(List<ParentTableData> aParentMatchDataList)
    {
        UIConnectionWaiting.hideConnectionWaiting();
        challengeList = AppConfig.g_pInfo.challengeMatchList;
        OnUpdateChallengeItems();
    }

    /// <summary>
    /// Result callback from the top bar. On success, only kart unlock or purchase commands show a
    /// toast; other successful commands just close the waiting indicator. On failure, it runs the
    /// coin balance check for the selected match's entry cost, parsed from a string, so
    /// SelectChallengeData must already be set.
    /// </summary>
    void OnSuccess(object sender, bool bOk, NetUpdateUICmd cmd, int nFlg, object pData)
    {
        UIConnectionWaiting.hideConnectionWaiting();
        if (bOk)
        {
            if (cmd == NetUpdateUICmd.Cmd_UnlockKart_Kart || cmd == NetUpdateUICmd.Cmd_BuyKart_Kart)
            {
                UIToast.Instance.SetText("购买成功！");
            }
        }
        else 
        {
            NetConnection.g_pInstance.IsMoneyEnough(new IDCntPair(IKartMaterial.PrefabTypeID_Coin, int.Parse(SelectChallengeData.EntryConsumption)),
                "金币不足", string.Empty, 0);
        }
    }

    /// <summary>
    /// 更新选择竞猜的数据信息
    /// </summary>
    /// <param name="data"></param>
    public void UpdateSelectChallData(ChallengeMatchData data) {
        SelectChallengeData = data;
        /*统计代码 TClickOneRMBChallengeMatchNumID */
        Dictionary<String, object> dataDic = new Dictionary<string, object>();
        string attrKey = "TClickOneRMBChallengeMatchNum";
        string eventCode = string.Empty;
        // An Id outside the six cases keeps the first key with an empty event text. For example,
        // Id "x" sends key TClickOneRMBChallengeMatchNum with value "".
        switch (SelectChallengeData.Id)
        { 
            case "c5_tiaozhan_1":
                attrKey = "TClickOneRMBChallengeMatchNum";
                eventCode = "点击挑战赛1元话费赛次数";
                break;
            case "c5_tiaozhan_2":
                attrKey = "TClickTwoRMBChallengeMatchNum";
                eventCode = "点击挑战赛2元话费赛次数";
                break;
            case "c5_tiaozhan_3":
                attrKey = "TClickFiveRMBChallengeMatchNum";
                eventCode = "点击挑战赛5元话费赛次数";
                break;
            case "c5_tiaozhan_4":
                attrKey = "TClickTenRMBChallengeMatchNum";
                eventCode = "点击挑战赛10元话费赛次数";
                break;
            case "c5_tiaozhan_5":
                attrKey = "TClickFiftyAoBiChallengeMatchNum";
                eventCode = "点击挑战赛50奥币赛次数";
                break;
            case "c5_tiaozhan_6":
                attrKey = "TClickOneHundredAoBiChallengeMatchNum";
                eventCode = "点击挑战赛100奥币赛次数";
                break;
        }
        // The dictionary holds one entry, the chosen key mapped to its event text, and the same
        // key is also sent as the event name.
        dataDic.Add(attrKey, eventCode);
        TalkingDataGA.OnEvent(attrKey, dataDic);
    }
    /// <summary>
    /// 更新item列表信息
    /// </summary>
    private void OnUpdateChallengeItems() {
        // Builds or refreshes the clones so that only open matches are shown, in challengeList
        // order, then lays out the grid again.
        UnityEngine.Debug.Log("dev1:挑战赛场次数量=" + challengeList.Count);
        // Without AppConfig.g_pInfo, nothing is built or repositioned.
        if (AppConfig.g_pInfo != null)
        {
            // First build: one clone per open match. Clone names use the index in challengeList,
            // so with matches 0 and 2 open they end in 0 and 2.
            if (challengeItemObjList.Count <= 0)   //数量不足则实例化
            {
                for (int i = 0; i < challengeList.Count; i++)
                {
                    if (AppConfig.g_pInfo.compotetionIsOpen(challengeList[i].Id))
                    {
                        challengeItemObj = UnityEngine.Object.Instantiate(challengeItem).gameObject;
                        challengeItemObj.SetActive(true);
                        challengeItemObj.name = challengeItem.name + i;
                        // The clone is parented to the grid, then its local position and scale are
                        // reset; the grid sets the final positions in Reposition.
                        challengeItemObj.transform.parent = challengeGrid.transform;
                        challengeItemObj.transform.localPosition = Vector3.zero;
                        challengeItemObj.transform.localScale = Vector3.one;

                        // The item receives the list index i, not its slot in the pool.
                        challengeItemObj.GetComponent<UIChallengeItem>().SetChallengeItemData(challengeList[i], i);
                        challengeItemObjList.Add(challengeItemObj);
                    }
                }
            }
            else //如果原实例化有item信息，则更新
            {
                // index counts the open matches seen so far and is the pool slot for the next open
                // one. Trace with four matches, 0 and 2 open, and three clones: match 0 fills slot
                // 0, match 1 hides slot 1, match 2 shows slot 1 again with its data, match 3 hides
                // slot 2, and the closing loop hides slot 2 again.
                int index = 0;
                for (int i = 0; i < challengeList.Count; i++)
                {
                    if (AppConfig.g_pInfo.compotetionIsOpen(challengeList[i].Id))
                    {
                        if (index < challengeItemObjList.Count)
                        {
                            challengeItemObjList[index].gameObject.SetActive(true);
                            challengeItemObjList[index].GetComponent<UIChallengeItem>().SetChallengeItemData(challengeList[i], i);
                        }
                        else
                        {
                            // There are more open matches than clones, so the pool grows by one
                            // clone here.
                            challengeItemObj = UnityEngine.Object.Instantiate(challengeItem).gameObject;
                            challengeItemObj.SetActive(true);
                            challengeItemObj.name = challengeItem.name + i;
                            challengeItemObj.transform.parent = challengeGrid.transform;
                            challengeItemObj.transform.localPosition = Vector3.zero;
                            challengeItemObj.transform.localScale = Vector3.one;

                            challengeItemObj.GetComponent<UIChallengeItem>().SetChallengeItemData(challengeList[i], i);
                            challengeItemObjList.Add(challengeItemObj);
                        }
                        index++;
                    }
                    else
                    {
                        // This hides the slot the next open match would use; if another open match
                        // follows, that slot is shown again with new data.
                        if (index < challengeItemObjList.Count)
                        {
                            challengeItemObjList[index].gameObject.SetActive(false);
                        }
                    }
                }
                // Clones past the last open match stay in the pool but hidden, so a later refresh
                // can reuse them.
                for (int j = index; j < challengeItemObjList.Count; j++)
                {
                    challengeItemObjList[j].gameObject.SetActive(false);
                }
            }
            // The grid is flagged and then repositioned at once, so the layout matches the current
            // clones in this same call.
            challengeGrid.repositionNow = true;
            challengeGrid.Reposition();
        }
    }

    public override void InitWindowData()
    {
        base.InitWindowData();
        windowData.windowType = UIWindowType.PopUp;
        windowData.showMode = UIWindowShowMode.DoNothing;
        windowData.colliderMode = UIWindowColliderMode.None;
    }

    public override void ShowWindow()
    {
        base.ShowWindow();
        // Sends the request that g_pInstance_onUpdateChallengeOnLineNum answers; the waiting
        // indicator stays up until that handler hides it.
        NetConnection.g_pInstance.RequestSrvForChallengeOnLineNum();
        UIConnectionWaiting.showConnectionWaiting();
    }

    /// <summary>
    /// Reply to RequestSrvForEnterCondition from an item click. Success opens the entry window for
    /// the selected match. Failure branches on code, and any code other than 1003, 1004 or 1005
    /// shows the server's errorMsg as a toast.
    /// </summary>
    void g_pInstance_onUpdateEnterCondition(bool isEnter, string errorMsg, int code)
    {
        UIConnectionWaiting.hideConnectionWaiting();
        if (isEnter)
        {
            // With no selected match, a success reply opens nothing.
            if (SelectChallengeData != null)
            {
                UIEntry selectRoomEntry =
                    UIManager.GetInstance().ShowWindow(WindowID.WindowID_Entry) as UIEntry;
                selectRoomEntry.InitEntryData(SelectChallengeData);
            }
        }
        else
        {
            if (code == 1003)   //余额不足（门票不足）
            {
                if (AppConfig.g_pInfo.ActivityCoinExchangeIsOpen){
                    // Store config 4 is scanned from index 8 for the first entry whose first
                    // produced item count covers the entry cost. For example, cost 50 with counts
                    // 30 and 60 at indexes 8 and 9 opens the package for charge item (2, 9). The
                    // same i is used for both lookups, so they must line up. If no entry covers
                    // the cost, nothing is shown.
                    for (int i = 8; i < AppConfig.g_pInfo.GetStoreCfg(4).Length; i++)
                    {
                        if (int.Parse(SelectChallengeData.EntryConsumption) <= AppConfig.g_pInfo.GetStoreCfg(4)[i].produceItem[0].nCnt)
                        {
                            UIActivityPackage pack=
                            UIManager.GetInstance().ShowWindow(WindowID.WindowID_ActivityPackage) as UIActivityPackage;
                            pack.ShowPackage(AppConfig.g_pInfo.FindChargeItemById(2, i));
                            return;
                        }
                    }
                }else
                {
                    // The balance check is for coins when the entry currency ID equals the coin
                    // type, and for diamonds otherwise.
                    if (int.Parse(SelectChallengeData.EntryConsumptionID) == IKartMaterial.PrefabTypeID_Coin)
                    {
                        NetConnection.g_pInstance.IsMoneyEnough(new IDCntPair(IKartMaterial.PrefabTypeID_Coin, int.Parse(SelectChallengeData.EntryConsumption)),
                            "金币不足", string.Empty, 0);
                    }else
                    {
                        NetConnection.g_pInstance.IsMoneyEnough(new IDCntPair(IKartMaterial.PrefabTypeID_Diamond, int.Parse(SelectChallengeData.EntryConsumption)),
                            "钻石不足", string.Empty, 0);
                    }
                }
            }
            else if (code == 1004)  //1004:等级限制
            {
                string strMsg = string.Format("需要等级达到{0}级方可进入哦！", SelectChallengeData.LevelLimits);
                string message3 = "确定";
                UIManager.GetInstance().ShowMessageBox(strMsg, "等级限制",
                    WindowID.WindowID_UICommonMessageBox, message3, delegate(GameObject a)
                    {
                        UIManager.GetInstance().HideWindow(WindowID.WindowID_UICommonMessageBox);
                    });
            }
            else if (code == 1005)      //1005:指定赛车限制
            {
                // Joins the names of all allowed karts with 、 between them; for example, IDs "3"
                // and "7" give name(3)、name(7), and the last name gets no separator.
                StringBuilder strVehicle = new StringBuilder(256);
                for (int i = 0; i < SelectChallengeData.VehicleRestriction.Length; i++)
                {
                    if (i < SelectChallengeData.VehicleRestriction.Length - 1)
                    {
                        strVehicle.Append(AppConfig.g_pInfo.GetCarName(int.Parse(SelectChallengeData.VehicleRestriction[i]))); 
                        strVehicle.Append("、");
                    }else
                    {
                        strVehicle.Append(AppConfig.g_pInfo.GetCarName(int.Parse(SelectChallengeData.VehicleRestriction[i]))); 
                    }
                }
                string strMsg = string.Format("仅限{0}进入哦！",strVehicle);
                string message3 = "立即购买";
                UIManager.GetInstance().ShowMessageBox(strMsg, "进入限制",
                    WindowID.WindowID_UICommonMessageBox, message3, delegate(GameObject a)
                    {
                        UIManager.GetInstance().HideWindow(WindowID.WindowID_UICommonMessageBox);
                        // Only the first allowed kart is offered for purchase, and only while it
                        // is still locked; if it is already unlocked, the button just closes the
                        // box.
                        KartInfo  Carkart = AppConfig.g_pInfo.FindKartById(int.Parse(SelectChallengeData.VehicleRestriction[0]));
                        if (Carkart.IsLocked())
                        {
                            Debug.Log("购买赛车id=" + Carkart.GetID());
                            NetConnection.g_pInstance.BuyKart(Carkart);
                        }
                    });
            }
            else
            {
                UIToast.Instance.SetText(errorMsg);
            }
        }
    }

    private void OnClickCloseBtn() {
        UIManager.GetInstance().HideWindow(this.windowID);
    }
}

/// <summary>
/// One row of the challenge list, attached to each clone of the ChallengeItem template.
/// UIChallengeCompetition fills it through SetChallengeItemData, which can run many times on the
/// same clone as the pool is reused.
/// </summary>
public class UIChallengeItem : MonoBehaviour
{

    private ChallengeMatchData challengeItemData;//挑战赛item实例
    private UILabel nameLabel;  //名字
    private UILabel onLineLabel;  //在线人数
    private UILabel timeLabel;  //开始时间
    private UILabel startConditionLabel;   //开始条件
    private UILabel enterLabel;  //进入花费
    private UIButton signUpBtn;  //点击报名按钮

    /// <summary>
    /// Colored by match type; looked up once and then cached.
    /// </summary>
    private UISprite outCircle;
    private UISprite inCircle;
    /// <summary>
    /// Three prize badges, one per prize tier; SetChallengeItemData shows at most one of them.
    /// </summary>
    private UISprite[] redPag = new UISprite[3];

    /// <summary>
    /// 设置挑战赛item数据
    /// </summary>
    /// <param name="challengeData"></param>
    public void SetChallengeItemData(ChallengeMatchData challengeData, int index)
    {
        // Child lookups are cached after the first call, so repeated calls on a reused clone only
        // rewrite text, colors and badges.
        challengeItemData = challengeData;
        if (outCircle == null)
        {
            outCircle = GameUtility.FindDeepChild<UISprite>(this.gameObject, "WCircle");
        }
        if (inCircle == null)
        {
            inCircle = GameUtility.FindDeepChild<UISprite>(this.gameObject, "LCircle");
        }
        // The badges are looked up again and all hidden on every call, so a badge from the clone's
        // previous match does not stay visible.
        for (int i = 0; i < redPag.Length; i++)
        {
            redPag[i] = GameUtility.FindDeepChild<UISprite>(this.gameObject, "RmbSprite" + i);
            redPag[i].gameObject.SetActive(false);
        }
        Color color1, tempColor1, tempColor2;
        //0:钻石奖励赛，1：话费赛，2：奥币赛， 3：激情赛，4：惊喜赛，5：夏日赛
        switch (challengeItemData.Type)
        {
            case 0:
                Color.TryParseHexString("FFD800FF", out color1);
                Color.TryParseHexString("F4FF3BFF", out tempColor2);
                break;
            case 1:
                Color.TryParseHexString("ffba000f", out color1);  //0.06
                Color.TryParseHexString("ffd936", out tempColor2);
                // The prize value picks the badge slot: below 5 uses slot 0, 5 to 9 uses slot 1,
                // and 10 and up uses slot 2. A prize of 5 shows slot 1 with a sprite name ending
                // in _5.
                if (challengeData.RoomPrizes < 5)
                {
                    redPag[0].gameObject.SetActive(true);
                    redPag[0].spriteName = "c5_ol_tiaozhansai_huafei_" + challengeData.RoomPrizes;
                }
                else if (challengeData.RoomPrizes >= 5 && challengeData.RoomPrizes < 10)
                {
                    redPag[1].gameObject.SetActive(true);
                    redPag[1].spriteName = "c5_ol_tiaozhansai_huafei_" + challengeData.RoomPrizes;
                }
                else if (challengeData.RoomPrizes >= 10)
                {
                    redPag[2].gameObject.SetActive(true);
                    redPag[2].spriteName = "c5_ol_tiaozhansai_huafei_" + challengeData.RoomPrizes;
                }
                break;
            case 2:
                Color.TryParseHexString("4c83ff0f ", out color1);  //0.06
                Color.TryParseHexString("2ad4ff", out tempColor2);
                // Same tiers as type 1, with a different sprite prefix.
                if (challengeData.RoomPrizes < 5)
                {
                    redPag[0].gameObject.SetActive(true);
                    redPag[0].spriteName = "c5_ol_tiaozhansai_aobi_" + challengeData.RoomPrizes;
                }
                else if (challengeData.RoomPrizes >= 5 && challengeData.RoomPrizes < 10)
                {
                    redPag[1].gameObject.SetActive(true);
                    redPag[1].spriteName = "c5_ol_tiaozhansai_aobi_" + challengeData.RoomPrizes;
                }
                else if (challengeData.RoomPrizes >= 10)
                {
                    redPag[2].gameObject.SetActive(true);
                    redPag[2].spriteName = "c5_ol_tiaozhansai_aobi_" + challengeData.RoomPrizes;
                }
                break;
            // Types 3 to 5 show no badge, and the default colors are the same as type 0.
            case 3:
                Color.TryParseHexString("17a3270f", out color1);
                Color.TryParseHexString("FF0107FF", out tempColor2);
                break;
            case 4:
                Color.TryParseHexString("FF99000f", out color1);
                Color.TryParseHexString("FFF13BFF", out tempColor2);
                break;
            case 5:
                Color.TryParseHexString("FFD8000f", out color1);
                Color.TryParseHexString("F4FF3BFF", out tempColor2);
                break;
            default:
                Color.TryParseHexString("FFD800FF", out color1);
                Color.TryParseHexString("F4FF3BFF", out tempColor2);
                break;
        }
        // Every branch, including default, sets both color values, so both circles are recolored
        // for any type.
        outCircle.color = color1;
        inCircle.color = tempColor2;
        if (nameLabel == null) {
            nameLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "NameLabel");
        }
        nameLabel.text = challengeItemData.RoomName;

        if (onLineLabel == null)
        {
            onLineLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "OnLineLabel");
        }
        if (timeLabel == null)
        {
            timeLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "TimeLabel");
        }
        // The open time text comes from AppConfig by match Id, not from the match record.
        timeLabel.text = AppConfig.g_pInfo.compotetionOpenTime(challengeItemData.Id);

        if (startConditionLabel == null)
        {
            startConditionLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "PeopleStartGame");
        }
        // Zero or a negative MaxPlayerNum shows the no-limit text; a value of 4 shows the
        // formatted text with 4.
        if (challengeItemData.MaxPlayerNum <= 0)
        {
            startConditionLabel.text = "不限";
        }
        else {
            startConditionLabel.text =string.Format("满{0}人", challengeItemData.MaxPlayerNum);
        }
        
        if (enterLabel == null)
        {
            enterLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "EnterLabel");
        }
        // EntryConsumption is a numeric string. It is parsed for the free check but otherwise
        // shown as stored. The reset to white matters when a reused clone last showed a free
        // match.
        if (int.Parse(challengeItemData.EntryConsumption) == 0)
        {
            enterLabel.text = "免费进入";
            Color.TryParseHexString("FFE600FF", out tempColor1);
            enterLabel.color = tempColor1;
        }
        else
        {
            enterLabel.text = challengeItemData.EntryConsumption;
            enterLabel.color = Color.white;
        }

        // The online count is read from AppConfig at fill time, which is why the list is refilled
        // whenever new counts arrive.
        onLineLabel.text = "在线人数：" + AppConfig.g_pInfo.compotetionOnLineNum(challengeItemData.Id);

        if (signUpBtn == null)
        {
            signUpBtn = GameUtility.FindDeepChild<UIButton>(gameObject, "SignUpButton");
        }
        // Assigning onClick replaces the previous handler, so refills do not stack handlers and
        // the button always acts on the current match.
        UIEventListener.Get(signUpBtn.gameObject).onClick = a => { OnClickSignUpBtn(); };
    }

    /// <summary>
    /// 点击报名跳转到房间中
    /// </summary>
    private void OnClickSignUpBtn() {
        
        // The open state is checked again at click time, since it may have changed after the row
        // was filled. The selection is stored before the request so that the enter-condition reply
        // finds it.
        if (AppConfig.g_pInfo.compotetionIsOpen(challengeItemData.Id))
        {
            UIChallengeCompetition.Instance.UpdateSelectChallData(challengeItemData);
            NetConnection.g_pInstance.RequestSrvForEnterCondition(challengeItemData.Id);
            UIConnectionWaiting.showConnectionWaiting();
        }
        else {
            UIToast.Instance.SetText("暂未开启，请关注开启时间！");
        }
    }
}
