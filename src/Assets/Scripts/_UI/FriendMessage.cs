/*
 * Fills the player panel from one FriendInfo, decides from the friend state which action button to
 * show, and wires the add, chat and back buttons. Each call finds the widgets again and replaces
 * their click handlers. The handlers read the playerInfo field, so they act on the player set
 * last.
 */
using UnityEngine;
using TinyFrameWork;
using APP;

/// <summary>
/// 玩家信息面板（查找好友的结果、好友列表里点开的好友）：头像、昵称、等级、ID、战斗力；
/// 还不是好友的可以加好友，已是好友的可以私聊
/// </summary>
public class FriendMessage : MonoBehaviour
{
    private FriendInfo playerInfo;
    private UISprite playerIcon;
    private UILabel playerNickName;
    private UILabel playerLevel;
    private UILabel playerUserID;
    private UILabel playerPower;
    private UIButton addFriendButton;
    private UIButton chatButton;
    private UIButton backButton;

    public void OnSetPlayerMessage(FriendInfo friendInfo)
    {
        playerInfo = friendInfo;
        playerIcon = GameUtility.FindDeepChild<UISprite>(gameObject, "PlayerIcon");
        playerNickName = GameUtility.FindDeepChild<UILabel>(gameObject, "PlayerName");
        playerLevel = GameUtility.FindDeepChild<UILabel>(gameObject, "PlayerLevel");
        playerUserID = GameUtility.FindDeepChild<UILabel>(gameObject, "PlayerID");
        playerPower = GameUtility.FindDeepChild<UILabel>(gameObject, "PlayerPower");
        addFriendButton = GameUtility.FindDeepChild<UIButton>(gameObject, "AddButton");
        chatButton = GameUtility.FindDeepChild<UIButton>(gameObject, "ChatButton");
        backButton = GameUtility.FindDeepChild<UIButton>(gameObject, "BackButton");

        // For example, nIconID 3 gives the sprite "btn_youxinei_TX3".
        playerIcon.spriteName = "btn_youxinei_TX" + friendInfo.nIconID;
        playerNickName.text = friendInfo.strNickname;
        playerLevel.text = "Lv." + friendInfo.nLevel;
        playerUserID.text = friendInfo.strUserID;
        playerPower.text = friendInfo.nMaxCompetition.ToString();

        //0非好友，1好友，2自己
        int nFriend = AppConfig.g_pInfo.IsMyFriend(friendInfo.strUserID);
        // At most one of add and chat is shown: state 0 shows add, state 1 shows chat, and state 2
        // shows neither. The back button stays in every case.
        addFriendButton.gameObject.SetActive(nFriend == 0);
        chatButton.gameObject.SetActive(nFriend == 1);

        UIEventListener.Get(addFriendButton.gameObject).onClick = delegate (GameObject go)
        {
            OnClickAddFriend();
        };
        UIEventListener.Get(chatButton.gameObject).onClick = delegate (GameObject go)
        {
            OnClickChat();
        };
        UIEventListener.Get(backButton.gameObject).onClick = delegate (GameObject go)
        {
            gameObject.SetActive(false);
        };
    }

    private void OnClickAddFriend()
    {
        // Only the request is sent here; the panel and its buttons stay as they are until it is
        // set again.
        NetConnection.g_pInstance.AddNewFriend(playerInfo.strUserID);
    }

    // 好友列表关掉（它每15秒刷新好友，聊天窗口会随之切到好友列表），去私聊
    private void OnClickChat()
    {
        // Order matters here: the panel hides itself, then the friend menu closes, then the chat
        // window shows.
        gameObject.SetActive(false);
        if (UIFriendMenu.instance != null)
        {
            UIFriendMenu.instance.OnClickClose();
        }
        UIManager.GetInstance().ShowWindow(WindowID.WindowID_Chat);
        // This call must come after ShowWindow, which loads the chat window from the bundle the
        // first time it is shown.
        UIChat.Instance.ShowChatFriend(playerInfo);
    }
}
