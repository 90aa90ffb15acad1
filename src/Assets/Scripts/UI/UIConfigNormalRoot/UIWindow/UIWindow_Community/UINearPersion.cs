/*
 * Shows up to five nearby players in fixed slots and pages through them. OnSetNearPersionData
 * hides the slots and asks for the first five. Replies come through the friend-UI event, which
 * fills the slots from AppConfig.g_pInfo.m_lstNearPlayers starting at the reply's page offset. The
 * replace button requests the next five after the players already loaded. The event handler is
 * attached in Start and removed only by OnCloseButton.
 */
using UnityEngine;
using APP;
using TinyFrameWork;
using APP.OL;
using Message.Protocol;

public class UINearPersion : MonoBehaviour
{
    public GameObject[] nearPersionSlots = new GameObject[5];//最多限制五个好友

    private UIButton replaceButton;

    void Start()
    {
        replaceButton = GameUtility.FindDeepChild<UIButton>(this.gameObject, "NearReplaceButton");
        UIEventListener.Get(this.replaceButton.gameObject).onClick = delegate(GameObject a)
        {
            this.OnClickRePlaceButton();
        };
        NetConnection.g_pInstance.onUpdateFriendUI += new NetEvt_UpdateFriendUI(g_pInstance_onUpdateFriendUI);
    }

    public void OnSetNearPersionData()
    {
        for (int i = 0; i < nearPersionSlots.Length; ++i)
        {
            // Slots are found by the names NearPersionSlot1 to NearPersionSlot5 and hidden until a
            // reply fills them.
            nearPersionSlots[i] = GameUtility.FindDeepChild(this.gameObject, "NearPersionSlot" + (i + 1)).gameObject;
            nearPersionSlots[i].gameObject.SetActive(false);
        }
        // A false result means the request could not be made, which is reported as a prompt to
        // turn on GPS.
        if (NetConnection.g_pInstance.FindNearPlayer(0, 5))
        { }
        else
        {
            UIToast.Instance.SetText("请开启GPS定位！");
        }
    }

    void g_pInstance_onUpdateFriendUI(object sender, NetUpdateFriendUICmd nFlg, object obj1, object obj2)
    {
        UIConnectionWaiting.hideConnectionWaiting(string.Empty);
        switch (nFlg)
        {
            case NetUpdateFriendUICmd.Cmd_UpdateFriendNearPlayer_int_int:
                {
                    // obj1 is the offset into m_lstNearPlayers, and obj2 is the number of players
                    // found at that offset.
                    int page = (int)obj1;
                    int findNearPlayerCnt = (int)obj2;
                    if (findNearPlayerCnt == 0)//服务器没有找到附近的人
                    {
                        for (int i = 0; i < nearPersionSlots.Length; ++i)
                        {
                            nearPersionSlots[i].gameObject.SetActive(false);
                        }
                        // An empty page past the start wraps back to the first five: with 10
                        // loaded, a request at 10 that finds none asks again from 0.
                        if (page != 0)
                            NetConnection.g_pInstance.FindNearPlayer(0, 5);
                    }
                    else//服务器找到附近的人
                    {
                        // Slot i shows player page + i; the remaining slots are hidden.
                        for (int i = 0; i < findNearPlayerCnt; ++i)
                        {
                            nearPersionSlots[i].gameObject.SetActive(true);
                            nearPersionSlots[i].GetComponent<UINearPersionSlot>().OnSetNearPlayerData(AppConfig.g_pInfo.m_lstNearPlayers[page + i]);
                        }
                        for (int i = findNearPlayerCnt; i < nearPersionSlots.Length; ++i)
                        {
                            nearPersionSlots[i].gameObject.SetActive(false);
                        }
                    }
                }
                break;
        }
    }

    public void OnClickRePlaceButton()
    {
        // Starting at the loaded count asks for the next five players; the reply arrives through
        // the event handler.
        if (NetConnection.g_pInstance.FindNearPlayer(AppConfig.g_pInfo.m_lstNearPlayers.Count, 5))
        { }
    }

    public void OnCloseButton()
    {
        NetConnection.g_pInstance.onUpdateFriendUI -= new NetEvt_UpdateFriendUI(g_pInstance_onUpdateFriendUI);
    }
}
