/*
 * Shows the player's past results for one match room. InitEntryRecordData first builds
 * rewardItems, a per-rank reward text table from the matching config list, and then asks the
 * server for the records. The server reply arrives in G_pInstance_onFetchMatchRecord, which clears
 * the list, turns each date and rank into an Item, attaches the reward text whose rank matches,
 * and repositions the scroll view.
 */
using UnityEngine;
using APP;
using TinyFrameWork;

public class UIEntryRecord : UIBaseWindow
{


    UIScrollView scroll;
    UIList entryRecordList;

    /// <summary>
    /// Indexed by rank minus 1. Each item's itemName holds the 1-based rank as a string, and its
    /// labelName holds the reward text.
    /// </summary>
    Item[] rewardItems;

    GameObject closeButton;

    public UIEntryRecord()
    {

    }

    public override void InitWindowOnAwake()
    {
        this.windowID = WindowID.WindowID_EntryRecord;
        base.InitWindowOnAwake();

        InitWindowData();

        this.scroll = GameUtility.FindDeepChild<UIScrollView>(this.gameObject, "Scroll View");
        this.entryRecordList = this.scroll.GetComponent<UIList>();
        this.closeButton = this.transform.FindChild("BtnClose").gameObject;


        UIEventListener.Get(this.closeButton).onClick = (go) =>
        {
            UIManager.GetInstance().HideWindow(this.windowID);
        };

        // Hooked on awake and unhooked in OnDestroy.
        NetConnection.g_pInstance.onFetchMatchRecord += this.G_pInstance_onFetchMatchRecord;

    }

    void OnDestroy()
    {
        if (NetConnection.g_pInstance != null)
            NetConnection.g_pInstance.onFetchMatchRecord -= this.G_pInstance_onFetchMatchRecord;
    }

    /// <summary>
    /// count must not exceed the lengths of dates and ranks. A count of 0 or less leaves the list
    /// cleared and shows a "no records" toast.
    /// </summary>
    private void G_pInstance_onFetchMatchRecord(int count, string[] dates, int[] ranks)
    {
        ClearData(entryRecordList);

        if (count <= 0)
        {
            UIToast.Instance.SetText("该场次暂时没有您的比赛记录");
            return;
        }

        Item[] data = new Item[count];

        for (int i = 0; i < count; i++)
        {
            data[i] = new Item();
            data[i].strDescrption = dates[i];
            data[i].labelNameAC = string.Format("第 {0}名", ranks[i]);
            data[i].labelName = "赏金";
            for (int j = 0; j < rewardItems.Length; j++)
            {
                // Rank 2 matches the reward item whose itemName is "2". A rank with no matching
                // item leaves itemName unset.
                if (ranks[i] == int.Parse(rewardItems[j].itemName))
                {
                    data[i].itemName = string.Format("{0}", rewardItems[j].labelName);
                }
            }

            data[i].iconName = "C5_OL_shangjinsai_huizhang_gold";
        }

        // Count is set before InitData, which reads list.List[i] for each record.
        entryRecordList.Count = count;
        InitData(entryRecordList, data);
        scroll.ResetPosition();
        entryRecordList.Reposition();

    }

    public override void InitWindowData()
    {
        base.InitWindowData();
        this.windowData.windowType = UIWindowType.PopUp;
        this.windowData.showMode = UIWindowShowMode.DoNothing;
        this.windowData.colliderMode = UIWindowColliderMode.WithBg;
    }

    /// <summary>
    /// Builds rewardItems before sending the request, so the reply handler can match ranks against
    /// them.
    /// </summary>
    public void InitEntryRecordData(string entryId)
    {
        Debug.Log("获取" + entryId + "的比赛记录");
        InitEntryRewardData(entryId);
        NetConnection.g_pInstance.RequestSrvForEntryRecord(entryId);
    }

    /// <summary>
    /// Resets each existing row with null, so stale rows do not show when the new reply has fewer
    /// records.
    /// </summary>
    private void ClearData(UIList list)
    {
        if (list.List == null)
        {
            return;
        }
        for (int i = 0; i < list.List.Count; i++)
        {
            UIEntryRecordListItem item = list.List[i] as UIEntryRecordListItem;
            item.InitData(null);
        }
    }

    /// <summary>
    /// Rows that are not UIEntryRecordListItem are skipped.
    /// </summary>
    private void InitData(UIList list, Item[] leaderboards)
    {
        for (int i = 0; i < leaderboards.Length; i++)
        {
            UIEntryRecordListItem item = list.List[i] as UIEntryRecordListItem;
            if (item == null)
            {
                continue;
            }
            item.InitData(leaderboards[i]);

        }
    }

