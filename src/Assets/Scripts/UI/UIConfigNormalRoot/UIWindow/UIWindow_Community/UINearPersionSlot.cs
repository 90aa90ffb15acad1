/*
 * Shows one nearby player's icon, name, level, completion count, win rate and distance, and sends
 * a friend request when the add button is clicked.
 */
using UnityEngine;
using APP;
using TinyFrameWork;

public class UINearPersionSlot : MonoBehaviour
{
    private UISprite playerIcon;
    private UILabel playerNickName;
    private UILabel distance;
    private UILabel playerLevel;
    private UILabel playerFinishNum;
    private UILabel playerwinRate;
    private OLPlayerInfo nearPlayerInfo;
    private UIButton addFriendButton;
    private Transform addedtran;

    /// <summary>
    /// Binds the add button once and finds the Added marker it reveals.
    /// </summary>
    void Start()
    {
        addFriendButton = GameUtility.FindDeepChild<UIButton>(this.gameObject, "AddFriendButton");
        addedtran = GameUtility.FindDeepChild(this.gameObject, "Added");

        UIEventListener.Get(this.addFriendButton.gameObject).onClick = delegate(GameObject a)
        {
            this.OnAddFriend();
        };
    }

    /// <summary>
    /// Finds the labels on every call and fills them from the given player, who is also the one the
    /// add button targets.
    /// </summary>
    public void OnSetNearPlayerData(OLPlayerInfo _nearPlayerInfo)
    {
        nearPlayerInfo = _nearPlayerInfo;
        playerIcon = GameUtility.FindDeepChild<UISprite>(this.gameObject, "IconSprite");
        playerNickName = GameUtility.FindDeepChild<UILabel>(this.gameObject, "NameLabel");
        playerLevel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "LevelLabel");
        playerFinishNum = GameUtility.FindDeepChild<UILabel>(this.gameObject, "FinishLabel");
        playerwinRate = GameUtility.FindDeepChild<UILabel>(this.gameObject, "RateLabel");
        distance = GameUtility.FindDeepChild<UILabel>(this.gameObject, "DistanceLabel");

        playerIcon.spriteName = "btn_youxinei_TX" + nearPlayerInfo.nIconId;
        playerNickName.text = nearPlayerInfo.strNickname;
        playerLevel.text = "Lv." + nearPlayerInfo.nLevel.ToString();
        playerFinishNum.text = nearPlayerInfo.nCompleteCnt.ToString();
        playerwinRate.text = nearPlayerInfo.nWinCnt + "%";
        // Negative distances show as 1 meter, under 1000 as whole meters, under 20000 as
        // kilometers with two decimals (1534 gives "1.53千米"), and anything larger as more than 20
        // kilometers.
        distance.text = nearPlayerInfo.lDistance < 0 ? "1米" :
            (nearPlayerInfo.lDistance < 1000 ? nearPlayerInfo.lDistance + "米" : (nearPlayerInfo.lDistance < 20000 ? string.Format("{0:F2}", nearPlayerInfo.lDistance / 1000.0f) + "千米" : "大于20千米"));
    }

    /// <summary>
    /// Sends the request by strId and swaps the button for the Added marker without waiting for a
    /// reply.
    /// </summary>
    private void OnAddFriend()
    {
        NetConnection.g_pInstance.AddNewFriend(nearPlayerInfo.strId);
        addFriendButton.gameObject.SetActive(false);
        addedtran.gameObject.SetActive(true);
    }
}
