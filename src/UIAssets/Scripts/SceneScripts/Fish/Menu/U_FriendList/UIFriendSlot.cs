/*
 * Shows one row of the friend grid, filled by OnSetFriendSlotData from a FriendInfo: icon, name,
 * level, online state, and whether the send-flower or already-sent button is visible. Clicking the
 * row opens the friendMessage panel for this friend. The flower button asks the server to post a
 * flower. OnSelectButton keeps the inviteFriendList of the enclosing UIFriendMenu or UIFriendList
 * in step with a toggle.
 */
using UnityEngine;
using TinyFrameWork;
using APP;

public class UIFriendSlot : MonoBehaviour
{
	private UISprite playerIcon;
	private UILabel playerNickName;
	private UILabel playerLevel;
	private UILabel online;
	private UISprite onlineSprite;

	private FriendInfo myFriendInfo;

	private UIButton sendFlower;
	private UIButton selectButton;

	private Transform sendedFlower;
	
	public GameObject friendMessage;
	
	/// <summary>
	/// Handlers are assigned with = rather than +=, so calling this again on the same slot replaces
	/// the click actions instead of stacking them.
	/// </summary>
	public void OnSetFriendSlotData (FriendInfo friendInfo)
	{
		myFriendInfo = friendInfo;
		playerIcon =  GameUtility.FindDeepChild<UISprite> (gameObject, "IconSprite");
		playerNickName =  GameUtility.FindDeepChild<UILabel> (gameObject, "NameLabel");
		playerLevel =  GameUtility.FindDeepChild<UILabel> (gameObject, "Level");
		online = GameUtility.FindDeepChild<UILabel> (gameObject, "OnLine");

		onlineSprite = online.GetComponentInChildren<UISprite> ();
		sendFlower =  GameUtility.FindDeepChild<UIButton> (gameObject, "GiveFlowerButton");
		sendedFlower =  GameUtility.FindDeepChild (gameObject, "SendedFlowerButton") ;

		// FlowerPostable decides which of the two flower buttons shows; the null checks let a
		// prefab lack either one.
		if (myFriendInfo.FlowerPostable)
		{
			if (sendFlower != null)
			{
				sendFlower.gameObject.SetActive( true);
			}
			if (sendedFlower != null)
			{
				sendedFlower.gameObject.SetActive( false);
			}
		}
		else
		{
			if (sendFlower != null)
			{
				sendFlower.gameObject.SetActive( false);
			}
			if (sendedFlower != null)
			{
				sendedFlower.gameObject.SetActive( true);
			}
		}
		
		if (sendFlower != null)
		{
			UIEventListener.Get (sendFlower.gameObject).onClick = delegate(GameObject go)
			{
				SendFlower ();
			};
		}

		if (friendMessage != null)
		{
			friendMessage.SetActive (false);
		}

		UIEventListener.Get (gameObject).onClick = delegate(GameObject go)
		{
			if (friendMessage != null)
			{
				friendMessage.SetActive (true);
				friendMessage.GetComponent<FriendMessage> ().OnSetPlayerMessage (myFriendInfo);
			}
		};

		playerIcon.spriteName = "btn_youxinei_TX"  + friendInfo.nIconID;
		playerNickName.text = friendInfo.strNickname;
		playerLevel.text = "Lv." + friendInfo.nLevel;

		// nState 0 is shown as offline in gray, -2 as online in green and -1 as in-game in yellow;
		// any other value leaves the prefab's label text and colors.
		if (friendInfo.nState == 0)
		{
			online.text ="离线";
			
			onlineSprite.color = online.color= Color.gray ;
		}
		else if (friendInfo.nState == -2)
		{
			online.text ="在线";
			onlineSprite.color = online.color= Color.green ;
		}
		else if (friendInfo.nState == -1)
		{
			online.text ="游戏中";
			onlineSprite.color = online.color= Color.yellow ;
		}
		selectButton =  GameUtility.FindDeepChild<UIButton> (gameObject, "SelectButton");
		// The select button is enabled by comparing the label text, so for an unknown nState it
		// depends on the prefab's default text.
		selectButton.isEnabled = (online.text == "在线");
			
	}
	
	private void SendFlower ()
	{
		//1赠送FriendInfo
		if (NetConnection.g_pInstance.PostFriendFlower (myFriendInfo, null))
		{
			UIConnectionWaiting.showConnectionWaiting (string.Empty);
		}
		else
		{
			UIToast.Instance.SetText( "赠送失败！");
		}
	}

	/// <summary>
	/// Looks for both a UIFriendMenu and a UIFriendList among the ancestors and updates whichever
	/// is found. A checked toggle adds this friend, and an unchecked toggle removes one matching
	/// entry.
	/// </summary>
	public void OnSelectButton (UIToggle tog)
	{
		UIBaseWindow window = transform.GetComponentInParent<UIBaseWindow>() as UIBaseWindow;
		UIFriendList friendList = transform.GetComponentInParent<UIFriendList>() as UIFriendList;
		
		UIFriendMenu menu = window as UIFriendMenu;
		UIFriendList list = friendList as UIFriendList;
		if (tog.value)
		{
			if (null != menu)
			{
				menu.inviteFriendList.Add(myFriendInfo);
			}
			if (null != list)
			{
				list.inviteFriendList.Add(myFriendInfo);
			}
		}
		else
		{
			if (menu != null && menu.inviteFriendList != null)
			{
				menu.inviteFriendList.Remove(myFriendInfo);
			}
			if (list != null && list.inviteFriendList != null)
			{
				list.inviteFriendList.Remove(myFriendInfo);
			}
		}
	}
	
}
