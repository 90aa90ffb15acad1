/*
 * Pop-up window that lists rewards, one row per finishing place of a match or per ranking band.
 * InitEntryRewardData picks a match table by a substring of the id and finds the entry with that
 * id. It turns each place's reward row into an Item: the name is a place label and the label joins
 * the non-zero rewards. The list's Count is set to the row count before the private InitData hands
 * each Item to the row component at the same index. InitWindowOnAwake must run first, since it
 * caches the scroll view, list and close button that the later methods use.
 */
using System.Collections.Generic;
using UnityEngine;
using TinyFrameWork;
using APP;
using System;

public class UIEntryReward : UIBaseWindow
{
    private UIScrollView scroll;
    /// <summary>
    /// UIList on the same object as the scroll view; its List holds the row components that
    /// InitData fills by index.
    /// </summary>
    private UIList entryRewardList;
    private GameObject closeButton;

    #region 继承函数
    /// <summary>
    /// Assigns the window id before the base setup, applies the pop-up settings, and wires the
    /// close button to hide this window through the UI manager.
    /// </summary>
    public override void InitWindowOnAwake()
    {
        windowID = WindowID.WindowID_EntryReward;
        base.InitWindowOnAwake();
        InitWindowData();

        scroll = gameObject.FindDeepChild<UIScrollView>("Scroll View");
        entryRewardList = scroll.GetComponent<UIList>();
        closeButton = transform.FindChild("BtnClose").gameObject;

        UIEventListener.Get(closeButton).onClick = a =>
        {
            UIManager.GetInstance().HideWindow(windowID);
        };
    }

    public override void InitWindowData()
    {
        base.InitWindowData();
        // Pop-up with show mode DoNothing and a background collider, the same settings UIEntryRule
        // and UIEntryScore use.
        windowData.windowType = UIWindowType.PopUp;
        windowData.showMode = UIWindowShowMode.DoNothing;
        windowData.colliderMode = UIWindowColliderMode.WithBg;
    }

    public override void ShowWindow()
    {
        base.ShowWindow();
        transform.gameObject.PlayAlphaAnimation();
    }
    #endregion
    #region 内置逻辑

    /// <summary>
    /// 比赛场形式奖励
    /// </summary>
    /// <param name="entryId">比赛场ID</param>
    public void InitEntryRewardData(string entryId)
    {
        // Substrings are tested in order, so an id that contains two keys takes the first matching
        // branch; an id that matches none leaves the rows as they were, though the scroll reset
        // below still runs.
        if (entryId.Contains("shangjin"))
        {
            // An entry with exactly this id must exist: Find yields null otherwise, and the
            // Rewards access below throws.
            BountyData data = AppConfig.g_pInfo.bountyList.Find(data1 =>
            {
                return (data1.Id == entryId);
            });
            // Rewards is jagged, with one row per finishing place holding amounts as strings;
            // RewardsId runs parallel to it and gives the resource id for each amount.
            int rewardLengeth = data.Rewards.Length;
            Item[] items = new Item[rewardLengeth];
            for (int i = 0; i < rewardLengeth; i++)
            {
                items[i] = new Item();
                int length = data.Rewards[i].Length;
                // The place label is 1-based: row i = 0 gives "第 1名" followed by four spaces.
                string name = string.Format("第 {0}名{1}", i + 1, "    ");
                string reward = string.Empty;
                for (int j = 0; j < length; j++)
                {
                    // Each amount must parse as an int; amounts of zero or below are left out of
                    // the text.
                    if (int.Parse(data.Rewards[i][j]) <= 0)
                    {
                        continue;
                    }
                    // Example: amount "500" whose resource has strName "Gold" appends "Gold +500"
                    // and four spaces, so the text always ends with a separator when any reward is
                    // shown.
                    reward += AppConfig.g_pInfo.FindResInfo(int.Parse(data.RewardsId[i][j])).strName + " +" + data.Rewards[i][j] + "    ";
                }

                items[i].itemName = name;
                items[i].labelName = reward;
            }

            // Count is set first because InitData reads list.List[i] for every row index.
            entryRewardList.Count = rewardLengeth;
            InitData(entryRewardList, items);
        }
        else if (entryId.Contains("tiaozhan"))
        {
            // Same steps as the branch above, reading challengeMatchList.
            ChallengeMatchData data = AppConfig.g_pInfo.challengeMatchList.Find(data1 =>
            {
                return (data1.Id == entryId);
            });
            int rewardLengeth = data.Rewards.Length;
            Item[] items = new Item[rewardLengeth];
            for (int i = 0; i < rewardLengeth; i++)
            {
                items[i] = new Item();
                int length = data.Rewards[i].Length;
                string name = string.Format("第 {0}名{1}", i + 1, "    ");
                string reward = string.Empty;
                for (int j = 0; j < length; j++)
                {
                    if (int.Parse(data.Rewards[i][j]) <= 0)
                    {
                        continue;
                    }
                    reward += AppConfig.g_pInfo.FindResInfo(int.Parse(data.RewardsId[i][j])).strName + " +" + data.Rewards[i][j] + "    ";
                }

                items[i].itemName = name;
                items[i].labelName = reward;
            }

            entryRewardList.Count = rewardLengeth;
            InitData(entryRewardList, items);
        }
        else if (entryId.Contains("huodongsai"))
        {
            // Same steps again, reading activityMatchList.
            ActivityMatchData data = AppConfig.g_pInfo.activityMatchList.Find(data1 =>
            {
                return (data1.Id == entryId);
            });
            int rewardLengeth = data.Rewards.Length;
            Item[] items = new Item[rewardLengeth];
            for (int i = 0; i < rewardLengeth; i++)
            {
                items[i] = new Item();
                int length = data.Rewards[i].Length;
                string name = string.Format("第 {0}名{1}", i + 1, "    ");
                string reward = string.Empty;
                for (int j = 0; j < length; j++)
                {
                    if (int.Parse(data.Rewards[i][j]) <= 0)
                    {
                        continue;
                    }
                    reward += AppConfig.g_pInfo.FindResInfo(int.Parse(data.RewardsId[i][j])).strName + " +" + data.Rewards[i][j] + "    ";
                }

                items[i].itemName = name;
                items[i].labelName = reward;
            }

            entryRewardList.Count = rewardLengeth;
            InitData(entryRewardList, items);
        }
        else if (entryId.Contains("xunhuisai"))
        {
            // Same steps again, reading tourMatchList.
            TourMatchData data = AppConfig.g_pInfo.tourMatchList.Find(data1 =>
            {
                return (data1.Id == entryId);
            });
            int rewardLengeth = data.Rewards.Length;
            Item[] items = new Item[rewardLengeth];
            for (int i = 0; i < rewardLengeth; i++)
            {
                items[i] = new Item();
                int length = data.Rewards[i].Length;
                string name = string.Format("第 {0}名{1}", i + 1, "    ");
                string reward = string.Empty;
                for (int j = 0; j < length; j++)
                {
                    if (int.Parse(data.Rewards[i][j]) <= 0)
                    {
                        continue;
                    }
                    reward += AppConfig.g_pInfo.FindResInfo(int.Parse(data.RewardsId[i][j])).strName + " +" + data.Rewards[i][j] + "    ";
                }

                items[i].itemName = name;
                items[i].labelName = reward;
            }

            entryRewardList.Count = rewardLengeth;
            InitData(entryRewardList, items);
        }

        // Runs after whichever branch ran, moving the scroll view back to its start and laying the
        // rows out again.
        scroll.ResetPosition();
        entryRewardList.Reposition();
    }

