/*
 * Drives a chat popup with a world channel and friend private chats, plus the list rows, text
 * input and emoji animation it uses. UIChat subscribes to NetConnection events when shown and
 * unsubscribes when hidden. Incoming world messages are appended to ChatItemList2 and every row is
 * redrawn. Friend events rebuild either the friend list or the open conversation from
 * AppConfig.g_pInfo's chat history. CurrentFriendInfo is the shared switch: UIChatInput sends to
 * the world channel while it is null and to that friend otherwise, and clicking a
 * UIChatFriendListItem sets it. Text rows turn "#e" plus three-digit codes into placeholders and
 * overlay emoji sprites at those positions; voice rows replay recorded clips.
 */
using UnityEngine;
using TinyFrameWork;
using APP;
using System.Collections;
using System.Collections.Generic;
using System;
//聊天界面窗口
public class UIChat : UIBaseWindow {

    /// <summary>
    /// Sprite-name pattern for avatars; the icon number fills {0}, so icon 24 becomes
    /// "btn_youxinei_TX24".
    /// </summary>
    private const string ICONSPRITENAEM = "btn_youxinei_TX{0}";

    /// <summary>
    /// Assigned in InitWindowOnAwake; nothing here clears it.
    /// </summary>
    public static UIChat Instance;
    
    Transform chatContent;
    UIList chatList1;
    UIList worldChatList;
    UIList friendChatList;
    UIList friendList;
    List<ChatItem> chatItemList1;
    /// <summary>
    /// World-channel history: every received message is appended and nothing here removes entries,
    /// so each AddChatList redraw covers the whole session.
    /// </summary>
    public List<ChatItem> ChatItemList2;
    /// <summary>
    /// Rebuilt from scratch by GetFriendChatHistory for the open friend conversation.
    /// </summary>
    List<ChatItem> chatItemList3;
    List<FriendItem> friendItemList;

    /// <summary>
    /// BtnSwitch toggles it and shows the voice button only while it is true.
    /// </summary>
    bool chatType = false;
    UIButton btnSwitch;
    UISprite btnSwitchSprite;
    UIPanel voiceCenter;
    UIButton btnVoice;
    /// <summary>
    /// True while the voice button is held and recording; Update reads it to choose between the
    /// recording countdown and the cooldown.
    /// </summary>
    bool btnVoiceStart = false;
    float voiceTimeDiff = 0f;
    UISprite voiceMask;
    UISprite voiceBar;

    float voiceBarScaleX;
    /// <summary>
    /// Free voice-message count, overwritten from AppConfig on every show and on the reset command.
    /// </summary>
    int voiceCount = 2;
    APP.RecordInfo voiceRecordInfo;

    float voiceTime;
    UILabel voiceTimeLabel;
    UILabel voiceCountLabel;
    TweenPosition voiceCoinTween;

    /// <summary>
    /// Tab restored by ShowWindow; starts as world chat.
    /// </summary>
    string curchattype = "BtnWorld";

    UILabel friendChatTitle;
    /// <summary>
    /// Target for UIChatInput; null means messages go to the world channel.
    /// </summary>
    public FriendInfo CurrentFriendInfo;
    /// <summary>
    /// Guards the one-time welcome line; it lives on the component, so it survives hide and show.
    /// </summary>
    bool isFirstInit;

    /// <summary>
    /// Caches child widgets by hierarchy path and wires the button callbacks. windowID is set
    /// before base.InitWindowOnAwake runs. The voice overlay starts hidden and the cooldown mask
    /// starts empty, so Update enables the voice button at once.
    /// </summary>
    public override void InitWindowOnAwake()
    {
        Instance = this;
        windowID = WindowID.WindowID_Chat;
        base.InitWindowOnAwake();
        InitWindowData();


        chatContent = GameUtility.FindDeepChild(gameObject,"Chat2");
        worldChatList = GameUtility.FindDeepChild<UIList>(gameObject, "Chat2/World_Chat_Scroll_View");
        friendChatList = GameUtility.FindDeepChild<UIList>(gameObject, "Chat2/Friend_Chat_Scroll_View");
        friendList = GameUtility.FindDeepChild<UIList>(gameObject, "Chat2/Friend_List_Scroll_View");

        ChatItemList2 = new List<ChatItem>();
        chatItemList3 = new List<ChatItem>();

        voiceTimeLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "voiceCenter/Label");
        voiceBar = GameUtility.FindDeepChild<UISprite>(gameObject, "voiceCenter/voiceBar");
        voiceCenter = GameUtility.FindDeepChild<UIPanel>(gameObject, "voiceCenter");
        voiceCenter.gameObject.SetActive(false);

        btnSwitch = GameUtility.FindDeepChild<UIButton>(gameObject, "Chat2/BtnSwitch");
        UIEventListener.Get(btnSwitch.gameObject).onClick = BtnSwitch;
        btnSwitchSprite = btnSwitch.transform.GetChild(0).GetComponent<UISprite>();

