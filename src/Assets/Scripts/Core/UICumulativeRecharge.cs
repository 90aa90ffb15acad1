/*
 * Shows the recharge reward panel for two reward types. Type 1 fills RechargeGrid and shows the
 * recharge button; type 2 fills RechargeSingleGrid and hides the button. SetPromptRechargeReward
 * stores the list and type, clones the hidden RewardItem template for each matching record, and
 * refreshes existing clones on later calls. While the panel is enabled, a reward-list update
 * re-renders with the stored type, and a claim result shows the claimed rewards, refreshes the top
 * bar and re-renders with the type from the event. The recharge button charges one store item
 * based on how far the cumulative total is from the next threshold.
 */
using UnityEngine;
using System.Collections.Generic;
using APP;

public class UICumulativeRecharge : MonoBehaviour
{

    //充值回馈All
    public static UICumulativeRecharge instance;
    private UIButton promptlyRechargeBtn;  //立刻充值按钮
    private UIGrid rechargeGrid;  //充值回馈父对象
    private UIGrid rechargeSingleGrid;  //单笔充值父对象
    private Transform itemClon;  //item 对象
    /// <summary>
    /// Read when a claim succeeds to build the reward window; if it is still null when the reply
    /// arrives, no window is shown.
    /// </summary>
    public RechargeRewardData selectRewardData;  //选中的item数据

    /// <summary>
    /// The last type passed to SetPromptRechargeReward. Reward-list updates re-render with it, and
    /// claim replies overwrite it with their own type.
    /// </summary>
    private int rechargeTypeId;  //充值类型
    /// <summary>
    /// Clones in RechargeGrid, in the order of the type 1 records they were filled from.
    /// </summary>
    private List<Transform> rechargeRewardItems = new List<Transform>();     //实例的充值回馈集合
    private List<Transform> rechargeRewardSingleItems = new List<Transform>();     //实例的单笔回馈集合
    private List<RechargeRewardData> rechargeRewardList = new List<RechargeRewardData>();  //充值回馈奖励集合
    private UILabel openTimeLabel;  //活动开启时间

    void OnEnable() {
        // instance is assigned here, so it is only set once the panel has been enabled.
        instance = this;
        NetConnection.g_pInstance.IUpdateGetRechargeReward += g_pInstance_IUpdateGetRechargeReward;
        NetConnection.g_pInstance.IUpdateRechargeReward += g_pInstance_IUpdateRechargeReward;
    }

    void g_pInstance_IUpdateRechargeReward()
    {
        // Re-renders with AppConfig's current list and the stored type. Before any
        // SetPromptRechargeReward call the type is 0, which falls to the error branch.
        SetPromptRechargeReward(AppConfig.g_pInfo.rechargeRewardList, rechargeTypeId);
    }

    //领取回馈成功（1:充值回馈；2：单笔充值回馈）
    void g_pInstance_IUpdateGetRechargeReward(bool isSuccess, int type)
    {
        UIConnectionWaiting.hideConnectionWaiting();
        // The rewards are built from RewardIds and RewardNums read at the same index, so
        // RewardNums needs at least as many entries as RewardIds. For example, ids "101" and "102"
        // with nums "5" and "1" give two rewards: 101×5 and 102×1.
        if (isSuccess && selectRewardData != null)
        {
            UIReward reward =
                UIManager.GetInstance().ShowWindow(WindowID.WindowID_Reward) as UIReward;
            SignConfig.Reward[] arrays = null;
            // The reward window is already open when the length is checked; with no IDs it stays
            // open without data, and the error is logged.
            if (selectRewardData.RewardIds.Length > 0)
            {
                arrays = new SignConfig.Reward[selectRewardData.RewardIds.Length];
                for (int i = 0; i < selectRewardData.RewardIds.Length; i++)
                {
                    arrays[i] = new SignConfig.Reward();
                    arrays[i].reward = new IDCntPair();
                    arrays[i].reward.nID = int.Parse(selectRewardData.RewardIds[i]);
                    arrays[i].reward.nCnt = int.Parse(selectRewardData.RewardNums[i]);
                }
                reward.InitRewardData(arrays);
            }
            else
            {
                Debuger.LogError("dev2:selectRewardData.RewardIds.Length 长度不对");
            }
        }
        // The top bar and the list are refreshed even after a failed claim, and the list is
        // redrawn with the reply's type.
        UITopBar.Instance.updateMessage();
        SetPromptRechargeReward(AppConfig.g_pInfo.rechargeRewardList, type);
    }

