using UnityEngine;
using TinyFrameWork;

public class UIMatchResultAddFriend : UIBaseWindow
{
    public GameObject[] addFriendSlots = new GameObject[4];


    public override void ShowWindow()
    {
        base.ShowWindow();
        gameObject.SetActive(true);
        Core.PlayAlphaAnimation(transform.gameObject);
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
        windowID = WindowID.WindowID_FriendMenu;
        base.InitWindowOnAwake();

        InitWindowData();

        for (int i = 0; i < addFriendSlots.Length; i++)
        {
            addFriendSlots[i] = GameUtility.FindDeepChild(gameObject, "PlayerSlot" + (i + 1)).gameObject;

        }
    }
}
