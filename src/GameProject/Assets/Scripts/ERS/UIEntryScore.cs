/*
 * Pop-up score leaderboard. Each show clears the rows and makes two requests, one for the top
 * entries and one for the player's own record. The results come back through callbacks: the list
 * goes to InitEntryRewardData and the player's score and rank go to InitSelfData. The two
 * callbacks write separate widgets that InitWindowOnAwake caches, so setup must run first.
 */
using System.Collections.Generic;
using UnityEngine;
using TinyFrameWork;
using APP;

public class UIEntryScore : UIBaseWindow
{
    private UIScrollView scroll;
    private UIList entryScoreList;
    private UILabel myScoreLabel;
    private UILabel myRankLabel;
    private GameObject closeButton;

    #region 继承函数
    public override void InitWindowOnAwake()
    {
        windowID = WindowID.WindowID_EntryScore;
        base.InitWindowOnAwake();
        InitWindowData();

        scroll = gameObject.FindDeepChild<UIScrollView>("Scroll View");
        entryScoreList = scroll.GetComponent<UIList>();
        myScoreLabel = gameObject.FindDeepChild<UILabel>("Score_Label");
        myRankLabel = gameObject.FindDeepChild<UILabel>("Rank_Label");
        closeButton = transform.FindChild("BtnClose").gameObject;

        UIEventListener.Get(closeButton).onClick = a =>
        {
            UIManager.GetInstance().HideWindow(windowID);
        };
    }

    public override void InitWindowData()
    {
        base.InitWindowData();
        windowData.windowType = UIWindowType.PopUp;
        windowData.showMode = UIWindowShowMode.DoNothing;
        windowData.colliderMode = UIWindowColliderMode.WithBg;
    }

    public override void ShowWindow()
    {
        base.ShowWindow();
        transform.gameObject.PlayAlphaAnimation();

        // Fetches on every show, so the board is rebuilt each time the window opens.
        FetchEntryScoreData();
    }
    #endregion

    #region 内置逻辑
    /// <summary>
    /// Rows are cleared first, so a null or empty result leaves a blank board; the error argument
    /// is not read.
    /// </summary>
    public void InitEntryRewardData(List<TopLstRecord> leaderboard, string error)
    {
        ClearData(entryScoreList);

        if (leaderboard == null || leaderboard.Count == 0)
        {
            return;
        }
        Leaderboard[] datas = new Leaderboard[leaderboard.Count];
        for (int i = 0; i < datas.Length; i++)
        {
            datas[i] = new Leaderboard();
            datas[i].labelName = leaderboard[i].strNickName;
            // Each record maps onto the shared item fields: nickname to labelName, rank to a
            // sprite name (rank 3 gives "car_olx_xinxi_dengjishu3"), score to itemName, and region
            // to labelNameAC.
            datas[i].strDescrption = string.Format("car_olx_xinxi_dengjishu{0}", leaderboard[i].nRank);
            datas[i].itemName = leaderboard[i].nScore.ToString();
            datas[i].iconName = leaderboard[i].iconName;
            datas[i].labelNameAC = leaderboard[i].strRegion;
        }

        entryScoreList.Count = datas.Length;
        InitData(entryScoreList, datas);

        scroll.ResetPosition();
        entryScoreList.Reposition();
    }

    /// <summary>
    /// Writes the player's own score and rank; error is not read, and self must not be null.
    /// </summary>
    private void InitSelfData(TopLstRecord self, string error)
    {
        myScoreLabel.text = self.nScore.ToString();
        myRankLabel.text = self.nRank.ToString();
    }

    /// <summary>
    /// Resets every existing row by passing null; every row must be a UIEntryScoreListItem, because
    /// the as-cast yields null otherwise and the call throws.
    /// </summary>
    private void ClearData(UIList list)
    {
        if (list.List == null)
        {
            return;
        }
        for (int i = 0; i < list.List.Count; i++)
        {
            UIEntryScoreListItem item = list.List[i] as UIEntryScoreListItem;
            item.InitData(null);
        }
    }

    /// <summary>
    /// Fills rows by index and skips any that are not UIEntryScoreListItem; Count must already
    /// cover leaderboards.Length.
    /// </summary>
    private void InitData(UIList list, Leaderboard[] leaderboards)
    {
        for (int i = 0; i < leaderboards.Length; i++)
        {
            UIEntryScoreListItem item = list.List[i] as UIEntryScoreListItem;
            if (item == null)
            {
                continue;
            }
            item.InitData(leaderboards[i]);
        }
    }

    private void FetchEntryScoreData()
    {
        Debug.Log("获取的比赛积分");
        // InitEntryRewardData fills the list and InitSelfData fills the player's labels, so the
        // two callbacks do not depend on each other.
        APP.AppConfig.g_pInfo.GetTopLst_Score(0, 10, InitEntryRewardData);
        APP.AppConfig.g_pInfo.GetTopLstPlayer_Score(InitSelfData);
    }
    #endregion
}
