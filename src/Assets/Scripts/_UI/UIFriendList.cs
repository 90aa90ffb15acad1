/*
 * Shows the friend list used for arena invitations. Each enable subscribes to the friend-UI event,
 * requests the whole friend list and shows a waiting overlay, and the Cmd_UpdateFriendList reply
 * rebuilds the slot grid from AppConfig's sorted list. Existing slots are reused, and extra ones
 * are cloned from a template. InviteFriend sends the friends collected in inviteFriendList and
 * opens the matching window.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TinyFrameWork;
using APP;

public class UIFriendList : MonoBehaviour
{
  private UIButton closeButton;
  private UIButton addFriendButton;
  private UIButton inviteButton;
  private GameObject haveFriendObj;
  private GameObject noFriendObj;
  private GameObject friendSlot;
  private UIGrid friendGrid;
  /// <summary>
  /// Emptied in OnEnable; InviteFriend sends its contents as an array and refuses to send when it
  /// is empty.
  /// </summary>
  public List<FriendInfo> inviteFriendList;

  private void OnEnable ()
  {
    Core.PlayAlphaAnimation(transform.gameObject);
    NetConnection.g_pInstance.onUpdateFriendUI += 
      new NetEvt_UpdateFriendUI(G_pInstance_onUpdateFriendUI);
    // Requests the whole range, from 0 up to Int32.MaxValue, so the reply covers every friend.
    NetConnection.g_pInstance.UpdateFriendList(0, Int32.MaxValue);
    UIConnectionWaiting.Instance.Show(string.Empty);
    inviteFriendList.Clear();
    // The arena's start button stays hidden while this panel is shown.
    UIArena.Instance.BtnStart.gameObject.SetActive(false);
  }

  private void OnDisable ()
  {
    // Paired with the subscription in OnEnable; removing a handler that is no longer subscribed,
    // as after InviteFriend, does nothing.
    NetConnection.g_pInstance.onUpdateFriendUI -=
      new NetEvt_UpdateFriendUI(G_pInstance_onUpdateFriendUI);
  }

  private void Awake ()
  {
    inviteFriendList = new List<FriendInfo>();
    haveFriendObj = GameUtility.FindDeepChild(
      gameObject, "HaveFriend").gameObject;
    noFriendObj = GameUtility.FindDeepChild(
      gameObject, "NoFriend").gameObject;
    friendGrid = GameUtility.FindDeepChild<UIGrid>(
      haveFriendObj.gameObject, "Scroll View/Grid");
    // Template slot that is cloned when there are more friends than grid children.
    friendSlot = GameUtility.FindDeepChild(
      friendGrid.gameObject, "MyFriendSlot").gameObject;
    // The empty-state view is shown until the first list reply arrives.
    noFriendObj.SetActive(true);
    haveFriendObj.SetActive(false);			

    closeButton = GameUtility.FindDeepChild
      <UIButton>(gameObject, "CloseButton");
    addFriendButton = GameUtility.FindDeepChild
      <UIButton>(noFriendObj.gameObject, "AddButton");
    UIEventListener.Get(addFriendButton.gameObject).onClick
      = delegate (GameObject a)
    {
      // The empty-state Add button opens the find-friend window.
      UIManager.GetInstance().ShowWindow(
            WindowID.WindowID_FindFriend, null);
    };

    inviteButton = GameUtility.FindDeepChild
      <UIButton>(gameObject, "InviteButton");
    UIEventListener.Get(inviteButton.gameObject).onClick
      = delegate (GameObject a)
    {
      InviteFriend();
    };
  }

  private void InitFriendList()
  {
    List<FriendInfo> friendLst = AppConfig.g_pInfo.GetSortedFriendLst();
    if (friendLst.Count <= 0)
    {
      noFriendObj.SetActive(true);
      haveFriendObj.SetActive(false);
    }
    else
    {
      noFriendObj.SetActive(false);
      haveFriendObj.SetActive(true);
    }

    int childCount = friendGrid.transform.childCount;
    // Visits max(friends, children) indices: with 3 friends and 5 children, slots 0-2 are filled
    // and 3-4 hidden; with 5 friends and 2 children, slots 0-1 are reused and 2-4 are cloned and
    // named with the template name plus the index. With equal counts, every slot is reused.
    for (int i = 0; i < Math.Max(friendLst.Count, childCount); i++)
    {
      if (friendLst.Count < childCount)
      {
        if (i < friendLst.Count)
        {
          friendGrid.GetChild(i).gameObject.SetActive(true);
          friendGrid.GetChild(i).GetComponent<UIFriendSlot
            >().OnSetFriendSlotData(friendLst[i]);
        }
        else
        {
          friendGrid.GetChild(i).gameObject.SetActive(false);
        }
      }
      else
      {
        if (i < childCount)
        {
          friendGrid.GetChild(i).gameObject.SetActive(true);
          friendGrid.GetChild(i).GetComponent<UIFriendSlot
          >().OnSetFriendSlotData(friendLst[i]);
        }
        else
        {
          // Clones stay under the grid, so the next rebuild reuses them as existing children.
          GameObject go = Instantiate(friendSlot) as GameObject;
          go.transform.parent = friendGrid.transform;
          go.transform.localScale = Vector3.one;
          go.transform.localPosition = Vector3.zero;
          go.name = friendSlot.name + i;
          go.GetComponent<UIFriendSlot>().OnSetFriendSlotData(
            friendLst[i]);
        }
      }      
    }

    // Re-enables the grid so it can lay out the slots that were just shown, hidden or added.
    friendGrid.enabled = true;
  }

  private void InviteFriend ()
  {
    if (inviteFriendList == null 
      || inviteFriendList.Count == 0)
    {
      UIToast.Instance.SetText("请选择邀请好友");
      return;
    }

    // From here on, list replies no longer rebuild this panel until OnEnable subscribes again.
    NetConnection.g_pInstance.onUpdateFriendUI -= 
      new NetEvt_UpdateFriendUI(G_pInstance_onUpdateFriendUI);
    UIToast.Instance.SetText(
      "你的比赛邀请已发送成功，请等待对方响应！");
    NetConnection.g_pInstance.InviteFriendPK(
      inviteFriendList.ToArray());
    ArenaItem[] arenaItems 
      = AppConfig.g_pInfo.GetArenaItems();
    // The fifth arena entry is always used, so GetArenaItems must return at least five items.
    ArenaItem arenaItem = arenaItems[4];
    UIMatching uiMatching = (UIMatching)UIManager.GetInstance(
      ).ShowWindow(WindowID.WindowID_Matching, null);
    uiMatching.Init(arenaItem, true);
  }

  void G_pInstance_onUpdateFriendUI (
    object sender, 
    NetUpdateFriendUICmd nFlg,
    object obj1, 
    object obj2)
  {
    switch (nFlg)
    {
      case NetUpdateFriendUICmd.Cmd_UpdateFriendList:
        UIConnectionWaiting.Instance.Hide(string.Empty);
        // Rebuilds the grid from AppConfig's sorted list once the requested list has arrived.
        InitFriendList();
        break;
      default:
        break;
    }
  }
}
