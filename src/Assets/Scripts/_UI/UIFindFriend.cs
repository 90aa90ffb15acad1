/*
 * Runs the find-friend popup, where three tabs (search by name, nearby players, players of
 * interest) share one content area, alongside a text search, a QR scanner and a share action.
 * InitWindowOnAwake caches the child widgets and wires every click, and ShowWindow subscribes to
 * the network friend-UI event and opens the search tab. A search, typed or scanned, goes to
 * NetConnection.SearchPlayer. The result comes back through g_pInstance_onUpdateFriendUI, which
 * either fills the FriendMessage panel or shows a toast. OnClickClose hides the window, stops any
 * scan and removes the event handler.
 */
#region using
using UnityEngine;
using System;
using TinyFrameWork;
#endregion

public class UIFindFriend : UIBaseWindow
{
  /// <summary>
  /// Assigned in InitWindowOnAwake, so it refers to the last instance of this window that was
  /// initialised.
  /// </summary>
  public static UIFindFriend instance;

  #region variate
  private UIToggle findFriendButton;
  private UIToggle nearPersionButton;
  private UIToggle interestPersionButton;
  private UIButton scanButton;//通过扫描二维码查找好友
  private UIButton shareButton;
  private UIButton findButton;
  private UIButton closeButton;
  private UIInput friendInput;
  private GameObject findObj;
  public GameObject nearPersionObj;
  public GameObject interestPersionObj;
  public GameObject friendMessageObj; 
  #endregion

  public UITexture myQrTexture;
  public UITexture qrtexture;
    
  private void OnEnable ()
  {
    // Written on every enable, so the shared static returnWindowID names this window whenever it
    // becomes active.
    UIBaseWindow.returnWindowID = WindowID.WindowID_FindFriend;
  }
    
  public override void ShowWindow()
  {
    base.ShowWindow();
    gameObject.SetActive(true);
    Core.PlayAlphaAnimation(transform.gameObject);

    // This subscription is removed only in OnClickClose.
    NetConnection.g_pInstance.onUpdateFriendUI +=
      new NetEvt_UpdateFriendUI(
        g_pInstance_onUpdateFriendUI);
    // Each show starts on the search tab with the scanner preview hidden.
    OnClickFindFriend();

    qrtexture.gameObject.SetActive(false);
  }

  public override void HideWindow (Action action = null)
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
    instance = this;
    windowID = WindowID.WindowID_FindFriend;
    base.InitWindowOnAwake();
    InitWindowData();

    // These lookups go by child name, so they depend on the object names in the window's
    // hierarchy.
    friendMessageObj = GameUtility.FindDeepChild(
      gameObject, "FriendMessage").gameObject;
    findObj = GameUtility.FindDeepChild(
      gameObject, "FindGameObject").gameObject;
    nearPersionObj = GameUtility.FindDeepChild(
      gameObject, "NearPersionGameObject").gameObject;
    interestPersionObj = GameUtility.FindDeepChild(
      gameObject, "InterestPersionGameObject").gameObject;

    findFriendButton = GameUtility.FindDeepChild
      <UIToggle>(gameObject, "FindFriendToggle");
    friendInput = GameUtility.FindDeepChild
      <UIInput>(gameObject, "FindInput");
    qrtexture
      = GameUtility.FindDeepChild<UITexture>(gameObject, "QrTexture");
    myQrTexture = GameUtility.FindDeepChild<UITexture>(
      gameObject, "MyQrTexture");

    // The player's own QR code texture is generated once, when the window is initialised, not on
    // each show.
    myQrTexture.mainTexture
      = APP.AppConfig.g_pInfo.CreateQRCode(string.Empty, 256);
    UIEventListener.Get(findFriendButton.gameObject).onClick
      = delegate (GameObject a)
    {
      OnClickFindFriend();			
    };
		
    nearPersionButton = GameUtility.FindDeepChild
      <UIToggle>(gameObject, "NearPersionToggle");
    UIEventListener.Get(nearPersionButton.gameObject).onClick
      = delegate (GameObject a)
    {
      OnClickNearPersion();			
    };
		
    interestPersionButton = GameUtility.FindDeepChild
      <UIToggle>(gameObject, "InterestPersionToggle");
    UIEventListener.Get(interestPersionButton.gameObject).onClick
      = delegate (GameObject a)
    {
      OnClickInterestPersion();			
    };

    scanButton = GameUtility.FindDeepChild
      <UIButton>(gameObject, "ScanButton");
    UIEventListener.Get(scanButton.gameObject).onClick
      = delegate (GameObject a)
    {
      OnClickScan();			
    };

    shareButton = GameUtility.FindDeepChild
      <UIButton>(gameObject, "ShareButton");
    UIEventListener.Get(shareButton.gameObject).onClick
      = delegate (GameObject a)
    {
      OnClickShare();			
    };
			
