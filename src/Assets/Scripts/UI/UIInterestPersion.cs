/*
 * Shows up to eight recommended players from the server and pages through them.
 * OnSetInterestPersionData binds and hides the slots, subscribes to onUpdateFriendUI and requests
 * players from offset 0. The handler fills the slots from AppConfig.g_pInfo.m_lstInterestPlayer,
 * and the replace button requests the next batch starting at the list's current count.
 * OnCloseButton removes the subscription.
 */
using UnityEngine;
using TinyFrameWork;
using APP;

public class UIInterestPersion : MonoBehaviour {

    public static UIInterestPersion instance;
    public Transform interestPlayerMessage;//右边玩家信息
    private UIButton replaceButton;//更换按钮
    public GameObject[] interestpersionSlots = new GameObject[8];//玩家信息

    void Start () 
    {
        // UIInterestPersionSlot.OnClick reaches the detail panel through this instance.
        instance = this;
        replaceButton = GameUtility.FindDeepChild<UIButton>(gameObject, "InterestReplaceButton");
        UIEventListener.Get(replaceButton.gameObject).onClick = delegate(GameObject a) {  OnClickRePlaceButton();};
	}
    public void OnSetInterestPersionData()
    {
        interestPlayerMessage = GameUtility.FindDeepChild(gameObject, "PlayerMessage");
        for (int i = 0; i < interestpersionSlots.Length; i++)
        {
            interestpersionSlots[i] = GameUtility.FindDeepChild(gameObject, "InterestPersionSlot" + i).gameObject;
            interestpersionSlots[i].SetActive(false);
        }
        NetConnection.g_pInstance.onUpdateFriendUI += new NetEvt_UpdateFriendUI(g_pInstance_onUpdateFriendUI);
        NetConnection.g_pInstance.FindInterestPlayerPlayer(0,8);
    }

    void g_pInstance_onUpdateFriendUI(object sender, NetUpdateFriendUICmd nFlg, object obj1, object obj2)
    {
        // Every friend-UI event hides the waiting indicator shown by the replace button, not only
        // the interest-player event.
        UIConnectionWaiting.hideConnectionWaiting(string.Empty);
        switch (nFlg)
        {
            
            case NetUpdateFriendUICmd.Cmd_UpdateFriendInterestPlayer_int_int:
                // obj1 is the offset and obj2 the number of players returned; both must be boxed
                // ints, or the unboxing throws.
                int c = (int)obj1;
                int s = (int)obj2;
                // An empty batch at a non-zero offset wraps back to offset 0. An empty batch at
                // offset 0 just leaves all slots hidden.
                if (s == 0)
                {
                    for (int i = 0; i < interestpersionSlots.Length; i++)
                    {
                        interestpersionSlots[i].gameObject.SetActive(false);
                    }
                    //没有好友请求
                    if (c != 0)
                        NetConnection.g_pInstance.FindInterestPlayerPlayer(0,8);
                }
                else
                {
                    // Slots read list entries c to c+s-1, so s must not exceed eight. For example,
                    // c 8 and s 3 show entries 8–10 and hide slots 3–7.
                    for (int i = 0; i < s; i++)
                    {
                        interestpersionSlots[i].gameObject.SetActive(true);
                        interestpersionSlots[i].GetComponent<UIInterestPersionSlot>().OnSetInterestPersionData(AppConfig.g_pInfo.m_lstInterestPlayer[c + i]);
                    }
                    for (int i = s; i < interestpersionSlots.Length; i++)
                    {
                        interestpersionSlots[i].gameObject.SetActive(false);
                    }   
                }
                break;
            default:
                break;
        }

    }

    public void OnClickRePlaceButton()
    {
        NetConnection.g_pInstance.FindInterestPlayerPlayer(AppConfig.g_pInfo.m_lstInterestPlayer.Count,8);
        UIConnectionWaiting.showConnectionWaiting(string.Empty);
    }
    public void OnCloseButton()
    {
        NetConnection.g_pInstance.onUpdateFriendUI -= new NetEvt_UpdateFriendUI(g_pInstance_onUpdateFriendUI);
    }
}