        btnVoice = GameUtility.FindDeepChild<UIButton>(gameObject, "Chat2/Btnvoice");
        UIEventListener.Get(btnVoice.gameObject).onPress = BtnvoicePress;
        voiceMask = GameUtility.FindDeepChild<UISprite>(btnVoice.gameObject, "Mask");
        voiceMask.fillAmount = 0;

        voiceCountLabel = GameUtility.FindDeepChild<UILabel>(btnVoice.gameObject, "Count");
        voiceCoinTween = GameUtility.FindDeepChild<TweenPosition>(btnVoice.gameObject, "Coin");

        friendChatTitle = GameUtility.FindDeepChild<UILabel>(gameObject, "Chat2/Friend_Label");
    }


    /// <summary>
    /// Flips the input mode, shows the voice button only in voice mode and swaps the switch icon,
    /// which MakePixelPerfect resizes to its sprite.
    /// </summary>
    void BtnSwitch(GameObject go)
    {
        chatType = !chatType;
        btnVoice.gameObject.SetActive(chatType);
        btnSwitchSprite.spriteName = chatType ? "zjm_lt_anjp" : "zjm_lt_anyy";
        btnSwitchSprite.MakePixelPerfect();
    }
    /// <summary>
    /// While recording, shows the elapsed whole seconds and shrinks the bar by deltaTime/5 per
    /// frame, so a full bar of scale 1 empties in 5 seconds and SendVoice fires automatically.
    /// Otherwise it drains the cooldown mask by deltaTime/10, so a full mask takes 10 seconds, and
    /// enables the button only once the mask reaches zero.
    /// </summary>
    void Update()
    {
        if (btnVoiceStart)
        {
            voiceTimeLabel.text = "- " + (int)(Time.time - voiceTime) + " -";

            voiceBarScaleX = voiceBar.gameObject.transform.localScale.x - (Time.deltaTime / 5);
            if (voiceBarScaleX < 0)
                voiceBarScaleX = 0;

            voiceBar.gameObject.transform.localScale = new Vector3(voiceBarScaleX, 1, 1);

            // Exact comparison works because the value is clamped to 0 above; SendVoice clears
            // btnVoiceStart, so it runs once per recording.
            if (voiceBarScaleX == 0)
            {
                SendVoice();
            }
        }
        else
        {
            voiceMask.fillAmount -= Time.deltaTime / 10;
            btnVoice.isEnabled = voiceMask.fillAmount <= 0 ? true : false;
        }
    }


    /// <summary>
    /// Press starts a recording through NetConnection and keeps its RecordInfo for SendVoice.
    /// Release is handled only while the button is enabled.
    /// </summary>
    void BtnvoicePress(GameObject go, bool ispressed)
    {
        if (ispressed)
        {
            btnVoiceStart = true;
            voiceTime = Time.time;
            voiceRecordInfo = NetConnection.g_pInstance.PlayerTalkAudio_start();

            voiceCenter.gameObject.SetActive(true);
        }
        else if (btnVoice.isEnabled)
        {
            voiceTimeDiff = Time.time - voiceTime;
            // Truncation drops recordings shorter than one second: 0.8 s gives 0 and nothing is
            // sent, though the overlay still closes.
            if ((int)voiceTimeDiff > 0)
            {
                SendVoice();
            }
            btnVoiceStart = false;
            voiceCenter.gameObject.SetActive(false);
            voiceBar.gameObject.transform.localScale = Vector3.one;
        }

    }

    /// <summary>
    /// Logs an analytics event, then finishes the recording with its length in milliseconds, e.g.
    /// 3.4 s held gives 3400. Only a successful call refills the cooldown mask; an exception is
    /// swallowed and leaves the mask as it was, so no cooldown starts. The overlay and bar are
    /// reset in every case.
    /// </summary>
    void SendVoice()
    {
        Dictionary<string, object> earnEventData = new Dictionary<string, object>();
        TalkingDataGA.OnEvent("mainViewSendSound", earnEventData);

        btnVoiceStart = false;
        voiceTimeDiff = Time.time - voiceTime;
        try
        {
            NetConnection.g_pInstance.PlayerTalkAudio_over(0, (int)(voiceTimeDiff * 1000), voiceRecordInfo);
            voiceMask.fillAmount = 1;
        }
        catch (Exception)
        {

        }
        voiceCenter.gameObject.SetActive(false);
        voiceBar.gameObject.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// PopUp window with a background collider; the DoNothing show mode is handed to the base
    /// window handling.
    /// </summary>
    public override void InitWindowData()
    {
        base.InitWindowData();

        windowData.windowType = UIWindowType.PopUp;
        windowData.showMode = UIWindowShowMode.DoNothing;
        windowData.colliderMode = UIWindowColliderMode.WithBg;
    }

    /// <summary>
    /// Subscribes to the three NetConnection events on every show, and HideWindowDirectly removes
    /// them, so each show must be paired with a hide or the handlers are added twice. Then it
    /// refreshes the voice count, restores the last tab and adds the welcome line once. It also
    /// injects GlobalManager.Instance.tongshaxiaoxi as a system message on every show while that
    /// string is non-empty.
    /// </summary>
    public override void ShowWindow()
    {
        base.ShowWindow();
        NetConnection.g_pInstance.onPlayerChatMsg += OnPlayerChatMsg;
        NetConnection.g_pInstance.onUpdateFriendUI += G_pInstance_onUpdateFriendUI;
        NetConnection.g_pInstance.onNetUpdateUI += new NetEvt_UpdateUI(G_pInstance_onNetUpdateUI);
        voiceCount = AppConfig.g_pInfo.m_nResetFreeAudioTalkCnt;
        // Negative counts display as "0".
        voiceCountLabel.text = voiceCount <= 0 ? "0" : voiceCount.ToString();
        SwitchChatData(curchattype);
        if (!isFirstInit)
        {
            isFirstInit = true;
            AddChatList("欢迎来到小奥电竞世界！", 24, "系统", 0, 0);
        }

        if(!string.IsNullOrEmpty(GlobalManager.Instance.tongshaxiaoxi))
        {
            OnPlayerChatMsg(this, "系统", 0, 24, GlobalManager.Instance.tongshaxiaoxi);
        }
    }

    /// <summary>
    /// Handles only the free-voice-count reset. When the count drops below zero the label still
    /// reads "0", and the coin tween is made visible and replayed from its start.
    /// </summary>
    void G_pInstance_onNetUpdateUI(object sender, bool ok, NetUpdateUICmd cmd, int flag, object data)
    {
        if (cmd == NetUpdateUICmd.Cmd_ResetFreeAudioTalkCnt_null)
        {
            voiceCount = AppConfig.g_pInfo.m_nResetFreeAudioTalkCnt;
            voiceCountLabel.text = voiceCount <= 0 ? "0" : voiceCount.ToString();

            if (voiceCount < 0)
            {
                voiceCoinTween.GetComponent<UILabel>().alpha = 1;
                voiceCoinTween.ResetToBeginning();
                voiceCoinTween.PlayForward();
            }
        }
    }

    /// <summary>
    /// A sent friend message reloads the open conversation, which requires CurrentFriendInfo to be
    /// set. A received message is ignored here. History initialization and friend-info updates
    /// rebuild the friend list, which also switches the view to that list.
    /// </summary>
    void G_pInstance_onUpdateFriendUI(object sender, NetUpdateFriendUICmd flag, object obj1, object obj2)
    {
        Debug.Log("G_pInstance_onUpdateFriendUI");
        if (flag == NetUpdateFriendUICmd.Cmd_UpdateFriendSendMessage_obj_str)
        {
            GetFriendChatHistory();
        }
        else if (flag == NetUpdateFriendUICmd.Cmd_UpdateFriendRecvMessage_null_null)
        {}
        else if (flag == NetUpdateFriendUICmd.Cmd_UpdateFriendChatHistroyInitalized_null_null)
        {
            GetFriendList();
        }
        else if (flag == NetUpdateFriendUICmd.Cmd_UpdateFriendInfo_obj_null)
        {
            GetFriendList();
        }
    }

    /// <summary>
    /// Unsubscribes only while the connection singleton exists. Removing a freshly built
    /// NetEvt_UpdateUI works because delegate removal matches on target and method, not on the
    /// instance.
    /// </summary>
    public override void HideWindowDirectly()
    {
        if (NetConnection.g_pInstance != null)
        {
            NetConnection.g_pInstance.onPlayerChatMsg -= OnPlayerChatMsg;
            NetConnection.g_pInstance.onUpdateFriendUI -= G_pInstance_onUpdateFriendUI;
            NetConnection.g_pInstance.onNetUpdateUI -= new NetEvt_UpdateUI(G_pInstance_onNetUpdateUI);
        }
        base.HideWindowDirectly();
    }

    /// <summary>
    /// Flag 0 carries a string, and flag 1 a RecordInfo whose name and milliseconds are stored.
    /// Other flags add no row but still notify the main menu.
    /// </summary>
    private void OnPlayerChatMsg(object sender,string strSender,int flag,int icon,object obj)
    {
        if (flag == 0) //文字
        {
            AddChatList((string)obj,icon,strSender,flag,0);
        }
        else if (flag == 1)
        {
            APP.RecordInfo s = (APP.RecordInfo)obj;
            AddChatList(s.strRecordName,icon,strSender,flag,s.nMillseconds);

        }
        if (UIMainMenu.instance != null)
        {
            UIMainMenu.instance.OnUpdateChat();
        }
    }

    /// <summary>
    /// Appends one world message, clears every row and refills all of them from history in order.
    /// Count is set before the redraw because ClearData and InitData index rows up to it. labelName
    /// gets a trailing colon for display, while labelNameAC keeps the bare sender name.
    /// </summary>
    void AddChatList(string content, int icon, string labelName, int flag,int voiceTime)
    {
        ChatItem data = new ChatItem();
        data.nFlg = flag;
        data.content = content;
        data.voiceTime = voiceTime;
        data.contentVoice = content;
        data.iconName = string.Format(ICONSPRITENAEM, icon);
        data.labelName = string.Format("{0}:", labelName);
        data.labelNameAC = labelName;
        ChatItemList2.Add(data);

        worldChatList.Count = ChatItemList2.Count;
        ClearData(worldChatList);
        InitData(worldChatList, ChatItemList2);
        worldChatList.Reposition();
    }

    /// <summary>
    /// Passing null runs each chat row's base InitData, which then returns before any chat fields
    /// are read; rows of other types are skipped.
    /// </summary>
    void ClearData(UIList list)
    {
        if (list == null) return;
        for (int i=0;i<list.Count;i++)
        {
            if (list.List[i] as UIChatListItem != null)
            {
                (list.List[i] as UIChatListItem).InitData(null);
            }
        }
    }

    /// <summary>
    /// Row i shows chats[i]. list.List is indexed up to chats.Count, so callers set list.Count to
    /// that size first.
    /// </summary>
    void InitData(UIList list,List<ChatItem> chats)
    {
        for (int i = 0; i < chats.Count; i++)
        {
            if (list.List[i] as UIChatListItem != null)
            {
                (list.List[i] as UIChatListItem).InitData(chats[i]);
            }
        }
    }

    /// <summary>
    /// Same pairing for friend rows, skipping rows that are not UIChatFriendListItem.
    /// </summary>
    void InitData(UIList list, List<FriendItem> friends)
    {
        for (int i = 0; i < friends.Count; i++)
        {
            if (list.List[i] as UIChatFriendListItem != null)
            {
                (list.List[i] as UIChatFriendListItem).InitData(friends[i]);
            }
        }
    }

    /// <summary>
    /// Every switch leaves private chat: the title is cleared and CurrentFriendInfo is nulled, so
    /// input goes to the world channel. The friend tab only requests the full friend list from the
    /// server; the list panel appears when the history or friend-info event arrives and calls
    /// GetFriendList. Names other than the two cases change only that state.
    /// </summary>
    public void SwitchChatData(string buttonName)
    {
        curchattype = buttonName;
        friendChatTitle.text = string.Empty;
        CurrentFriendInfo = null;
        switch (buttonName)
        {
            case "BtnFriend":
                NetConnection.g_pInstance.UpdateFriendList(0,Int32.MaxValue);
                break;
            case "BtnWorld":
                ShowWorldChat();
                break;
        }
    }

    /// <summary>
    /// Builds one row per chat history, using its first message as the preview and TipChatMsg for
    /// the new-message dot, so each history must hold at least one message. friendItemList is
    /// reused and cleared so that no earlier entries remain.
    /// </summary>
    void GetFriendList()
    {
        worldChatList.gameObject.SetActive(false);
        friendList.gameObject.SetActive(true);
        friendChatList.gameObject.SetActive(false);

        List<FriendChatHistory> chatHistories = AppConfig.g_pInfo.GetChatHistoryLst();
        if (friendItemList == null)
            friendItemList = new List<FriendItem>();
        else
            friendItemList.Clear();
        for (int i=0;i<chatHistories.Count;i++)
        {
            FriendItem data = new FriendItem();
            FriendInfo info = chatHistories[i].friendInfo;
            data.content = chatHistories[i].m_lstMsg[0].strMsg;
            data.iconName = string.Format(ICONSPRITENAEM, info.nIconID);
            data.itemName = info.nLevel.ToString();
            data.labelName = info.strNickname;
            data.friendInfo = info;
            data.isnewmsg = chatHistories[i].TipChatMsg();
            friendItemList.Add(data);
        }
        friendList.Count = friendItemList.Count;
        InitData(friendList, friendItemList);
        friendChatList.GetComponent<UIScrollView>().ResetPosition();
        friendList.Reposition();
    }

    /// <summary>
    /// Only toggles visibility; AddChatList keeps the world rows current even while they are
    /// hidden.
    /// </summary>
    void ShowWorldChat()
    {
        worldChatList.gameObject.SetActive(true);
        friendList.gameObject.SetActive(false);
        friendChatList.gameObject.SetActive(false);
    }
    /// <summary>
    /// Opens a private conversation: sets the input target and title, clears the old rows, then
    /// loads that friend's messages.
    /// </summary>
    public void ShowChatFriend(FriendInfo friendInfo)
    {
        CurrentFriendInfo = friendInfo;
        friendChatTitle.text = string.Format("与{0}私聊中...",CurrentFriendInfo.strNickname);
        worldChatList.gameObject.SetActive(false);
        friendList.gameObject.SetActive(false);
        friendChatList.gameObject.SetActive(true);
        ClearData(friendChatList);
        GetFriendChatHistory();
    }
    /// <summary>
    /// Hides the chat window through UIManager.
    /// </summary>
    public void ShowChatContent()
    {
        UIManager.GetInstance().HideWindow(WindowID.WindowID_Chat, null);
    }

    /// <summary>
    /// Finds the history whose strFriendID matches the open friend's strUserID, marks it all read
    /// and shows its messages in order; with no match the list becomes empty. Each message takes
    /// the player's own icon and nickname or the friend's, chosen by IsMySendMessage. Every row
    /// here is a text row (nFlg 0).
    /// </summary>
    void GetFriendChatHistory()
    {
        List<FriendChatHistory> chatHistories = AppConfig.g_pInfo.GetChatHistoryLst();
        List<FriendChatMsg> friendMsgs = new List<FriendChatMsg>();
        for (int i = 0; i < chatHistories.Count; i++)
        {
            if (chatHistories[i].strFriendID == CurrentFriendInfo.strUserID)
            {
                friendMsgs = chatHistories[i].m_lstMsg;
                chatHistories[i].SetAllRead();
                break;
            }
        }
        if (chatItemList3 != null)
            chatItemList3.Clear();
        for (int i = 0; i < friendMsgs.Count; i++)
        {
            ChatItem data = new ChatItem();
            FriendChatMsg msg = friendMsgs[i];
            data.nFlg = 0;
            data.content = msg.strMsg;
            bool issendmsg = friendMsgs[i].IsMySendMessage();
            data.iconName = string.Format(ICONSPRITENAEM, issendmsg ? AppConfig.g_pInfo.nIconID : CurrentFriendInfo.nIconID);
            data.labelName = issendmsg ? AppConfig.g_pInfo.NickName : CurrentFriendInfo.strNickname;
            data.labelNameAC = data.labelName;
            chatItemList3.Add(data);
        }
        friendChatList.Count = chatItemList3.Count;
        InitData(friendChatList, chatItemList3);
        friendChatList.Reposition();
    }

    /// <summary>
    /// Replays the TweenPosition on this window's own object from its start.
    /// </summary>
    public void ShowChatViewTween()
    {
        TweenPosition tweenPos = gameObject.GetComponent<TweenPosition>();
        tweenPos.ResetToBeginning();
        tweenPos.PlayForward();
    }
}


