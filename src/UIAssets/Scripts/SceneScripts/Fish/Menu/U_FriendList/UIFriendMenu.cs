/*
 * Runs the pop-up friend window: the player's own profile, a grid of friend slots built from the
 * sorted friend list in AppConfig.g_pInfo, a new-mail marker and the flower count. ShowWindow
 * finds the grid parts, fills the grid, subscribes to NetConnection friend, UI and guide-step
 * events, and starts a coroutine that asks the server for the friend list every 15 seconds and
 * rebuilds the grid. Server replies reach the handlers, which show toasts, refresh the find-friend
 * or mail windows, or rebuild the grid. Friend slots add and remove entries in inviteFriendList,
 * which the invite button sends as a match invitation. ShowWindow clears that list, and
 * InitWindowOnAwake creates it, so the awake step has to run first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using TinyFrameWork;
using APP;

public class UIFriendMenu : UIBaseWindow {
	/// <summary>
	/// Set again on each ShowWindow; nothing here resets it when the window hides.
	/// </summary>
	public static UIFriendMenu instance;
	private UILabel playerNickName;
	private UILabel playerLevel;
	private UILabel playerUserID;
	private UISprite playerIcon;
	private UILabel playerFriendShip;
	private UILabel activeRate;
	private UILabel myFlowerNum;
	private UILabel newMessage;
	private UISprite redPointSprite;

	private UIButton closeButton;
	private UIButton findFriendButton;
	private UIButton addFriendButton;
	private UIButton friendMailButton;
	private UIButton friendRankButton;
	private UIButton inviteCompetition;
	
	private GameObject haveFriendObj;
	private GameObject noFriendObj;

	private GameObject friendSlot;
	private UIGrid friendGrid;
	
	private GameObject friendInviteMatchFrame;
	private UILabel friendInviteMatchMessage;
	
	/// <summary>
	/// Friends picked for a match invite; UIFriendSlot.OnSelectButton adds and removes entries, and
	/// the list is emptied on every ShowWindow.
	/// </summary>
	public List<FriendInfo> inviteFriendList;
	
	public override void ShowWindow ()
	{
		returnWindowID = WindowID.WindowID_FriendMenu;
		
		instance = this;
		
		base.ShowWindow ();

		// Started by name so that OnClickClose can stop it by the same string; the first refresh
		// comes only after the 15-second wait.
		StartCoroutine ("UpdateFriendMenu");

		Core.PlayAlphaAnimation(transform.gameObject);

		// These lookups must finish before UpdateMyFriendList below, which uses the grid, template
		// slot, panels and labels.
		friendSlot =  GameUtility.FindDeepChild (gameObject, "MyFriendSlot").gameObject ;
		friendGrid =  GameUtility.FindDeepChild<UIGrid> (gameObject, "FriendGrid");

		haveFriendObj =  GameUtility.FindDeepChild (gameObject, "HaveFriendObject").gameObject ;
		noFriendObj =  GameUtility.FindDeepChild (gameObject, "NoFriend").gameObject ;
		redPointSprite =  GameUtility.FindDeepChild<UISprite> (gameObject, "RedSprite");
		myFlowerNum =  GameUtility.FindDeepChild<UILabel> (gameObject, "FlowerNumLabel");
		newMessage =  GameUtility.FindDeepChild<UILabel> (gameObject, "MessageLabel");

		UpdateMyFriendList ();

		// Both handlers are removed in HideWindow and in OnClickClose.
		NetConnection.g_pInstance.onUpdateFriendUI += new NetEvt_UpdateFriendUI(g_pInstance_onUpdateFriendUI);
		NetConnection.g_pInstance.onNetUpdateUI += new NetEvt_UpdateUI(g_pInstance_onNetUpdateUI);

		NetConnection.g_pInstance.GetFromSrvGuideFlg();
		NetConnection.g_pInstance.onUpdateGuideStep += g_pInstance_onUpdateGuideStep;
		
		inviteFriendList.Clear();
	}
	
	/// <summary>
	/// Fires the tutorial step only when the guide has returned, flag 17 is set, flag 18 is not,
	/// and the friend list is non-empty. It unsubscribes itself first so the step runs once. It
	/// then closes the third teaching window and the mail window, refreshing the mail window first
	/// if it exists, opens the fourth teaching window and rebuilds the grid.
	/// </summary>
	void g_pInstance_onUpdateGuideStep(bool isGuideBack)
	{
		//给好友送花之后
		if (isGuideBack && AppConfig.g_pInfo.IsFishGuideFlgExist(17)
			    &&  !AppConfig.g_pInfo.IsFishGuideFlgExist(18)
		    && AppConfig.g_pInfo.GetSortedFriendLst().Count> 0)
		{
            NetConnection.g_pInstance.onUpdateGuideStep -= g_pInstance_onUpdateGuideStep;

			UIConnectionWaiting.hideConnectionWaiting(string.Empty);
			UIManager.GetInstance().HideWindow(WindowID.WindowID_TeachFriendThird, null);
			if (UIFriendMail.instance != null)
			{
				UIFriendMail.instance.UpdateFriendMail();
			}
			UIManager.GetInstance().HideWindow(WindowID.WindowID_FriendMail, null);
			UIManager.GetInstance().ShowWindow(WindowID.WindowID_TeachFriendForth, null);
			
			UpdateMyFriendList();
			
		}
	}

	/// <summary>
	/// Only Cmd_UpdateChanging_null is handled; bOk, nFlg and pData are ignored, and the label gets
	/// the same text format UpdateMyFriendList writes.
	/// </summary>
	void g_pInstance_onNetUpdateUI (object sender, bool bOk, NetUpdateUICmd cmd, int nFlg, object pData)
	{
		if (cmd == NetUpdateUICmd.Cmd_UpdateChanging_null)
		{
			myFlowerNum.text = "鲜花数：" + AppConfig.g_pInfo.FlowerCnt;
		}
	}

	/// <summary>
	/// 服务器网络消息改变;
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="nFlg"></param>
	/// <param name="obj1"></param>
	/// <param name="obj2"></param>
	void g_pInstance_onUpdateFriendUI (object sender, NetUpdateFriendUICmd nFlg, object obj1, object obj2)
	{
		// The waiting overlay is hidden for every friend command, including ones the switch does
		// not handle.
		UIConnectionWaiting.hideConnectionWaiting (string.Empty);
		switch (nFlg)
		{
		// obj1 carries the success flag; on failure obj2 is the message string shown as a toast.
		// On success it closes the search result panel, toasts or hides the interest panel's
		// message depending on which find-friend panel is active, and refreshes mail only while
		// that window is visible.
		case NetUpdateFriendUICmd.Cmd_UpdateFriendAddResult_bool_strOrNull:
		{
			bool ok = (bool)obj1;
			if (ok)
			{
				if (UIFindFriend.instance != null)
				{
					if (UIFindFriend.instance.friendMessageObj.activeSelf)
					{
						UIFindFriend.instance.friendMessageObj.SetActive(false);
					}
					
					if (UIFindFriend.instance.nearPersionObj.activeSelf)
					{
						(UIToast.Instance as UIToast).SetText( "好友请求已发送！");
					}
					if (UIFindFriend.instance.interestPersionObj.activeSelf)
					{
						UIFindFriend.instance.interestPersionObj.GetComponent<UIInterestPersion>().interestPlayerMessage.gameObject.SetActive(false);
						(UIToast.Instance as UIToast).SetText( "好友请求已发送！");
					}
				}
				if (UIFriendMail.instance != null && UIFriendMail.instance.gameObject.activeSelf)
				{
					UIFriendMail.instance.UpdateFriendMail();
				}
			}
			else
			{
				string info = (string)obj2;
				(UIToast.Instance as UIToast).SetText( info);
			}
			break;
		}
		// A success refreshes the visible mail window, or otherwise rebuilds the grid so each
		// slot's flower button state is redrawn. A failure passes the server's reason and then a
		// fixed text to the toast, in that order.
		case NetUpdateFriendUICmd.Cmd_UpdateFriendPostFlower_obj_strOrNull:
		{
			bool ok = (bool)obj1;
			if (ok)
			{
				(UIToast.Instance as UIToast).SetText( "赠送成功！");
				if (UIFriendMail.instance != null && UIFriendMail.instance.gameObject.activeSelf)
				{
					UIFriendMail.instance.UpdateFriendMail();
				}
				else
				{
					UpdateMyFriendList();
				}
			}
			else
			{
				string reason = (string)obj2;
				(UIToast.Instance as UIToast).SetText( reason);
				(UIToast.Instance as UIToast).SetText( "不可赠送");
			}
			break;
		}
        // On success obj2 is a FriendInfo shown in the find-friend message panel; unlike the add
        // case, this branch reads UIFindFriend.instance without a null check, so the find-friend
        // window must exist.
        case NetUpdateFriendUICmd.Cmd_UpdateFriendSearch_bool_objOrStr:
		{
			bool ok = (bool)obj1;
			if (ok)
			{
				FriendInfo friendInfo = (FriendInfo)obj2;
				
				UIFindFriend.instance.friendMessageObj.SetActive(true);
				UIFindFriend.instance.friendMessageObj.GetComponent<FriendMessage>().OnSetPlayerMessage(friendInfo);
				
			}
			else
			{
				string info = (string)obj2;
				(UIToast.Instance as UIToast).SetText( info);
			}
			break;
		}
		}
	}

	/// <summary>
	/// 更新好友信息;
	/// </summary>
	public void UpdateMyFriendList ()
	{
		// The loop starts at index 1, so the grid's first child survives every rebuild. Unity's
		// Destroy takes effect at the end of the frame, so old and new slots coexist until then.
		for (int i = 1; i < friendGrid.transform.childCount; ++i)
		{
			Destroy(friendGrid.transform.GetChild(i).gameObject);
		}
		
		List<FriendInfo> lst = AppConfig.g_pInfo.GetSortedFriendLst();
		// An empty list shows the no-friend panel in place of the grid panel; the loop below then
		// adds nothing.
		if (lst.Count <= 0)
		{
			haveFriendObj.SetActive(false);
			noFriendObj.SetActive(true);
		}
		else
		{
			haveFriendObj.SetActive(true);
			noFriendObj.SetActive(false);
		}
		for (int i = 0; i < lst.Count; ++i)
		{
			// Each slot is a clone of the template, activated and reset to unit scale at the grid
			// origin, and named template name plus index, e.g. "MyFriendSlot0" for the first
			// friend.
			GameObject go = (GameObject)Instantiate(friendSlot);
			go.SetActive(true);
			go.transform.parent = friendGrid.transform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;
			go.name = friendSlot.name + i;
			go.GetComponent<UIFriendSlot>().OnSetFriendSlotData(lst[i]);
		}
		friendGrid.enabled = true;
		
		
		
		LinkedList<FriendEmail> m_lstFriendMail = AppConfig.g_pInfo.m_lstFriendMail;
		
		// The red point follows TipFriendEmail, but the count shown is the length of the whole
		// m_lstFriendMail list.
		if (AppConfig.g_pInfo.TipFriendEmail())
		{
			redPointSprite.gameObject.SetActive(true);
			newMessage.text = "新消息X" + m_lstFriendMail.Count ;
		}
		else
		{
			redPointSprite.gameObject.SetActive(false);
			newMessage.text = string.Empty;
		}
		
		myFlowerNum.text = "鲜花数：" + AppConfig.g_pInfo.FlowerCnt;
	}

	/// <summary>
	/// Removes all three event handlers; the refresh coroutine is stopped only in OnClickClose.
	/// </summary>
	public override void HideWindow (Action action = null)
	{
		base.HideWindow (action);

        NetConnection.g_pInstance.onUpdateGuideStep -= g_pInstance_onUpdateGuideStep;
        NetConnection.g_pInstance.onUpdateFriendUI -= g_pInstance_onUpdateFriendUI;
        NetConnection.g_pInstance.onNetUpdateUI -= g_pInstance_onNetUpdateUI;
	}

	/// <summary>
	/// Configures a pop-up with a background collider and the DoNothing show mode.
	/// </summary>
	public override void InitWindowData ()
	{
		base.InitWindowData ();
		windowData.showMode = UIWindowShowMode.DoNothing;
		windowData.windowType = UIWindowType.PopUp;
		windowData.colliderMode = UIWindowColliderMode.WithBg;
	}

	/// <summary>
	/// The IDs are set before base.InitWindowOnAwake so the base sees them. The profile labels are
	/// filled only here, once, so later changes to nickname, level, icon, friendship or activation
	/// are not shown until the window is created again.
	/// </summary>
	public override void InitWindowOnAwake ()
	{
		windowID = WindowID.WindowID_FriendMenu;
		preWindowID = WindowID.WindowID_MainMenu;

		base.InitWindowOnAwake ();

		InitWindowData ();

		inviteFriendList = new List<FriendInfo>();
		
		playerNickName =  GameUtility.FindDeepChild<UILabel> (gameObject,"NickName");
		playerLevel =  GameUtility.FindDeepChild<UILabel> (gameObject, "MyLevel");
		playerUserID =  GameUtility.FindDeepChild<UILabel> (gameObject, "MyAccount");
		playerIcon =  GameUtility.FindDeepChild<UISprite> (gameObject, "IconSprite");
		playerFriendShip =  GameUtility.FindDeepChild<UILabel> (gameObject, "FriendNum");
		activeRate =  GameUtility.FindDeepChild<UILabel> (gameObject, "ActiveRate");

		playerNickName.text = AppConfig.g_pInfo.NickName;
		playerLevel.text = AppConfig.g_pInfo.PlayerLevel.ToString ();
		playerUserID.text = AppConfig.g_pInfo.UserID;
		// Sprite name is the prefix followed by the icon ID, e.g. ID 3 gives "c5OL_pp_tx3".
		playerIcon.spriteName = "c5OL_pp_tx" + AppConfig.g_pInfo.nIconID;
		playerFriendShip.text = AppConfig.g_pInfo.m_nMyFriendship.ToString ();
		activeRate.text = AppConfig.g_pInfo.m_nMyActivation.ToString ();

		friendInviteMatchFrame =  GameUtility.FindDeepChild (gameObject, "InviteMatchObj").gameObject ;
		friendInviteMatchFrame.SetActive (false);
		friendInviteMatchMessage =  GameUtility.FindDeepChild<UILabel> (gameObject, "MessageLabel");
		closeButton =  GameUtility.FindDeepChild<UIButton> (gameObject, "CloseButton");
		UIEventListener.Get(closeButton.gameObject).onClick = delegate(GameObject go)
		{
			OnClickClose ();
		};
		// The add and find buttons both open the same find-friend window.
		addFriendButton =  GameUtility.FindDeepChild<UIButton> (gameObject,"AddFriendButton");
		UIEventListener.Get (addFriendButton.gameObject).onClick = delegate(GameObject go)
		{
			OnClickFindFriend ();
		};
		findFriendButton =  GameUtility.FindDeepChild<UIButton> (gameObject,"FindFriendButton");
		UIEventListener.Get (findFriendButton.gameObject).onClick = delegate(GameObject go)
		{
			OnClickFindFriend ();
		};
		friendMailButton =  GameUtility.FindDeepChild<UIButton> (gameObject, "FriendMailButton");
		UIEventListener.Get (friendMailButton.gameObject).onClick = delegate(GameObject go)
		{
			OnClickFriendMail ();
		};
		friendRankButton =  GameUtility.FindDeepChild<UIButton> (gameObject, "FriendRank");
		UIEventListener.Get (friendRankButton.gameObject).onClick = delegate(GameObject go)
		{
			OnClickFriendRank ();
		};
		inviteCompetition =  GameUtility.FindDeepChild<UIButton> (gameObject, "InviteCompetition");
		UIEventListener.Get (inviteCompetition.gameObject).onClick = delegate(GameObject go)
		{
			OnClickInviteCompetition();
		};
	} 

	private void OnClickFindFriend ()
	{
		UIManager.GetInstance ().ShowWindow (WindowID.WindowID_FindFriend, null);
	}
	
	private void OnClickFriendMail ()
	{
		UIManager.GetInstance ().ShowWindow (WindowID.WindowID_FriendMail, null);
	}

	private void OnClickFriendRank ()
	{
		// Assumes ShowWindow returns a UILeaderboard with at least three toggles, and switches on
		// the one at index 2.
		UILeaderboard leaderboard = UIManager.GetInstance ().ShowWindow (WindowID.WindowID_UILeaderboard, null) as UILeaderboard;
		leaderboard.toggles[2].value  = true;
	}

	private void OnClickInviteCompetition ()
	{
		// With nothing selected, only a prompt toast is shown and nothing is sent.
		if (inviteFriendList == null || inviteFriendList.Count == 0)
		{
			UIToast.Instance.SetText("请选择邀请好友");
			return ;
		}
		UIToast.Instance.SetText("你的比赛邀请已发送成功，请等待对方响应！");
		// Every selected friend is sent in one call. The success toast is shown before the call,
		// then the matching window opens with the arena item at index 4, so GetArenaItems must
		// return at least five items.
		NetConnection.g_pInstance.InviteFriendPK (inviteFriendList.ToArray());

		ArenaItem[] arenaList = AppConfig.g_pInfo.GetArenaItems ();
		ArenaItem item = arenaList [4];
		UIMatching uiMatching = (UIMatching)UIManager.GetInstance ().ShowWindow (WindowID.WindowID_Matching, null);
		uiMatching.Init (item, true);
	}

	/// <summary>
	/// Loops until stopped: every 15 seconds it requests friends 0 to int.MaxValue, then rebuilds
	/// the grid from whatever AppConfig.g_pInfo holds at that moment.
	/// </summary>
	IEnumerator UpdateFriendMenu ()
	{
		while (true)
		{
			yield return new WaitForSeconds (15f);
			//服务器网络消息
			NetConnection.g_pInstance.UpdateFriendList (0, int.MaxValue);
			UpdateMyFriendList();
		}
	}

	/// <summary>
	/// Removing the two handlers again after HideWindow is harmless, since -= on a handler that is
	/// not subscribed does nothing; the guide-step handler is not removed here.
	/// </summary>
	public void OnClickClose ()
	{
		UIManager.GetInstance ().HideWindow (windowID, null);
		StopCoroutine ("UpdateFriendMenu");

        NetConnection.g_pInstance.onUpdateFriendUI -= g_pInstance_onUpdateFriendUI;
        NetConnection.g_pInstance.onNetUpdateUI -= g_pInstance_onNetUpdateUI;
	}
}
