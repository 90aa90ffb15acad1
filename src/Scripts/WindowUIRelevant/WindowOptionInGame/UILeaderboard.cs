/*
 * Leaderboard window with three tabs: Power and Gold rankings come from server calls with
 * callbacks, and the Friend ranking is built from a sorted friend list. Selecting a tab resets the
 * requested range to the first page and swaps the visible scroll view. For the first two tabs it
 * also requests the player's own rank, then fetches rows. Rows become Leaderboard items pushed
 * into each UIList's UILeaderboardListItem entries, after the old entries are cleared.
 */
using APP;
using System.Collections.Generic;
using TinyFrameWork;
using UnityEngine;

/// <summary>
/// 排行榜
/// </summary>
public class UILeaderboard : UIBaseWindow
{
	#region FIELDS

	private UILabel selfLabel;
	private UILabel typeLabel;
	private GameObject title;
	private UIScrollView scroll;
	private UIList leaderboardList;
	private GameObject friendTitle;
	private UIScrollView friendScroll;
	private UIList friendLeaderboardList;
	/// <summary>
	/// Picks the fetch path; it holds the enum's default until a tab is selected.
	/// </summary>
	private LeaderboardType leaderboardType;
	
    /// <summary>
    /// 切换排行类型的选项
    /// </summary>
    public UIToggle[] toggles;
    
	/// <summary>
	/// Ranks are requested as startRank..startRank + endRank - 1, so endRank acts as page size:
	/// 1..50 at first.
	/// </summary>
	private int startRank = 1;
	private int endRank = 50;
	#endregion FIELDS

