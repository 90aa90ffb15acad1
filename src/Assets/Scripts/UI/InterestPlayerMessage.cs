/*
 * Fills the player panel for the interest list from one OLPlayerInfo and wires its add-friend and
 * back buttons. Call OnSetInterestPersionData before the panel is used, because it also looks up
 * every widget. Each call finds the widgets again by child name and replaces both click handlers,
 * so showing another player does not add handlers on top of the old ones.
 */
using UnityEngine;
using TinyFrameWork;
using APP;

/// <summary>
/// 感兴趣的人里点开的玩家信息（右边）：头像、昵称、等级、完成场数、胜率；可以加好友
/// </summary>
public class InterestPlayerMessage : MonoBehaviour
{
    private OLPlayerInfo playerInfo;
    private UISprite playerIcon;
    private UILabel playerNickName;
    private UILabel playerLevel;
    private UILabel playerFinishNum;
    private UILabel playerWinRate;
    private UIButton addFriendButton;
    private UIButton backButton;

    public void OnSetInterestPersionData(OLPlayerInfo interestPlayerInfo)
    {
        playerInfo = interestPlayerInfo;
        playerIcon = GameUtility.FindDeepChild<UISprite>(gameObject, "PlayerIcon");
        playerNickName = GameUtility.FindDeepChild<UILabel>(gameObject, "PlayerName");
        playerLevel = GameUtility.FindDeepChild<UILabel>(gameObject, "PlayerLevel");
        playerFinishNum = GameUtility.FindDeepChild<UILabel>(gameObject, "PlayerFinish");
        playerWinRate = GameUtility.FindDeepChild<UILabel>(gameObject, "PlayerRate");
        addFriendButton = GameUtility.FindDeepChild<UIButton>(gameObject, "AddButton");
        backButton = GameUtility.FindDeepChild<UIButton>(gameObject, "BackButton");

        // The sprite name is the fixed prefix followed by the icon id; for example, nIconId 3
        // gives "btn_youxinei_TX3".
        playerIcon.spriteName = "btn_youxinei_TX" + interestPlayerInfo.nIconId;
        playerNickName.text = interestPlayerInfo.strNickname;
        playerLevel.text = "Lv." + interestPlayerInfo.nLevel;
        playerFinishNum.text = interestPlayerInfo.nCompleteCnt.ToString();
        playerWinRate.text = interestPlayerInfo.nWinCnt + "%";

        // The handler reads the playerInfo field at tap time, so it sends the id of whichever
        // player was set last.
        UIEventListener.Get(addFriendButton.gameObject).onClick = delegate (GameObject go)
        {
            NetConnection.g_pInstance.AddNewFriend(playerInfo.strId);
        };
        UIEventListener.Get(backButton.gameObject).onClick = delegate (GameObject go)
        {
            gameObject.SetActive(false);
        };
    }
}