/// <summary>
/// Data for one friend row: the preview text, the friend it opens and whether to show the unread
/// dot.
/// </summary>
public class FriendItem : Item
{
    public string content;
    public FriendInfo friendInfo;
    public bool isnewmsg;
}


/// <summary>
/// Friend list row; clicking its background opens that friend's conversation in the parent UIChat.
/// </summary>
public class UIChatFriendListItem : UIListItem
{
    UILabel contentLabel;
    UILabel levelLabel;
    GameObject openButton;
    FriendItem friendData;
    GameObject reddot;

    UIChat uichat;

    public override void Awake()
    {
        base.Awake();

        contentLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "Content_Label");
        openButton = GameUtility.FindDeepChild(gameObject, "Bg_Sprite").gameObject;
        reddot = GameUtility.FindDeepChild(gameObject, "Reddot").gameObject;
        UIEventListener.Get(openButton).onClick = (GameObject go) =>
           {
               OpenChatList();
           };
    }

    public override void InitData(Item data)
    {
        base.InitData(data);

        if (data == null)
            return;
        friendData = data as FriendItem;
        // The preview keeps at most six characters and then appends dots, e.g. "good morning"
        // becomes "good m......" and "hi" becomes "hi......".
        contentLabel.text = string.Format("{0}......", friendData.content.Length > 6 ? friendData.content.Substring(0, 6) : friendData.content);
        reddot.SetActive(friendData.isnewmsg);
    }
    /// <summary>
    /// The parent UIChat is looked up on the first click and cached; the dot is hidden locally
    /// without waiting for a refresh.
    /// </summary>
    void OpenChatList()
    {
        if (uichat == null)
            uichat = GetComponentInParent<UIChat>();
        uichat.ShowChatFriend(friendData.friendInfo);
        reddot.SetActive(false);
    }
}

