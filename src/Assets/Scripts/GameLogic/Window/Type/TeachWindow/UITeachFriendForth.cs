/*
 * Fourth friend-tutorial step. At awake it finds the entry with user ID "c5admin" in the sorted
 * friend list and moves the button and its effect down to that row. When flag 17 is recorded and
 * 18 is not, a click asks the server for the third friend-guide action and a fresh friend list,
 * shows a waiting indicator, and sets isGuideFour. Update then polls that friend's FlowerPostable.
 * When it becomes false, Update hides the indicator, refreshes the friend menu, records flag 18 on
 * the server, and replaces this window with the common tutorial pop-up.
 */
using UnityEngine;
using System;
using APP;
using TinyFrameWork;

public class UITeachFriendForth : UIBaseWindow
{
    private Transform btnNext;
    private Transform effect;

    /// <summary>
    /// The click sets this and Update clears it; it is the only thing that makes Update act.
    /// </summary>
    private bool isGuideFour;
    private FriendInfo friendInfo;
    /// <summary>
    /// This is the position of the matching friend in the sorted list. If nothing matches, it stays
    /// 0 and the button keeps its original place.
    /// </summary>
    private int index;
    public override void ShowWindow()
    {
        gameObject.SetActive(true);
        FishGuideFlg.isDoGuide = true;
    }

    public override void InitWindowOnAwake()
    {
        windowID = WindowID.WindowID_TeachFriendForth;
        base.InitWindowOnAwake();
        InitWindowData();
        btnNext = TinyFrameWork.GameUtility.FindDeepChild(gameObject, "btnMain");
        Vector3 originalpos = btnNext.localPosition;

        effect = TinyFrameWork.GameUtility.FindDeepChild(gameObject, "effect");
        Vector3 originalpos1 = effect.localPosition;

        // The search runs once at awake, so the button reflects the friend list as it was at that
        // moment.
        for (int i = 0; i < AppConfig.g_pInfo.GetSortedFriendLst().Count; i++)
        {
            if (AppConfig.g_pInfo.GetSortedFriendLst()[i].strUserID.Equals("c5admin"))
            {
                index = i;
                // Subtracting from the original position moves the button 82 units further down
                // for each list index. At index 2, both objects drop 164 units.
                btnNext.transform.localPosition = originalpos - new Vector3(0, 82 * i, 0);
                effect.transform.localPosition = originalpos1 - new Vector3(0, 82 * i, 0); ;
                break;
            }
        }
        
        UIEventListener.Get(btnNext.gameObject).onClick = (GameObject a) =>
        {
            if (!AppConfig.g_pInfo.IsFishGuideFlgExist(18) && AppConfig.g_pInfo.IsFishGuideFlgExist(17))
            {
                NetConnection.g_pInstance.UpdatefriendGuide_Three();
                NetConnection.g_pInstance.UpdateFriendList(0, int.MaxValue);
                isGuideFour = true;
                UIConnectionWaiting.showConnectionWaiting(string.Empty);
            }
        };
    }
    
    void Update()
    {
        // This is polled every frame and holds only after a click, once the entry at index reports
        // FlowerPostable as false.
        if (isGuideFour && !AppConfig.g_pInfo.GetSortedFriendLst()[index].FlowerPostable)
        {
            // Clearing isGuideFour first makes the rest of this block run only once per click.
            isGuideFour = false;
            FishGuideFlg.isDoGuide = false;
            
            UIConnectionWaiting.hideConnectionWaiting(string.Empty);
            UIFriendMenu.instance.UpdateMyFriendList();
            NetConnection.g_pInstance.SetToSrvGuideFlg(18);
            TinyFrameWork.UIManager.GetInstance().HideWindow(WindowID.WindowID_TeachFriendForth);
            UITeachCommon teachMenu = TinyFrameWork.UIManager.GetInstance().ShowWindow(WindowID.WindowID_TeachCommon) as UITeachCommon;
            teachMenu.SetContent("你的好友收到你的鲜花祝福了！\n好友赠送的鲜花将自动转换为金花，\n金花可用于兑换车贴、头像等稀有物品！");
            // The pop-up's button lowers the guide flag and closes the pop-up, ending this chain
            // of steps.
            teachMenu.SetBtnCallBack((GameObject temp) =>
                {
                    FishGuideFlg.isDoGuide = false;
                    TinyFrameWork.UIManager.GetInstance().HideWindow(WindowID.WindowID_TeachCommon);
                });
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
