/*
 * Fills one row of the friend-mail list. OnSetFriendMailMessage stores the mail, looks up the
 * row's widgets and wires its buttons, then turns on the controls and the read or unread marker
 * that fit the mail type and read state. Each button sends its decision or flower through
 * NetConnection and shows the waiting overlay. The agree and flower actions then rebuild the whole
 * list through UIFriendMail.instance.
 */
using TinyFrameWork;
using UnityEngine;
using APP;

public class UIFriendMailSlot: MonoBehaviour
{
	private UISprite mailSprite;
	private UISprite icon;
	private UILabel nameLabel;
	private UILabel messageLabel;
	private UIButton refuseButton;
	private UIButton agreeButton;
	private UIButton giveFlowerButton;
	private Transform givedFlower;
	private Transform refused;
	private Transform agreed;
	private UIButton backGiveButton;
	private FriendEmail friendMail;
	private UISprite noReadEmail;
	private UISprite readedEmail;

	/// <summary>
	/// Widgets are looked up again on every call, and onClick is assigned with =, so repeated calls
	/// replace the handlers instead of stacking them.
	/// </summary>
	public void OnSetFriendMailMessage(FriendEmail friendEmail)
	{
		friendMail = friendEmail;
		mailSprite = GameUtility.FindDeepChild<UISprite>(
			gameObject, "MailSprite");
		icon = GameUtility.FindDeepChild<UISprite>(
			gameObject, "IconSprite");
		nameLabel = GameUtility.FindDeepChild<UILabel>(
			gameObject, "NameLabel");
		messageLabel = GameUtility.FindDeepChild<UILabel>(
			gameObject, "MessageLabel");
		refuseButton = GameUtility.FindDeepChild<UIButton>(
			gameObject, "Refuse");
		givedFlower = GameUtility.FindDeepChild(
			gameObject, "GivedFlowers");
		noReadEmail = GameUtility.FindDeepChild<UISprite>(
			gameObject, "Mail");
		readedEmail = GameUtility.FindDeepChild<UISprite>(
			gameObject, "NoEmail");
		icon.spriteName = "btn_youxinei_TX" + friendMail.nIconId;
		nameLabel.text = friendMail.strSenderName;
		messageLabel.text = friendEmail.strContent;

		UIEventListener.Get(refuseButton.gameObject).onClick
			= delegate (GameObject a)
		{
			OnClickRefuseButton();
		};

		agreeButton = GameUtility.FindDeepChild<UIButton>(
		gameObject, "Agree");
		UIEventListener.Get(agreeButton.gameObject).onClick
			= delegate (GameObject a)
		{
			OnClickAgreeButton();
		}; 

		giveFlowerButton = GameUtility.FindDeepChild<UIButton>(
		gameObject, "GiveFlowers");
		UIEventListener.Get(giveFlowerButton.gameObject).onClick
			= delegate (GameObject a)
		{
			OnClickGiveFlowerButton();
		}; 

		refused = GameUtility.FindDeepChild(
		gameObject, "Refused");
		agreed = GameUtility.FindDeepChild(
		gameObject, "Agreed");
		backGiveButton = GameUtility.FindDeepChild<UIButton>(
			gameObject, "BackGive");
		UIEventListener.Get(backGiveButton.gameObject).onClick
			= delegate (GameObject a)
		{
			OnClickBackGiveFlowerButton();
		};

		// The switch only turns objects on and never hides any.
		switch (friendMail.nType)
		{
			case 1:
			//有好友请求
				if (friendMail.IsRead() == 1)
				{
					agreed.gameObject.SetActive(true);
					readedEmail.gameObject.SetActive(true);
				}
				else if (friendMail.IsRead() == 2)
				{
					refused.gameObject.SetActive(true);
					readedEmail.gameObject.SetActive(true);
				}
				else
				{
					agreeButton.gameObject.SetActive(true);
					refuseButton.gameObject.SetActive(true);
					noReadEmail.gameObject.SetActive(true);
				}
				break;
			case 3:
			//送花
				if (friendMail.IsRead() == 0
					&& friendMail.GetFriendInfo() != null
					&& friendMail.GetFriendInfo().FlowerPostable)
				{
					backGiveButton.gameObject.SetActive(true);
					noReadEmail.gameObject.SetActive(true);
				}
				else
				{
					givedFlower.gameObject.SetActive(true);
					readedEmail.gameObject.SetActive(true);
				}
				break;
			case 4:
			//有玩家向他发起挑战
				readedEmail.gameObject.SetActive(true);
				break;
			default:
				break;
		}
	}

	private void OnClickRefuseButton()
	{
		NetConnection.g_pInstance.HandleFriendEmail(false, friendMail);
		// Refusing updates this row in place and does not rebuild the list, unlike agreeing.
		refused.gameObject.SetActive(true);
		agreeButton.gameObject.SetActive(false);
		refuseButton.gameObject.SetActive(false);
		UIToast.Instance.SetText("拒绝成功，添加好友可获得奖励哦！");
		UIConnectionWaiting.showConnectionWaiting(string.Empty);
	}

	private void OnClickAgreeButton()
	{
		NetConnection.g_pInstance.HandleFriendEmail(true, friendMail);
		agreeButton.gameObject.SetActive(false);
		refuseButton.gameObject.SetActive(false);
		// Rebuilds the whole list from AppConfig's mail list.
		UIFriendMail.instance.UpdateFriendMail();
		UIToast.Instance.SetText("同意请求，好友添加成功！");
		UIConnectionWaiting.showConnectionWaiting(string.Empty);
	}

	private void OnClickGiveFlowerButton()
	{
		// The overlay and the rebuild happen only when PostFriendFlower returns true; otherwise
		// the row stays as it is.
		if (NetConnection.g_pInstance.PostFriendFlower(
			friendMail.GetFriendInfo(), friendMail))
		{
			UIConnectionWaiting.showConnectionWaiting(string.Empty);
			UIFriendMail.instance.UpdateFriendMail();
		}
	}

	private void OnClickBackGiveFlowerButton()
	{
		// Follows the same flow as OnClickGiveFlowerButton, with the same mail and sender info.
		if (NetConnection.g_pInstance.PostFriendFlower(
			friendMail.GetFriendInfo(), friendMail))
		{
			UIConnectionWaiting.showConnectionWaiting(string.Empty);
			UIFriendMail.instance.UpdateFriendMail();
		}
	}
}