/// <summary>
/// Chat text box; sends to the friend in the parent's CurrentFriendInfo, or to the world channel
/// when no friend is open.
/// </summary>
[RequireComponent(typeof(UIInput))]
public class UIChatInput : MonoBehaviour
{

    UIInput mInput;
    UIChat uichat;
    /// <summary>
    /// Never changed here, so both methods always proceed.
    /// </summary>
    bool input = true;

    void Start()
    {
        mInput = GetComponent<UIInput>();
        // Limits the input display to one line.
        mInput.label.maxLineCount = 1;
    }

    public void OnSubmit()
    {
        if (!input)
            return;
        // NGUI symbol markup is stripped first, so input made only of markup counts as empty and
        // is ignored, leaving the box's contents in place.
        string text = NGUIText.StripSymbols(mInput.value);
        if (!string.IsNullOrEmpty(text))
        {
            mInput.value = string.Empty;
            if (uichat == null)
                uichat = GetComponentInParent<UIChat>();
            if (uichat.CurrentFriendInfo == null)
            {
                NetConnection.g_pInstance.PlayerTalkString(0, text);
            }
            else
            {
                NetConnection.g_pInstance.FriendTalk_String(uichat.CurrentFriendInfo, text);
            }
        }
    }
    /// <summary>
    /// Appends an emoji code as "#e" plus the sprite name; chat rows recognise it only when the
    /// name is three digits, e.g. "#e012".
    /// </summary>
    public void InsertEmotion(string spriteName)
    {
        if (!input)
            return;
        mInput.value += string.Format("#e{0}", spriteName);
    }
}