    /// <summary>
    /// 淘汰赛积分赛奖励
    /// </summary>
    public void InitEntryTourRewardData()
    {
        // Builds one row per entry of rankingRewardList; unlike InitEntryRewardData, it does not
        // reset the scroll view or call Reposition afterwards.
        List<RankingRewardData> data = AppConfig.g_pInfo.rankingRewardList;
        int rewardLengeth = data.Count;
        Item[] items = new Item[rewardLengeth];
        for (int i = 0; i < rewardLengeth; i++)
        {
            items[i] = new Item();
            int length = data[i].Rewards.Length;
            string name = string.Empty;
            // WinningConditions lists the places a row covers; only the last element gets a "~"
            // prefix, and only when there is more than one. Example: {4, 10} gives "第 4名~第 10名",
            // {1} gives "第 1名", and {1, 2, 3} gives "第 1名第 2名~第 3名".
            for (int j = 0; j < data[i].WinningConditions.Length; j++)
            {
                if (j != 0 && j == data[i].WinningConditions.Length - 1)
                {
                    name += string.Format("~第 {0}名", data[i].WinningConditions[j]);
                }
                else
                {
                    name += string.Format("第 {0}名", data[i].WinningConditions[j]);
                }
            }

            string reward = string.Empty;
            for (int j = 0; j < length; j++)
            {
                // Same filter and text as InitEntryRewardData, but here Rewards and RewardsId are
                // flat arrays for a single row.
                if (int.Parse(data[i].Rewards[j]) <= 0)
                {
                    continue;
                }
                reward += AppConfig.g_pInfo.FindResInfo(int.Parse(data[i].RewardsId[j])).strName + " +" + data[i].Rewards[j] + "    ";
            }

            items[i].itemName = name;
            items[i].labelName = reward;
        }

        entryRewardList.Count = rewardLengeth;
        InitData(entryRewardList, items);
    }

    /// <summary>
    /// Passes each Item to the row at the same index and skips rows that are not
    /// UIEntryRewardListItem; list.List must hold at least rewards.Length entries.
    /// </summary>
    private void InitData(UIList list, Item[] rewards)
    {
        for (int i = 0; i < rewards.Length; i++)
        {
            UIEntryRewardListItem item = list.List[i] as UIEntryRewardListItem;
            if (item == null)
            {
                continue;
            }
            item.InitData(rewards[i]);
        }
    }
    #endregion
}
