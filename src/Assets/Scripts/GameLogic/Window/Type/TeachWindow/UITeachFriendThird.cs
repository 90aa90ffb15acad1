/*
 * Third friend-tutorial step. At awake it walks the friend mail list to the first mail from sender
 * "c5admin" and shifts the button and effect down 94 units for each mail before it. If flag 17 is
 * not yet recorded, a click sends the second friend-guide action for that sender, empties the
 * local mail list, and records flag 17. Every click also requests the friend list, refreshes the
 * friend menu if one exists, and shows the waiting indicator. Update waits until the sorted friend
 * list has entries, then clears the guide flag and requests guide flags from the server once.
 */
using UnityEngine;
using System;
using APP;
using System.Collections.Generic;
using TinyFrameWork;

public class UITeachFriendThird : UIBaseWindow
{
    private Transform btnNext;
    private Transform effect;
    /// <summary>
    /// This stays null if no mail matches, and the click then falls back to the literal sender ID.
    /// </summary>
    private FriendEmail carfriendEmail;

    /// <summary>
    /// This latches the first time Update sees friends, so the server flag request is sent once per
    /// instance.
    /// </summary>
    private bool isShowForth;
    public override void ShowWindow()
    {
        gameObject.SetActive(true);
        FishGuideFlg.isDoGuide = true;
    }
    
    public override void InitWindowOnAwake()
    {
        windowID = WindowID.WindowID_TeachFriendThird;
        base.InitWindowOnAwake();
        InitWindowData();
        btnNext = TinyFrameWork.GameUtility.FindDeepChild(gameObject, "btnMain");
        Vector3 originalpos = btnNext.localPosition;

        effect = TinyFrameWork.GameUtility.FindDeepChild(gameObject, "effect");
        Vector3 originalpos1 = effect.localPosition;

        LinkedList<FriendEmail> mailList = AppConfig.g_pInfo.m_lstFriendMail;
        int i = 0;
        foreach (FriendEmail temp in mailList)
        {
            if (temp.strSenderID.Equals("c5admin"))
            {
                carfriendEmail = temp;
                // i counts the mails before the match, so a third mail (i = 2) shifts both objects
                // down 188 units.
                btnNext.transform.localPosition = originalpos - new Vector3(0, 94 * i, 0);
                effect.transform.localPosition = originalpos1 - new Vector3(0, 94 * i, 0); ;
                break;
            }
            i++;
        }

        UIEventListener.Get(btnNext.gameObject).onClick = (GameObject a) =>
        {
            if (!AppConfig.g_pInfo.IsFishGuideFlgExist(17))
            {
                NetConnection.g_pInstance.UpdatefriendGuide_Two(carfriendEmail != null ? carfriendEmail.strSenderID : "c5admin");
                // The sender ID for the request has already been read by the time the local mail
                // list is emptied.
                AppConfig.g_pInfo.m_lstFriendMail.Clear();
                NetConnection.g_pInstance.SetToSrvGuideFlg(17);
            }
            NetConnection.g_pInstance.UpdateFriendList(0, int.MaxValue);
            if (UIFriendMenu.instance != null)
            {
                UIFriendMenu.instance.UpdateMyFriendList();
            }
            UIConnectionWaiting.showConnectionWaiting(string.Empty);
        };
    }
    void Update()
    {
        // Update does not check whether the button was clicked; it only checks that the sorted
        // list has entries.
        if (AppConfig.g_pInfo.GetSortedFriendLst().Count > 0 && !isShowForth)
        {
            FishGuideFlg.isDoGuide = false;
            isShowForth = true;
            NetConnection.g_pInstance.GetFromSrvGuideFlg();
        }
    }
    public override void InitWindowData()
    {
        base.InitWindowData();
        windowData.showMode = UIWindowShowMode.DoNothing;
        windowData.windowType = UIWindowType.PopUp;	//非弹出类型=最大UI深度10，HUD类型=最大UI深度100，弹出类型=最大UI深度1000
        windowData.colliderMode = UIWindowColliderMode.WithBg;	//背景透明阻挡点击
    }
}