/// <summary>
/// One chat row: content is the text or voice record name, contentVoice is the clip passed to
/// PlayerRecord, nFlg is 0 for text or 1 for voice, and voiceTime is in milliseconds.
/// </summary>
public class ChatItem:Item
{
    public string content;
    public string contentVoice;
    public int nFlg;
    public int voiceTime;
}

/// <summary>
/// Chat row: places the content after the sender name, swaps emoji codes for placeholders and
/// overlays sprites on them, or shows a sized voice button that plays the clip.
/// </summary>
public class UIChatListItem : UIListItem
{
    /// <summary>
    /// Seven-character placeholder that replaces each five-character emoji code; its ampersand
    /// marks where the sprite is centred.
    /// </summary>
    const string space = "   &   ";
    /// <summary>
    /// Content width from the prefab, captured once so that each InitData subtracts the name width
    /// from the original value rather than from an already shrunk one.
    /// </summary>
    int contentwidth = 0;
    List<Vector3> ePosList;
    List<int> eList;

    public UISprite motionSpritePrefab;
    UILabel contentLabel;
    UIButton VoiceBtn;
    UILabel VoiceBtnLabel;
    UISprite voiceBtnSprite;
    UISprite[] voiceSprite;
    ChatItem chatData;
    /// <summary>
    /// InitData does nothing until Awake has run and cached the widgets.
    /// </summary>
    public bool inited = false;