    /// <summary>
    /// The branch is chosen by a substring of entryId, and entryId must match a row in the list
    /// that branch searches. All four branches build the same rank table. Each zero-or-less reward
    /// is skipped, and the rest are joined as name, " +", amount and spaces, for example "name +500
    /// ". An id matching none of the substrings leaves rewardItems unchanged.
    /// </summary>
    private void InitEntryRewardData(string entryId)
    {
        if (entryId.Contains("shangjin"))
        {
            BountyData bountyData = AppConfig.g_pInfo.bountyList.Find(
                delegate(BountyData data)
                {
                    return data.Id == entryId;
                }
            );

            int count = bountyData.Rewards.Length;
            rewardItems = new Item[count];

            for (int i = 0; i < count; i++)
            {
                rewardItems[i] = new Item();
                int length = bountyData.Rewards[i].Length;
                string itemName = string.Format("{0}",(i + 1));
                string labelName = string.Empty;

                for (int j = 0; j < length; j++)
                {
                    if (int.Parse( bountyData.Rewards[i][j]) > 0)
                    {
                        labelName += AppConfig.g_pInfo.FindResInfo(int.Parse(bountyData.RewardsId[i][j])).strName + " +" + bountyData.Rewards[i][j] + "    ";
                    }
                }

                rewardItems[i].itemName = itemName;
                rewardItems[i].labelName = labelName;
            }
        }
        else if (entryId.Contains("tiaozhan"))
        {
            ChallengeMatchData bountyData = AppConfig.g_pInfo.challengeMatchList.Find(
               delegate(ChallengeMatchData data)
               {
                   return data.Id == entryId;
               }
           );

            int count = bountyData.Rewards.Length;
            rewardItems = new Item[count];

            for (int i = 0; i < count; i++)
            {
                rewardItems[i] = new Item();
                int length = bountyData.Rewards[i].Length;
                string itemName = string.Format("{0}", (i + 1));
                string labelName = string.Empty;

                for (int j = 0; j < length; j++)
                {
                    if (int.Parse( bountyData.Rewards[i][j]) > 0)
                    {
                        labelName += AppConfig.g_pInfo.FindResInfo(int.Parse(bountyData.RewardsId[i][j])).strName + " +" + bountyData.Rewards[i][j] + "    ";
                    }
                }

                rewardItems[i].itemName = itemName;
                rewardItems[i].labelName = labelName;
            }
        }
        else if (entryId.Contains("huodongsai"))
        {
            ActivityMatchData bountyData = AppConfig.g_pInfo.activityMatchList.Find(
             delegate(ActivityMatchData data)
             {
                 return data.Id == entryId;
             }
         );

            int count = bountyData.Rewards.Length;
            rewardItems = new Item[count];

            for (int i = 0; i < count; i++)
            {
                rewardItems[i] = new Item();
                int length = bountyData.Rewards[i].Length;
                string itemName = string.Format("{0}", (i + 1));
                string labelName = string.Empty;

                for (int j = 0; j < length; j++)
                {
                    if (int.Parse( bountyData.Rewards[i][j])> 0)
                    {
                        labelName += AppConfig.g_pInfo.FindResInfo(int.Parse(bountyData.RewardsId[i][j])).strName + " +" + bountyData.Rewards[i][j] + "    ";
                    }
                }

                rewardItems[i].itemName = itemName;
                rewardItems[i].labelName = labelName;
            }
        }
        else if (entryId.Contains("xunhuisai"))
        {
            TourMatchData bountyData = AppConfig.g_pInfo.tourMatchList.Find(
          delegate(TourMatchData data)
          {
              return data.Id == entryId;
          }
      );

            int count = bountyData.Rewards.Length;
            rewardItems = new Item[count];

            for (int i = 0; i < count; i++)
            {
                rewardItems[i] = new Item();
                int length = bountyData.Rewards[i].Length;
                string itemName = string.Format("{0}", (i + 1));
                string labelName = string.Empty;

                for (int j = 0; j < length; j++)
                {
                    if (int.Parse( bountyData.Rewards[i][j])> 0)
                    {
                        labelName += AppConfig.g_pInfo.FindResInfo(int.Parse(bountyData.RewardsId[i][j])).strName + " +" + bountyData.Rewards[i][j] + "    ";
                    }
                }

                rewardItems[i].itemName = itemName;
                rewardItems[i].labelName = labelName;
            }
        }

    }

}