    void OnDisable()
    {
        if (NetConnection.g_pInstance != null)
        {
            NetConnection.g_pInstance.IUpdateGetRechargeReward -= g_pInstance_IUpdateGetRechargeReward;
            NetConnection.g_pInstance.IUpdateRechargeReward -= g_pInstance_IUpdateRechargeReward;
        }        
    }


    /// <summary>
    /// 设置充值回馈奖励信息
    /// </summary>
    /// <param name="list"></param>
    /// <param name="typeId">界面类型，1：充值回馈；2：单笔充值→回馈；</param>
    public void SetPromptRechargeReward(List<RechargeRewardData> list,int typeId) {
        // Child lookups are cached after the first call. The template is hidden when first found
        // so that it never shows among its clones.
        rechargeRewardList = list;
        rechargeTypeId = typeId;
        if (itemClon == null) {
            itemClon = GameUtility.FindDeepChild(this.gameObject,"RewardItem");
            itemClon.gameObject.SetActive(false);
        }
        if (rechargeGrid == null) {
            rechargeGrid = GameUtility.FindDeepChild<UIGrid>(gameObject, "RechargeGrid");
        }
        if (rechargeSingleGrid == null) {
            rechargeSingleGrid = GameUtility.FindDeepChild<UIGrid>(this.gameObject, "RechargeSingleGrid");
        }
        if (openTimeLabel == null) {
            openTimeLabel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "TimeLabel");
        }
        //立刻充值按钮
        if (promptlyRechargeBtn == null)
        {
            promptlyRechargeBtn = GameUtility.FindDeepChild<UIButton>(this.gameObject, "RechargeButton");
        }