    public override void Awake()
    {
        base.Awake();
        contentLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "Content_Label");
        VoiceBtn = GameUtility.FindDeepChild<UIButton>(gameObject, "VoiceBtn");
        VoiceBtnLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "VoiceBtn/Label");
        voiceBtnSprite = GameUtility.FindDeepChild<UISprite>(gameObject,"VoiceBtn/Background");
        // The result also holds Background's own sprite; ShowVoiceAnimation toggles only indices
        // from 1 up.
        voiceSprite = voiceBtnSprite.GetComponentsInChildren<UISprite>();
        ePosList = new List<Vector3>();
        eList = new List<int>();
        inited = true;
        contentwidth = contentLabel.width;
    }

    public override void InitData(Item data)
    {
        if (!inited) return;
        base.InitData(data);

        if (data == null)
            return;
        chatData = data as ChatItem;

        // Content starts 5 units right of the name's end and loses the name's width, e.g. a
        // 400-wide label after an 80-wide name becomes 320 wide.
        contentLabel.transform.localPosition = NameLabel.transform.localPosition + Vector3.right * NameLabel.width + Vector3.right*5f;
        contentLabel.width = contentwidth - NameLabel.width;
        if (chatData.nFlg == 0)
        {
            string temptext = chatData.content;
            ReplaceSpace(ref temptext);

            contentLabel.text = temptext;
            CalculateExpressionPos();
            VoiceBtn.gameObject.SetActive(false);
            IconSprite.spriteName = NameLabel.text == "系统："?"btn_youxinei_TX24": chatData.iconName;
        }
        else if (chatData.nFlg == 1)
        {
            contentLabel.gameObject.SetActive(false);
            VoiceBtn.gameObject.SetActive(true);
            // Whole seconds only: 12500 ms shows 12''.
            VoiceBtnLabel.text = chatData.voiceTime / 1000 + "''";
            // 75 plus 10 per second, clamped to 75..500, so 12 s gives 195 and 60 s would give
            // 675, clamped to 500.
            voiceBtnSprite.width = Mathf.Clamp(75 + chatData.voiceTime / 1000 * 10, 75, 500);

            // Assigned with = so that a reused row replaces the previous clip's handler instead of
            // adding another. A click lowers game sound for the clip's length, plays the clip and
            // animates the bars for its whole seconds.
            UIEventListener.Get(VoiceBtn.gameObject).onClick = (GameObject go) =>
            {
                StartCoroutine(WaitMsg(chatData.voiceTime));

                AppConfig.g_pInfo.PlayerRecord(chatData.contentVoice);
                StartCoroutine(ShowVoiceAnimation(chatData.voiceTime / 1000));
            };
        }
        // Runs for voice rows too, rebuilding the overlay from whatever ePosList holds.
        ShowEmotionSprite();
    }

    /// <summary>
    /// Lowers game sound to 0.3 during playback and restores it after waitTime milliseconds, e.g.
    /// 3400 waits 3.4 s.
    /// </summary>
    IEnumerator WaitMsg(float waitTime)
    {
        AudioManager.GetInstance.ChangeSoundVolume(0.3f);
        yield return new WaitForSeconds(waitTime/1000f);
        AudioManager.GetInstance.ResetSoundVolume();
    }

    /// <summary>
    /// Mirrors the row for the player's own messages, detected by labelName equal to the nickname.
    /// The voice button, icon and name move to the right side, and the button, its label and the
    /// icon flip horizontally.
    /// </summary>
    void CalculateItemPosition()
    {   
        bool ismyself = chatData.labelName == AppConfig.g_pInfo.NickName ? true : false;
        Vector3 tempposition = VoiceBtn.transform.localPosition;
        if (ismyself)
            tempposition.x = 60;
        else
            tempposition.x = -125;

        VoiceBtn.transform.localPosition = tempposition;
        QufanScale(VoiceBtn.GetComponent<UIWidget>(), ismyself);
        QufanScale(VoiceBtnLabel, ismyself);

        tempposition = IconSprite.transform.localPosition;
        if (ismyself)
            tempposition.x = 145;
        else
            tempposition.x = -215;

        IconSprite.transform.localPosition = tempposition;
        QufanScale(IconSprite, ismyself);

        tempposition = NameLabel.transform.localPosition;
        if (ismyself)
        {
            tempposition.x = 105;
            NameLabel.rawPivot = UIWidget.Pivot.Right;
        }
        else
        {
            tempposition.x = -170;
            NameLabel.rawPivot = UIWidget.Pivot.Left;
        }
        NameLabel.transform.localPosition = tempposition;

        tempposition = contentLabel.transform.localPosition;
        if (ismyself)
            tempposition.x = -235;
        else
            tempposition.x = -160;
        contentLabel.transform.localPosition = tempposition;   
    }

    /// <summary>
    /// Flips a widget horizontally with x scale -1 when ismyself, else sets it back to 1; y and z
    /// keep their values.
    /// </summary>
    void QufanScale(UIWidget widget,bool ismyself)
    {
        if (widget == null)
            return;
        Vector3 sca = widget.transform.localScale;
        if (ismyself)
            sca.x = -1f;
        else
            sca.x = 1f;

        widget.transform.localScale = sca;
    }

    /// <summary>
    /// Scans for "#e" followed by three more characters. When those parse as an integer, the
    /// five-character code becomes the seven-character placeholder and length is refreshed.
    /// Example: "hi#e012!" becomes "hi   &amp;   !" with eList [12]. A code of 000 is still
    /// replaced but adds no entry; a code that does not parse is left as typed.
    /// </summary>
    void ReplaceSpace(ref string text)
    {
        eList.Clear();
        int length = text.Length;
        for (int i=0;i<length;i++)
        {
            if (text[i] == '#' && i + 4 < length && text[i + 1] == 'e')
            {
                string nums = text.Substring(i + 2, 3);
                int num = 0;
                if (Int32.TryParse(nums, out num))
                {
                    text = text.Remove(i, 5);
                    text = text.Insert(i, space);
                    length = text.Length;
                }
                if (num != 0)
                    eList.Add(num);
            }
        }
    }
    
    /// <summary>
    /// Lays the text out with NGUI's static NGUIText state, set here to the label's font and left
    /// alignment. For the n-th ampersand it records the centre of that character's two vertices and
    /// carries the n-th emoji number in z, so ampersands and codes are matched by order.
    /// </summary>
    void CalculateExpressionPos()
    {
        NGUIText.dynamicFont = contentLabel.trueTypeFont;
        string t = contentLabel.text;
        t = NGUIText.StripSymbols(t);
        // Figure out the character positions and vertex indices
        BetterList<Vector3> verts = new BetterList<Vector3>();
        BetterList<int> indices = new BetterList<int>();
        NGUIText.alignment = NGUIText.Alignment.Left;
        NGUIText.PrintExactCharacterPositions(t, verts, indices);
        int start = 0;
        ePosList.Clear();
        for (int i = 0; i < eList.Count; i++)
        {
            int vi = t.IndexOf("&", start);
            start = vi + 1;

            // Each character contributes two corner vertices, so character vi's pair sits at vi*2
            // and vi*2+1.
            Vector3 v0 = verts[vi * 2];
            Vector3 v1 = verts[vi * 2 + 1];
            Vector3 ePos = new Vector3(0.5f * (v1.x + v0.x), 0.5f * (v1.y + v0.y), eList[i]);

            ePosList.Add(ePos);
        }
    }

    /// <summary>
    /// DestroyImmediate removes the old container at once, so the new one of the same name is the
    /// only Motion child found later. Each sprite sits at its placeholder centre, shifted by the
    /// content label's position, 1 unit left and 12 up; a z of 12 gives sprite name "012".
    /// </summary>
    void ShowEmotionSprite()
    {
        Transform motionObj = base.transform.FindChild("Motion");
        if (motionObj != null)
        {
            DestroyImmediate(motionObj.gameObject);
        }
        motionObj = new GameObject("Motion").transform;
        motionObj.parent = this.transform;
        motionObj.localPosition = Vector3.zero;
        motionObj.localScale = Vector3.one;
        for (int i = 0; i < ePosList.Count; i++)
        {
            UISprite emotionObj = GameObject.Instantiate<UISprite>(motionSpritePrefab);
            emotionObj.transform.parent = motionObj;
            emotionObj.transform.localScale = Vector3.one;
            Vector3 targetPos = new Vector3(
                contentLabel.transform.localPosition.x + ePosList[i].x - 1f,
                contentLabel.transform.localPosition.y + ePosList[i].y+12f,
                0f);
            emotionObj.transform.localPosition = targetPos;   
            UISprite emotionSprite = emotionObj.GetComponent<UISprite>();
            Vector3 current= ePosList[i];
            emotionSprite.spriteName = current.z.ToString().PadLeft(3, '0');
            emotionObj.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Each cycle lights the child sprites one at a time 0.5 s apart, then turns them all off, and
    /// deducts 0.5 s per toggled sprite (at least 0.1) from time. With Length 4 and 5 s, each cycle
    /// costs 1.5 s, giving four cycles: 5, 3.5, 2, 0.5, then -1.
    /// </summary>
    IEnumerator ShowVoiceAnimation(float time)
    {
        while (time > 0)
        {
            time -= Mathf.Max(0.5f * (voiceSprite.Length - 1), 0.1f);
            for (int i = 1; i < voiceSprite.Length; i++)
            {
                voiceSprite[i].enabled = true;
                yield return new WaitForSeconds(0.5f);
            }
            for (int i = 1; i < voiceSprite.Length; i++)
            {
                voiceSprite[i].enabled = false;
            }
        }
    }
}


/// <summary>
/// Plays a short emoji animation: the setter picks the base name, enabling the object starts a
/// height tween and a two-frame flip, and Update deactivates it after about 1.5 s.
/// </summary>
public class UIEmotiongif:MonoBehaviour
{
    TweenHeight emotionTween;
    UISprite emotionSprite;
    /// <summary>
    /// Seconds between frame changes.
    /// </summary>
    float fireRate = 0.2f;
    bool active = false;
    int index = 1;
    string emotionName;

    float startTime;
    float nextTime;

    public string EmotionSpriteName
    {
        set
        {
            if (emotionSprite == null)
            {
                emotionSprite = GetComponent<UISprite>();
            }
            emotionSprite.spriteName = value;
            // The first four characters form the frame base, e.g. a sprite named "abcd5" yields
            // "abcd", animated as "abcd1" and "abcd2".
            emotionName = emotionSprite.spriteName.Substring(0, 4);

            gameObject.SetActive(true);
        }
    }

    void Start()
    {
        emotionTween = GetComponent<TweenHeight>();
        emotionSprite = GetComponent<UISprite>();
    }
    /// <summary>
    /// Resets the frame clock on each activation. Prefix e gets a square sprite tweened from height
    /// 2 to 80, prefix y an aspect of 2.46 tweened from 2 to 30, and other prefixes replay the
    /// tween as configured. emotionTween is set only in Start, which Unity runs after the first
    /// OnEnable, so the first activation skips the tween block.
    /// </summary>
    void OnEnable()
    {
        index = 1;
        startTime = Time.time;
        nextTime = Time.time;
        if (emotionTween != null)
        {
            if (emotionName.StartsWith("e"))
            {
                emotionSprite.aspectRatio = 1;
                emotionTween.from = emotionSprite.height = 2;
                emotionTween.to = 80;
            }
            else if (emotionName.StartsWith("y"))
            {
                emotionSprite.aspectRatio = 2.46f;
                emotionTween.from = emotionSprite.height = 2;
                emotionTween.to = 30;
            }
            emotionTween.ResetToBeginning();
            emotionTween.PlayForward();
        }
        active = true;
    }
    void OnDisable()
    {
        active = false;
    }
    /// <summary>
    /// Frames 1 and 2 alternate every fireRate seconds; when index reaches 3 it resets in that
    /// frame without a sprite change. nextTime advances only on frame changes, so the object
    /// deactivates at the first change scheduled 1.5 s or more after activation.
    /// </summary>
    void Update()
    {
        if (active)
        {
            if (index < 3)
            {
                if (Time.time > nextTime)
                {
                    nextTime = Time.time + fireRate;
                    emotionSprite.spriteName = emotionName + index;
                    index++;
                }
            }
            else
            {
                index = 1;
            }
            if (nextTime - startTime >= 1.5f)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
