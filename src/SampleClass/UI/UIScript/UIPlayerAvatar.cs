/*
 * Lets the player pick an avatar icon, unlocking a locked one first. ShowWindow builds the list
 * from the player's icon list, routes UITopBar's success callback to OnSuccess and subscribes to
 * the friend-UI event. HideWindow undoes both and restores the top bar buttons. The Use button
 * sends either an unlock request, answered through the friend-UI event, or a set-icon request,
 * answered through OnSuccess. The file also declares Item, the base data for list entries.
 */
using System.Collections.Generic;

using UnityEngine;

using TinyFrameWork;
public class UIPlayerAvatar : UIBaseWindow
{
    private const string PRE_AVATAR_NAME = "头像NO.{0}";
    /// <summary>
    /// Filled with the icon's index: index 3 gives "c5OL_pp_ttx3".
    /// </summary>
    private const string PRE_AVATAR_ICON = "c5OL_pp_ttx{0}";

    private UIList avatarList;
    private UIButton useButton;
     /// <summary>
     /// These button parts are static and are set in InitWindowOnAwake, so they hold the objects of
     /// the last window that awoke.
     /// </summary>
     public static  UILabel useButton_Label;
     public static Transform useButton_buy;
     public static UILabel useButton_buy_txt;

     public static Transform getRoseBtn;
    private UISprite LockbgBlack;
    public UIPlayerAvatar()
    {
    }

    public override void InitWindowOnAwake()
    {
        windowID = WindowID.WindowID_PlayerAvatar;
        base.InitWindowOnAwake();
        InitWindowData();

        avatarList = GetComponentInChildren<UIList>();
        useButton = GameUtility.FindDeepChild<UIButton>(this.gameObject, "Use_Button");
        useButton.onClick.Add(new EventDelegate(this, "OnUseButton"));
        useButton_Label = GameUtility.FindDeepChild<UILabel>(this.gameObject, "Use_Button/Label");
        useButton_buy = GameUtility.FindDeepChild(this.gameObject, "Use_Button/buy");
        useButton_buy_txt = GameUtility.FindDeepChild<UILabel>(this.gameObject, "Use_Button/buy/txt");
    }
    /// <summary>
    /// Handles the unlock reply. A non-null obj1 means success, so the list is rebuilt with the new
    /// lock states and the button shows its label instead of the buy part. Otherwise obj2 carries
    /// the message shown in the toast. Either way the overlay is hidden, and other commands are
    /// ignored.
    /// </summary>
    private void G_pInstance_onUpdateFriendUI(object sender, NetUpdateFriendUICmd nFlg, object obj1, object obj2)
    {
        if (nFlg == NetUpdateFriendUICmd.Cmd_UpdateFriendUnlockUserIcon_obj_str)
        {
            if (obj1 != null)
            {
                var listItem = avatarList.CurrItem as UIAvatarListItem;

                InitAvatarListData();

                useButton_Label.gameObject.SetActive(true);
                useButton_buy.gameObject.SetActive(false);
                UIToast.Instance.SetText("解锁成功");
            }
            else
                UIToast.Instance.SetText(obj2.ToString());
            UIConnectionWaiting.Instance.Hide(string.Empty);
        }
    }

    public override void InitWindowData()
    {
        base.InitWindowData();
        windowData.windowType = UIWindowType.Normal;
        windowData.showMode = UIWindowShowMode.HideOther;
        windowData.colliderMode = UIWindowColliderMode.None;
    }

    public override void ShowWindow()
    {
        base.ShowWindow();
        UITopBar.Instance.successCallBack = OnSuccess;
        UITopBar.Instance.SwitchAllButtonEvent(false);
        UITopBar.Instance.SwitchReturnButtonEvent(true);

        NetConnection.g_pInstance.onUpdateFriendUI += G_pInstance_onUpdateFriendUI;

        InitAvatarListData();
    }

    public override void HideWindow(System.Action action = null)
    {
        UITopBar.Instance.successCallBack = null;
        // The null check lets hiding go on even when the connection singleton no longer exists.
        if (NetConnection.g_pInstance != null)
        {
            NetConnection.g_pInstance.onUpdateFriendUI -= G_pInstance_onUpdateFriendUI;
        }
        
        UITopBar.Instance.SwitchAllButtonEvent(true);
        base.HideWindow(action);
    }

    

