/*
 * Fills one friend slot on the match-result screen from a FriendInfo and lets the player send a
 * friend request from it.
 */
using UnityEngine;
using APP;
using TinyFrameWork;
using APP.OL;
using Message.Protocol;
using Message;

public class UIMatchResultFriendSlot : MonoBehaviour
{
    private UISprite playerIcon;
    private UILabel playerNickName;
    private UILabel playerLevel;
    private UILabel playerFinishNum;
    private UILabel playerwinRate;
    private UIButton addFriendButton;
    private Transform addedTran;
    private FriendInfo friendinfo;
    /// <summary>
    /// Looks up the child widgets on every call. It then shows icon, name, level, completion count,
    /// and nWinCnt followed by a percent sign; the icon sprite name is a fixed prefix plus nIconID.
    /// </summary>
    public void OnSetMatchResultFriendSlotData(FriendInfo friendinfo)
    {
        this.friendinfo = friendinfo;
        playerIcon = GameUtility.FindDeepChild<UISprite>(this.gameObject, "IconSprite");
        playerNickName = GameUtility.FindDeepChild<UILabel>(this.gameObject,"NameLabel");
        playerLevel = GameUtility.FindDeepChild<UILabel>(this.gameObject,"Level");
        playerFinishNum = GameUtility.FindDeepChild<UILabel>(this.gameObject,"Finish");
        playerwinRate = GameUtility.FindDeepChild<UILabel>(this.gameObject,"Rate");
        addFriendButton = GameUtility.FindDeepChild<UIButton>(this.gameObject,"FriendBgSprite");
        addedTran = GameUtility.FindDeepChild(this.gameObject,"Added");
        playerIcon.spriteName = "btn_youxinei_TX" + friendinfo.nIconID;
        playerNickName.text = friendinfo.strNickname;
        playerLevel.text = "Lv." + friendinfo.nLevel;
        playerFinishNum.text = friendinfo.nCompletionCnt.ToString();
        playerwinRate.text = friendinfo.nWinCnt + "%";

        // Reassigning onClick keeps a single handler, which uses the friendinfo stored above.
        UIEventListener.Get(this.addFriendButton.gameObject).onClick = delegate(GameObject a)
        {
            this.OnClickAddFriend();
        };
    }

    public void OnClickAddFriend()
    {
        // The button is swapped for the Added marker right after the request is sent, without
        // waiting for a reply.
        NetConnection.g_pInstance.AddNewFriend(friendinfo.strUserID);
        addFriendButton.gameObject.SetActive(false);
        addedTran.gameObject.SetActive(true);
    }
}