    findButton = GameUtility.FindDeepChild
      <UIButton>(gameObject, "FindButton");
    UIEventListener.Get(findButton.gameObject).onClick
      = delegate (GameObject a)
    {
      OnClickCheck();			
    }; 
		
    closeButton = GameUtility.FindDeepChild
      <UIButton>(gameObject, "CloseButton");
    UIEventListener.Get(closeButton.gameObject).onClick
      = delegate (GameObject a)
    {
      OnClickClose();			
    };
  }

  void g_pInstance_onUpdateFriendUI (
    object sender,
    NetUpdateFriendUICmd nFlg,
    object obj1,
    object obj2)
  {
    // Only the search-result command is handled, and every other command on this shared event is
    // ignored.
    switch (nFlg)
    {
      case NetUpdateFriendUICmd.Cmd_UpdateFriendSearch_bool_objOrStr:
        // Hides the waiting overlay that OnClickCheck shows before it sends the search.
        UIConnectionWaiting.hideConnectionWaiting(string.Empty);
        // obj1 must be the success flag, and obj2 must be a FriendInfo on success or a message
        // string on failure, as these casts require.
        bool bSuccess = (bool)obj1;
        if (bSuccess)
        {          
          APP.FriendInfo friendInfo = (APP.FriendInfo)obj2;
          friendMessageObj.SetActive(true);
          friendMessageObj.GetComponent<FriendMessage>(
          ).OnSetPlayerMessage(friendInfo);
        }
        else
        {
          string szTips = (string)obj2;
          UIToast.Instance.SetText(szTips);
        }
        break;
      default:
        break;
    }
  }

  /// <summary>
  /// Hides all three tab panels so each tab handler can then show exactly one; the FriendMessage
  /// panel is left as it is.
  /// </summary>
  private void closeAllObj ()
  {
    findObj.SetActive(false);
    nearPersionObj.SetActive(false);
    interestPersionObj.SetActive(false);
  }

  #region click event
  public void OnClickFindFriend()
  {
    closeAllObj();
    findObj.SetActive(true);
  }
	
  public void OnClickNearPersion ()
  {
    closeAllObj();
    nearPersionObj.SetActive(true);
    // The nearby list is reloaded every time its tab is opened.
    nearPersionObj.GetComponent<UINearPersion>(
    ).OnSetNearPersionData();
  }
	
  public void OnClickInterestPersion()
  {
    closeAllObj();
    interestPersionObj.SetActive(true);
    // The interest list is likewise reloaded on every opening of its tab.
    interestPersionObj.GetComponent<UIInterestPersion>(
    ).OnSetInterestPersionData();
  }
	
  public void OnClickScan()
  {
    // The callback receives the camera texture and the decoded text, which is null while nothing
    // is decoded; returning true keeps scanning, while both stopping branches call StopScanQRCode
    // and return false.
    APP.AppConfig.g_pInfo.StartScanQRCode(
      (Texture t, string s) =>
    {
      qrtexture.gameObject.SetActive(true);
      qrtexture.mainTexture = t;
      // The preview takes two thirds of the screen in each direction with integer division, e.g.
      // 1920x1080 gives 1280x720.
      qrtexture.SetDimensions(
        Screen.width * 2 / 3, Screen.height * 2 / 3);

      if (s != null)
      {
        UIToast.Instance.SetText("扫描成功！");
        // The decoded text is used as the search term, just like a typed name in OnClickCheck.
        NetConnection.g_pInstance.SearchPlayer(s);
        qrtexture.gameObject.SetActive(false);
        APP.AppConfig.g_pInfo.StopScanQRCode();
        return false;
      }
      else if (Input.GetKeyDown(KeyCode.Escape))
      {
        qrtexture.gameObject.SetActive(false);
        APP.AppConfig.g_pInfo.StopScanQRCode();
        return false;
      }
      else
      {
        return true;
      }      
    });
  }

  public void OnClickShare ()
  {
    APP.AppConfig.g_pInfo.NativeShareContent();
  }
	
  public void OnClickCheck()
  {
    // The raw input text is sent, and the overlay stays up until the search-result command reaches
    // the handler.
    NetConnection.g_pInstance.SearchPlayer(friendInput.value);
    UIConnectionWaiting.showConnectionWaiting(string.Empty);
  }

  public void NearReplaceButton ()
  {
  }
  #endregion

  public void OnClickClose()
  {
    UIManager.GetInstance().HideWindow(
      windowID, null);
    // Stops a scan that may still be running when the window closes.
    APP.AppConfig.g_pInfo.StopScanQRCode();
    if (NetConnection.g_pInstance != null)
    {
      // Removing a newly created delegate works because C# delegate equality compares the target
      // object and the method.
      NetConnection.g_pInstance.onUpdateFriendUI -=
      new NetEvt_UpdateFriendUI(g_pInstance_onUpdateFriendUI);
    }    
  }
}
