/*
 * First step of the friend tutorial, a blocking pop-up. While guide flag 17 is not yet recorded,
 * its button clears FishGuideFlg.isDoGuide, sends the first friend-guide update to the server, and
 * swaps this window for the friend menu with the second step on top. Once flag 17 exists, the
 * default click does nothing. The animation and content methods have empty bodies, so showing only
 * activates the object and raises the guide flag.
 */
using UnityEngine;
using APP;
using TinyFrameWork;

public class UITeachFriendFirst : UIBaseWindow
{
    private Transform btnNext;
    
    public override void ShowWindow()
    {
        gameObject.SetActive(true);
        EnterAnimation(null);
        FishGuideFlg.isDoGuide = true;
    }
    
    public override void InitWindowOnAwake()
    {
        windowID = WindowID.WindowID_TeachFriendFirst;
        base.InitWindowOnAwake();
        InitWindowData();
        btnNext = TinyFrameWork.GameUtility.FindDeepChild(gameObject, "btnMain");
        // Both this and SetBtnCallBack assign onClick, so a later SetBtnCallBack call replaces
        // this default handler entirely.
        UIEventListener.Get(btnNext.gameObject).onClick = (GameObject a) =>
        {
            if (!AppConfig.g_pInfo.IsFishGuideFlgExist(17))
            {
                FishGuideFlg.isDoGuide = false;
                NetConnection.g_pInstance.UpdatefriendGuide_One();
                // The order is: hide this step, open the friend menu, then open the second step,
                // so that step is the last window shown.
                TinyFrameWork.UIManager.GetInstance().HideWindow(WindowID.WindowID_TeachFriendFirst);
                TinyFrameWork.UIManager.GetInstance().ShowWindow(WindowID.WindowID_FriendMenu);
                TinyFrameWork.UIManager.GetInstance().ShowWindow(WindowID.WindowID_TeachFriendSecond);
            }
        };
    }
    
    public override void InitWindowData()
    {
        base.InitWindowData();
        windowData.showMode = UIWindowShowMode.DoNothing;
        windowData.windowType = UIWindowType.PopUp;	//非弹出类型=最大UI深度10，HUD类型=最大UI深度100，弹出类型=最大UI深度1000
        windowData.colliderMode = UIWindowColliderMode.WithBg;	//背景透明阻挡点击
    }
    public void SetContent(string content)
    {
    }
    public void SetBtnCallBack(UIEventListener.VoidDelegate callback)
    {
        UIEventListener.Get(btnNext.gameObject).onClick = callback;
    }
    #region UIBaseWindow override

    #region IAnimation implementation

    public void EnterAnimation(EventDelegate.Callback onComplete)
    {
    }

    public void QuitAnimation(EventDelegate.Callback onComplete)
    {
    }
    public void ResetAnimation()
    {
    }
    #endregion

    public override void ResetWindow()
    {
        base.ResetWindow();
        ResetAnimation();
    }

    #endregion
}
