/*
 * Shows the friend-mail popup. ShowWindow marks every notification mail read, finds the grid and
 * its template slot, and UpdateFriendMail rebuilds the grid with one UIFriendMailSlot per entry in
 * AppConfig's mail list. Closing the popup requests a fresh friend list and refreshes the friend
 * menu if one exists.
 */
using System;
using System.Collections.Generic;
using APP;
using TinyFrameWork;
using UnityEngine;

public class UIFriendMail : UIBaseWindow
{
	public static UIFriendMail instance;
	private UIButton closeButton;
	private GameObject friendMailSlot;
	private UIGrid friendMailGrid;

	private void OnEnable ()
	{
		UIBaseWindow.returnWindowID = WindowID.WindowID_FriendMail;
	}

	private void Start()
	{
		// Assigned in Start; slots reach UpdateFriendMail through this field.
		instance = this;
	}

	public override void ShowWindow ()
	{
		base.ShowWindow();
		gameObject.SetActive(true);
		AppConfig.g_pInfo.SetAllNotifyEmailRead();
		Core.PlayAlphaAnimation(transform.gameObject);
		friendMailGrid = GameUtility.FindDeepChild<UIGrid>(
			gameObject, "FriendMailGrid");
		friendMailSlot = GameUtility.FindDeepChild(
			friendMailGrid.gameObject, "FriendMailSlot").gameObject;
		UpdateFriendMail();
	}

	public void UpdateFriendMail()
	{
		LinkedList<FriendEmail> emailList 
			= AppConfig.g_pInfo.m_lstFriendMail;
		// Child 0 is kept, and because Destroy is deferred to the end of the frame, childCount and
		// the child indices stay fixed during this loop.
		for (int i = 1; i < friendMailGrid.transform.childCount; i++)
		{
			Destroy(friendMailGrid.transform.GetChild(i).gameObject);
		}
		foreach (FriendEmail email in emailList)
		{
			GameObject go = Instantiate(friendMailSlot) as GameObject;
			// Each clone is activated explicitly, whatever the active state of the template.
			go.SetActive(true);
			go.transform.parent = friendMailGrid.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			go.GetComponent<UIFriendMailSlot>().OnSetFriendMailMessage(
				email);
		}
		friendMailGrid.enabled = true;
	}

	public override void HideWindow (Action action = null)
	{
		base.HideWindow(action);
	}

	public override void InitWindowData()
	{
		base.InitWindowData();
		windowData.showMode = UIWindowShowMode.DoNothing;
		windowData.windowType = UIWindowType.PopUp;
		windowData.colliderMode = UIWindowColliderMode.WithBg;
	}

	public override void InitWindowOnAwake()
	{
		windowID = WindowID.WindowID_FriendMail;
		base.InitWindowOnAwake();
		InitWindowData();
		closeButton = GameUtility.FindDeepChild
		<UIButton>(gameObject, "CloseButton");
		UIEventListener.Get(closeButton.gameObject).onClick
			= delegate(GameObject a)
			{
				OnClickClose();
			};
	}

	public void OnClickClose ()
	{
		UIManager.GetInstance().HideWindow(WindowID.WindowID_FriendMail, null);
		// Asks for a fresh friend list, since decisions taken in the mails can change it.
		NetConnection.g_pInstance.UpdateFriendList(0, Int32.MaxValue);
        if (UIFriendMenu.instance != null)
        {
            UIFriendMenu.instance.UpdateMyFriendList();
        }
		
	}
}