        // Reassigning onClick replaces the previous handler on each call.
        UIEventListener.Get(promptlyRechargeBtn.gameObject).onClick = a => { OnClickPromptlyBtn(); };
        switch (rechargeTypeId) {
            case 1:  //充值回馈
                rechargeSingleGrid.gameObject.SetActive(false);
                rechargeGrid.gameObject.SetActive(true);
                promptlyRechargeBtn.gameObject.SetActive(true);
                openTimeLabel.text = string.Format("活动时间：{0}", AppConfig.g_pInfo.CumulativeRechargeOpenTime);
                // The first build for type 1 clones only records whose TypeID is 1, and clone
                // names use the list index.
                if (rechargeRewardItems.Count <= 0)
                {
                    for (int i = 0; i < rechargeRewardList.Count; i++)
                    {
                        if (rechargeRewardList[i].TypeID == rechargeTypeId)
                        {
                            GameObject obj = UnityEngine.Object.Instantiate(itemClon).gameObject;
                            obj.SetActive(true);
                            obj.transform.parent = rechargeGrid.transform;
                            obj.transform.localScale = Vector3.one;
                            obj.transform.localPosition = Vector3.zero;
                            obj.transform.name = itemClon.name + i;
                            obj.GetComponent<UIRechargeRewardItem>().SetRechargeRewardChildItem(rechargeRewardList[i], rechargeTypeId);
                            rechargeRewardItems.Add(obj.transform);
                        }
                    }
                }
                else//如果原实例化有item信息，则更新
                {
                    // index walks the matching records in order and refreshes the clone in the
                    // same slot. Matching records beyond the existing clone count are not added in
                    // this branch.
                    int index = 0;
                    for (int i = 0; i < rechargeRewardList.Count; i++)
                    {
                        if (rechargeRewardList[i].TypeID == rechargeTypeId)
                        {
                            if (index < rechargeRewardItems.Count)
                            {
                                rechargeRewardItems[index].GetComponent<UIRechargeRewardItem>().SetRechargeRewardChildItem(rechargeRewardList[i], rechargeTypeId);
                            }
                            index++;
                        }
                    }
                }
                break;
            case 2:  //单笔充值回馈
                rechargeSingleGrid.gameObject.SetActive(true);
                rechargeGrid.gameObject.SetActive(false);
                promptlyRechargeBtn.gameObject.SetActive(false);
                openTimeLabel.text = string.Format("活动时间：{0}", AppConfig.g_pInfo.SingleRechargeOpenTime);
                if (rechargeRewardSingleItems.Count <= 0)
                {
                    for (int i = 0; i < rechargeRewardList.Count; i++)
                    {
                        if (rechargeRewardList[i].TypeID == rechargeTypeId)
                        {
                            GameObject obj = UnityEngine.Object.Instantiate(itemClon).gameObject;
                            obj.SetActive(true);
                            obj.transform.parent = rechargeSingleGrid.transform;
                            obj.transform.localScale = Vector3.one;
                            obj.transform.localPosition = Vector3.zero;
                            obj.transform.name = itemClon.name + i;
                            obj.GetComponent<UIRechargeRewardItem>().SetRechargeRewardChildItem(rechargeRewardList[i], rechargeTypeId);
                            rechargeRewardSingleItems.Add(obj.transform);
                        }
                    }
                }
                else//如果原实例化有item信息，则更新
                {
                    // Type 2 works the same way but also appends a clone when there are more
                    // matching records than existing clones.
                    int index = 0;
                    for (int i = 0; i < rechargeRewardList.Count; i++)
                    {
                        if (rechargeRewardList[i].TypeID == rechargeTypeId)
                        {
                            if (index < rechargeRewardSingleItems.Count)
                            {
                                rechargeRewardSingleItems[index].GetComponent<UIRechargeRewardItem>().SetRechargeRewardChildItem(rechargeRewardList[i], rechargeTypeId);
                            }
                            else
                            {
                                GameObject obj = UnityEngine.Object.Instantiate(itemClon).gameObject;
                                obj.SetActive(true);
                                obj.transform.parent = rechargeSingleGrid.transform;
                                obj.transform.localScale = Vector3.one;
                                obj.transform.localPosition = Vector3.zero;
                                obj.transform.name = itemClon.name + i;
                                obj.GetComponent<UIRechargeRewardItem>().SetRechargeRewardChildItem(rechargeRewardList[i], rechargeTypeId);
                                rechargeRewardSingleItems.Add(obj.transform);
                            }
                            index++;
                        }
                    }

                }
                break;
            default:
                // Any other type changes no grid visibility and only logs the value.
                UnityEngine.Debug.LogError("充值类型不对，" + rechargeTypeId);
                break;
        }
        // Both grids are repositioned whichever type was shown.
        rechargeGrid.Reposition();
        rechargeGrid.repositionNow = true;
        rechargeSingleGrid.Reposition();
        rechargeSingleGrid.repositionNow = true;
    }

    private void OnClickPromptlyBtn() {
        
        // Finds the first type 1 record whose Value is above CumulativeRechargeNum and takes the
        // shortfall; Value 100 with a total of 30 gives 70. With no such record, the shortfall
        // stays 0.
        APP.ChargeItem[] items = AppConfig.g_pInfo.DiamondStoreOrder;
        int leaveMoeny = 0;
        for (int i = 0; i < rechargeRewardList.Count; i++)
        {
            if (rechargeRewardList[i].TypeID ==1&&AppConfig.g_pInfo.CumulativeRechargeNum<rechargeRewardList[i].Value)
            {
                leaveMoeny = rechargeRewardList[i].Value - AppConfig.g_pInfo.CumulativeRechargeNum;
                break;
            }
        }
        // Store items are scanned in DiamondStoreOrder order, and at most one charge is sent.
        // Below 64800, the first item with billing point type 0 priced above the shortfall is
        // charged; a shortfall of 70 with prices 6, 30 and 98 charges the 98 item. Otherwise, the
        // item priced exactly 64800 is charged, and if no item qualifies nothing happens.
        for (int i = 0; i < items.Length; ++i)
        {
            if (leaveMoeny < 64800)
            {
                if (leaveMoeny < items[i].GetRmb()&&items[i].nBillingPointType==0)
                {
                    NetConnection.g_pInstance.ChargeStore_Cash(items[i]);
                    break;
                }
            }else
            {
                if (items[i].GetRmb()==64800)
                {
                    NetConnection.g_pInstance.ChargeStore_Cash(items[i]);
                    break;
                }
            }
        }
    }
}
