/*
 * Post-match popup that offers the human opponents from the last room as friends. On show, it
 * takes the racers of AppConfig.g_pInfo.pCurrentRoom, drops AI racers and the local user, fills
 * the four slots in order and hides the rest. With no room every slot is hidden, and racers beyond
 * the fourth are not shown.
 */
using UnityEngine;
using System.Collections.Generic;
using TinyFrameWork;
using APP;

public class UIMatchResultAddFriend : UIBaseWindow
{
    public GameObject[] addFriendSlots = new GameObject[4];


    public override void ShowWindow()
    {
        base.ShowWindow();
        gameObject.SetActive(true);
        Core.PlayAlphaAnimation(transform.gameObject);

        // 刚比完的房间里除自己和AI外的赛车手
        List<MatchedRacerInfo> racers = new List<MatchedRacerInfo>();
        MatchedRoomInfo room = AppConfig.g_pInfo.pCurrentRoom;
        if (room != null)
        {
            racers = new List<MatchedRacerInfo>(room.pRacers).FindAll(r => !r.IsAI() && r.strRacerID != AppConfig.g_pInfo.UserID);
        }
        for (int i = 0; i < addFriendSlots.Length; i++)
        {
            // A slot is active only if a racer exists for it; for example, two racers show slots 0
            // and 1 and hide slots 2 and 3.
            addFriendSlots[i].SetActive(i < racers.Count);
            if (i < racers.Count)
            {
                MatchedRacerInfo r = racers[i];
                addFriendSlots[i].GetComponent<UIMatchResultFriendSlot>().OnSetMatchResultFriendSlotData(
                    new FriendInfo(r.strRacerID, r.content.strNickName, r.content.nRacerIcon, r.content.nLevel, r.nCompetition));
            }
        }
    }

    public override void HideWindow(System.Action action = null )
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
        windowID = WindowID.WindowID_MatchResultAddFriend;
        base.InitWindowOnAwake();

        InitWindowData();

        for (int i = 0; i < addFriendSlots.Length; i++)
        {
            // Slot objects are named PlayerSlot1 to PlayerSlot4, so array position i uses the name
            // i+1.
            addFriendSlots[i] = GameUtility.FindDeepChild(gameObject, "PlayerSlot" + (i + 1)).gameObject;

        }
    }
}