	#region METHODS
	/// <summary>
	/// 初始UI
	/// </summary>
	public override void InitWindowOnAwake()
    {
		windowID = WindowID.WindowID_UILeaderboard;
		base.InitWindowOnAwake();
		InitWindowData();
        title = GameUtility.FindDeepChild(this.gameObject, "Title_Sprite").gameObject;
        scroll = GameUtility.FindDeepChild<UIScrollView>(this.gameObject, "Scroll View");
        leaderboardList = scroll.GetComponent<UIList>();
        friendTitle = GameUtility.FindDeepChild(this.gameObject, "Friend_Title_Sprite").gameObject;
        friendScroll = GameUtility.FindDeepChild<UIScrollView>(this.gameObject, "Friend_Scroll View");
        friendLeaderboardList = friendScroll.GetComponent<UIList>();
        typeLabel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "Title_Sprite/Type_Label");
        // Replaces any inspector assignment with every toggle found under the window.
        toggles = transform.GetComponentsInChildren<UIToggle>();
        selfLabel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "Self_Label");
    }

	#region WINDOW

	/// <summary>
	/// 初始页面
	/// </summary>
	public override void InitWindowData()
    {
		base.InitWindowData();

        windowData.windowType = UIWindowType.Normal;
        windowData.showMode = UIWindowShowMode.HideOther;
        windowData.colliderMode = UIWindowColliderMode.None;
    }

	/// <summary>
	/// 显示窗口
	/// </summary>
	public override void ShowWindow()
    {
	    base.ShowWindow();
		// The PlayerPrefs flag makes voice clip 39 play only on the first showing, and it stays
		// set across sessions.
		if (PlayerPrefs.GetInt("NpcClip39", 0) == 0)
		{
			AudioManager.GetInstance.PlayNpcClip(39);
			PlayerPrefs.SetInt("NpcClip39", 1);
		}
		Core.PlayAlphaAnimation(transform.gameObject);
	}

	/// <summary>
	/// 隐藏窗口
	/// </summary>
	public override void HideWindow(System.Action action = null)
    {
		base.HideWindow(action);
	}

	#endregion WINDOW

	/// <summary>
	/// 选择排行榜类型
	/// </summary>
	public void SwitchLeaderboardData(UIToggle toggle)
    {
		// Returns early while the toggle is off, so only the newly selected tab does work.
		if (!toggle.value)
        {
			return;
		}

		switch (toggle.name)
        {
		case "Tab2":
			typeLabel.text = "竞技力";
			title.SetActive(true);
			scroll.gameObject.SetActive(true);
			friendTitle.SetActive(false);
			friendScroll.gameObject.SetActive(false);
			// Every tab switch starts again from ranks 1..50.
			startRank = 1;
			endRank = 50;
			leaderboardType = LeaderboardType.Power;
			// The player's own rank arrives later through InitSelfData.
			FetchSelfData();
			selfLabel.gameObject.SetActive(true);
			break;
		case "Tab1":
			typeLabel.text = "财富";
			title.SetActive(true);
			scroll.gameObject.SetActive(true);
			friendTitle.SetActive(false);
			friendScroll.gameObject.SetActive(false);
			startRank = 1;
			endRank = 50;
			leaderboardType = LeaderboardType.Gold;
			FetchSelfData();
			selfLabel.gameObject.SetActive(true);
			break;
		case "Tab3":
			// The Friend tab has no self rank, so selfLabel is hidden and typeLabel keeps its last
			// text.
			title.SetActive(false);
			scroll.gameObject.SetActive(false);
			friendTitle.SetActive(true);
			friendScroll.gameObject.SetActive(true);
			startRank = 1;
			endRank = 50;
			leaderboardType = LeaderboardType.Friend;
			selfLabel.gameObject.SetActive(false);
            break;
		}

		// A toggle with an unknown name leaves leaderboardType unchanged, so the previous ranking
		// is fetched again.
		FetchLeaderboardData();
	}

	/// <summary>
	/// 设置玩家自己的当前排行榜数据
	/// </summary>
    private void InitSelfData(TopLstRecord self, string error)
    {
        // Any negative rank shows the not-ranked text; the error string is not read.
        if (self.nRank < 0)
        {
            selfLabel.text = "未上榜";
        }
        else
        {
            selfLabel.text = string.Empty + self.nRank;
        }
    }

	/// <summary>
	/// 设置排行榜数据
	/// </summary>
    private void InitLeaderboardData(List<TopLstRecord> leaderboard, string error)
    {
		// Clears the list before the empty check, so an empty or null result leaves blank rows.
		ClearData(leaderboardList);
		if (leaderboard == null || leaderboard.Count == 0)
        {
			return;
		}

		Leaderboard[] leaderboards = new Leaderboard[leaderboard.Count];
		for (int i = 0; i < leaderboards.Length; i++)
        {
			leaderboards[i] = new Leaderboard();
			leaderboards[i].labelName = leaderboard[i].strNickName;
			// Server rows keep the rank the server sent.
			leaderboards[i].rankName = leaderboard[i].nRank.ToString();
			leaderboards[i].scoreName = leaderboard[i].nScore.ToString();
			leaderboards[i].infoName = leaderboard[i].strTitleName;
			leaderboards[i].iconId = leaderboard[i].iconId;
            leaderboards[i].iconName = leaderboard[i].iconName;
		}

		// Set before InitData, which reads list.List at indexes 0 to leaderboards.Length - 1.
		leaderboardList.Count = leaderboard.Count;
		InitData(leaderboardList, leaderboards);
		// Scrolls back to the top after repopulating.
		scroll.ResetPosition();
		leaderboardList.Reposition();
	}

    private void InitFriendLeaderboardData(List<FriendInfo> leaderboard)
    {
		ClearData(friendLeaderboardList);
		Leaderboard[] leaderboards = new Leaderboard[leaderboard.Count];
		for (int i = 0; i < leaderboards.Length; i++)
        {
			leaderboards[i] = new Leaderboard();
			leaderboards[i].labelName = leaderboard[i].strNickname;
			// Friend rank is the position in the already-sorted list: index 0 becomes "1".
			leaderboards[i].rankName = (i + 1).ToString();
			leaderboards[i].scoreName = leaderboard[i].nMaxCompetition.ToString();
			leaderboards[i].infoName = leaderboard[i].strRegion;
			leaderboards[i].level = leaderboard[i].nLevel.ToString();
			leaderboards[i].count = leaderboard[i].nCompletionCnt.ToString();
			// Raw integers get a percent sign, e.g. 75 becomes "75%".
			leaderboards[i].win = string.Format("{0}%", leaderboard[i].nWinCnt);
			leaderboards[i].friend = string.Format("{0}%", leaderboard[i].nFriendship);
			// 0 is offline, -2 online and -1 in game; any other state leaves online null.
			switch (leaderboard[i].nState)
            {
			case 0:
				leaderboards[i].online = "离线";
				break;
			case -2:
				leaderboards[i].online = "在线";
                break;
			case -1:
				leaderboards[i].online = "在游戏中";
                break;
			}
            // The icon sprite name is built from the friend's icon ID.
            leaderboards[i].iconName = string.Format("btn_youxinei_TX{0}", leaderboard[i].nIconID);
        }

		friendLeaderboardList.Count = leaderboards.Length;
		InitData(friendLeaderboardList, leaderboards);
		friendScroll.ResetPosition();
		friendLeaderboardList.Reposition();
	}

	/// <summary>
	/// 清除列表数据
	/// </summary>
	private void ClearData(UIList list)
    {
		// Before the UIList has built its items there is nothing to clear.
		if (list.List == null) {
            return;
        }

		for (int i = 0; i < list.List.Count; i++)
        {
			UILeaderboardListItem item = list.List[i] as UILeaderboardListItem;
			// Null makes UILeaderboardListItem call only its base InitData and stop, so its labels
			// keep their text.
			item.InitData(null);
		}
	}

	/// <summary>
	/// 初始化排行榜数据
	/// </summary>
	/// <param name="list">List.</param>
	/// <param name="leaderboards">Leaderboards.</param>
    private void InitData(UIList list, Leaderboard[] leaderboards)
    {
		for (int i = 0; i < leaderboards.Length; i++)
        {
			UILeaderboardListItem item = list.List[i] as UILeaderboardListItem;
			// Entries that are not UILeaderboardListItem are skipped.
			if (item == null) {
                continue;
            }

			item.InitData(leaderboards[i]);
		}
	}

	/// <summary>
	/// 获取玩家自己的排行榜数据
	/// </summary>
    private void FetchSelfData()
    {
        switch (leaderboardType)
        {
            case LeaderboardType.Power:
                // Only Power and Gold have a self rank; the Friend type does nothing here.
                AppConfig.g_pInfo.GetTopLstPlayer_Pow(InitSelfData);
                break;
            case LeaderboardType.Gold:
                AppConfig.g_pInfo.GetTopLstPlayer_Gold(InitSelfData);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 获取排行榜数据
    /// </summary>
    private void FetchLeaderboardData()
    {
        switch (leaderboardType)
        {
            case LeaderboardType.Power:
                // The first call asks for ranks 1 to 1 + 50 - 1 = 50.
                AppConfig.g_pInfo.GetTopLst_Pow(startRank, startRank + endRank - 1, InitLeaderboardData);
                break;
            case LeaderboardType.Gold:
                AppConfig.g_pInfo.GetTopLst_Gold(startRank, startRank + endRank - 1, InitLeaderboardData);
                break;
            case LeaderboardType.Friend:
                // Built right away from local friend data, with no callback.
                var leaderboard = AppConfig.g_pInfo.GetSortedFriendLst_Power();
                InitFriendLeaderboardData(leaderboard);
                break;
        }

        // Advances to the next page, e.g. 1 becomes 51; a tab switch resets it to 1.
        startRank += endRank;
    }
	
	#endregion METHODS
}

/// <summary>
/// 排行榜数据
/// </summary>
public class Leaderboard : Item
{
	#region FIELDS

	public string rankName;
	public string scoreName;
	public string infoName;
	public string level;
	public string count;
	public string win;
	public string friend;
	public string online;
    /// <summary>
    /// Only the server rankings fill this.
    /// </summary>
    public int iconId;

	#endregion FIELDS
}