    /// <summary>
    /// Builds one Avatar per icon entry. The avatar ID is the entry's index, which also picks the
    /// sprite name, and the unlock flag is the inverse of the entry's lock state.
    /// </summary>
    private void InitAvatarListData()
    {
        Avatar[] array = new Avatar[APP.AppConfig.g_pInfo.GetIconLst().Length];
        for (int i = 0; i < APP.AppConfig.g_pInfo.GetIconLst().Length; i++)
        {
            array[i] = new Avatar();
            array[i].labelName = APP.AppConfig.g_pInfo.GetIconLst()[i].strIconName;
            array[i].iconName = string.Format(PRE_AVATAR_ICON, i);
            array[i].iconColor = Color.white;
            array[i].nIconID = i;
            array[i].price = APP.AppConfig.g_pInfo.GetIconLst()[i].nPrice;
            array[i].isUnLock = !APP.AppConfig.g_pInfo.GetIconLst()[i].IsLocked();
        }
        // Count is set before InitData so the list holds as many items as there are avatars to
        // fill; Reposition then lays them out.
        avatarList.Count = array.Length;
        InitData(avatarList, array);
        avatarList.Reposition();
    }

    private void ClearData()
    {
        if (avatarList.List == null)
        {
            return;
        }

        for (int i = 0; i < avatarList.List.Count; i++)
        {
            var listItem = avatarList.List[i] as UIAvatarListItem;
            listItem.InitData(null);
        }
    }

    /// <summary>
    /// Expects list.List to hold at least avatars.Length entries; entries that are not avatar items
    /// are skipped.
    /// </summary>
    private void InitData( UIList list, Avatar[] avatars)
    {
        for (int i = 0; i < avatars.Length; i++)
        {
            var listItem = list.List[i] as UIAvatarListItem;
            if (listItem == null)
            {
                continue;
            }
            listItem.InitData(avatars[i]);
        }
    }

    /// <summary>
    /// With nothing selected, only a toast is shown. A locked selection sends an unlock request and
    /// an unlocked one sends a set-icon request. Both show the waiting overlay, which the matching
    /// reply handler hides.
    /// </summary>
    private void OnUseButton()
    {
        var listItem = avatarList.CurrItem as UIAvatarListItem;
        if (listItem == null)
        {
            UIToast.Instance.SetText("请选择头像");
            return;
        }
        if (listItem.AvatarData.isUnLock == false)
        {
            UIConnectionWaiting.Instance.Show("解锁头像" + listItem.AvatarData.nIconID);
            NetConnection.g_pInstance.UnlockUserIcon(listItem.AvatarData.nIconID);
            
        }
        else
        {
            UIConnectionWaiting.Instance.Show("OnUseButton");
            NetConnection.g_pInstance.ResetUserInfo_Icon(listItem.AvatarData.nIconID);
        }
    }

    /// <summary>
    /// Only the set-icon reply is handled: it hides the overlay, logs a ChangeIcon analytics event
    /// keyed by the current icon ID, shows a toast and returns to the previous window.
    /// </summary>
    private void OnSuccess(object sender, bool bOk, NetUpdateUICmd cmd, int nFlg, object pData)
    {
        if (cmd == NetUpdateUICmd.Cmd_ResetUserInfo_Flg)
        {
            UIConnectionWaiting.Instance.Hide("UIPlayerAvatar  OnSuccess");
            var m_dataRecord = pData as string;

            Dictionary<string, object> d = new Dictionary<string, object>();
            d.Add(APP.AppConfig.g_pInfo.nIconID + "", "修改头像次数 ");
            TalkingDataGA.OnEvent("ChangeIcon", d);

            UIToast.Instance.SetText("修改成功");
            UIManager.GetInstance().ReturnWindow();
            
            
        }
    }

    /// <summary>
    /// Opens the protocol window in GetJinhua mode and records this window's ID as windowIdOld.
    /// </summary>
    public void OnGetJinhuaButton()
    {
     UIProtocol window = UIManager.GetInstance().ShowWindow(WindowID.WindowID_Protocol, null) as UIProtocol;
     window.ProtocolType = SettingsType.GetJinhua;
     window.windowIdOld = this.windowID;
    }

    
}

/// <summary>
/// Base data for list entries: ID, description, names and icon sprite name. Skill extends it, and
/// the player info window uses it directly for its print item.
/// </summary>
public class Item
{
    public int nID;
    public string strDescrption;
    public string itemName;
    public string labelName;
    public string labelNameAC;
    public string iconName;
}
