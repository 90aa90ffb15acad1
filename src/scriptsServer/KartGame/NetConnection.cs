/*
 * Keeps the client's links to three servers (login, match and game) and turns their traffic into
 * events and AppConfig updates for the rest of the app. Each link is an INetBridge stored in
 * m_pConnection at a SrvIndex_* slot. A bridge owns one socket, tracks whether it is connected,
 * sends its own handshake when the connect succeeds, and pings on a timer. Every socket is created
 * with the same protocol queue, which Update drains a few items per frame into doDispatchProtocol;
 * there each message id is parsed and forwarded. Play moves from login to match to game and back
 * to login by closing every socket and opening the next link, while two coroutines force a
 * disconnect if the server goes quiet during scene entry or after the finish.
 */
using APP;
using APP.MiniGame;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

#region disable warning 0067
#pragma warning disable 67
#endregion 

/// <summary>
/// Lives as one persistent component: Awake keeps only the first instance in g_pInstance, and
/// initOnce marks it to survive scene loads. Bridges call back into it through
/// INetEvtHandler.onConnectionException, and every other part of the app reaches it through
/// g_pInstance.
/// </summary>
public class NetConnection : MonoBehaviour, INetEvtHandler
{
    #region define

    /// <summary>
    /// Link state kept by each bridge: waiting before any connect result, connection after a zero
    /// result code, reconnection after a non-zero one. IsSocketAvailable lets requests through only
    /// in the connection state, so requests made while waiting or after an error are dropped.
    /// </summary>
    public enum netConnState
    {
        waiting,
        connection,
        reconnection,
    }

    /// <summary>
    /// Base link to one server. It owns at most one socket at a time and forwards each connect
    /// result to the owning NetConnection before updating its own state. Subclasses override
    /// onConnectionException to send a handshake on success and UpdateDelta to run a ping timer.
    /// </summary>
    public class INetBridge : INetEvtHandler
    {
        /// <summary>
        /// Ping period in seconds for the login bridge. The game bridge uses its own fixed 10.5 s
        /// instead of this value.
        /// </summary>
        public const float g_fMxPingDelta = 15;

        /// <summary>
        /// Replaced on every ConnectToSrv and set to null by CloseSocket. NetConnection compares it
        /// with the sender of a connection error to find which slot failed, and request methods
        /// call it directly once IsSocketAvailable is true.
        /// </summary>
        public CaltefenDispatchSocket m_pSocket;
        public readonly string strIpEndPoint;
        protected netConnState m_nSocketState;
        protected readonly NetConnection m_pNetMsgHandler;

        /// <summary>
        /// A new bridge starts in the waiting state with no socket; nothing connects until
        /// ConnectToSrv is called.
        /// </summary>
        public INetBridge(string strEndPoint, NetConnection pNetMsgHandler)
        {
            this.strIpEndPoint = strEndPoint;
            this.m_pNetMsgHandler = pNetMsgHandler;
            this.m_nSocketState = netConnState.waiting;
        }
        public bool IsSocketAvailable()
        {
            return this.m_nSocketState == netConnState.connection;
        }
        /// <summary>
        /// Closes any earlier socket before creating a new one, so a bridge never holds two live
        /// sockets. The state goes back to waiting until the socket reports through
        /// onConnectionException. The owner's shared queue is passed in, so replies on this link
        /// land in the same queue as those of every other link.
        /// </summary>
        public virtual void ConnectToSrv()
        {
            if (this.m_pSocket != null)
            {
                this.m_pSocket.CloseSocket(1);
            }
            this.m_pSocket = new CaltefenDispatchSocket(this, this.m_pNetMsgHandler.m_pQuenedProtocol);
            this.m_nSocketState = netConnState.waiting;
            this.m_pSocket.ConnectToSrv2(this.strIpEndPoint);
        }

        /// <summary>
        /// A zero code means the connect succeeded. The owner is told first, so on failure it can
        /// match pSender against m_pSocket and queue the error before this bridge's state changes
        /// to reconnection.
        /// </summary>
        public virtual void onConnectionException(object pSender, int nErrCode, Exception e, string strInnerMsg, object pData)
        {
            m_pNetMsgHandler.onConnectionException(pSender, nErrCode, e, strInnerMsg, pData);
            if (nErrCode == 0)
            {
                this.m_nSocketState = netConnState.connection;
            }
            else
            {
                this.m_nSocketState = netConnState.reconnection;
            }
        }
        /// <summary>
        /// Per-frame hook called from _doNetMsg with the frame time in seconds; the base link does
        /// nothing here.
        /// </summary>
        public virtual void UpdateDelta(float fDelta)
        {

        }

        /// <summary>
        /// Can be called more than once: the socket is closed and cleared only if present, and the
        /// state always ends as waiting, so IsSocketAvailable is false afterwards.
        /// </summary>
        public virtual void CloseSocket()
        {
            if (m_pSocket != null)
            {
                this.m_pSocket.CloseSocket(1);
                this.m_pSocket = null;
            }
            this.m_nSocketState = netConnState.waiting;
        }
    }
    /// <summary>
    /// Login link: on a successful connect it sends the device login, then keeps the link alive
    /// with a ping roughly every g_fMxPingDelta seconds while connected.
    /// </summary>
    protected class NetBridge_Login : INetBridge
    {
        /// <summary>
        /// Seconds counted since the last ping. It lives on the bridge object, so it carries over
        /// when the same bridge reconnects.
        /// </summary>
        private float m_fPingDelta;
        public NetBridge_Login(string strEndPoint, NetConnection pNetMsgHandler)
            : base(strEndPoint, pNetMsgHandler)
        {

        }

        /// <summary>
        /// Runs the base handling first, so the state is already connection when the login request
        /// below goes out.
        /// </summary>
        public override void onConnectionException(object pSender, int nErrCode, Exception e, string strInnerMsg, object pData)
        {
            base.onConnectionException(pSender, nErrCode, e, strInnerMsg, pData);
            if (nErrCode == 0)
            {
                //send you mime,channel etc.
                APP.AppConfig appCfg = APP.AppConfig.g_pInfo;
                string strDevMime = appCfg.DevId;
                int nChannel = appCfg.nChannelVersion;
                int nBY2Ver = appCfg.nAppVersion;
                Debug.LogFormat("login to srv:{0} dev mime:{1}", appCfg.strLoginSrvEndPt, appCfg.DevId);
                // The login request carries the device id, channel version and app version read
                // from AppConfig.
                m_pSocket.LoginSrv(strDevMime, nChannel, nBY2Ver);

                const float fTime = 10.5f;
                // Raising the timer to 10.5 s on connect makes the first ping come about 4.5 s
                // later rather than after a full 15 s; a timer already above 10.5 is left alone,
                // so this only ever shortens the wait.
                if (this.m_fPingDelta < fTime)
                {
                    this.m_fPingDelta = fTime;
                }

            }
        }
        public override void UpdateDelta(float fDelta)
        {
            base.UpdateDelta(fDelta);

            // The timer only runs while connected; in waiting or reconnection no time accumulates.
            if (this.m_nSocketState == netConnState.connection)
            {
                this.m_fPingDelta += fDelta;
                // Strictly greater than 15 and reset to 0, so pings are spaced just over 15 s
                // apart. At a steady 0.02 s per frame that is about 751 frames.
                if (this.m_fPingDelta > g_fMxPingDelta)
                {
                    this.m_fPingDelta = 0;
                    // No ping is sent while 32 or more messages are blocked on the socket. The
                    // timer has already been reset, so the next attempt waits a full period.
                    if (m_pSocket.GetBlockMsgCnt() < 32)
                    {
                        this.m_pSocket.PingServer(11047);
                    }
                }
            }
        }

        public override void CloseSocket()
        {
            base.CloseSocket();
        }

    }
    /// <summary>
    /// Match link. One of the two constructors stores either an ArenaItem or a ParentTableData, and
    /// once connected the bridge sends the match request that fits the one it holds.
    /// </summary>
    protected class NetBridge_Match : INetBridge
    {
        /// <summary>
        /// Set only by the ArenaItem constructor; it stays null when the bridge is built from match
        /// table data.
        /// </summary>
        protected ArenaItem m_pArenaItem;
        /// <summary>
        /// Set only by the ParentTableData constructor; it stays null when the bridge is built from
        /// an arena item.
        /// </summary>
        protected ParentTableData m_pMatchData;

        public NetBridge_Match(string strEndPoint, ArenaItem pItem, NetConnection pNetMsgHandler)
            : base(strEndPoint, pNetMsgHandler)
        {
            this.m_pArenaItem = pItem;
        }
        public NetBridge_Match(string strEndPoint, ParentTableData pItem, NetConnection pNetMsgHandler)
            : base(strEndPoint, pNetMsgHandler)
        {
            this.m_pMatchData = pItem;
        }
        /// <summary>
        /// On success the request depends on what was stored: an arena item wins, then match data.
        /// With neither, the bridge only calls onEndMatchStart on the shared instance and sends
        /// nothing.
        /// </summary>
        public override void onConnectionException(object pSender, int nErrCode, Exception e, string strInnerMsg, object pData)
        {
            base.onConnectionException(pSender, nErrCode, e, strInnerMsg, pData);
            if (nErrCode == 0)
            {
                if (m_pArenaItem != null)
                {
                    //send match command
                    MatchedRacerInfo racerInfo = AppConfig.g_pInfo.MkMyMatchInfo(this.m_pArenaItem);
                    // MatchRacer takes the arena's match mode together with the local racer info
                    // built for that arena.
                    m_pSocket.MatchRacer(m_pArenaItem.strMatchMode, ref racerInfo);
                }
                else if (m_pMatchData != null)
                {
                    MatchedRacerInfo racerInfo = AppConfig.g_pInfo.MkMyMatchInfo(null);
                    // Ids containing that token, or equal to that one id, are matched with
                    // MatchRacer; any other id joins an existing match with JoinMatch. In both
                    // cases the racer info is built without an arena item.
                    if (m_pMatchData.Id.Contains("xunhuisai") || m_pMatchData.Id == "c5_shangjin_1")
                    {
                        m_pSocket.MatchRacer(m_pMatchData.Id, ref racerInfo);
                    }
                    else
                    {
                        m_pSocket.JoinMatch(m_pMatchData.Id, ref racerInfo);
                    }
                }
                else if (NetConnection.g_pInstance.onEndMatchStart != null)
                {
                    NetConnection.g_pInstance.onEndMatchStart.Invoke();
                }
            }
        }
        public override void CloseSocket()
        {
            base.CloseSocket();
        }
    }

    /// <summary>
    /// Game link: on a successful connect it enters the game server with the user id, the current
    /// room and the serialized competitor data, then pings every 10.5 s while connected.
    /// </summary>
    protected class NetBridge_Game : INetBridge
    {
        /// <summary>
        /// Seconds since the last game ping; like the login timer it carries over reconnects of the
        /// same bridge.
        /// </summary>
        private float m_fPingDelta;
        public NetBridge_Game(string strEndPoint, NetConnection pNetMsgHandler)
            : base(strEndPoint, pNetMsgHandler)
        {

        }
        public override void UpdateDelta(float fDelta)
        {
            base.UpdateDelta(fDelta);

            if (this.m_nSocketState == netConnState.connection)
            {
                this.m_fPingDelta += fDelta;
                // The period here is a literal 10.5 s, separate from g_fMxPingDelta, and unlike
                // the login link there is no blocked-message check before pinging.
                if (this.m_fPingDelta > 10.5f)
                {
                    this.m_fPingDelta = 0;
                    this.m_pSocket.PingServer(2001);
                }
            }
        }
        public override void onConnectionException(object pSender, int nErrCode, Exception e, string strInnerMsg, object pData)
        {
            base.onConnectionException(pSender, nErrCode, e, strInnerMsg, pData);
            if (nErrCode == 0)
            {
                APP.AppConfig appCfg = AppConfig.g_pInfo;

                // The competitor data is serialized afresh on every successful connect and sent as
                // raw bytes with the enter request.
                byte[] pMyCompetitorData = appCfg.SerializeMyCompetitorInfo();

                m_pSocket.EnterGameSrv(appCfg.UserID, appCfg.pCurrentRoom, pMyCompetitorData);

                const float fTime = 12f;
                // Setting the timer to 12 s, already above the 10.5 s threshold, makes the first
                // ping go out on the very next UpdateDelta after connecting.
                if (this.m_fPingDelta < fTime)
                {
                    this.m_fPingDelta = fTime;
                }
            }
        }
        public override void CloseSocket()
        {
            base.CloseSocket();
        }
    }
    #endregion

    #region member

    /// <summary>
    /// Counts login replies (11001) in this run. Any connection error resets it to 0, so the
    /// first-login requests in the 11001 handler run again after a reconnect; onLocatedMyself sends
    /// location only while it is at least 1.
    /// </summary>
    protected int m_nRunTmLoginCnt; //how many times login succeeded
    /// <summary>
    /// One bridge per SrvIndex_* slot, null while that link is closed. onConfigLoaded creates the
    /// array; most request methods index it without a null check, so they rely on that having run
    /// first.
    /// </summary>
    protected INetBridge[] m_pConnection;
    /// <summary>
    /// Protocols received on every link, created once in initOnce and handed to each new socket.
    /// _doNetMsg locks it while dequeuing on the main thread.
    /// </summary>
    protected Queue<CaltefenDispatchSocket.ProtocolData> m_pQuenedProtocol;
    /// <summary>
    /// Plain delegate, not an event. The match bridge calls it when it connects with neither an
    /// arena item nor match data.
    /// </summary>
    public Action onEndMatchStart;

    /// <summary>
    /// Slot indices into m_pConnection. The chat methods add nFlg to SrvIndex_Login, so nFlg 0
    /// selects the login link and 2 would select the game link.
    /// </summary>
    public const int SrvIndex_Login = 0;
    public const int SrvIndex_Match = 1;
    public const int SrvIndex_Game = 2;

    /// <summary>
    /// Set by the first Awake and cleared in OnApplicationQuit; other code reaches the connection
    /// through it.
    /// </summary>
    public static NetConnection g_pInstance;
    public QRScanner m_pQRScanner;
    /// <summary>
    /// Race start time read from message 2009 and sent back with CompleteRace; it stays 0 until
    /// that message arrives with a payload.
    /// </summary>
    public ulong startTime;
    /// <summary>
    /// Last measured ping round trip in milliseconds, taken from the 11048 or 2002 replies. It is 0
    /// until the first reply, which GetNetDelay treats as the best case.
    /// </summary>
    protected float m_fNetDelta;
    /// <summary>
    /// Login address from the web config. onConfigLoaded copies it into AppConfig only when it is
    /// not empty.
    /// </summary>
    public string m_strLoginAddress;
    #endregion

    #region event
    /// <summary>
    /// Events are raised on the main thread from doDispatchProtocol or from the request methods.
    /// Every raise checks for null first, so having no subscriber is allowed.
    /// </summary>
    public event NetEvt_OnUserLogin onUserLogin;
    public event NetEvt_JoinSuccessUpdate onJoinSuccess;
    public event NetEvt_CancelMatch onCancelMatch;
    public event NetEvt_EndMatch onEndMatch;
    public event NetEvt_FetchMatchRecord onFetchMatchRecord;
    public event NetEvt_TourMatchUnlock onTourMatchUnlock;
    public event NetEvt_OnRoomMatched onRoomMatched;
    public event NetEvt_LoadGameScene loadGameScene;
    public event NetEvt_OnSceneLoadingSynced onSceneLoadingSynced;
    public event NetEvt_OnEnterScene onEnterScene;
    public event NetEvt_RacerGoGoGo onRacerGoGoGo;
    public event NetEvt_OnUpdateRacersInfo onUpdateRacersInfo;
    public event NetEvt_OnUpdateRacersInfo2 onUpdateRacersInfo2;
    public event NetEvt_OnItemContacted onItemContacted;
    public event NetEvt_OnMatchReward onMatchReward;
    public event NetEvt_OnMatchEnd onMatchEnd;

    public event NetEvt_OnAwardPrizes OnAwardPrizes;
    public event NetEvt_OnRacerCompleted onRacerCompleted;
    public event NetEvt_UpdateUI onNetUpdateUI;
    public event NetEvt_PlayerChat onPlayerChatMsg;
    public event NetEvt_UpdateAnnounce onUpdateAnnounce;
    public event NetEvt_ConnectionLost onConnectionLost;
    public event NetEvt_RacerOffline onRacerOffline;
    public event NetEvt_OnMatchCanceled onMatchCanceled;
    public event NetEvt_InsufficientBalance onInsufficientBalance;
    public event NetEvt_RacerBidding onRacerBidding;
    public event NetEvt_UpdateFriendUI onUpdateFriendUI;

    public event NetEvt_UpdateStakeEndTime onUpdateStakeEndTime;
    public event NetEvt_UpdateStakePut onUpdateStakePut;
    public event NetEvt_UpdateStakeOverItem onUpdateStakeOverItem;
    public event NetEvt_UpdateStakeOverInfo onUpdateStakeOverInfo;
    public event NetEvt_UpdateGuideStep onUpdateGuideStep;
    public event NetEvt_CoverUpdate onUpdateCover;
    public event NetEvt_UpdateBountyRemainNum onUpdateBountyNum;
    public event NetEvt_UpdateCompetitionOnLineNum onUpdateCompetitionOnLineNum;
    public event NetEvt_EnterCondition onUpdateEnterCondition;
    public event NetEvt_UpgradeCarAttribute onUpgradeCarAttribute;
    public event NetEvt_UpgradeCarStair onUpgradeCarStair;
    public event NetEvt_UpgradePlayerMessage IonUpdatePlayerMessage;
    public event NetEvt_GetRechargeReward IUpdateGetRechargeReward;
    public event NetEvt_UpdateRechargeReward IUpdateRechargeReward;
    public event NetEvt_UpdateFirstPackage IUpdateFirstPackage;



    #endregion

    #region function and member about connection

    /// <summary>
    /// Arms the game-end timeout after the local racer finishes. The wait is 30 s by default and
    /// becomes the road's end-wait timeout plus 8 s when a road is set; a 20 s timeout gives 28 s.
    /// </summary>
    internal void startCountDown_GameEnd()
    {
        // Stopping first means a second call restarts the timer instead of running two timers side
        // by side.
        stopCountDown_GameEnd(); //force reset

        float fCountDown = 30f; //wait the srv reply at most 30 sec,if not closed.game will close socket active
        if (AppConfig.g_pInfo.pCurrentRoom != null &&
            AppConfig.g_pInfo.pCurrentRoom.pCurrentRoad != null)
        {
            fCountDown = AppConfig.g_pInfo.pCurrentRoom.pCurrentRoad.m_fEndWaitTimeout + 8;
        }

        // Started by name so that stopCountDown_GameEnd can stop it with StopCoroutine(string),
        // which only reaches coroutines started through the string overload.
        StartCoroutine("_countDownOffline", fCountDown);
    }
    internal void stopCountDown_GameEnd()
    {
        StopCoroutine("_countDownOffline");
    }
    /// <summary>
    /// When the wait runs out and neither a reward list nor a treasure box has been stored, every
    /// socket closes and onConnectionLost fires with slot 2 and true. Either reply stores its data
    /// and stops this coroutine first.
    /// </summary>
    IEnumerator _countDownOffline(float fCountDown)
    {
        yield return new UnityEngine.WaitForSeconds(fCountDown);

        AppConfig pApp = APP.AppConfig.g_pInfo;
        if (pApp.pCurrentReward == null &&
             pApp.pTreasureBox == null)
        {
            closeAllSocket();
            if (onConnectionLost != null)
            {
                onConnectionLost.Invoke(2, true);
            }
        }
    }

    /// <summary>
    /// Builds a new login bridge in slot 0 from AppConfig's login endpoint and starts connecting.
    /// It overwrites slot 0 without closing the bridge that was there.
    /// </summary>
    protected void createConnection_Login()
    {
        string strSrvIp = AppConfig.g_pInfo.strLoginSrvEndPt;

        Debug.LogFormat("caltefen: -------------->begin login to [{0}]", strSrvIp);
        INetBridge pMyConn = new NetBridge_Login(strSrvIp, this);
        this.m_pConnection[SrvIndex_Login] = pMyConn;
        pMyConn.ConnectToSrv();
    }
    /// <summary>
    /// Closes every bridge and clears its slot. The array itself is kept, and when it is still null
    /// nothing happens.
    /// </summary>
    protected void closeAllSocket()
    {

        if (this.m_pConnection != null)
        {
            for (int i = 0; i < this.m_pConnection.Length; i++)
            {
                if (this.m_pConnection[i] != null)
                {
                    this.m_pConnection[i].CloseSocket();
                    this.m_pConnection[i] = null;
                }
            }
        }
    }
    /// <summary>
    /// Drops every link, match and game included, and starts over at the login server.
    /// </summary>
    public void ReConnectLoginSrv()
    {
        closeAllSocket();
        createConnection_Login();
    }
    /// <summary>
    /// Clears race data first, then opens the match link for an arena. When no match endpoint is
    /// configured nothing connects, although the race data is still cleared.
    /// </summary>
    protected void createConnection_Match(ArenaItem pItem)
    {
        AppConfig.g_pInfo.ClearRaceData();

        string strSrvIp = AppConfig.g_pInfo.strMatchSrvEndPt;
        if (strSrvIp != null)
        {
            INetBridge pMyConn = new NetBridge_Match(strSrvIp, pItem, this);
            this.m_pConnection[SrvIndex_Match] = pMyConn;
            pMyConn.ConnectToSrv();
        }
    }
    /// <summary>
    /// Same flow as the arena overload, but the bridge carries match table data, so on connect it
    /// picks MatchRacer or JoinMatch by the data's id.
    /// </summary>
    protected void createConnection_Match(ParentTableData pItem)
    {
        AppConfig.g_pInfo.ClearRaceData();

        string strSrvIp = AppConfig.g_pInfo.strMatchSrvEndPt;
        if (strSrvIp != null)
        {
            INetBridge pMyConn = new NetBridge_Match(strSrvIp, pItem, this);
            this.m_pConnection[SrvIndex_Match] = pMyConn;
            pMyConn.ConnectToSrv();
        }
    }
    /// <summary>
    /// Opens the game link at the endpoint of the room the match server assigned.
    /// AppConfig.pCurrentRoom must be set before this is called.
    /// </summary>
    protected void createConnection_Game()
    {
        string strSrvIp = AppConfig.g_pInfo.pCurrentRoom.strSrvEndPt;
        INetBridge pMyConn = new NetBridge_Game(strSrvIp, this);
        this.m_pConnection[SrvIndex_Game] = pMyConn;
        pMyConn.ConnectToSrv();
    }

    /// <summary>
    /// Closes and clears one slot; an empty slot is left as it is.
    /// </summary>
    protected void closeSocket(int nIndex)
    {
        INetBridge pMyConn = this.m_pConnection[nIndex];
        if (pMyConn != null)
        {
            pMyConn.CloseSocket();
            this.m_pConnection[nIndex] = null;
        }
    }

    #endregion function and member about connection

    #region about delta of network

    public float GetNetDelay()
    {
        return m_fNetDelta;
    }
    /// <summary>
    /// Scales nMxValue down with latency: the full value below 60 ms, 0 above 400 ms, and a
    /// straight line in between. For 100 at 230 ms the result is 100 × (400 − 230) / 340 = 50; the
    /// int cast truncates, so 231 ms gives 49.
    /// </summary>
    public int GetNetDelay(int nMxValue)
    {
        const float mn = 60;
        const float mx = 400;
        if (this.m_fNetDelta < mn)
        {
            return nMxValue;
        }
        if (this.m_fNetDelta > mx)
        {
            return 0;
        }
        return (int)(nMxValue * (mx - m_fNetDelta) / (mx - mn));
    }
    #endregion about delta of network

    #region unity life

    /// <summary>
    /// One-time setup from Awake: adds the QR scanner, keeps this object across scene loads,
    /// creates the shared protocol queue that every bridge needs before it connects, and starts the
    /// config download and GPS coroutines.
    /// </summary>
    protected void initOnce()
    {
        this.m_pQRScanner = this.gameObject.AddComponent<QRScanner>();
        DontDestroyOnLoad(this);
        m_pQuenedProtocol = new Queue<CaltefenDispatchSocket.ProtocolData>();

        //checksum and textcode
        CRC16AndXOR.Instance.Start();

        MsgDtFactory.RegistClass();

        this.StartCoroutine(this.getConfigAddress());
        this.StartCoroutine(this.StartGPS());
    }

    public static bool IsEndAddress(string strIpEndAddr)
    {
        bool ret = Regex.IsMatch(strIpEndAddr, @"^\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3}:\d{1,5}$", RegexOptions.IgnoreCase);
        return ret;
    }

    #region get server address from web

    /// <summary>
    /// Downloads the server list. A reply of exactly two parts split on '#' sets the login address
    /// and starts the bundle manager at the second part. Any request error, empty text or other
    /// shape falls through to the default bundle address, so BundleManager.startUp runs once on
    /// every path.
    /// </summary>
    IEnumerator getConfigAddress()
    {

        string strLoginUriAddr = "http://lobby.example:86/c5online/serverc5.jsp";
        using (WWW w = new WWW(strLoginUriAddr))
        {
            yield return w;
            if (w != null &&
                w.error == null)
            {
                if (w.text != null)
                {
                    // RemoveEmptyEntries drops empty pieces, so a reply like "a##b" still counts
                    // as two parts.
                    string[] strConfigAddr = w.text.Split(new char[] { '#' }, StringSplitOptions.RemoveEmptyEntries);
                    if (strConfigAddr != null &&
                        strConfigAddr.Length == 2)
                    {
                        m_strLoginAddress = strConfigAddr[0];
                        string strBundleAddr = strConfigAddr[1];
                        if (!string.IsNullOrEmpty(strBundleAddr))
                        {
                            BundleManager.instance.startUp(strBundleAddr);
                        }
                        else
                        {
                            BundleManager.instance.startUp("res.example");
                        }
                        // Leaves the coroutine so the fallback startUp below does not run a second
                        // time.
                        yield break;
                    }
                }
            }
        }
        BundleManager.instance.startUp("res.example");
    }

    /// <summary>
    /// Applies the downloaded login address if there is one, then rebuilds the link table as four
    /// empty slots and connects to the login server. This is the first point where m_pConnection
    /// exists.
    /// </summary>
    internal void onConfigLoaded()
    {
        if (!string.IsNullOrEmpty(this.m_strLoginAddress))
        {
            Debug.LogWarningFormat("caltefen: Reset login srv:[{0}]", m_strLoginAddress);
            APP.AppConfig.g_pInfo.strLoginSrvEndPt = m_strLoginAddress;
        }

        this.closeAllSocket();
        m_pConnection = new INetBridge[4];
        this.createConnection_Login();
    }

    #endregion get server address from web

    /// <summary>
    /// Finds the cheapest store package that covers the missing amount, then either hands it to
    /// pfnShowUI or buys it at once. Coins come from store 2 and diamonds from store 3 filtered to
    /// cash packages; any other item id does nothing.
    /// </summary>
    public void DefaultInsufficientBalanceHandler(
        object sender,
        string str,
        int nItemId,
        int nItemCnt,
        string contentString,
        int fromtype,
        System.Action<int, APP.ChargeItem, string, int> pfnShowUI)
    {
        if (nItemId == IKartMaterial.PrefabTypeID_Coin)
        {
            // Missing amount; needing 1000 coins with 300 held gives 700.
            int nShortCnt = nItemCnt - APP.AppConfig.g_pInfo.CoinCnt;
            // Cloned so that sorting does not reorder AppConfig's own store array.
            ChargeItem[] pItems = APP.AppConfig.g_pInfo.GetStoreCfg(2).Clone() as ChargeItem[];
            // Ascending by cost, so the first package whose output covers the missing amount is
            // the cheapest one that does.
            Array.Sort(pItems, (ChargeItem p1, ChargeItem p2) =>
            {
                return p1.consumeItem.nCnt.CompareTo(p2.consumeItem.nCnt);
            });
            ChargeItem pPickItem = null;
            // Walks up the price list. With packages giving 500 and 1200 coins and 700 missing, it
            // stops at the 1200 one. If none is enough, the loop ends on the most expensive
            // package; an empty store leaves pPickItem null.
            for (int i = 0; i < pItems.Length; i++)
            {
                pPickItem = pItems[i];
                int nPickCnt = 0;
                // Sums every coin entry in the package's output, so a package with two coin
                // entries counts both.
                foreach (var item in pPickItem.produceItem)
                {
                    if (item.nID == IKartMaterial.PrefabTypeID_Coin)
                    {
                        nPickCnt += item.nCnt;
                    }
                }
                if (nPickCnt >= nShortCnt)
                {
                    break;
                }
            }
            if (pfnShowUI != null)
            {
                pfnShowUI.Invoke(nItemId, pPickItem, contentString, fromtype);
            }
            else
            {
                // With no UI callback the picked package is bought with diamonds straight away.
                g_pInstance.ChargeStore_Diamond(pPickItem);
            }
        }
        else if (nItemId == APP.IKartMaterial.PrefabTypeID_Diamond)
        {
            int nShortCnt = nItemCnt - APP.AppConfig.g_pInfo.DiamondCnt;
            // Copied into a new list so that filtering and sorting leave the store config
            // untouched.
            List<ChargeItem> pChargeLst = new List<ChargeItem>(APP.AppConfig.g_pInfo.GetStoreCfg(3));
            // Keeps only the packages whose billing point is CashCoin and removes every other
            // kind.
            pChargeLst.RemoveAll((ChargeItem p) =>
            {
                if (p.nBillingPointType == (int)BillingPointType.CashCoin)
                {
                    return false;
                }
                return true;
            });
            pChargeLst.Sort((ChargeItem p1, ChargeItem p2) =>
            {
                return p1.consumeItem.nCnt.CompareTo(p2.consumeItem.nCnt);
            });
            ChargeItem pPickItem = null;
            // Same cheapest-sufficient search as the coin branch, counting only the diamond
            // entries in each package's output.
            for (int i = 0; i < pChargeLst.Count; i++)
            {
                pPickItem = pChargeLst[i];
                int nPickCnt = 0;
                foreach (var item in pPickItem.produceItem)
                {
                    if (item.nID == IKartMaterial.PrefabTypeID_Diamond)
                    {
                        nPickCnt += item.nCnt;
                    }
                }
                if (nPickCnt >= nShortCnt)
                {
                    break;
                }
            }
            if (pfnShowUI != null)
            {
                pfnShowUI.Invoke(nItemId, pPickItem, contentString, fromtype);
            }
            else
            {
                // With no UI callback this starts the native cash payment for the picked package.
                g_pInstance.ChargeStore_Cash(pPickItem);
            }
        }
        else
        {
            //not support or ignore gold
        }
    }

    void Awake()
    {

        // Only the first instance becomes g_pInstance and runs initOnce; later instances skip
        // setup but are not destroyed.
        if (g_pInstance == null)
        {
            g_pInstance = this;

            this.initOnce();
        }
    }
    string gps_info = "";

    /// <summary>
    /// Polls the device location until a non-zero fix arrives. It stops if the user has location
    /// turned off or the service reports failure. Otherwise it waits up to 20 s for startup, then
    /// re-checks the last fix every 5 s; a latitude or longitude of exactly 0 counts as no fix.
    /// </summary>
    IEnumerator StartGPS()
    {
        bool isLocationSuccess = false;
        do
        {
            if (!Input.location.isEnabledByUser)
            {
                gps_info = "isEnabledByUser value is:" + Input.location.isEnabledByUser.ToString() + " Please turn on the GPS";
                break;
            }
            // Asks for 10 m accuracy and a 10 m update distance; this call is repeated on every
            // retry of the loop.
            Input.location.Start(10, 10);
            // At most 20 one-second waits while the service is initialising; a timeout only sets
            // the status text and the checks below still run.
            int maxWait = 20;
            while (Input.location.status == LocationServiceStatus.Initializing && maxWait > 0)
            {
                yield return new WaitForSeconds(1);
                maxWait--;
            }
            if (maxWait < 1)
            {
                gps_info = "Init GPS service time out";
            }

            if (Input.location.status == LocationServiceStatus.Failed)
            {
                gps_info = "Unable to determine device location";
                break;
            }
            else
            {
                Debug.Log("@#$ Input.location.lastData.latitude=" + Input.location.lastData.latitude +
                    "Input.location.lastData.longitude=" + Input.location.lastData.longitude);
                if (Input.location.lastData.latitude != 0)
                {
                    if (Input.location.lastData.longitude != 0)
                    {
                        // The fix is stored and sent only once AppConfig exists; until then the
                        // loop keeps retrying every 5 s.
                        if (APP.AppConfig.g_pInfo != null)
                        {
                            gps_info = "N:" + Input.location.lastData.latitude + " E:" + Input.location.lastData.longitude;
                            gps_info += " Time:" + Input.location.lastData.timestamp;
                            APP.AppConfig.g_pInfo.nLastLatitude = Input.location.lastData.latitude;
                            APP.AppConfig.g_pInfo.nLastLongitude = Input.location.lastData.longitude;
                            // Sent to the login server. If the login link is not connected yet the
                            // request is dropped, but the fix stays in AppConfig for later use.
                            UpdateLocationInfo(Input.location.lastData.latitude, Input.location.lastData.longitude);
                            
                            isLocationSuccess = true;
                            break;
                        }
                    }
                }  
                yield return new WaitForSeconds(5);
            }
        } while (true) ;

    }

    /// <summary>
    /// Runs every frame: ticks the timer of each open bridge, then dispatches at most 6 queued
    /// protocols so a backlog is spread over several frames.
    /// </summary>
    void _doNetMsg(float fDelta)
    {
        if (this.m_pConnection != null)
        {
            for (int i = 0; i < this.m_pConnection.Length; i++)
            {
                INetBridge pBind = this.m_pConnection[i];
                if (pBind != null)
                {
                    this.m_pConnection[i].UpdateDelta(fDelta);
                }
            }
        }

        for (int i = 0; i < 6; i++)
        {
            // The lock guards the queue that is shared with the sockets. It is taken for each item
            // and held while that item is dispatched.
            lock (m_pQuenedProtocol)
            {
                if (this.m_pQuenedProtocol.Count > 0)
                {
                    CaltefenDispatchSocket.ProtocolData pData = this.m_pQuenedProtocol.Dequeue();
                    this.doDispatchProtocol(pData.nMsgId, pData.pData);
                }
                else
                {
                    break;
                }
            }
        }
    }

    void Update()
    {
        // Passes the frame time in seconds, which the bridges add to their ping timers.
        _doNetMsg(Time.deltaTime);
    }

    #endregion unity life

    #region request server functions

    public bool MatchRoom(ArenaItem pItem)
    {   // Calculate Dialoger
        // Checks the arena entry fee. When short, IsMoneyEnough has already raised
        // onInsufficientBalance; this adds two analytics events and returns false without touching
        // any link.
        if (!IsMoneyEnough(pItem.enterKey, "MatchRoom", "您的金币需" + pItem.enterKey.nCnt
            + "方可进入！\n花费{0}钻石兑换{1}金币？", 1))
        {
            Dictionary<string, object> events = new Dictionary<string, object>();
            TalkingDataGA.OnEvent("duiZhanDaTingGoldUnEnough", events);
            Dictionary<string, object> events1 = new Dictionary<string, object>();
            TalkingDataGA.OnEvent("TCoinUnenoughNum", events1);
            return false;
        }

        //Money consume
        TalkData.CastMoneyFrom(pItem.enterKey.nCnt, "CastMoney_ByJoinGame");

        // Every link, login included, is closed before connecting to the match server; the entry
        // fee is recorded just before this.
        closeAllSocket();
        createConnection_Match(pItem);
        return true;
    }
    //跳转到王者殿堂
    public void MatchRoom(ParentTableData pData)
    {
        // No fee check on this path: every link closes and the match bridge is built from the
        // table data.
        closeAllSocket();

        createConnection_Match(pData);
    }
    //结束匹配开始游戏
    public void EndMatch()
    {
        // Only raises onEndMatch; no socket is touched.
        if (onEndMatch != null)
        {
            onEndMatch.Invoke();
        }
    }
    public void SyncSceneLoading(int nPercent)
    {
        // Sends loading progress over the game link; when that link is not connected it only logs
        // the percentage.
        INetBridge pMyConn = this.m_pConnection[NetConnection.SrvIndex_Game];
        if (pMyConn != null && pMyConn.IsSocketAvailable())
        {
            pMyConn.m_pSocket.SyncSceneLoading(nPercent);
        }
        else
        {
            Debug.LogFormat("caltefen: SyncSceneLoading error {0}", nPercent);
        }
    }

    public bool BuyLottery(ILottery pLottery, int nType)
    {
        // A draw is free only for type 1 when the lottery says so. A free draw skips both the
        // balance check and the spend record.
        int isFree = (nType == 1 && pLottery.IsFree()) ? 1 : 0;
        if (isFree == 0 && !IsMoneyEnough(pLottery.GetPrice(nType), "BuyLottery"))
        {
            return false;
        }
        if (isFree == 0)
        {
            TalkData.CastDimmFrom(pLottery.GetPrice(nType).nCnt, "CastDimm_ByLottory");
        }
        // Three-byte payload: the lottery's GetType value plus one, the draw type, and the free
        // flag. The byte casts keep only the low 8 bits, so a draw type of 256 is sent as 0.
        byte[] pData = new byte[3]
        {
            (byte)(((int)pLottery.GetType())+1),
            (byte)nType,
            (byte)isFree
        };

        INetBridge pBridge = m_pConnection[SrvIndex_Login];
        // Returns true only when the request was handed to a connected login socket.
        if (pBridge != null && pBridge.IsSocketAvailable())
        {
            pBridge.m_pSocket.SendProtocol(11035, pData);
            return true;
        }
        return false;
    }
    public void RacerIsReady()
    {
        // Ready signal on the game link, with no payload built here; nothing happens when that
        // link is down.
        INetBridge pBridge = m_pConnection[SrvIndex_Game];
        if (pBridge != null && pBridge.IsSocketAvailable())
        {
            pBridge.m_pSocket.RacerIsReady();
        }
    }
    public void GetRandomNickname()
    {
        INetBridge pBridge = m_pConnection[SrvIndex_Login];
        if (pBridge != null && pBridge.IsSocketAvailable())
        {
            // Empty payload; the 11050 reply carries the nickname and is raised as
            // Cmd_RandomNickName_Str.
            pBridge.m_pSocket.SendProtocol(11049, new byte[0]);
        }
    }
    public void ResetUserInfo_Nickname(string strNewName)
    {
        // The name is censored before sending, so the server receives the censored text.
        strNewName = MinGanZi.censorString(strNewName);

        INetBridge pBridge = m_pConnection[SrvIndex_Login];
        if (pBridge != null && pBridge.IsSocketAvailable())
        {
            pBridge.m_pSocket.ResetUserInfo_Nickname(strNewName);
        }
    }
    public void ResetUserInfo_Icon(int nNewIcon)
    {
        INetBridge pBridge = m_pConnection[SrvIndex_Login];
        if (pBridge != null && pBridge.IsSocketAvailable())
        {
            // The icon id is sent as one byte, so ids above 255 wrap.
            pBridge.m_pSocket.ResetUserInfo_Icon((byte)nNewIcon);
        }
    }
    public void ResetUserInfo_Phone(string strNewPhone)
    {
        INetBridge pBridge = m_pConnection[SrvIndex_Login];
        if (pBridge != null && pBridge.IsSocketAvailable())
        {
            pBridge.m_pSocket.ResetUserInfo_Phone(strNewPhone);
        }
    }

    public void FetchEmlReward(APP.EmailData pEml)
    {
        INetBridge pBridge = m_pConnection[SrvIndex_Login];
        if (pBridge != null && pBridge.IsSocketAvailable())
        {
            // Only the email's string id is sent; the 11027 reply marks the email and records its
            // rewards.
            pBridge.m_pSocket.FetchEmlReward(pEml.strID);
        }
    }

    public void FetchAchievement(AchievementItem pItem)
    {
        INetBridge pBridge = m_pConnection[SrvIndex_Login];
        if (pBridge != null && pBridge.IsSocketAvailable())
        {
            // The achievement type id goes as a 2-byte short from BitConverter, in the machine's
            // byte order; ids above 32767 wrap.
            pBridge.m_pSocket.SendProtocol(11043, BitConverter.GetBytes((short)pItem.nTypeID));
        }
    }
    public void FetchGrandPrix(GrandPrixReward pItem)
    {
        INetBridge pBridge = m_pConnection[SrvIndex_Login];
        if (pBridge != null && pBridge.IsSocketAvailable())
        {
            // The grand-prix reward type id is sent as a single byte.
            pBridge.m_pSocket.SendProtocol(11063, new byte[] { (byte)pItem.TypeID });
        }
    }

    /// <summary>
    /// 拿一条,n条需要循环
    /// </summary>
    public bool FetchGrandPrix_StepByStep()
    {
        // Asks for the first fetchable reward only and returns false when none is left, so a
        // caller loops on this until it returns false to collect them all.
        APP.GrandPrixReward pItem = AppConfig.g_pInfo.m_pGPrixConfig.GetFirstFetchableReward();
        if (pItem == null)
        {
            return false;
        }
        FetchGrandPrix(pItem);
        return true;
    }
    public void CheckUpdate_GrandPrix()
    {
        INetBridge pBridge = m_pConnection[SrvIndex_Login];
        if (pBridge != null && pBridge.IsSocketAvailable())
        {
            // Empty request; the 11062 reply updates the grand-prix window and fetched list.
            pBridge.m_pSocket.SendProtocol(11061, new byte[0]);
        }
    }
    public void CancelMatch()
    {
        // Cancels over the match link with an empty payload. A 1004 reply with a non-zero first
        // byte then clears race data and returns to login.
        INetBridge pBridge = m_pConnection[SrvIndex_Match];
        if (pBridge != null && pBridge.IsSocketAvailable())
        {
            pBridge.m_pSocket.SendProtocol(1003, new byte[0]);
        }
    }
    /// <summary>
    /// 取消dm
    /// </summary>
    /// <param name="roomId"></param>
    public void CancelMatch(string roomId)
    {
        // Room-specific cancel over the match link; the room id is encoded by the socket.
        INetBridge pBridge = m_pConnection[SrvIndex_Match];
        if (pBridge != null && pBridge.IsSocketAvailable())
        {
            pBridge.m_pSocket.CancelMatch(roomId);
        }
    }
    /// <summary>
    /// 开始比赛
    /// </summary>
    /// <param name="userId"></param>
    /// <param name="roomId"></param>
    /// <param name="roundNumber"></param>
    public void StartMatch(string userId, string roomId, int roundNumber)
    {
        // Starts a round over the match link; nothing is sent when that link is down.
        INetBridge pBridge = m_pConnection[SrvIndex_Match];
        if (pBridge != null && pBridge.IsSocketAvailable())
        {
            pBridge.m_pSocket.StartMatch(userId, roomId, roundNumber);
        }
    }
    /// <summary>
    /// 竞技场的匹配
    /// </summary>
    protected void s2cOnRoomMatched(MatchedRoomInfo pRoomInfo, int nState, string strErrMsg)
    {
        // A state above 0 means the room is ready: its info is stored and the client moves from
        // the match server to the game server. A state of 0 is an update while still waiting.
        // Below 0 the room is dropped, every link closes and login reopens, and listeners receive
        // a null room.
        if (nState > 0)
        {
            AppConfig.g_pInfo.UpdateMatchedRoomInfo(pRoomInfo);

            // Closing every link here ends the match link before the game link opens.
            closeAllSocket();

            // After closeAllSocket slot 2 is null, so the game link is opened here.
            if (m_pConnection[2] == null)
            {
                createConnection_Game();
            }
        }
        else if (nState == 0)
        {
            AppConfig.g_pInfo.UpdateMatchedRoomInfo(pRoomInfo);
        }
        else
        {
            pRoomInfo = null;
            closeAllSocket();
            createConnection_Login();
        }

        // Listeners are told in every case, with the state and the error message, which is null
        // unless a 1001 failure supplied one.
        if (this.onRoomMatched != null)
        {
            this.onRoomMatched.Invoke(this, pRoomInfo, strErrMsg, nState);
        }
    }
    //魔幻多人游戏开始
    public void s2cLoadGameScene(bool bSuccess, int nLoadMpID, int nItemID = 0)
    {
        // Ignored once the room already has a road, so a repeated load message does not swap the
        // map. On success the road is looked up from the map id; on failure no road is set and
        // listeners get false. pCurrentRoom must not be null.
        AppConfig pApp = AppConfig.g_pInfo;
        if (pApp.pCurrentRoom.pCurrentRoad != null)
        {
            return;
        }
        if (bSuccess)
        {
            pApp.pCurrentRoom.pCurrentRoad = pApp.GetRoadConfig(nLoadMpID);
        }
        if (this.loadGameScene != null)
        {
            this.loadGameScene.Invoke(this, bSuccess, nLoadMpID, nItemID);
        }
    }
    protected void s2cOnSceneLoadingSynced(string strRacerId, int nPercent)
    {
        if (this.onSceneLoadingSynced != null)
        {
            this.onSceneLoadingSynced.Invoke(this, strRacerId, nPercent);
        }
    }
    internal void startCountDown_WaitEntScene()
    {
        // Gives the server 15 s to start the race; started by name so that
        // stopCountDown_WaitEntScene can stop it by name.
        float fCountDown = 15f;
        StartCoroutine("_countDownEntSceneTimeout", fCountDown);
    }

    internal void stopCountDown_WaitEntScene()
    {
        StopCoroutine("_countDownEntSceneTimeout");
    }

    /// <summary>
    /// When the wait ends and the race countdown has not begun, every socket closes and
    /// onConnectionLost fires for slot 2 with true.
    /// </summary>
    IEnumerator _countDownEntSceneTimeout(float fCountDown)
    {
        yield return new UnityEngine.WaitForSeconds(fCountDown);

        AppConfig pApp = APP.AppConfig.g_pInfo;
        if (!InGameCtrl.IsAlreadyCountdown())
        {
            closeAllSocket();
            if (onConnectionLost != null)
            {
                onConnectionLost.Invoke(2, true);
            }
        }
    }

    /// <summary>
    /// Marks every human racer in the room whose id is missing from the server's list with local
    /// state 2, the same value the 2021 offline message sets. AI racers are never marked.
    /// </summary>
    protected void s2cOnEnterScene(string[] pAllRacers)
    {
        AppConfig pApp = AppConfig.g_pInfo;
        if (pApp.pCurrentRoom != null &&
            pAllRacers != null &&
            pApp.pCurrentRoom.pRacers != null)
        {
            MatchedRacerInfo racer;
            foreach (var item in pApp.pCurrentRoom.pRacers)
            {
                racer = item;
                if (!racer.IsAI())
                {
                    // Array.Find returns null when no entry equals the racer's id, which is how a
                    // missing racer is detected.
                    if (Array.Find(pAllRacers, (string str) => { return str.Equals(racer.strRacerID); }) == null)
                    {
                        racer.m_nLocalState = 2;
                    }
                }
            }
        }

        // Stopping and restarting means each enter-scene message gives the server a fresh 15 s to
        // start the race.
        this.stopCountDown_WaitEntScene();
        this.startCountDown_WaitEntScene();
        //如果加入一个已经进入场景等待开始的房间，此处是收不到
        if (this.onEnterScene != null)
        {
            // Listeners receive null, not the racer list; the per-racer state set above is where
            // the result is kept.
            this.onEnterScene.Invoke(this, null);
        }
    }

    protected void s2cOnRacerGoGoGo()
    {
        // The race start cancels the enter-scene timeout, so _countDownEntSceneTimeout never fires
        // once this arrives.
        stopCountDown_WaitEntScene();
        //阶段性的这里不结束不行
        if (this.onRacerGoGoGo != null)
        {
            this.onRacerGoGoGo.Invoke(this);
        }
    }
    public void CompleteRace(
        string strRacerId,
        int nMillisecond,
        int nTicketCnt,
        int nWpIndex,
        int nWpTotal)
    {
        // Reports the finish together with the start time from 2009, then arms the game-end
        // timeout whether or not the game link was connected.
        INetBridge pMyConn = this.m_pConnection[NetConnection.SrvIndex_Game];
        if (pMyConn != null && pMyConn.IsSocketAvailable())
        {
            pMyConn.m_pSocket.CompleteRace(strRacerId, nMillisecond, nTicketCnt, nWpIndex, nWpTotal, startTime);
        }
        startCountDown_GameEnd();
    }

    public void UpdateArenaOnlineCnt()
    {
        // Empty request; the 11060 reply updates the arena online counts in AppConfig.
        INetBridge pMyConn = this.m_pConnection[NetConnection.SrvIndex_Login];
        if (pMyConn != null && pMyConn.IsSocketAvailable())
        {
            pMyConn.m_pSocket.SendProtocol(11059, new byte[0]);
        }
    }

    public void UpdateRunningInfo2(RacingMsg msg)
    {
        // Serializes the message into a byte array and sends it raw as 2022; incoming racer
        // updates of this kind arrive as 2023.
        INetBridge pMyConn = this.m_pConnection[NetConnection.SrvIndex_Game];
        if (pMyConn != null && pMyConn.IsSocketAvailable())
        {
            byte[] pData;
            using (MemoryStream pMs = new MemoryStream())
            {
                msg.WriteStream(pMs);
                pData = pMs.ToArray();
            }

            pMyConn.m_pSocket.UploadBytesMsg(2022, pData);
        }
    }

    public void UploadRunningInfo(
        int nWayPtIndex,
        int nMillisecond,
        float fOffset,
        float fOffsetAim)
    {
        // Wraps NetRacerData in a 4-byte length prefix (machine byte order) and sends it as 2012.
        // The 2013 handler skips those 4 bytes after the racer id. A 20-byte record goes out as 24
        // bytes, and the current m_fNetDelta travels inside it.
        INetBridge pMyConn = this.m_pConnection[NetConnection.SrvIndex_Game];
        if (pMyConn != null && pMyConn.IsSocketAvailable())
        {
            byte[] pNetData = new NetRacerData(nWayPtIndex, nMillisecond, m_fNetDelta, fOffset, fOffsetAim).ToByteArray();
            byte[] pData = new byte[pNetData.Length + 4];
            Buffer.BlockCopy(BitConverter.GetBytes(pNetData.Length), 0, pData, 0, 4);
            Buffer.BlockCopy(pNetData, 0, pData, 4, pNetData.Length);
            pMyConn.m_pSocket.UploadBytesMsg(2012, pData);
        }
    }


    public void NotifySrvContactItem(long uuId, int type, int nWpIndex)
    {
        // Splits the item's 64-bit uuid into type and item ids with HiLow, the reverse of the
        // CombLong used by the 2011 handler, and adds the current road's type id, so a road must
        // be set.
        INetBridge pMyConn = this.m_pConnection[NetConnection.SrvIndex_Game];
        if (pMyConn != null && pMyConn.IsSocketAvailable())
        {
            int typeId;
            int eItemId;
            GlobalItemID.HiLow(uuId, out typeId, out eItemId);

            pMyConn.m_pSocket.NotifySrvContactItem(typeId, eItemId, type, nWpIndex, AppConfig.g_pInfo.pCurrentRoom.pCurrentRoad.TypeID);
        }
    }
    public void AssembleKart(IKartMaterial pUnAssembled, IKartMaterial pAssembled, KartInfo pKart)
    {
        // Payload: a short count of the UUIDs present, then for each one a UTF-8 UUID and an int.
        // The removed part carries 0 and the fitted part carries the kart id, which is 0 when
        // pKart is null. A null part, or one with no UUID, is left out and the count drops.
        INetBridge pMyConn = this.m_pConnection[NetConnection.SrvIndex_Login];
        if (pMyConn != null && pMyConn.IsSocketAvailable())
        {
            using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian())
            {
                short nArgCnt = 0;
                int kartType = pKart == null ? 0 : pKart.GetID();
                string strAssembledUUID = null;
                string strUnAssembledUUID = null;
                if (pUnAssembled != null)
                {
                    strUnAssembledUUID = pUnAssembled.GetUUID();
                    if (strUnAssembledUUID != null)
                    {
                        nArgCnt++;
                    }

                }
                if (pAssembled != null)
                {
                    strAssembledUUID = pAssembled.GetUUID();
                    if (strAssembledUUID != null)
                    {
                        nArgCnt++;
                    }

                }

                pMs.WriteShort(nArgCnt);
                if (strUnAssembledUUID != null)
                {
                    pMs.WriteUTF8String(strUnAssembledUUID);
                    pMs.WriteInt(0);
                }
                if (strAssembledUUID != null)
                {
                    pMs.WriteUTF8String(strAssembledUUID);
                    pMs.WriteInt(kartType);
                }
                pMyConn.m_pSocket.SendProtocol(11004, pMs.ToArray());
            }
        }
    }
    public void UpgradeMaterial(IKartMaterial pComponent)
    {
        // pComponent must not be null, since its UUID is read before the link check. A null UUID
        // sends nothing, and the second argument is always 1.
        INetBridge pMyConn = this.m_pConnection[NetConnection.SrvIndex_Login];
        string strUUId = pComponent.GetUUID();
        if (pMyConn != null && strUUId != null &&
            pMyConn.IsSocketAvailable())
        {
            pMyConn.m_pSocket.UpgradeMaterial(strUUId, 1);
        }
    }

    public void DestroyMaterial(IKartMaterial pComponent)
    {
        // Same guards as UpgradeMaterial: a null UUID or a link that is down sends nothing.
        INetBridge pMyConn = this.m_pConnection[NetConnection.SrvIndex_Login];
        string strUUId = pComponent.GetUUID();
        if (pMyConn != null && strUUId != null &&
                pMyConn.IsSocketAvailable())
        {
            pMyConn.m_pSocket.DestroyMaterial(strUUId);
        }
    }
    public void UnlockKart(KartInfo pInfo)
    {
        // Sends the kart id only; the 11015 reply returns the unlocked kart.
        INetBridge pMyConn = this.m_pConnection[NetConnection.SrvIndex_Login];
        if (pMyConn != null &&
                pMyConn.IsSocketAvailable())
        {
            pMyConn.m_pSocket.UnlockKart(pInfo.GetID());
        }
    }
    public bool IsMoneyEnough(IDCntPair price, string strTitle, string contentString = "", int fromType = 0)
    {
        // When the price cannot be covered, raises onInsufficientBalance with the title, item id,
        // count, content text and source type, then returns false. Nothing is deducted here;
        // callers record spends themselves.
        AppConfig pApp = APP.AppConfig.g_pInfo;
        if (!pApp.IsMaterialEnough(price))
        {
            if (this.onInsufficientBalance != null)
            {
                this.onInsufficientBalance.Invoke(
                    this,
                    strTitle,
                    price.nID, price.nCnt,
                    contentString,
                    fromType);
            }
            return false;
        }
        return true;
    }
    public bool BuyKart(KartInfo pKart)
    {   // buy car dialoger
        // Source type 2 marks this as a kart purchase in the insufficient-balance event; when
        // short, two analytics events are sent and false is returned.
        if (!IsMoneyEnough(pKart.Price, "BuyKart", "", 2))
        {
            Dictionary<string, object> events = new Dictionary<string, object>();
            TalkingDataGA.OnEvent("buyCarGoldUnEnough", events);
            Dictionary<string, object> events1 = new Dictionary<string, object>();
            TalkingDataGA.OnEvent("TCoinUnenoughNum", events1);
            return false;
        }

        //Money consume
        TalkData.CastDimmFrom(pKart.Price.nCnt, "CastDimm_buyCar", pKart.GetID());

        // The spend is recorded above before the link check; true means the buy request went out.
        INetBridge pMyConn = this.m_pConnection[NetConnection.SrvIndex_Login];
        if (pMyConn != null &&
                pMyConn.IsSocketAvailable())
        {
            pMyConn.m_pSocket.BuyKart(pKart.GetID());
            return true;
        }
        return false;
    }
    public void EnhanceKart(KartInfo pKart)
    {
        // Sends the kart id over the login link; the 11019 reply returns the enhanced kart.
        INetBridge pMyConn = this.m_pConnection[NetConnection.SrvIndex_Login];
        if (pMyConn != null &&
            pMyConn.IsSocketAvailable())
        {
            pMyConn.m_pSocket.EnhanceKart(pKart.GetID());
        }
    }
    public bool ExpandMaterialStore(short nExpandCnt)
    {
        // The fee is a fixed 5 diamonds whatever nExpandCnt is, while the server is sent
        // nExpandCnt.
        if (!IsMoneyEnough(new IDCntPair(APP.IKartMaterial.PrefabTypeID_Diamond, 5), "ExpandMaterialStore"))
        {
            return false;
        }

        //Money consume
        TalkData.CastDimmFrom(5, "CastDimm_ByHouse");

        INetBridge pMyConn = this.m_pConnection[NetConnection.SrvIndex_Login];
        if (pMyConn != null &&
            pMyConn.IsSocketAvailable())
        {
            pMyConn.m_pSocket.ExpandMaterialStore(nExpandCnt);
            return true;
        }
        return false;
    }
    public void UpgradeSkill(int nSkID)
    {
        INetBridge pMyConn = this.m_pConnection[NetConnection.SrvIndex_Login];
        if (pMyConn != null &&
            pMyConn.IsSocketAvailable())
        {
            // Skill id as a 4-byte int in machine byte order; the 11021 reply returns the skill.
            pMyConn.m_pSocket.SendProtocol(11020, BitConverter.GetBytes(nSkID));
        }
    }
    public void EquipSkill(int nSkID)
    {
        INetBridge pMyConn = this.m_pConnection[NetConnection.SrvIndex_Login];
        if (pMyConn != null &&
                pMyConn.IsSocketAvailable())
        {
            // Same layout as UpgradeSkill under its own id; the 11023 reply sets the current
            // skill.
            pMyConn.m_pSocket.SendProtocol(11022, BitConverter.GetBytes(nSkID));
        }
    }

    public void ExitRace()
    {
        // Back to the lobby: every link closes, login reopens, and race data is cleared last.
        closeAllSocket();
        createConnection_Login();

        AppConfig.g_pInfo.ClearRaceData();
    }
    public void PlayerTalkString(int nFlg, string strTxt)
    {
        // Censors first; text that censors to empty sends nothing.
        strTxt = MinGanZi.censorString(strTxt);
        if (string.IsNullOrEmpty(strTxt))
        {
            return;
        }
        // Capped at 800 UTF-16 characters after censoring, so a 1000-character message loses its
        // last 200.
        if (strTxt.Length > 800)
        {
            strTxt = strTxt.Substring(0, 800);
        }
        INetBridge pMyConn = this.m_pConnection[NetConnection.SrvIndex_Login + nFlg];
        // nFlg 0 uses the public talk id; any other value uses the friend message id on slot nFlg.
        short nSrvChatId = nFlg == 0 ? CodeProtocol16P.c2SClientTalk : CodeProtocol16P.c2sFriendMessage_f;
        if (pMyConn != null &&
            pMyConn.IsSocketAvailable())
        {
            using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian())
            {
                // Payload: type byte 0 for text, an icon byte, then the UTF-8 text;
                // s2cParseChatData reads the same layout.
                pMs.WriteByte(0);//talk
                pMs.WriteByte((byte)AppConfig.g_pInfo.nIconID);
                pMs.WriteUTF8String(strTxt);
                pMyConn.m_pSocket.SendProtocol(nSrvChatId, pMs.ToArray());
            }
        }
    }

    public RecordInfo PlayerTalkAudio_start()
    {

        // Starts recording through AppConfig; the returned info is passed back to
        // PlayerTalkAudio_over when recording ends.
        RecordInfo pInfo = AppConfig.g_pInfo.StartRecorder();
        return pInfo;
    }
    /// <summary>
    /// 录制完成 发送
    /// </summary>
    /// <param name="pInfo"></param>
    public void PlayerTalkAudio_over(int nFlg, int nMs, RecordInfo pInfo)
    {
        // Only a recording made by this player with a file name is sent; any other input only logs
        // and returns.
        if (pInfo == null)
        {
            Debug.LogWarningFormat("caltefen: PlayerTalkAudio_over arg [APP.RecordInfo] is null");
            return;
        }
        if (!pInfo.isMySelf ||
            string.IsNullOrEmpty(pInfo.strRecordName))
        {
            Debug.LogWarningFormat("caltefen: PlayerTalkAudio_exception!!!");
            return;
        }
        pInfo.nMillseconds = nMs;
        // Stopping the recorder returns the audio bytes; null means there is nothing to send, and
        // nothing is charged.
        byte[] pData = AppConfig.g_pInfo.StopRecorder(pInfo);
        if (pData == null)
        {
            return;
        }

        // With no free audio messages left, each send costs 500 coins. When the coins are short
        // the message is dropped after IsMoneyEnough raises its event.
        if (AppConfig.g_pInfo.m_nResetFreeAudioTalkCnt <= 0)
        {
            //谨慎估计每次500金币;
            IDCntPair payKey = new IDCntPair(IKartMaterial.PrefabTypeID_Coin, 500);
            if (!IsMoneyEnough(payKey, "PlayerTalkAudio_over"))
            {
                return;
            }

            //Money consume
            TalkData.CastMoneyFrom(500, "CastMoney_ByChat");
        }

        INetBridge pMyConn = this.m_pConnection[NetConnection.SrvIndex_Login + nFlg];
        short nSrvChatId = nFlg == 0 ? CodeProtocol16P.c2SClientTalk : CodeProtocol16P.c2sFriendMessage_f;
        if (pMyConn != null &&
            pMyConn.IsSocketAvailable())
        {
            using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian())
            {
                // Payload: type byte 1 for audio, icon byte, an int of the audio length plus 4, an
                // int duration in ms, then the audio. The receiver subtracts 4 and checks the
                // remaining bytes, so 1000 audio bytes are announced as 1004.
                pMs.WriteByte(1);//audio
                pMs.WriteByte((byte)AppConfig.g_pInfo.nIconID);
                pMs.WriteInt(pData.Length + 4);
                pMs.WriteInt(pInfo.nMillseconds);
                pMs.WriteBytes(pData);
                pMyConn.m_pSocket.SendProtocol(nSrvChatId, pMs.ToArray());
            }
        }
        // Echoes the message into local chat even when the link was down and nothing was sent.
        if (onPlayerChatMsg != null)
        {
            onPlayerChatMsg.Invoke(this, AppConfig.g_pInfo.NickName, MessageType.MessageType_Audio, AppConfig.g_pInfo.nIconID, pInfo);
        }
    }



    //Donot send to server
    public void PlayerTalkAudio_overDonotSend(int nFlg, int nMs, RecordInfo pInfo)
    {
        // Same checks and recorder stop as PlayerTalkAudio_over, but the bytes are discarded:
        // nothing is sent, charged or echoed.
        if (pInfo == null)
        {
            Debug.LogWarningFormat("caltefen: PlayerTalkAudio_over arg [APP.RecordInfo] is null");
            return;
        }
        if (!pInfo.isMySelf ||
            string.IsNullOrEmpty(pInfo.strRecordName))
        {
            Debug.LogWarningFormat("caltefen: PlayerTalkAudio_exception!!!");
            return;
        }
        pInfo.nMillseconds = nMs;
        byte[] pData = AppConfig.g_pInfo.StopRecorder(pInfo);
        if (pData == null)
        {
            return;
        }
    }




    public void PlayerTalkShortTxt(int nFlg, int nContent)
    {
        // Sends a preset message id. The 10-coin spend is recorded only when the link is up, but
        // the local echo below always fires.
        INetBridge pMyConn = this.m_pConnection[NetConnection.SrvIndex_Login + nFlg];
        short nSrvChatId = nFlg == 0 ? CodeProtocol16P.c2SClientTalk : CodeProtocol16P.c2sFriendMessage_f;
        if (pMyConn != null &&
            pMyConn.IsSocketAvailable())
        {
                 //Money consume
            TalkData.CastMoneyFrom(10, "CastMoney_ByChatShortText");

            using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian())
            {
                // Payload: type byte 2, icon byte, an int 4, then the content id; the case 2
                // branch of s2cParseChatData reads the 4 first and the id second.
                pMs.WriteByte(2);
                pMs.WriteByte((byte)AppConfig.g_pInfo.nIconID);
                pMs.WriteInt(4);
                pMs.WriteInt(nContent);
                pMyConn.m_pSocket.SendProtocol(nSrvChatId, pMs.ToArray());
               

            }
        }
        if (onPlayerChatMsg != null)
        {
            onPlayerChatMsg.Invoke(this, AppConfig.g_pInfo.NickName, MessageType.MessageType_ShortText, AppConfig.g_pInfo.nIconID, nContent);
        }
    }

    public void PlayerSign(APP.SignConfig.ISignRwd pRwd)
    {
        // Two bytes: the sign type and a second byte that is 1, except for type 0, where it is the
        // reward's id cast to a byte.
        int nType = pRwd.GetSignType();
        byte[] pData = new byte[2] {
                (byte)nType,
                1
        };
        switch (nType)
        {
            case 30:
                //do nothing;
                break;
            case 7:
                break;
            case 0:
                pData[1] = (byte)pRwd.GetID();
                break;
            default://not support
                break;
        }

        INetBridge pMyConn = this.m_pConnection[NetConnection.SrvIndex_Login];
        if (pMyConn != null && pMyConn.IsSocketAvailable())
        {
            pMyConn.m_pSocket.SendProtocol(11030, pData);
        }
    }

    public void SignSevenDay()
    {
        // A single byte 7 on 11123; the 11124 reply updates the seven-day sign data.
        byte[] pData = new byte[1]
        {
            7
        };

        INetBridge pMyConn = this.m_pConnection[NetConnection.SrvIndex_Login];
        if (pMyConn != null && pMyConn.IsSocketAvailable())
        {
            pMyConn.m_pSocket.SendProtocol(11123, pData);
        }
    }



    public void ApplyCoupon(string strCouponCode)
    {
        // The coupon code goes as one UTF-8 string; the 11034 reply carries either rewards or an
        // error message.
        INetBridge pMyConn = this.m_pConnection[NetConnection.SrvIndex_Login];
        if (pMyConn != null && pMyConn.IsSocketAvailable())
        {
            using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian())
            {
                pMs.WriteUTF8String(strCouponCode);
                pMyConn.m_pSocket.SendProtocol(11033, pMs.ToArray());
            }
        }
    }
    public void AdviceMsg(string strAdvice)
    {
        // Free-text feedback as one UTF-8 string; the 11054 reply carries a success flag.
        INetBridge pMyConn = this.m_pConnection[NetConnection.SrvIndex_Login];
        if (pMyConn != null && pMyConn.IsSocketAvailable())
        {
            using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian())
            {
                pMs.WriteUTF8String(strAdvice);
                pMyConn.m_pSocket.SendProtocol(11053, pMs.ToArray());
            }
        }
    }
    /// <summary>
    /// Buys a coin package with diamonds: checks the package's diamond cost, records it, and sends
    /// the package type id as one byte. Returns false when short or when the login link is down.
    /// </summary>
    public bool ChargeStore_Diamond(ChargeItem pItem)
    {
        // buy money dialoger

        if (!IsMoneyEnough(pItem.consumeItem, "ChargeStore_Diamond"))
        {
            return false;
        }

        //Money consume
        TalkData.CastDimmFrom(pItem.consumeItem.nCnt, "CastDimm_Money");

        INetBridge pMyConn = this.m_pConnection[NetConnection.SrvIndex_Login];
        if (pMyConn != null &&
            pMyConn.IsSocketAvailable())
        {
            using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian())
            {
                pMyConn.m_pSocket.SendProtocol(11057, new byte[1] { (byte)pItem.TypeID });
            }
            return true;
        }
        return false;
    }

    #endregion request server functions
    #region recv callback base serversocket
    protected void s2cOnSrvNotifyContactItem(
        int nTypeId,
        int nItemId,
        string strRacerId)
    {
        // Rebuilds the 64-bit item uuid from type and item ids with CombLong and maps the racer id
        // to its room index; an unknown racer drops the event.
        long nUuid = GlobalItemID.CombLong(nTypeId, nItemId);

        int nRacerIndex;
        if (!AppConfig.g_pInfo.GetRacerIndex(strRacerId, out nRacerIndex))
        {
            return;
        }

        if (this.onItemContacted != null)
        {
            this.onItemContacted.Invoke(this, nUuid, nRacerIndex);
        }
    }

    protected void s2cOnRacerDataUpdated(
        string nRacerID,
        ref NetRacerData pData)
    {
        // Smooths the delay by averaging the local ping and the one in the packet: 80 ms local and
        // 120 ms remote give 100 ms. The struct is passed by ref, so listeners see the averaged
        // value.
        pData.fDelay = (m_fNetDelta + pData.fDelay) * 0.5f;
        if (this.onUpdateRacersInfo != null)
        {
            this.onUpdateRacersInfo.Invoke(nRacerID, ref pData);
        }
    }
    /// <summary>
    /// Only a true flag acts: race data is cleared, every link closes, login reopens, then
    /// onMatchCanceled fires with the message. A false flag is ignored.
    /// </summary>
    protected void s2cOnMatchCanceled(bool bCanceled, string strCancelMsg = "匹配失败~请重新匹配！")
    {
        if (bCanceled)
        {
            AppConfig.g_pInfo.ClearRaceData();
            closeAllSocket();
            createConnection_Login();

            if (onMatchCanceled != null)
            {
                onMatchCanceled.Invoke(this, strCancelMsg);
            }
        }
    }

    /// <summary>
    /// Like a cancel but unconditional. Any exception while closing sockets is caught, so login
    /// always reopens and listeners get an empty message.
    /// </summary>
    public void ForceExitRoom()
    {
        AppConfig.g_pInfo.ClearRaceData();
        try
        {
            closeAllSocket();
        }
        catch (Exception)
        {
        }

        createConnection_Login();

        if (onMatchCanceled != null)
        {
            onMatchCanceled.Invoke(this, string.Empty);
        }
    }

    public bool RacerBidding()
    {
        // Each bid raises nMyBidCnt first and then reads raiseInfo at the new count, so the first
        // bid uses raiseInfo[1], not [0]. The request has an empty payload, and false means only
        // that the game link was down.
        INetBridge pMyConn = this.m_pConnection[SrvIndex_Game];
        if (pMyConn != null && pMyConn.IsSocketAvailable())
        {
            if (AppConfig.g_pInfo.pCurrentRoom != null)
            {
                AppConfig.g_pInfo.pCurrentRoom.nMyBidCnt += 1;
                int bidCnt = AppConfig.g_pInfo.pCurrentRoom.GetAreanItem().raiseInfo[AppConfig.g_pInfo.pCurrentRoom.nMyBidCnt].nCnt;
                //Money consume
                TalkData.CastMoneyFrom(bidCnt, "CastMoney_ByYazhu");
            }
            pMyConn.m_pSocket.SendProtocol(2033, new byte[0]);
            return true;
        }
        return false;
    }

    //请求某个页码的好友
    public void UpdateFriendList(int nFrom = 0, int nCount = int.MaxValue)
    {
        // Two ints, start index and count; the defaults ask for every friend from index 0.
        INetBridge pMyConn = this.m_pConnection[NetConnection.SrvIndex_Login];
        if (pMyConn != null && pMyConn.IsSocketAvailable())
        {
            using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian())
            {
                pMs.WriteInt(nFrom);
                pMs.WriteInt(nCount);
                pMyConn.m_pSocket.SendProtocol(11067, pMs.ToArray());
            }
        }
    }
    public void UpdatefriendGuide_One()
    {
        // Empty request for the first friend-guide step.
        INetBridge pMyConn = this.m_pConnection[NetConnection.SrvIndex_Login];
        if (pMyConn != null && pMyConn.IsSocketAvailable())
        {
            using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian())
            {
                pMyConn.m_pSocket.SendProtocol(11093, new byte[0]);
            }
        }
    }
    public void UpdatefriendGuide_Two(string friendId)
    {
        // Second friend-guide step, carrying the chosen friend's id as a UTF-8 string.
        INetBridge pMyConn = this.m_pConnection[NetConnection.SrvIndex_Login];
        if (pMyConn != null && pMyConn.IsSocketAvailable())
        {
            using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian())
            {
                pMs.WriteUTF8String(friendId);
                pMyConn.m_pSocket.SendProtocol(11095, pMs.ToArray());
            }
        }
    }
    public void UpdatefriendGuide_Three()
    {
        // Empty request for the third friend-guide step.
        INetBridge pMyConn = this.m_pConnection[NetConnection.SrvIndex_Login];
        if (pMyConn != null && pMyConn.IsSocketAvailable())
        {
            using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian())
            {
                pMyConn.m_pSocket.SendProtocol(11097, new byte[0]);
            }
        }
    }

    protected void s2cOnRacerDataUpdated2(string strRacerID, ref RacingMsg pData)
    {
        // Forwards the parsed message by ref without changing it.
        if (this.onUpdateRacersInfo2 != null)
        {
            this.onUpdateRacersInfo2.Invoke(strRacerID, ref pData);
        }
    }
    protected void s2cOnMatchReward(RewardData[] pRewards)
    {
        // Stops the game-end timeout and stores the rewards in AppConfig, which is one of the
        // values _countDownOffline checks before disconnecting.
        this.stopCountDown_GameEnd();

        AppConfig pApp = APP.AppConfig.g_pInfo;
        pApp.pCurrentReward = pRewards;

        if (this.onMatchReward != null)
        {
            this.onMatchReward.Invoke(pRewards);
        }
    }
    //魔幻多人游戏结束
    protected void s2cOnMatchReward(string roomId, int round, string strMatchId, string[] strRacerIds, int end)
    {
        // Round result for multi-round play. It also stops the game-end timeout, and an end value
        // of 1 tells listeners the match is over.
        this.stopCountDown_GameEnd();

        if (this.onMatchEnd != null)
        {
            this.onMatchEnd.Invoke(roomId, round, strMatchId, strRacerIds, end == 1);
        }
    }
    protected void s2cOnRacerCompleted(string strRacerID, int nTime)
    {
        // Raises the matching racer's local state to 1 unless it is already higher, such as 2 for
        // offline; the callback returns false on the match and true for every other racer.
        AppConfig.g_pInfo.traverseRacer_AtCurrentRoom(
            (MatchedRacerInfo racer) =>
            {
                if (racer.strRacerID.Equals(strRacerID))
                {
                    if (1 > racer.m_nLocalState)
                    {
                        racer.m_nLocalState = 1;
                    }
                    return false;
                }
                return true;
            });

        if (this.onRacerCompleted != null)
        {
            this.onRacerCompleted.Invoke(strRacerID, nTime);

        }
    }
    protected void s2cOnAwardPrizes(ref TreasureBox box)
    {
        // Stores the treasure box, which also satisfies _countDownOffline, then forwards it by
        // ref.
        this.stopCountDown_GameEnd();

        AppConfig pApp = APP.AppConfig.g_pInfo;
        pApp.pTreasureBox = box;

        if (this.OnAwardPrizes != null)
        {
            this.OnAwardPrizes.Invoke(ref box);
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Only resuming matters. If the game slot holds a bridge when the app returns, listeners
        // are told the game link was lost (slot 2, true) whatever the bridge's actual state.
        if (pauseStatus)
        {
            return; // initially we donot care on the background some case.
        }

        if (this.m_pConnection != null)
        {
            INetBridge pMyConn = this.m_pConnection[SrvIndex_Game];
            if (pMyConn != null && this.onConnectionLost != null)
            {
                onConnectionLost.Invoke(2, true);
            }
        }
    }

    internal void callRacerOffline(MatchedRacerInfo pRacer)
    {
        // Lets other code report a racer as offline; the reason is always empty.
        if (this.onRacerOffline != null)
        {
            onRacerOffline.Invoke(pRacer.strRacerID, string.Empty);
        }
    }

    void OnApplicationQuit()
    {
        // Clears the singleton first, then saves settings, email read state and friend chat data,
        // and closes every link last.
        g_pInstance = null;
        AppConfig pApp = AppConfig.g_pInfo;
        if (pApp != null)
        {
            pApp.SaveSetting();
            pApp.SaveEmailRead();
            pApp.SaveFriendChatData();
            pApp.SaveFriendEmailReaded();
        }
        this.closeAllSocket();
    }

    void onDownloadResourceFail()
    {
        // Reported as slot -1 with false, so listeners can tell it apart from a lost server link.
        if (this.onConnectionLost != null)
        {
            onConnectionLost.Invoke(-1, false);
        }
    }

    /// <summary>
    /// Queues a socket-error item for every slot that has a socket, so each slot goes through the
    /// same dispatch path as a real error over the next frames.
    /// </summary>
    public void ForceConnectionException()
    {
        if (this.m_pConnection != null)
        {
            for (int i = 0; i < this.m_pConnection.Length; i++)
            {
                INetBridge pBind = this.m_pConnection[i];
                if (pBind == null)
                {
                    continue;
                }
                if (pBind.m_pSocket != null)
                {
                    CaltefenDispatchSocket.ProtocolData cb = CaltefenDispatchSocket.ProtocolData.MkData_SocketException(i);
                    this.m_pQuenedProtocol.Enqueue(cb);
                }
            }
        }
    }
    /// <summary>
    /// Called by the bridges for every connect result. Success (0) only logs. Any error resets the
    /// login counter and queues an error item for the slot whose socket sent it, so the handling
    /// runs in the main-thread dispatch.
    /// </summary>
    public void onConnectionException(object pSender, int nErrCode, Exception e, string strInnerMsg, object pData)
    {
        Debug.Log("caltefen: connection code:" + nErrCode);
        if (nErrCode != 0)
        {
            this.m_nRunTmLoginCnt = 0; //拒绝连接 肯定要断开
            if (this.m_pConnection != null)
            {
                for (int i = 0; i < this.m_pConnection.Length; i++)
                {
                    INetBridge pBind = this.m_pConnection[i];
                    if (pBind == null)
                    {
                        continue;
                    }
                    if (pSender == pBind.m_pSocket)
                    {
                        CaltefenDispatchSocket.ProtocolData cb = CaltefenDispatchSocket.ProtocolData.MkData_SocketException(i);
                        this.m_pQuenedProtocol.Enqueue(cb);
                    }
                }
            }
        }
    }

    protected void dispatchConnectionException(int nSrvIndex)
    {
        // The bridge is closed only if it was connected; then slot handling follows whatever state
        // it was in.
        INetBridge pMyConn = this.m_pConnection[nSrvIndex];
        if (pMyConn != null && pMyConn.IsSocketAvailable())
        {
            pMyConn.CloseSocket();
            this.m_pConnection[nSrvIndex] = null;
        }

        // A lost match link becomes a cancelled match, which clears race data and reopens login on
        // its own.
        if (nSrvIndex == SrvIndex_Match)
        {
            this.s2cOnMatchCanceled(true);
        }
        else if (GlobalManager.Instance.NeedAutoConnection())
        {
            if (nSrvIndex == SrvIndex_Login)
            {
                this.createConnection_Login();
            }
            else if (nSrvIndex == SrvIndex_Game)
            {
                AppConfig.g_pInfo.ClearRaceData();
                this.createConnection_Login();
            }
        }

        // Fires for every slot, with false, after any reconnect has started.
        if (this.onConnectionLost != null)
        {
            this.onConnectionLost.Invoke(nSrvIndex, false);
        }
    }
    /// <summary>
    /// Parses "setting|lat|lon". A null or empty string, a part count other than 3, or a setting of
    /// 0 changes nothing; non-numeric parts make the Parse calls throw. The fix is sent only after
    /// a login has succeeded.
    /// </summary>
    internal void onLocatedMyself(string strResult)
    {
        if (string.IsNullOrEmpty(strResult))
        {
            return;
        }
        string[] strParts = strResult.Split(new char[] { '|' });
        if (strParts == null || strParts.Length != 3)
        {
            return;
        }

        int nLocationSetting = int.Parse(strParts[0]);
        double lat = double.Parse(strParts[1]);
        double lon = double.Parse(strParts[2]);
        if (nLocationSetting == 0)
        {
            return;
        }

        AppConfig.g_pInfo.nLocationSetting = nLocationSetting;
        AppConfig.g_pInfo.nLastLatitude = lat;
        AppConfig.g_pInfo.nLastLongitude = lon;
        if (m_nRunTmLoginCnt >= 1)
        {
            UpdateLocationInfo(lat, lon);
        }
    }
    #endregion recv callback base serversocket

    #region friend
    public void InviteFriendPK(APP.FriendInfo[] pLst)
    {
        // Offline friends are set to null in the caller's own array, so the caller sees them
        // removed. Three friends with one offline give a count of 2.
        int nValidCnt = 0;
        for (int i = 0; i < pLst.Length; i++)
        {
            if (!pLst[i].IsOnline())
            {
                pLst[i] = null;
            }
            else
            {
                nValidCnt++;
            }
        }
        MatchedRacerInfo pMyInfo = AppConfig.g_pInfo.MkMyMatchInfo(null);
        INetBridge pMyConn = this.m_pConnection[NetConnection.SrvIndex_Login];
        if (pMyConn != null && pMyConn.IsSocketAvailable())
        {
            using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian())
            {
                // Payload: my racer info with an int length prefix, the count of online friends,
                // then a user id and server id for each online friend.
                byte[] racerCnt = pMyInfo.content.ToByteArray();
                pMs.WriteInt(racerCnt.Length);
                pMs.WriteBytes(racerCnt);

                pMs.WriteInt(nValidCnt);
                for (int i = 0; i < pLst.Length; i++)
                {
                    APP.FriendInfo pMy = pLst[i];
                    if (pMy == null)
                    {
                        continue;
                    }
                    pMs.WriteUTF8String(pMy.strUserID);
                    pMs.WriteUTF8String(pMy.strSrvId);
                }
                pMyConn.m_pSocket.SendProtocol(11071, pMs.ToArray());
            }
        }
    }
    public void AcceptInvitePK(bool bAccept, APP.FriendInfo pInviter)
    {
        // Payload: an accept byte, the inviter's user id and server id, then my racer info when
        // accepting.
        INetBridge pMyConn = this.m_pConnection[NetConnection.SrvIndex_Login];
        if (pMyConn != null && pMyConn.IsSocketAvailable())
        {
            using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian())
            {
                if (bAccept)
                {
                    pMs.WriteByte((byte)1);
                }
                else
                {
                    pMs.WriteByte((byte)0);
                }
                pMs.WriteUTF8String(pInviter.strUserID);
                pMs.WriteUTF8String(pInviter.strSrvId);
                // Only an accept carries my racer info with its length; a refusal writes a zero
                // length and no bytes.
                if (bAccept)
                {
                    MatchedRacerInfo pMyInfo = AppConfig.g_pInfo.MkMyMatchInfo(null);
                    byte[] data = pMyInfo.content.ToByteArray();
                    pMs.WriteInt(data.Length);
                    pMs.WriteBytes(data);
                }
                else
                {
                    pMs.WriteInt(0);
                }
                pMyConn.m_pSocket.SendProtocol(CodeProtocol16P.AcceptInvitePK_f, pMs.ToArray());
            }
        }
    }
    public void StartFriendPK()
    {
        INetBridge pMyConn = this.m_pConnection[NetConnection.SrvIndex_Login];
        if (pMyConn != null && pMyConn.IsSocketAvailable())
        {
            // Empty request to start the friend match; nothing is sent when the login link is
            // down.
            pMyConn.m_pSocket.SendProtocol(11076, new byte[0]);
        }
    }

    public void LeaveFriendPKRoom()
    {
        INetBridge pMyConn = this.m_pConnection[NetConnection.SrvIndex_Login];
        if (pMyConn != null && pMyConn.IsSocketAvailable())
        {
            // Empty request to leave the friend match room; the 11079 reply updates the room.
            pMyConn.m_pSocket.SendProtocol(11077, new byte[0]);
        }
    }

    public void SearchPlayer(string strID)
    {
        INetBridge pMyConn = this.m_pConnection[NetConnection.SrvIndex_Login];
        if (pMyConn != null && pMyConn.IsSocketAvailable())
        {
            using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian())
            {
                // The search id goes as one UTF-8 string; the 11083 reply carries a found player
                // or an error message.
                pMs.WriteUTF8String(strID);
                pMyConn.m_pSocket.SendProtocol(11082, pMs.ToArray());
            }
        }
    }

    /// <summary>
    /// add friend through the game server
    /// </summary>
    /// <param name="strID"></param>
    /// <returns></returns>
    public bool AddNewFriendAtGameSrv(string strID)
    {

        // Adding yourself is refused before any link check.
        if (AppConfig.g_pInfo.UserID.Equals(strID))
        {
            return false;
        }

        // This path uses the game link and sends both ids; AddNewFriend uses the login link and
        // sends only the target id.
        INetBridge pBridge = m_pConnection[SrvIndex_Game];
        if (pBridge != null && pBridge.IsSocketAvailable())
        {
            using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian())
            {
                pMs.WriteUTF8String(AppConfig.g_pInfo.UserID);
                pMs.WriteUTF8String(strID);
                pBridge.m_pSocket.SendProtocol(3003, pMs.ToArray());
                Debug.Log("SrvIndex_Login1 =" + SrvIndex_Login + "...pBridge1 =" + pBridge.IsSocketAvailable());
                return true;
            }
        }

        return false;
    }

    public bool AddNewFriend(string strID)
    {
        if (AppConfig.g_pInfo.UserID.Equals(strID))
        {
            return false;
        }

        // The 11066 reply reports success or an error message.
        INetBridge pBridge = m_pConnection[SrvIndex_Login];
        if (pBridge != null && pBridge.IsSocketAvailable())
        {
            using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian())
            {
                pMs.WriteUTF8String(strID);
                pBridge.m_pSocket.SendProtocol(11065, pMs.ToArray());
                return true;
            }
        }

        return false;
    }

    public void HandleFriendEmail(bool bAccept, APP.FriendEmail pEmail)
    {
        // Every email is marked read first; only friend requests go on to be marked accepted or
        // rejected and answered. The read state is set even when the login link is down.
        pEmail.SetRead(APP.FriendEmail.READSTATE_READED_NOOPT);
        if (pEmail.nType != FriendEmail.EmailType_BeFriendReq)
        {
            return;
        }
        pEmail.SetRead(bAccept ? APP.FriendEmail.READSTATE_READED_ACCEPT : APP.FriendEmail.READSTATE_READED_REJECT);

        INetBridge pBridge = m_pConnection[SrvIndex_Login];
        if (pBridge != null && pBridge.IsSocketAvailable())
        {
            using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian())
            {
                pMs.WriteByte((byte)(bAccept ? 1 : 0));
                pMs.WriteUTF8String(pEmail.strSenderID);
                pBridge.m_pSocket.SendProtocol(CodeProtocol16P.HandleFriendEmail_F, pMs.ToArray());
            }
        }

    }

    public void RemoveFriend(APP.FriendInfo pFriend)
    {
        // The friend is removed locally only when the request was sent.
        INetBridge pBridge = m_pConnection[SrvIndex_Login];
        if (pBridge != null && pBridge.IsSocketAvailable())
        {
            using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian())
            {
                pMs.WriteUTF8String(pFriend.strUserID);
                pBridge.m_pSocket.SendProtocol(11085, pMs.ToArray());

                AppConfig.g_pInfo.removeFriend(pFriend.strUserID);
            }
        }
    }

    public string FriendTalk_String(FriendInfo pFriend, string strContent)
    {
        // Returns the censored text whether or not it was sent; the history and the UI event are
        // updated only when the login link is up.
        strContent = MinGanZi.censorString(strContent);

        INetBridge pBridge = m_pConnection[SrvIndex_Login];
        if (pBridge != null && pBridge.IsSocketAvailable())
        {
            using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian())
            {
                pMs.WriteUTF8String(pFriend.strUserID);
                pMs.WriteUTF8String(pFriend.strSrvId);
                pMs.WriteUTF8String(strContent);
                pBridge.m_pSocket.SendProtocol(11090, pMs.ToArray());
                FriendChatHistory pMy = AppConfig.g_pInfo.onSendFriendMessage(pFriend.strUserID, strContent);

                if (onUpdateFriendUI != null)
                {
                    onUpdateFriendUI.Invoke(this, NetUpdateFriendUICmd.Cmd_UpdateFriendSendMessage_obj_str, pMy, strContent);
                }
            }
        }
        return strContent;
    }

    public void UnlockKartColor(APP.KartInfo pKart, int nClrIndex, int nFlg)
    {
        APP.KartInfo.KartColor pClr = null;
        // nFlg 1 picks from the paint list and 2 from the sticker list; any other flag, or a null
        // entry, sends nothing. nClrIndex must lie within the chosen list.
        if (nFlg == 1)
        {
            pClr = pKart.GetClrLst_Paint()[nClrIndex];
        }
        else if (nFlg == 2)
        {
            pClr = pKart.GetClrLst_Sticker()[nClrIndex];
        }
        if (pClr == null)
        {
            return;
        }

        INetBridge pBridge = m_pConnection[SrvIndex_Login];
        if (pBridge != null && pBridge.IsSocketAvailable())
        {
            using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian())
            {
                // Three ints: flag, colour type id, kart id. The 11101 reply echoes them back
                // after a result byte.
                pMs.WriteInt(nFlg);
                pMs.WriteInt(pClr.nTypeID);
                pMs.WriteInt(pKart.GetID());

                pBridge.m_pSocket.SendProtocol(11100, pMs.ToArray());
            }
        }
    }

    public void ResetCurrentKartColor(APP.KartInfo pKart, int nClrIndex, int nFlg)
    {
        APP.KartInfo.KartColor pClr = null;
        // Same selection and payload as UnlockKartColor, sent on 11102; the 11103 reply echoes the
        // same three ints.
        if (nFlg == 1)
        {
            pClr = pKart.GetClrLst_Paint()[nClrIndex];
        }
        else if (nFlg == 2)
        {
            pClr = pKart.GetClrLst_Sticker()[nClrIndex];
        }
        if (pClr == null)
        {
            return;
        }

        INetBridge pBridge = m_pConnection[SrvIndex_Login];
        if (pBridge != null && pBridge.IsSocketAvailable())
        {
            using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian())
            {
                pMs.WriteInt(nFlg);
                pMs.WriteInt(pClr.nTypeID);
                pMs.WriteInt(pKart.GetID());

                pBridge.m_pSocket.SendProtocol(11102, pMs.ToArray());
            }
        }
    }

    public bool PostFriendFlower(APP.FriendInfo pFriend, FriendEmail pEmail)
    {
        // The email, when given, is marked state 3 before any check, so it counts as handled even
        // when nothing is sent.
        if (pEmail != null)
        {
            pEmail.SetRead(3);
        }

        // Refuses a null friend, one that cannot receive flowers yet, or yourself.
        if (pFriend == null)
        {
            return false;
        }

        if (!pFriend.FlowerPostable)
        {
            return false;
        }

        if (pFriend.strUserID.Equals(AppConfig.g_pInfo.UserID))
        {
            return false;
        }

        INetBridge pBridge = m_pConnection[SrvIndex_Login];
        if (pBridge != null && pBridge.IsSocketAvailable())
        {
            using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian())
            {
                pMs.WriteUTF8String(pFriend.strUserID);
                pBridge.m_pSocket.SendProtocol(11087, pMs.ToArray());
                // On sending, the friend is marked not postable, so a second call is refused until
                // something makes it postable again.
                pFriend.setFlowerPostable(false);
                return true;
            }
        }

        return false;
    }

    public void UnlockUserIcon(int nIndex)
    {
        // Index into AppConfig's icon list; it must be in range.
        UnlockUserIcon(AppConfig.g_pInfo.GetIconLst()[nIndex]);
    }
    public void UnlockUserIcon(IconInfo pIcon)
    {
        INetBridge pBridge = m_pConnection[SrvIndex_Login];
        if (pBridge != null && pBridge.IsSocketAvailable())
        {
            using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian())
            {
                pMs.WriteInt(pIcon.nIconID);
                pBridge.m_pSocket.SendProtocol(11104, pMs.ToArray());
            }
        }
    }

    public void UpdateLocationInfo(double lat, double lon)
    {
        // Two doubles, latitude then longitude.
        INetBridge pBridge = m_pConnection[SrvIndex_Login];
        if (pBridge != null && pBridge.IsSocketAvailable())
        {
            using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian())
            {
                pMs.WriteDouble(lat);
                pMs.WriteDouble(lon);
                pBridge.m_pSocket.SendProtocol(11069, pMs.ToArray());
            }
        }
    }

    public bool FindNearPlayer(int nFrom, int nCnt)
    {
        AppConfig pApp = AppConfig.g_pInfo;
        // Shows a toast when location is off but still sends the last stored coordinates. The
        // result is always true, sent or not.
        if (!Input.location.isEnabledByUser)
        {
            UIToast.Instance.SetText("开启定位服务可以更精确的获取附件人列表！");
        }
        INetBridge pBridge = m_pConnection[SrvIndex_Login];
        if (pBridge != null && pBridge.IsSocketAvailable())
        {
            using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian())
            {
                Debug.LogFormat("caltefen: 上传经纬度[{0}&{1}]", pApp.nLastLatitude, pApp.nLastLongitude);
                pMs.WriteDouble(pApp.nLastLatitude);
                pMs.WriteDouble(pApp.nLastLongitude);
                // After the coordinates come the page start and count; the 11107 reply pages the
                // near-player list.
                pMs.WriteInt(nFrom);
                pMs.WriteInt(nCnt);
                pBridge.m_pSocket.SendProtocol(11106, pMs.ToArray());
            }
        }
        return true;
    }

    public void FindInterestPlayerPlayer(int nFrom, int nCnt)
    {
        AppConfig pApp = AppConfig.g_pInfo;
        // Same as FindNearPlayer but leads with the location setting, and the reply comes as
        // 11109.
        if (!Input.location.isEnabledByUser)
        {
            UIToast.Instance.SetText("开启定位服务可以更精确的获取附件人列表！");
        }
        INetBridge pBridge = m_pConnection[SrvIndex_Login];
        if (pBridge != null && pBridge.IsSocketAvailable())
        {
            using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian())
            {
                pMs.WriteInt(pApp.nLocationSetting);
                pMs.WriteDouble(pApp.nLastLatitude);
                pMs.WriteDouble(pApp.nLastLongitude);
                pMs.WriteInt(nFrom);
                pMs.WriteInt(nCnt);
                pBridge.m_pSocket.SendProtocol(11108, pMs.ToArray());
            }
        }
    }

    public bool SpinWheel()
    {
        // Always returns true, sent or not; the result arrives as 11111.
        INetBridge pBridge = m_pConnection[SrvIndex_Login];
        if (pBridge != null && pBridge.IsSocketAvailable())
        {
            pBridge.m_pSocket.SendProtocol(11110, new byte[0]);
        }
        return true;
    }
    #endregion friend

    #region for android callback

    private void onSdkLogin(string s)
    {
        // Native login callback with "result|userId|imei"; result 0 is success, -1 cancel, -2
        // failure. At least three non-empty parts are required.
        string[] parts = s.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

        int nResult = int.Parse(parts[0]);
        string strUserID = parts[1];
        APP.AppConfig.nImei = parts[2];

        // The analytics event is sent only the first time this runs on the device, tracked by a
        // PlayerPrefs flag.
        string sLoginFlag = PlayerPrefs.GetString("OnSdkLogin", string.Empty);
        if (sLoginFlag == string.Empty)
        {
            PlayerPrefs.SetString("OnSdkLogin", "onSdkLogin");
            Dictionary<string, object> id = new Dictionary<string, object>();
            id.Add("OnSdkLogin", "调用安卓登录接口的回调");
            string result = string.Empty;
            if (nResult == 0)
            {
                result = "登录成功";
            }
            else if (nResult == -1)
            {
                result = "登录取消";
            }
            else if (nResult == -2)
            {
                result = "登录失败";
            }
            id.Add(nResult.ToString(), result);
            TalkingDataGA.OnEvent("onSdkLogin", id);
        }
        // On success the SDK id is stored and the cover UI is told; any other result is reported
        // to the cover UI as a failure.
        if (nResult == 0)
        {
            if (APP.AppConfig.g_pInfo != null)
            {
                APP.AppConfig.g_pInfo.SetSdkId(strUserID);
            }

            if (TinyFrameWork.UICover.Instance != null)
                TinyFrameWork.UICover.Instance.onNativeLoginSuccess(strUserID);
        }
        else
        {
            if (TinyFrameWork.UICover.Instance != null)
                TinyFrameWork.UICover.Instance.onNativeLoginFail(strUserID);
        }
    }
    //when user click logout button
    private void onSdkLogout(string strEmpty)
    {

    }
    private void onSdk2U3dExit(string str)
    {
        // Counts quits through TalkData and sends the running count as an analytics event.
        Dictionary<string, object> dict = new Dictionary<string, object>();
        string eventName = "QuitGame";
        int cnt = TalkData.getNumberAndAddCount(eventName);
        dict.Add("num", cnt);
        TalkingDataGA.OnEvent("quitGame", dict);
    }



    public void BindU3dCallback(AndroidJavaObject unityAndroidActivity)
    {
        // Passes the native activity this object's name and the three callback method names as
        // strings; renaming the object or these methods breaks that link.
        unityAndroidActivity.Call("initU3dCallback", this.gameObject.name, "onSdkLogin", "onSdkLogout", "onSdk2U3dExit");
    }

    internal void onPaySDKShowed(string strResult)
    {
        // "action|productType" from the native pay screen. The product is looked up among store 3
        // packages by SDK product type and may be null. Action "0" means paid.
        if (string.IsNullOrEmpty(strResult))
        {
            return;
        }
        string[] parts = strResult.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
        string strAction = parts[0];
        string strProductType = parts[1];
        APP.ChargeItem[] pItems = APP.AppConfig.g_pInfo.GetStoreCfg(3);
        APP.ChargeItem pFoundItem = Array.Find(pItems, (APP.ChargeItem pItem) =>
        {
            return string.Equals(strProductType, pItem.strPaySDKProductType);
        });
        if (strAction.Equals("0"))
        {
            //pay
            if (onNetUpdateUI != null)
            {
                onNetUpdateUI.Invoke(this, true, NetUpdateUICmd.Cmd_UpdateChargeItem_Obj, 1, pFoundItem);
            }
            //get dimms
            TDGAVirtualCurrency.OnChargeSuccess(this.dtCashPayTime.ToBinary().ToString());

        }
        else
        {
            //not pay
            UIToast.Instance.SetText("支付失败!");

            if (onNetUpdateUI != null)
            {
                onNetUpdateUI.Invoke(this, false, NetUpdateUICmd.Cmd_UpdateChargeItem_Obj, 1, pFoundItem);
            }
        }

    }
    /// <summary>
    /// Time of the last cash payment request; its binary form is the order id shared by the request
    /// and success analytics calls.
    /// </summary>
    protected DateTime dtCashPayTime;
    public void ChargeStore_Cash(APP.ChargeItem pItem)
    {
        this.dtCashPayTime = DateTime.UtcNow;
        // Price is the consume count × 0.01 in CNY, so 600 becomes 6.00; the currency amount is
        // the first produced count plus the bonus count.
        TDGAVirtualCurrency.OnChargeRequest(
            this.dtCashPayTime.ToBinary().ToString(), pItem.strName, pItem.consumeItem.nCnt * 0.01f, "CNY", pItem.produceItem[0].nCnt + pItem.extBonusItem.nCnt, "第三方");
        APP.AppConfig.g_pInfo.NativeShowPaySDK(pItem);
    }
    #endregion for android callback

    #region Stake
    /// <summary>
    ///获取押注结束时间 
    /// </summary>
    public void getStakeTime(bool isNeedStakeRes)
    {
        // The flag is stored before asking, so the 11114 reply knows whether to read the result
        // list as well.
        APP.Stake.g_pInfo.isNeedStakeRes = isNeedStakeRes;

        INetBridge pBridge = m_pConnection[SrvIndex_Login];
        if (pBridge != null && pBridge.IsSocketAvailable())
        {
            pBridge.m_pSocket.SendProtocol(11113, new byte[0]);
        }
    }
    /// <summary>
    /// 竞技场中下注 
    /// </summary>
    /// <param name="stake"></param>
    public void putUserStake(int stake)
    {
        INetBridge pBridge = m_pConnection[SrvIndex_Login];
        if (pBridge != null && pBridge.IsSocketAvailable())
        {
            using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian())
            {
                // The stake amount as one int; the 11115 reply carries the accepted flag and the
                // updated list.
                pMs.WriteInt(stake);
                pBridge.m_pSocket.SendProtocol(11112, pMs.ToArray());
                Debug.Log("押注::" + stake);
            }
        }
    }

    public void SetToSrvGuideFlgGameIn(int flg)
    {
        // Saves the guide step locally first, then tells the game server if connected.
        APP.AppConfig.g_pInfo.setFishLocalGuiFlg(flg);
        INetBridge pBridge = m_pConnection[SrvIndex_Game];
        if (pBridge != null && pBridge.IsSocketAvailable())
        {
            using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian())
            {
                pMs.WriteInt(flg);
                pBridge.m_pSocket.SendProtocol(3004, pMs.ToArray());
                Debug.Log("游戏内给服务器发送新手引导步骤::" + flg);
            }
        }
    }
    #endregion Stake

    #region  new guide


    public void SetToSrvGuideFlg(int flg)
    {
        // Saves the guide step locally first, then tells the login server if connected.
        APP.AppConfig.g_pInfo.setFishLocalGuiFlg(flg);
        INetBridge pBridge = m_pConnection[SrvIndex_Login];
        if (pBridge != null && pBridge.IsSocketAvailable())
        {
            using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian())
            {


                pMs.WriteInt(flg);
                pBridge.m_pSocket.SendProtocol(11051, pMs.ToArray());
            }
        }
    }
    public void GetFromSrvGuideFlg()
    {
        INetBridge pBridge = m_pConnection[SrvIndex_Login];
        if (pBridge != null && pBridge.IsSocketAvailable())
        {
            // Empty request; the 11056 reply updates the guide flag list.
            pBridge.m_pSocket.SendProtocol(11055, new byte[0]);
        }
    }
    #endregion new guide


    #region challenge
    public void RequestSrvForBountyNum()
    {
        INetBridge pBridge = m_pConnection[SrvIndex_Login];
        if (pBridge != null && pBridge.IsSocketAvailable())
        {
            // Empty request; the 11128 reply sets each bounty's remaining count.
            pBridge.m_pSocket.SendProtocol(11127, new byte[0]);
        }
    }

    public void RequestSrvForChallengeOnLineNum()
    {
        INetBridge pBridge = m_pConnection[SrvIndex_Login];
        if (pBridge != null && pBridge.IsSocketAvailable())
        {
            // Empty request; the 11130 reply sets the online count of each competition toggle.
            pBridge.m_pSocket.SendProtocol(11129, new byte[0]);
        }
    }
    /// <summary>
    /// dimm车坊请求进入条件
    /// </summary>
    /// <param name="id"></param>
    public void RequestSrvForEnterCondition(string id)
    {
        INetBridge pBridge = m_pConnection[SrvIndex_Login];
        if (pBridge != null && pBridge.IsSocketAvailable())
        {
            using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian())
            {
                // The entry's id as a UTF-8 string; the 11126 reply says whether entry is allowed.
                pMs.WriteUTF8String(id);
                pBridge.m_pSocket.SendProtocol(11125, pMs.ToArray());
            }

        }
    }

    public void RequestSrvForEntryRecord(string id)
    {
        INetBridge pBridge = m_pConnection[SrvIndex_Login];
        if (pBridge != null && pBridge.IsSocketAvailable())
        {
            using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian())
            {
                // The entry's id as a UTF-8 string; the 11132 reply carries the records.
                pMs.WriteUTF8String(id);
                pBridge.m_pSocket.SendProtocol(11131, pMs.ToArray());
            }

        }
    }


    /// <summary>
    /// 车辆属性详情
    /// </summary>
    public void RequestSrvForCarMessage()
    {
        INetBridge pBridge = m_pConnection[SrvIndex_Login];
        if (pBridge != null && pBridge.IsSocketAvailable())
        {
            using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian())
            {
                // Empty request; the 11138 reply sets star and attribute values for every listed
                // kart.
                pBridge.m_pSocket.SendProtocol(11137, new byte[0]);
            }

        }
    }


    /// <summary>
    /// 车辆属性升级提升
    /// </summary>
    /// <param name="carId">车辆id</param>
    /// <param name="propertyId">属性id</param>
    public void RequestSrvForAttributeUpgrade(int carId, int propertyId)
    {
        INetBridge pBridge = m_pConnection[SrvIndex_Login];
        if (pBridge != null && pBridge.IsSocketAvailable())
        {
            using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian())
            {
                // Kart id then attribute id; the 11134 reply carries the result.
                pMs.WriteInt(carId);
                pMs.WriteInt(propertyId);
                pBridge.m_pSocket.SendProtocol(11133, pMs.ToArray());
            }

        }
    }

    /// <summary>
    /// 车辆升阶请求
    /// </summary>
    /// <param name="carId"></param>
    public void RequestSrvForCarStairUpgrade(int carId)
    {
        INetBridge pBridge = m_pConnection[SrvIndex_Login];
        if (pBridge != null && pBridge.IsSocketAvailable())
        {
            using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian())
            {
                // Kart id only; the 11136 reply carries the result.
                pMs.WriteInt(carId);
                pBridge.m_pSocket.SendProtocol(11135, pMs.ToArray());
            }

        }
    }

    /// <summary>
    /// 解锁寻回赛
    /// </summary>
    public void RequestSrvForUnlockXunhuisai()
    {
        INetBridge pBridge = m_pConnection[SrvIndex_Login];
        if (pBridge != null && pBridge.IsSocketAvailable())
        {
            using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian())
            {
                // Empty request; the 11140 reply reports the unlock.
                pBridge.m_pSocket.SendProtocol(11139, new byte[0]);
            }

        }
    }

    /// <summary>
    /// 请求成长值
    /// </summary>
    public void RequestSrvForGrowPoint()
    {
        INetBridge pBridge = m_pConnection[SrvIndex_Login];
        if (pBridge != null && pBridge.IsSocketAvailable())
        {
            using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian())
            {
                // Empty request; the 11142 reply carries the grow point.
                pBridge.m_pSocket.SendProtocol(11141, new byte[0]);
            }

        }
    }

    /// <summary>
    /// 请求在线宝箱奖励
    /// </summary>
    public void RequsetSrvForGetOnLineReward()
    {
        INetBridge pBridge = m_pConnection[SrvIndex_Login];
        if (pBridge != null && pBridge.IsSocketAvailable())
        {
            using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian())
            {
                // Empty request; the 11147 reply carries the result and value.
                pBridge.m_pSocket.SendProtocol(11146, new byte[0]);
            }

        }
    }

    /// <summary>
    /// 请求充值活动领取奖励
    /// </summary>
    /// <param name="Id"></param>
    public void RequestSrvForGetRechargeActivityReward(int Id)
    {
        INetBridge pBridge = m_pConnection[SrvIndex_Login];
        if (pBridge != null && pBridge.IsSocketAvailable())
        {
            using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian())
            {
                // The reward id as one int; the 15003 reply carries the result.
                pMs.WriteInt(Id);
                pBridge.m_pSocket.SendProtocol(15002, pMs.ToArray());
            }

        }
    }
    #endregion challenge

    #region recv callback

    /// <summary>
    /// Layout: byte 0 is the message type, byte 1 the icon, then the racer id in UTF-8 from offset
    /// 2, then a body that depends on the type. In game the racer id is swapped for the room
    /// racer's name before listeners see it.
    /// </summary>
    protected void s2cParseChatData(byte[] pData, bool bInGame)
    {
        int nOffset = 2;
        string strRacerId = CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset);
        switch (pData[0])
        {
            case 0:
                {
                    string strContent = CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset);
                    if (this.onPlayerChatMsg != null)
                    {
                        if (bInGame)
                        {
                            strRacerId = AppConfig.g_pInfo.FindRoomedRacerName(strRacerId);
                        }
                        this.onPlayerChatMsg.Invoke(
                            this,
                            strRacerId,
                            0,
                            AppConfig.Byte2Int(pData[1]),
                            strContent);
                    }
                }
                break;
            case 1:
                {
                    string strNickName = strRacerId;
                    if (bInGame)
                    {
                        strNickName = AppConfig.g_pInfo.FindRoomedRacerName(strRacerId);
                    }
                    else
                    {
                        // Outside a game the record file name is built from a random number
                        // instead of the sender id.
                        strRacerId = UnityEngine.Random.Range(0, int.MaxValue).ToString();
                    }

                    // The announced length includes 4 extra bytes, so subtracting 4 gives the
                    // audio size; the duration int follows.
                    int nStatementSize = BitConverter.ToInt32(pData, nOffset) - 4;
                    nOffset += 4;

                    int nAudioLen = BitConverter.ToInt32(pData, nOffset);
                    nOffset += 4;
                    // The audio is saved only when the announced size equals the bytes left after
                    // the two ints; otherwise it is logged and dropped.
                    if (nStatementSize == pData.Length - nOffset)
                    {
                        AppConfig pApp = AppConfig.g_pInfo;
                        string strRecordName = pApp.getRandomRecordName(strRacerId);
                        // Written asynchronously; the callback gets the file path or null. In game
                        // the clip plays at once, and listeners get a RecordInfo with the file and
                        // duration.
                        AppConfig.WriteAllBytesAsync2(strRecordName, pData, nOffset, (string strFile) =>
                        {
                            if (strFile == null)
                            {
                                Debug.LogErrorFormat("caltefen: wirte record file@{0} exception", strFile);
                            }
                            else
                            {
                                if (bInGame)
                                {
                                    pApp.PlayerRecord(strRecordName);
                                }

                                if (this.onPlayerChatMsg != null)
                                {
                                    this.onPlayerChatMsg.Invoke(
                                        this,
                                        strNickName,
                                        1,
                                        AppConfig.Byte2Int(pData[1]),
                                        new RecordInfo(strFile, nAudioLen, false));
                                }
                            }
                        });
                    }
                    else
                    {
                        Debug.LogErrorFormat("caltefen: recv audio msg requestLength:{0} actualLength:{1}", nStatementSize, pData.Length - nOffset);
                        break;
                    }
                }
                break;
            case 2:
                {
                    // The first int is the 4 that PlayerTalkShortTxt writes; the second is the
                    // preset id handed to listeners.
                    int nID1 = BitConverter.ToInt32(pData, nOffset);
                    nOffset += 4;
                    int nID2 = BitConverter.ToInt32(pData, nOffset);
                    if (this.onPlayerChatMsg != null)
                    {
                        if (bInGame)
                        {
                            strRacerId = AppConfig.g_pInfo.FindRoomedRacerName(strRacerId);
                        }
                        this.onPlayerChatMsg.Invoke(
                            this,
                            strRacerId,
                            2,
                            AppConfig.Byte2Int(pData[1]),
                            nID2);
                    }
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Calls onEnd with the waited seconds once fSecond seconds have passed.
    /// </summary>
    private void waitCallback(float fSecond, Action<float> onEnd)
    {
        StartCoroutine(_waitforSecondCB(fSecond, onEnd));
    }

    IEnumerator _waitforSecondCB(float fSecond, Action<float> onEnd)
    {
        yield return new WaitForSeconds(fSecond);
        onEnd.Invoke(fSecond);
    }

    /// <summary>
    /// Main-thread handling of one received protocol. Each case reads its payload in the order the
    /// server writes it, so changing a read's size or order misreads everything after it. Unknown
    /// ids only log a warning.
    /// </summary>
    public void doDispatchProtocol(short nMsgId, byte[] pData)
    {
        switch (nMsgId)
        {
            // Connection error item: the payload holds the slot index as an int at offset 0.
            case -256:
                {
                    int nSrvIndex = BitConverter.ToInt32(pData, 0);
                    dispatchConnectionException(nSrvIndex);
                }
                break;
            case 11001:
                {
                    AppConfig pApp = AppConfig.g_pInfo;
                    string strLoginMsg;
                    pApp.ParseLoginReturn(pData, out strLoginMsg);
                    // On the first login of this run, or the first after an error reset the count,
                    // it asks for the arena online count and the full friend list, sends the
                    // stored location, and sets up the analytics account.
                    if (m_nRunTmLoginCnt < 1)
                    {
                        UpdateArenaOnlineCnt();
                        UpdateFriendList(0, int.MaxValue);
                        UpdateLocationInfo(AppConfig.g_pInfo.nLastLatitude, AppConfig.g_pInfo.nLastLongitude);
                        TDGAAccount pAccount = TDGAAccount.SetAccount(AppConfig.g_pInfo.UserID);
                        pAccount.SetAccountName(AppConfig.g_pInfo.NickName);
                    }
                    m_nRunTmLoginCnt++;
                    if (onUserLogin != null)
                    {
                        onUserLogin.Invoke(this, pApp.NickName, pApp.UserID, string.Empty);
                    }
                }
                break;
            case 11056:
                {
                    AppConfig.g_pInfo.parse_s2c_updateFishGuideFlgLst(pData);
                    if (onUpdateGuideStep != null)
                    {
                        onUpdateGuideStep.Invoke(true);
                    }
                }
                break;
            // Only a failed match request is handled; a success byte is ignored and the room
            // arrives later as 1002.
            case 1001:
                {
                    using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian(pData))
                    {
                        bool bSuccess = pMs.ReadByte() != 0;
                        if (!bSuccess)
                        {
                            string strErrMsg = pMs.ReadUTF8String();
                            s2cOnRoomMatched(null, -1, strErrMsg);
                        }
                    }
                }
                break;
            case 1002:
                {
                    int nState;
                    MatchedRoomInfo pRoomInfo;
                    using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian(pData))
                    {
                        // The parse returns the room state that s2cOnRoomMatched acts on.
                        nState = MatchedRoomInfo.Parse(pMs, out pRoomInfo);
                    }
                    s2cOnRoomMatched(pRoomInfo, nState, null);
                }
                break;
            case 2004:
                {
                    int nMapId;
                    int nItemId;
                    using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian(pData))
                    {
                        // Map id then item id, both ints; the load is always reported as
                        // successful.
                        nMapId = pMs.ReadInt();
                        nItemId = pMs.ReadInt();
                    }
                    s2cLoadGameScene(true, nMapId, nItemId);
                }
                break;
            case 2006:
                {
                    string strRacerId;
                    int nPercent;
                    using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian(pData))
                    {
                        // Racer id then percent; forwarded unchanged.
                        strRacerId = pMs.ReadUTF8String();
                        nPercent = pMs.ReadInt();
                    }
                    s2cOnSceneLoadingSynced(strRacerId, nPercent);
                }
                break;
            case 2007:
                {
                    int nOffset = 0;
                    // A one-byte racer count, so at most 255 ids, each a UTF-8 string.
                    int nRacerCnt = pData[nOffset];
                    nOffset++;
                    string[] pRacers = new string[nRacerCnt];
                    for (int i = 0; i < nRacerCnt; i++)
                    {
                        pRacers[i] = CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset);
                    }
                    s2cOnEnterScene(pRacers);
                }
                break;
            case 2009:
                {
                    // A payload, when present, carries the race start time as an unsigned 64-bit
                    // value; the race starts either way.
                    if (pData != null)
                    {
                        using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian(pData))
                        {
                            startTime = pMs.ReadUlong();
                        }
                    }
                    s2cOnRacerGoGoGo();
                }
                break;
            case 2013:
                {
                    int nOffset = 0;
                    string strRacerId = CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset);
                    // Skips the 4-byte length prefix that UploadRunningInfo puts in front of the
                    // racer data.
                    nOffset += 4;
                    NetRacerData racerData = NetRacerData.ParseData(pData, nOffset);
                    s2cOnRacerDataUpdated(strRacerId, ref racerData);
                }
                break;
            case 2023:
                {
                    int nOffset = 0;
                    string strRacerId = CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset);
                    nOffset += 4;
                    RacingMsg racingMsg;
                    // Forwarded only when RacingMsg accepts the rest of the packet; otherwise the
                    // message is dropped.
                    if (RacingMsg.ParseData(pData, nOffset, pData.Length - nOffset, out racingMsg))
                    {
                        s2cOnRacerDataUpdated2(strRacerId, ref racingMsg);
                    }
                }
                break;
            case 2011:
                {
                    int nOffset = 0;
                    string strRacerId = CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset);
                    // Two ints after the racer id, type then item, rebuilt into one uuid
                    // downstream.
                    int nTypeId = BitConverter.ToInt32(pData, nOffset);
                    nOffset += 4;
                    int nItemId = BitConverter.ToInt32(pData, nOffset);
                    nOffset += 4;
                    s2cOnSrvNotifyContactItem(nTypeId, nItemId, strRacerId);
                }
                break;
            case 11048:
                {
                    int nOffset = 4;
                    // Ping reply on the login link: an int64 send time in ms at offset 4. The
                    // difference to now is the round trip, so a send time of 1000 with now at 1085
                    // gives 85 ms.
                    long nSendTime = BitConverter.ToInt64(pData, nOffset);
                    m_fNetDelta = CaltefenAsyncSocket.CurrentTimeMillis() - nSendTime;
                }
                break;
            case 2002:
                {
                    int nOffset = 4;
                    // Same ping reply format on the game link, writing the same m_fNetDelta.
                    long nSendTime = BitConverter.ToInt64(pData, nOffset);
                    m_fNetDelta = CaltefenAsyncSocket.CurrentTimeMillis() - nSendTime;
                }
                break;
            case 2015:
                {
                    string strRacerId;
                    int nTime;
                    using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian(pData))
                    {
                        strRacerId = pMs.ReadUTF8String();
                        nTime = pMs.ReadInt();
                        // The third int is read and discarded only to keep the stream position
                        // right.
                        pMs.ReadInt();
                    }
                    s2cOnRacerCompleted(strRacerId, nTime);
                }
                break;
            case 2016:
                {
                    AppConfig pApp = AppConfig.g_pInfo;
                    ArenaItem pArena = pApp.pCurrentRoom.GetAreanItem();
                    RewardData[] pRewards;
                    using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian(pData))
                    {
                        // An int count, then for each racer an id and five ints: time, base
                        // reward, reward type, experience and points.
                        int nRewardCnt = pMs.ReadInt();
                        pRewards = new RewardData[nRewardCnt];
                        for (int i = 0; i < nRewardCnt; i++)
                        {
                            string strRacerId = pMs.ReadUTF8String();
                            pRewards[i].strRacerID = strRacerId;
                            pApp.GetRacerIndex(strRacerId, out pRewards[i].nRacerIndexInRoom);
                            pRewards[i].nMillisecond = pMs.ReadInt();
                            pRewards[i].nRewardBase = pMs.ReadInt();
                            pRewards[i].nRewardType = pMs.ReadInt();
                            pRewards[i].nRewardExp = pMs.ReadInt();
                            pRewards[i].nPoint = pMs.ReadInt();
                        }
                        // Arenas with betting add a banker id, a bet count, then one racer id and
                        // int per reward row. Each named racer gets the bet count, and its
                        // gambling reward is set to 0.
                        if (pArena != null && pArena.IsArenaRaiseable())
                        {
                            string strBankerId = pMs.ReadUTF8String();
                            int nBetCount = pMs.ReadInt();
                            for (int i = 0; i < nRewardCnt; i++)
                            {
                                string strBetRacerId = pMs.ReadUTF8String();
                                int nGambling = pMs.ReadInt();
                                for (int j = 0; j < nRewardCnt; j++)
                                {
                                    if (pRewards[j].strRacerID.Equals(strBetRacerId))
                                    {
                                        pRewards[j].nRewardGambling = 0;
                                        pRewards[j].nBetCount = nBetCount;
                                        break;
                                    }
                                }
                            }
                        }
                        if (pArena != null && pArena.IsFriendPK())
                        {
                            // Friend matches override each reward type from a row chosen by racer
                            // count minus 2, clamped to 0..4; three racers use row 1.
                            int[] pFlowReward = pArena.friendPKFlowReward[Mathf.Clamp(nRewardCnt - 2, 0, 4)];
                            for (int i = 0; i < pRewards.Length; i++)
                            {
                                pRewards[i].nRewardType = pFlowReward[i];
                            }
                        }
                    }
                    // Outside friend matches, the local player's coin reward is recorded when
                    // reward plus bet count is above 0.
                    if (pArena != null && !pArena.IsFriendPK())
                    {
                        foreach (RewardData reward in pRewards)
                        {
                            if (reward.strRacerID.Equals(AppConfig.g_pInfo.UserID))
                            {
                                int nTotal = reward.nRewardType + reward.nBetCount;
                                if (nTotal > 0)
                                {
                                    TalkData.GetMoneyFrom(reward.nRewardType, "getMoney_FromGame");
                                }
                                break;
                            }
                        }
                    }
                    s2cOnMatchReward(pRewards);
                }
                break;
            case 2035:
                {
                    using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian(pData))
                    {
                        // Room id, round, match id, an int racer count with that many ids, then an
                        // end byte.
                        string strRoomId = pMs.ReadUTF8String();
                        int nRound = pMs.ReadInt();
                        string strMatchId = pMs.ReadUTF8String();
                        int nRacerCnt = pMs.ReadInt();
                        string[] pRacerIds = new string[nRacerCnt];
                        for (int i = 0; i < nRacerCnt; i++)
                        {
                            pRacerIds[i] = pMs.ReadUTF8String();
                        }
                        int nEnd = pMs.ReadByte();
                        s2cOnMatchReward(strRoomId, nRound, strMatchId, pRacerIds, nEnd);
                    }
                }
                break;
            case 11005:
                {
                    int nCode;
                    // Kart replies follow one pattern: the parser returns the kart or null, null
                    // meaning failure, and nCode goes to the UI unchanged.
                    KartInfo pKart = AppConfig.g_pInfo.parse_s2c_AssembleKart(pData, out nCode);
                    if (onNetUpdateUI != null)
                    {
                        onNetUpdateUI.Invoke(this, pKart != null, NetUpdateUICmd.Cmd_AssembleKart_Kart, nCode, pKart);
                    }
                }
                break;
            case 11009:
                {
                    int nCode;
                    // Material replies return a success flag and a code from the parser.
                    bool bSuccess = AppConfig.g_pInfo.parse_s2c_UpgradeMaterial(pData, out nCode);
                    if (onNetUpdateUI != null)
                    {
                        onNetUpdateUI.Invoke(this, bSuccess, NetUpdateUICmd.Cmd_UpgradeMaterial, nCode, null);
                    }
                }
                break;
            case 11011:
                {
                    int nCode;
                    bool bSuccess = AppConfig.g_pInfo.parse_s2c_DestroyMaterial(pData, out nCode);
                    if (onNetUpdateUI != null)
                    {
                        onNetUpdateUI.Invoke(this, bSuccess, NetUpdateUICmd.Cmd_DestroyMaterial, nCode, null);
                    }
                }
                break;
            case 11013:
                {
                    int nCode;
                    // On success the UI also gets the new unlocked cell count.
                    bool bSuccess = AppConfig.g_pInfo.parse_s2c_ExpandStore(pData, out nCode);
                    if (onNetUpdateUI != null)
                    {
                        onNetUpdateUI.Invoke(this, bSuccess, NetUpdateUICmd.Cmd_ExpandStore_Cnt, nCode, AppConfig.g_pInfo.GetStoreUnlockCellCnt());
                    }
                }
                break;
            case 11015:
                {
                    int nCode;
                    KartInfo pKart = AppConfig.g_pInfo.parse_s2c_UnlockKart(pData, out nCode);
                    if (onNetUpdateUI != null)
                    {
                        onNetUpdateUI.Invoke(this, pKart != null, NetUpdateUICmd.Cmd_UnlockKart_Kart, nCode, pKart);
                    }
                }
                break;
            case 11017:
                {
                    int nCode;
                    KartInfo pKart = AppConfig.g_pInfo.parse_s2c_BuyKart(pData, out nCode);
                    if (onNetUpdateUI != null)
                    {
                        onNetUpdateUI.Invoke(this, pKart != null, NetUpdateUICmd.Cmd_BuyKart_Kart, nCode, pKart);
                    }
                }
                break;
            case 11019:
                {
                    int nCode;
                    KartInfo pKart = AppConfig.g_pInfo.parse_s2c_EnhanceKart(pData, out nCode);
                    if (onNetUpdateUI != null)
                    {
                        onNetUpdateUI.Invoke(this, pKart != null, NetUpdateUICmd.Cmd_EnhanceKart_Kart, nCode, pKart);
                    }
                }
                break;
            case 11021:
                {
                    int nCode;
                    bool bSuccess;
                    // The same parser serves both skill replies; only the UI command differs.
                    PlayerSkill pSkill = AppConfig.g_pInfo.parse_s2c_SetUpgrade_Skill(pData, out nCode, out bSuccess);
                    if (onNetUpdateUI != null)
                    {
                        onNetUpdateUI.Invoke(this, bSuccess, NetUpdateUICmd.Cmd_UpgradeSkill_Obj, nCode, pSkill);
                    }
                }
                break;
            case 11023:
                {
                    int nCode;
                    bool bSuccess;
                    PlayerSkill pSkill = AppConfig.g_pInfo.parse_s2c_SetUpgrade_Skill(pData, out nCode, out bSuccess);
                    if (onNetUpdateUI != null)
                    {
                        onNetUpdateUI.Invoke(this, bSuccess, NetUpdateUICmd.Cmd_SetCurrentSkill_Obj, nCode, pSkill);
                    }
                }
                break;
            case 11025:
                {
                    int nValue;
                    // A flag above 0 means success; the changed value goes to the UI.
                    int nFlg = AppConfig.g_pInfo.parse_s2c_ResetUserInfo(pData, out nValue);
                    if (onNetUpdateUI != null)
                    {
                        onNetUpdateUI.Invoke(this, nFlg > 0, NetUpdateUICmd.Cmd_ResetUserInfo_Flg, 0, nValue);
                    }
                }
                break;
            case 3001:
                {
                    int nBoxType;
                    IDCntPair[] pPrizes;
                    using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian(pData))
                    {
                        // Box type, then a one-byte prize count and id/count int pairs; zero
                        // prizes leave the array null.
                        nBoxType = pMs.ReadInt();
                        int nPrizeCnt = AppConfig.Byte2Int(pMs.ReadByte());
                        if (nPrizeCnt < 1)
                        {
                            pPrizes = null;
                        }
                        else
                        {
                            pPrizes = new IDCntPair[nPrizeCnt];
                            for (int i = 0; i < nPrizeCnt; i++)
                            {
                                pPrizes[i].nID = pMs.ReadInt();
                                pPrizes[i].nCnt = pMs.ReadInt();
                            }
                        }
                    }
                    // Coin and diamond prizes are recorded through TalkData; other prize ids are
                    // not.
                    if (pPrizes != null)
                    {
                        foreach (IDCntPair prize in pPrizes)
                        {
                            if (prize.nID == IKartMaterial.PrefabTypeID_Coin)
                            {
                                TalkData.GetMoneyFrom(prize.nCnt, "getMoney_FromGameOverBox");
                            }
                            else if (prize.nID == IKartMaterial.PrefabTypeID_Diamond)
                            {
                                TalkData.GetDimmFrom(prize.nCnt, "getDimm_FromGameOverBox");
                            }
                        }
                    }
                    TreasureBox box = new TreasureBox(nBoxType, pPrizes);
                    s2cOnAwardPrizes(ref box);
                }
                break;
            case 11027:
                {
                    // Byte 0 is success, then the email id. The email is marked fetched and its
                    // coin and diamond rewards recorded only when the reply succeeded and the
                    // email is known; the list is re-sorted either way.
                    bool bSuccess = pData[0] > 0;
                    int nOffset = 1;
                    string strEmlId = CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset);
                    int nResult;
                    EmailData pEml = AppConfig.g_pInfo.parse_s2c_FetchEmlRewards(strEmlId, out nResult);
                    if (bSuccess && pEml != null)
                    {
                        pEml.setFatched();
                        foreach (IDCntPair reward in pEml.pReWards)
                        {
                            if (reward.nID == IKartMaterial.PrefabTypeID_Coin)
                            {
                                TalkData.GetMoneyFrom(reward.nCnt, "getMoney_FromMail");
                            }
                            else if (reward.nID == IKartMaterial.PrefabTypeID_Diamond)
                            {
                                TalkData.GetDimmFrom(reward.nCnt, "getDimm_FromMail");
                            }
                        }
                    }
                    if (onNetUpdateUI != null)
                    {
                        onNetUpdateUI.Invoke(this, bSuccess, NetUpdateUICmd.Cmd_FetchEmlReward_Eml, nResult, pEml);
                    }
                    AppConfig.g_pInfo.sortEmialData();
                }
                break;
            case 11028:
                {
                    AppConfig pApp = AppConfig.g_pInfo;
                    using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian(pData))
                    {
                        // New emails are added through addEmailData, then the list is re-sorted.
                        pApp.parse_s2c_Emaildata(pMs, 1, pApp.addEmailData);
                    }
                    pApp.sortEmialData();
                }
                break;
            case 2031:
                // In game chat, names are looked up among the room's racers.
                s2cParseChatData(pData, true);
                break;
            case 11003:
                // Lobby chat uses the raw sender id.
                s2cParseChatData(pData, false);
                break;
            case 11029:
                {
                    Debug.Log("资产变化");
                    int nChanged;
                    // Only a non-zero change count is passed on to the UI.
                    AppConfig.g_pInfo.parseUserDataChanged(pData, out nChanged);
                    if (nChanged != 0 && onNetUpdateUI != null)
                    {
                        onNetUpdateUI.Invoke(this, true, NetUpdateUICmd.Cmd_UpdateChanging_null, nChanged, null);
                    }
                }
                break;
            case 11031:
                {
                    // Byte 0 is success and byte 1 the sign type; the sign state is parsed from
                    // offset 2, and coin and diamond rewards are recorded.
                    bool bSuccess = pData[0] > 0;
                    int nSignType = pData[1];
                    if (bSuccess)
                    {
                        SignConfig.ISignRwd pRwd = AppConfig.g_pInfo.GetSignConfig().UpdateSignState(nSignType, bSuccess, pData, 2);
                        if (pRwd != null)
                        {
                            SignConfig.Reward[] pSignRewards = pRwd.GetReward();
                            for (int i = 0; i < pSignRewards.Length; i++)
                            {
                                SignConfig.Reward signReward = pSignRewards[i];
                                if (signReward.reward.nID == IKartMaterial.PrefabTypeID_Coin)
                                {
                                    TalkData.GetMoneyFrom(signReward.reward.nCnt, "getMoney_FromCheckin");
                                }
                                else if (signReward.reward.nID == IKartMaterial.PrefabTypeID_Diamond)
                                {
                                    TalkData.GetDimmFrom(signReward.reward.nCnt, "getDimm_FromCheckin");
                                }
                            }
                        }
                        if (onNetUpdateUI != null)
                        {
                            onNetUpdateUI.Invoke(this, true, NetUpdateUICmd.Cmd_SignReward_Obj, nSignType, pRwd);
                        }
                    }
                    else if (onNetUpdateUI != null)
                    {
                        onNetUpdateUI.Invoke(this, false, NetUpdateUICmd.Cmd_SignReward_Obj, nSignType, null);
                    }
                }
                break;
            case 11124:
                {
                    // Success, sign type and day as single bytes; the seven-day data is updated
                    // only on success.
                    bool bSuccess = pData[0] > 0;
                    int nSignType = pData[1];
                    int nSignDay = pData[2];
                    if (bSuccess)
                    {
                        AppConfig.g_pInfo.GetSignConfig().SetSevenSignData(bSuccess, nSignDay);
                    }
                    if (onNetUpdateUI != null)
                    {
                        onNetUpdateUI.Invoke(this, bSuccess, NetUpdateUICmd.Cmd_SignReward_Obj, nSignType, null);
                    }
                }
                break;
            case 11034:
                {
                    IDCntPair[] pCouponRewards;
                    string strErrMsg;
                    AppConfig.g_pInfo.parse_s2c_CouponCode(pData, out pCouponRewards, out strErrMsg);
                    if (onNetUpdateUI != null)
                    {
                        // A null error message means success with a reward list; otherwise the UI
                        // gets the message.
                        if (strErrMsg == null)
                        {
                            onNetUpdateUI.Invoke(this, true, NetUpdateUICmd.Cmd_CouponCode_StrOrIdPair, 0, pCouponRewards);
                        }
                        else
                        {
                            onNetUpdateUI.Invoke(this, false, NetUpdateUICmd.Cmd_CouponCode_StrOrIdPair, 0, strErrMsg);
                        }
                    }
                }
                break;
            case 11036:
                {
                    // Byte 0 above 0 is success; the result is parsed from offset 1 and its count
                    // passed to the UI.
                    if (pData[0] > 0)
                    {
                        LotteryResult lotteryResult;
                        AppConfig.g_pInfo.parse_s2c_BuyLottery(pData, 1, out lotteryResult);
                        if (onNetUpdateUI != null)
                        {
                            onNetUpdateUI.Invoke(this, true, NetUpdateUICmd.Cmd_LotteryBought_Obj, lotteryResult.nLotteryCnt, lotteryResult);
                        }
                    }
                    else if (onNetUpdateUI != null)
                    {
                        onNetUpdateUI.Invoke(this, false, NetUpdateUICmd.Cmd_LotteryBought_Obj, 0, null);
                    }
                }
                break;
            case 11039:
                // Replaces the whole bulletin list.
                AppConfig.g_pInfo.parse_s2c_replaceBulletin(pData);
                break;
            case 11041:
                // Adds to the bulletin list.
                AppConfig.g_pInfo.parse_s2c_addBulletin(pData);
                break;
            case 3005:
                {
                    using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian(pData))
                    {
                        string strAnnounce = pMs.ReadUTF8String();
                        if (onUpdateAnnounce != null)
                        {
                            onUpdateAnnounce.Invoke(strAnnounce);
                        }
                    }
                }
                break;
            case 2021:
                {
                    int nOffset = 0;
                    string strRacerId = CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset);
                    string strReason = string.Empty;
                    // The reason string is read only when at least three bytes remain after the
                    // racer id; otherwise it stays empty.
                    if (nOffset < pData.Length - 2)
                    {
                        strReason = CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset);
                    }
                    // The racer is marked offline with state 2 before listeners are told.
                    AppConfig.g_pInfo.traverseRacer_AtCurrentRoom(
                        (MatchedRacerInfo racer) =>
                        {
                            if (racer.strRacerID.Equals(strRacerId))
                            {
                                racer.m_nLocalState = 2;
                                return false;
                            }
                            return true;
                        });
                    if (onRacerOffline != null)
                    {
                        onRacerOffline.Invoke(strRacerId, strReason);
                    }
                }
                break;
            case 11042:
                {
                    int nChanged;
                    bool bSuccess = AppConfig.g_pInfo.parse_s2c_AutoRecovery(pData, out nChanged);
                    if (onNetUpdateUI != null)
                    {
                        onNetUpdateUI.Invoke(this, bSuccess, NetUpdateUICmd.Cmd_UpdateChanging_null, nChanged, null);
                    }
                }
                break;
            case 11044:
                {
                    AchievementItem pItem;
                    // The task's coin or diamond reward is recorded whenever an item came back,
                    // even if the flag is false.
                    bool bSuccess = AppConfig.g_pInfo.parse_s2c_FetchTaskReward(pData, out pItem);
                    if (pItem != null)
                    {
                        IDCntPair reward = pItem.m_reward;
                        if (reward.nID == IKartMaterial.PrefabTypeID_Coin)
                        {
                            TalkData.GetMoneyFrom(reward.nCnt, "getMoney_FromTast");
                        }
                        else if (reward.nID == IKartMaterial.PrefabTypeID_Diamond)
                        {
                            TalkData.GetDimmFrom(reward.nCnt, "geDimm_FromTast");
                        }
                    }
                    if (onNetUpdateUI != null)
                    {
                        onNetUpdateUI.Invoke(this, bSuccess, NetUpdateUICmd.Cmd_FetchTaskReward_Obj, 0, pItem);
                    }
                }
                break;
            case 11045:
                {
                    // Replacing or updating a task is followed by reordering the list before the
                    // UI refresh.
                    AppConfig.g_pInfo.parse_s2c_ResetTaskLst(pData);
                    AppConfig.g_pInfo.ReorderAchievementLst();
                    if (onNetUpdateUI != null)
                    {
                        onNetUpdateUI.Invoke(this, true, NetUpdateUICmd.Cmd_ResetTaskArchivementLst_null, 0, null);
                    }
                }
                break;
            case 11046:
                {
                    AppConfig.g_pInfo.parse_s2c_ResetTaskItem(pData);
                    AppConfig.g_pInfo.ReorderAchievementLst();
                    if (onNetUpdateUI != null)
                    {
                        onNetUpdateUI.Invoke(this, true, NetUpdateUICmd.Cmd_ResetTaskArchivementLst_null, 0, null);
                    }
                }
                break;
            case 11050:
                {
                    int nOffset = 0;
                    string strNickName = CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset);
                    Debug.LogWarning("rennovex ;随机昵称==" + strNickName);
                    if (onNetUpdateUI != null)
                    {
                        onNetUpdateUI.Invoke(this, true, NetUpdateUICmd.Cmd_RandomNickName_Str, 0, strNickName);
                    }
                }
                break;
            case 11054:
                {
                    // A 2-byte flag; above 0 is success.
                    int nFlg = BitConverter.ToInt16(pData, 0);
                    if (onNetUpdateUI != null)
                    {
                        onNetUpdateUI.Invoke(this, nFlg > 0, NetUpdateUICmd.Cmd_AdviceMessage_Flg, 0, nFlg);
                    }
                }
                break;
            case 1004:
                // Byte 0 non-zero means the match was cancelled.
                s2cOnMatchCanceled(pData[0] != 0);
                break;
            case 11058:
                {
                    // Byte 0 is the charge item id in store 2 and byte 1 the success flag; coin
                    // output is recorded whenever the item is found, before the flag is looked at.
                    int nChargeId = AppConfig.Byte2Int(pData[0]);
                    ChargeItem pItem = AppConfig.g_pInfo.FindChargeItemById(2, nChargeId);
                    if (pItem != null)
                    {
                        foreach (IDCntPair produce in pItem.produceItem)
                        {
                            if (produce.nID == IKartMaterial.PrefabTypeID_Coin)
                            {
                                TalkData.GetMoneyFrom(produce.nCnt, "getMoney_FromShopChange");
                            }
                        }
                    }
                    if (onNetUpdateUI != null)
                    {
                        onNetUpdateUI.Invoke(this, pData[1] > 0, NetUpdateUICmd.Cmd_UpdateChargeItem_Obj, 2, pItem);
                    }
                }
                break;
            case 11060:
                // Arena online counts are stored with no event raised.
                AppConfig.g_pInfo.parse_s2c_UpdateArenaOnlineCnt(pData);
                break;
            case 11064:
                {
                    int nCode;
                    GrandPrixReward pReward;
                    bool bSuccess = AppConfig.g_pInfo.parse_s2c_FetchGrandPrix(pData, out nCode, out pReward);
                    if (onNetUpdateUI != null)
                    {
                        onNetUpdateUI.Invoke(this, bSuccess, NetUpdateUICmd.Cmd_FetchGrandPrixReward_Obj, nCode, pReward);
                    }
                }
                break;
            case 11062:
                {
                    int nOffset = 0;
                    // When the grand prix is open both locally and here, the start and end strings
                    // are read to advance the offset, but the window passed on is DJStime and
                    // DJEtime from the toggle message. Then follows an int count with one byte per
                    // fetched id.
                    bool bOpen = BitConverter.ToBoolean(pData, nOffset);
                    nOffset++;
                    if (AppConfig.g_pInfo.DJIsOpen && bOpen)
                    {
                        string strStartTime = CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset);
                        string strEndTime = CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset);
                        int[] pFetched = new int[BitConverter.ToInt32(pData, nOffset)];
                        nOffset += 4;
                        for (int i = 0; i < pFetched.Length; i++)
                        {
                            pFetched[i] = AppConfig.Byte2Int(pData[nOffset++]);
                        }
                        AppConfig.g_pInfo.UpdateGrandPrixConfig(true, AppConfig.g_pInfo.DJStime, AppConfig.g_pInfo.DJEtime, pFetched);
                    }
                    else
                    {
                        // Otherwise the grand-prix config is switched off with empty times and no
                        // list.
                        AppConfig.g_pInfo.UpdateGrandPrixConfig(false, string.Empty, string.Empty, null);
                    }
                }
                break;
            case 2032:
                {
                    Debug.LogFormat("caltefen: 服务器推送可以开始下注的消息了");
                    if (onRacerBidding != null)
                    {
                        // Betting has opened; listeners get an empty banker and 0.
                        onRacerBidding.Invoke(string.Empty, 0);
                    }
                }
                break;
            case 2034:
                {
                    int nOffset = 0;
                    // Banker id then bid value; the banker is stored on the current room when
                    // there is one.
                    string strBankerId = CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset);
                    if (AppConfig.g_pInfo.pCurrentRoom != null)
                    {
                        AppConfig.g_pInfo.pCurrentRoom.strBankerID = strBankerId;
                    }
                    int nBidValue = BitConverter.ToInt32(pData, nOffset);
                    if (onRacerBidding != null)
                    {
                        onRacerBidding.Invoke(strBankerId, nBidValue);
                    }
                }
                break;
            case 11068:
                {
                    AppConfig.g_pInfo.parse_s2c_UpdateFriendList(pData);
                    // The chat-history event fires only when updateFriendChatRecorder reports a
                    // change; the list event always fires.
                    if (AppConfig.g_pInfo.updateFriendChatRecorder() && onUpdateFriendUI != null)
                    {
                        onUpdateFriendUI.Invoke(this, NetUpdateFriendUICmd.Cmd_UpdateFriendChatHistroyInitalized_null_null, null, null);
                    }
                    if (onUpdateFriendUI != null)
                    {
                        onUpdateFriendUI.Invoke(this, NetUpdateFriendUICmd.Cmd_UpdateFriendLst_null_null, null, null);
                    }
                }
                break;
            case 11074:
                {
                    bool bAccept;
                    string strErrMsg;
                    // Byte 0 non-zero is an accept; otherwise an error string follows from offset
                    // 1.
                    if (pData[0] != 0)
                    {
                        bAccept = true;
                        strErrMsg = null;
                    }
                    else
                    {
                        bAccept = false;
                        int nOffset = 1;
                        strErrMsg = CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset);
                    }
                    if (onUpdateFriendUI != null)
                    {
                        onUpdateFriendUI.Invoke(this, NetUpdateFriendUICmd.Cmd_UpdateFriendAcceptPK_bool_strOrNull, bAccept, strErrMsg);
                    }
                }
                break;
            case 11072:
                {
                    int nOffset = 0;
                    string strUserId = CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset);
                    string strSrvId = CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset);
                    FriendInfo pFriend;
                    // Handled only for known friends; the inviter's server id is updated so
                    // AcceptInvitePK sends the right one.
                    if (AppConfig.g_pInfo.m_dictAllFriends.TryGetValue(strUserId, out pFriend))
                    {
                        pFriend.strSrvId = strSrvId;
                        if (onUpdateFriendUI != null)
                        {
                            onUpdateFriendUI.Invoke(this, NetUpdateFriendUICmd.Cmd_UpdateFriendInviteMePK_null_obj, null, pFriend);
                        }
                    }
                }
                break;
            case 11075:
                {
                    string strBankerId;
                    int nState;
                    MatchedRoomInfo pRoomInfo;
                    using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian(pData))
                    {
                        // Banker id, then the room; competition values are computed for each racer
                        // only when the state is not negative.
                        strBankerId = pMs.ReadUTF8String();
                        nState = MatchedRoomInfo.Parse(pMs, out pRoomInfo);
                    }
                    pRoomInfo.strBankerID = strBankerId;
                    if (nState >= 0)
                    {
                        foreach (MatchedRacerInfo racer in pRoomInfo.pRacers)
                        {
                            racer.nCompetition = racer.content.kartAttribute.CalcCompetition();
                        }
                    }
                    s2cOnRoomMatched(pRoomInfo, nState, null);
                }
                break;
            case 11079:
                {
                    // Byte 0 says the room was dissolved, then the id of the racer who left.
                    // Dissolution or our own exit clears the room; another racer leaving is
                    // removed locally.
                    bool bDismissed = pData[0] != 0;
                    int nOffset = 1;
                    string strExitRacerId = CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset);
                    AppConfig pApp = AppConfig.g_pInfo;
                    if (bDismissed)
                    {
                        pApp.UpdateMatchedRoomInfo(null);
                        if (onMatchCanceled != null)
                        {
                            onMatchCanceled.Invoke(this, "房间已解散！");
                        }
                    }
                    else if (pApp.UserID.Equals(strExitRacerId))
                    {
                        pApp.UpdateMatchedRoomInfo(null);
                        if (onMatchCanceled != null)
                        {
                            onMatchCanceled.Invoke(this, "退出房间成功！");
                        }
                    }
                    else
                    {
                        if (pApp.pCurrentRoom != null &&
                            pApp.pCurrentRoom.pRacers != null &&
                            pApp.pCurrentRoom.pRacers.Length > 0)
                        {
                            // Copied to a list to remove the leaving racer, written back as an
                            // array, and re-raised as a state 0 room update.
                            List<MatchedRacerInfo> pRacerLst = new List<MatchedRacerInfo>(pApp.pCurrentRoom.pRacers);
                            pRacerLst.RemoveAll((MatchedRacerInfo info) =>
                            {
                                return info.strRacerID.Equals(strExitRacerId);
                            });
                            pApp.pCurrentRoom.pRacers = pRacerLst.ToArray();
                            s2cOnRoomMatched(pApp.pCurrentRoom, 0, null);
                        }
                        FriendInfo pFriend;
                        if (pApp.m_dictAllFriends.TryGetValue(strExitRacerId, out pFriend) && onUpdateFriendUI != null)
                        {
                            onUpdateFriendUI.Invoke(this, NetUpdateFriendUICmd.Cmd_UpdateFriendLeaveRoom_str_str, strExitRacerId, pFriend == null ? string.Empty : pFriend.strNickname);
                        }
                    }
                }
                break;
            case 11083:
                {
                    // Success gives id, nickname and three ints for a found player; failure gives
                    // an error string from offset 1.
                    int nOffset = 1;
                    if (pData[0] != 0)
                    {
                        string strUserId = CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset);
                        string strNickname = CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset);
                        int nData1 = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
                        int nData2 = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
                        int nData3 = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
                        FriendInfo pFriend = new FriendInfo(strUserId, strNickname, nData1, nData2, nData3);
                        if (onUpdateFriendUI != null)
                        {
                            onUpdateFriendUI.Invoke(this, NetUpdateFriendUICmd.Cmd_UpdateFriendSearch_bool_objOrStr, true, pFriend);
                        }
                    }
                    else
                    {
                        string strErrMsg = CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset);
                        if (onUpdateFriendUI != null)
                        {
                            onUpdateFriendUI.Invoke(this, NetUpdateFriendUICmd.Cmd_UpdateFriendSearch_bool_objOrStr, false, strErrMsg);
                        }
                    }
                }
                break;
            case 11066:
                {
                    // Byte 0 non-zero is success with no body; otherwise an error string from
                    // offset 1.
                    int nOffset = 1;
                    if (pData[0] != 0)
                    {
                        if (onUpdateFriendUI != null)
                        {
                            onUpdateFriendUI.Invoke(this, NetUpdateFriendUICmd.Cmd_UpdateFriendAddRequest_bool_str, true, string.Empty);
                        }
                    }
                    else
                    {
                        string strErrMsg = CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset);
                        if (onUpdateFriendUI != null)
                        {
                            onUpdateFriendUI.Invoke(this, NetUpdateFriendUICmd.Cmd_UpdateFriendAddRequest_bool_str, false, strErrMsg);
                        }
                    }
                }
                break;
            case 11084:
                {
                    // Unread friend emails are parsed into AppConfig before the UI refresh.
                    AppConfig.g_pInfo.parse_s2c_updateUnReadFriendEmail(pData);
                    if (onUpdateFriendUI != null)
                    {
                        onUpdateFriendUI.Invoke(this, NetUpdateFriendUICmd.Cmd_UpdateFriendEmailLst_null_null, null, null);
                    }
                }
                break;
            case 11081:
                {
                    // Byte 0 zero is a failure with an error string; non-zero is success with no
                    // body.
                    if (pData[0] == 0)
                    {
                        int nOffset = 1;
                        string strErrMsg = CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset);
                        if (onUpdateFriendUI != null)
                        {
                            onUpdateFriendUI.Invoke(this, NetUpdateFriendUICmd.Cmd_UpdateFriendAddResult_bool_strOrNull, false, strErrMsg);
                        }
                    }
                    else if (onUpdateFriendUI != null)
                    {
                        onUpdateFriendUI.Invoke(this, NetUpdateFriendUICmd.Cmd_UpdateFriendAddResult_bool_strOrNull, true, null);
                    }
                }
                break;
            case 11086:
                {
                    // On success the removed user id follows and the friend is dropped locally; a
                    // failure is ignored.
                    if (pData[0] != 0)
                    {
                        int nOffset = 1;
                        string strUserId = CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset);
                        AppConfig.g_pInfo.removeFriend(strUserId);
                        if (onUpdateFriendUI != null)
                        {
                            onUpdateFriendUI.Invoke(this, NetUpdateFriendUICmd.Cmd_UpdateFriendLst_null_null, null, null);
                        }
                    }
                }
                break;
            case 11091:
                {
                    int nOffset = 0;
                    // An int message count, then sender id and content pairs, each stored before
                    // one UI refresh.
                    int nMsgCnt = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
                    for (int i = 0; i < nMsgCnt; i++)
                    {
                        string strSenderId = CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset);
                        string strContent = CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset);
                        AppConfig.g_pInfo.onRecvFriendMessage(strSenderId, strContent);
                    }
                    if (onUpdateFriendUI != null)
                    {
                        onUpdateFriendUI.Invoke(this, NetUpdateFriendUICmd.Cmd_UpdateFriendRecvMessage_null_null, null, null);
                    }
                }
                break;
            case 11101:
                {
                    // Flag, colour id and kart id are read before the result byte is checked; on
                    // failure an error string follows them.
                    int nOffset = 1;
                    int nFlg = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
                    int nClrTypeID = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
                    int nKartID = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
                    if (pData[0] != 0)
                    {
                        KartInfo.KartColor pClr = AppConfig.g_pInfo.unLockKartColor(nKartID, nClrTypeID, nFlg);
                        if (onUpdateFriendUI != null)
                        {
                            onUpdateFriendUI.Invoke(this, NetUpdateFriendUICmd.Cmd_UpdateFriendUnlockKartClr_obj_strOrNull, pClr, string.Empty);
                        }
                    }
                    else
                    {
                        string strErrMsg = CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset);
                        if (onUpdateFriendUI != null)
                        {
                            onUpdateFriendUI.Invoke(this, NetUpdateFriendUICmd.Cmd_UpdateFriendUnlockKartClr_obj_strOrNull, null, strErrMsg);
                        }
                    }
                }
                break;
            case 11103:
                {
                    int nOffset = 1;
                    int nFlg = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
                    int nClrTypeID = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
                    int nKartID = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
                    // On failure the error text is read only to advance, and listeners get an
                    // empty string.
                    if (pData[0] != 0)
                    {
                        KartInfo.KartColor pClr = AppConfig.g_pInfo.resetKartColor(nKartID, nClrTypeID, nFlg);
                        if (onUpdateFriendUI != null)
                        {
                            onUpdateFriendUI.Invoke(this, NetUpdateFriendUICmd.Cmd_UpdateFriendResetKartClr_obj_strOrNull, pClr, string.Empty);
                        }
                    }
                    else
                    {
                        CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset);
                        if (onUpdateFriendUI != null)
                        {
                            onUpdateFriendUI.Invoke(this, NetUpdateFriendUICmd.Cmd_UpdateFriendResetKartClr_obj_strOrNull, null, string.Empty);
                        }
                    }
                }
                break;
            case 11088:
                {
                    // An empty or null payload is ignored; byte 0 zero is a failure with an error
                    // string.
                    if (pData != null && pData.Length > 0)
                    {
                        if (pData[0] == 0)
                        {
                            int nOffset = 1;
                            string strErrMsg = CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset);
                            if (onUpdateFriendUI != null)
                            {
                                onUpdateFriendUI.Invoke(this, NetUpdateFriendUICmd.Cmd_UpdateFriendPostFlower_obj_strOrNull, false, strErrMsg);
                            }
                        }
                        else if (onUpdateFriendUI != null)
                        {
                            onUpdateFriendUI.Invoke(this, NetUpdateFriendUICmd.Cmd_UpdateFriendPostFlower_obj_strOrNull, true, null);
                        }
                    }
                }
                break;
            case 11105:
                {
                    // Failure also covers an icon id that is not in the list; in that case the
                    // bytes after the id are read as an error message.
                    int nOffset = 1;
                    int nUnlockIcon = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
                    IconInfo pIcon = Array.Find(AppConfig.g_pInfo.GetIconLst(), (IconInfo ii) =>
                    {
                        return ii.nIconID == nUnlockIcon;
                    });
                    if (pData[0] != 0 && pIcon != null)
                    {
                        pIcon.UnlockIcon();
                        if (onUpdateFriendUI != null)
                        {
                            onUpdateFriendUI.Invoke(this, NetUpdateFriendUICmd.Cmd_UpdateFriendUnlockUserIcon_obj_str, pIcon, string.Empty);
                        }
                    }
                    else
                    {
                        string strErrMsg = CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset);
                        if (onUpdateFriendUI != null)
                        {
                            onUpdateFriendUI.Invoke(this, NetUpdateFriendUICmd.Cmd_UpdateFriendUnlockUserIcon_obj_str, null, strErrMsg);
                        }
                    }
                }
                break;
            case 11107:
                {
                    int nOffset = 0;
                    // Paged list: start 0 clears everything; a start inside the list drops entries
                    // from there on; then nCnt players are inserted from the start. A list of 30
                    // with start 20 and count 10 drops 10 and refills positions 20 to 29.
                    int nFrom = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
                    int nCnt = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
                    List<OLPlayerInfo> pNearLst = AppConfig.g_pInfo.m_lstNearPlayers;
                    if (nFrom == 0)
                    {
                        pNearLst.Clear();
                    }
                    else if (nFrom < pNearLst.Count)
                    {
                        pNearLst.RemoveRange(nFrom, pNearLst.Count - nFrom < 0 ? 0 : pNearLst.Count - nFrom);
                    }
                    for (int i = 0; i < nCnt; i++)
                    {
                        OLPlayerInfo pPlayer = new OLPlayerInfo(pData, ref nOffset);
                        pNearLst.Insert(nFrom + i, pPlayer);
                    }
                    Debug.LogFormat("caltefen: 收到服务器返回好友列表：from{0}cnt{1},lstLength{2}", nFrom, nCnt, pNearLst.Count);
                    if (onUpdateFriendUI != null)
                    {
                        onUpdateFriendUI.Invoke(this, NetUpdateFriendUICmd.Cmd_UpdateFriendNearPlayer_int_int, nFrom, nCnt);
                    }
                }
                break;
            case 11109:
                {
                    int nOffset = 0;
                    // Same paging as the near-player list, applied to the interest list.
                    int nFrom = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
                    int nCnt = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
                    List<OLPlayerInfo> pInterestLst = AppConfig.g_pInfo.m_lstInterestPlayer;
                    if (nFrom == 0)
                    {
                        pInterestLst.Clear();
                    }
                    else if (nFrom < pInterestLst.Count)
                    {
                        pInterestLst.RemoveRange(nFrom, pInterestLst.Count - nFrom < 0 ? 0 : pInterestLst.Count - nFrom);
                    }
                    for (int i = 0; i < nCnt; i++)
                    {
                        OLPlayerInfo pPlayer = new OLPlayerInfo(pData, ref nOffset);
                        pInterestLst.Insert(nFrom + i, pPlayer);
                    }
                    if (onUpdateFriendUI != null)
                    {
                        onUpdateFriendUI.Invoke(this, NetUpdateFriendUICmd.Cmd_UpdateFriendInterestPlayer_int_int, nFrom, nCnt);
                    }
                }
                break;
            case 11092:
                {
                    int nOffset = 0;
                    // Free audio count, friendship and activation as ints; each UI event fires
                    // only when its value changed.
                    int nFreeAudioTalkCnt = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
                    int nFriendship = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
                    int nActivation = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
                    if (nFreeAudioTalkCnt != AppConfig.g_pInfo.m_nResetFreeAudioTalkCnt)
                    {
                        AppConfig.g_pInfo.m_nResetFreeAudioTalkCnt = nFreeAudioTalkCnt;
                        if (onNetUpdateUI != null)
                        {
                            onNetUpdateUI.Invoke(this, true, NetUpdateUICmd.Cmd_ResetFreeAudioTalkCnt_null, 0, null);
                        }
                    }
                    if (AppConfig.g_pInfo.m_nMyActivation != nActivation || AppConfig.g_pInfo.m_nMyFriendship != nFriendship)
                    {
                        AppConfig.g_pInfo.m_nMyFriendship = nFriendship;
                        AppConfig.g_pInfo.m_nMyActivation = nActivation;
                        if (onUpdateFriendUI != null)
                        {
                            onUpdateFriendUI.Invoke(this, NetUpdateFriendUICmd.Cmd_ResetMyFriendData_null_null, null, null);
                        }
                    }
                }
                break;
            case 11111:
                {
                    WheelFortuneSpinResult pSpinResult = null;
                    string strErrMsg;
                    // Byte 0 above 0 is success: rest spin count, result index, then reward
                    // id/count pairs. The result is built only if the index matches a wheel item.
                    if (pData[0] > 0)
                    {
                        strErrMsg = string.Empty;
                        int nOffset = 1;
                        AppConfig.g_pInfo.m_nRestWheelSpinCnt = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
                        int nResultIndex = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
                        int nRewardCnt = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
                        IDCntPair[] pWheelRewards = new IDCntPair[nRewardCnt];
                        for (int i = 0; i < nRewardCnt; i++)
                        {
                            pWheelRewards[i].nID = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
                            pWheelRewards[i].nCnt = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
                        }
                        WheelFortuneItem[] pWheelItems = AppConfig.g_pInfo.WheelFortuneLst;
                        if (pWheelItems != null)
                        {
                            WheelFortuneItem pHitItem = Array.Find(pWheelItems, (WheelFortuneItem item) =>
                            {
                                return item.nTypeID == nResultIndex;
                            });
                            if (pHitItem != null)
                            {
                                pSpinResult = new WheelFortuneSpinResult(pHitItem, pWheelRewards);
                            }
                        }
                    }
                    else
                    {
                        int nOffset = 1;
                        strErrMsg = CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset);
                        pSpinResult = null;
                    }
                    // No matching wheel item counts as a failure with an empty error message.
                    if (pSpinResult == null)
                    {
                        if (onNetUpdateUI != null)
                        {
                            onNetUpdateUI.Invoke(this, false, NetUpdateUICmd.Cmd_WheelFortuneSpinResult_ObjOrStr, 0, strErrMsg);
                        }
                    }
                    else if (onNetUpdateUI != null)
                    {
                        onNetUpdateUI.Invoke(this, true, NetUpdateUICmd.Cmd_WheelFortuneSpinResult_ObjOrStr, 0, pSpinResult);
                    }
                }
                break;
            case 11114:
                {
                    int nOffset = 0;
                    // End time, then a count and my stake entries, which replace the old list.
                    APP.Stake.g_pInfo.stakeEndTime = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
                    int nCnt = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
                    List<RewarMyInfo> pMyLst = APP.Stake.g_pInfo.m_lstRewarMyInfo;
                    if (pMyLst != null)
                    {
                        pMyLst.Clear();
                    }
                    for (int i = 0; i < nCnt; i++)
                    {
                        RewarMyInfo pMyInfo = new RewarMyInfo(pData, ref nOffset);
                        pMyLst.Insert(i, pMyInfo);
                    }
                    // The full result list follows only when the stake has ended (end time 0 or
                    // less) and getStakeTime asked for results.
                    if (APP.Stake.g_pInfo.stakeEndTime <= 0 && APP.Stake.g_pInfo.isNeedStakeRes)
                    {
                        nCnt = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
                        if (APP.Stake.g_pInfo.m_lstRewarAllItem != null)
                        {
                            APP.Stake.g_pInfo.m_lstRewarAllItem.Clear();
                        }
                        for (int i = 0; i < nCnt; i++)
                        {
                            RewarAllItem pAllItem = new RewarAllItem(pData, ref nOffset);
                            APP.Stake.g_pInfo.m_lstRewarAllItem.Insert(i, pAllItem);
                        }
                        Debug.Log("推送水果机模式结果奖励1");
                        if (onUpdateStakeOverItem != null)
                        {
                            onUpdateStakeOverItem.Invoke(APP.Stake.g_pInfo.m_lstRewarAllItem);
                        }
                    }
                    if (onUpdateStakeEndTime != null)
                    {
                        onUpdateStakeEndTime.Invoke(APP.Stake.g_pInfo.stakeEndTime);
                    }
                }
                break;
            case 11115:
                {
                    int nOffset = 0;
                    // A one-byte accepted flag, then a count and my stake entries, which replace
                    // the old list.
                    APP.Stake.g_pInfo.isStakeOk = BitConverter.ToBoolean(pData, nOffset);
                    nOffset++;
                    int nCnt = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
                    if (APP.Stake.g_pInfo.m_lstRewarMyInfo != null)
                    {
                        APP.Stake.g_pInfo.m_lstRewarMyInfo.Clear();
                    }
                    for (int i = 0; i < nCnt; i++)
                    {
                        RewarMyInfo pMyInfo = new RewarMyInfo(pData, ref nOffset);
                        APP.Stake.g_pInfo.m_lstRewarMyInfo.Insert(i, pMyInfo);
                    }
                    if (onUpdateStakePut != null)
                    {
                        onUpdateStakePut.Invoke(APP.Stake.g_pInfo.isStakeOk, APP.Stake.g_pInfo.m_lstRewarMyInfo);
                    }
                }
                break;
            case 11116:
                {
                    int nOffset = 0;
                    // A count and all stake entries replace the old list, with no event raised.
                    int nCnt = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
                    if (APP.Stake.g_pInfo.m_lstRewarAllInfo != null)
                    {
                        APP.Stake.g_pInfo.m_lstRewarAllInfo.Clear();
                    }
                    for (int i = 0; i < nCnt; i++)
                    {
                        RewarAllInfo pAllInfo = new RewarAllInfo(pData, ref nOffset);
                        APP.Stake.g_pInfo.m_lstRewarAllInfo.Insert(i, pAllInfo);
                    }
                }
                break;
            case 11117:
                {
                    int nOffset = 0;
                    // A count and result items replace the old list, then listeners are told.
                    int nCnt = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
                    if (APP.Stake.g_pInfo.m_lstRewarAllItem != null)
                    {
                        APP.Stake.g_pInfo.m_lstRewarAllItem.Clear();
                    }
                    for (int i = 0; i < nCnt; i++)
                    {
                        RewarAllItem pAllItem = new RewarAllItem(pData, ref nOffset);
                        APP.Stake.g_pInfo.m_lstRewarAllItem.Insert(i, pAllItem);
                    }
                    if (onUpdateStakeOverItem != null)
                    {
                        onUpdateStakeOverItem.Invoke(APP.Stake.g_pInfo.m_lstRewarAllItem);
                    }
                }
                break;
            case 11118:
                {
                    int nOffset = 0;
                    // After listeners see the result info, the all-info list is cleared; with no
                    // listener it is kept.
                    int nCnt = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
                    List<RewarInfo> pRewarLst = APP.Stake.g_pInfo.m_lstRewarInfo;
                    if (pRewarLst != null)
                    {
                        pRewarLst.Clear();
                    }
                    for (int i = 0; i < nCnt; i++)
                    {
                        RewarInfo pRewarInfo = new RewarInfo(pData, ref nOffset);
                        pRewarLst.Insert(i, pRewarInfo);
                    }
                    if (onUpdateStakeOverInfo != null)
                    {
                        onUpdateStakeOverInfo.Invoke(APP.Stake.g_pInfo.m_lstRewarInfo);
                        if (APP.Stake.g_pInfo.m_lstRewarAllInfo != null)
                        {
                            APP.Stake.g_pInfo.m_lstRewarAllInfo.Clear();
                        }
                    }
                }
                break;
            case 11143:
                {
                    int nOffset = 0;
                    // Feature toggles. Each record is a type id, name, open time, close time and
                    // open flag, plus three extra strings when open; records apply by type id.
                    int nToggleCnt = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
                    AppConfig.g_pInfo.competitionTogs.Clear();
                    for (int i = 0; i < nToggleCnt; i++)
                    {
                        string strExt1 = string.Empty;
                        string strExt2 = string.Empty;
                        string strExt3 = string.Empty;
                        int nTypeID = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
                        string strTypeName = CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset);
                        string strOpenTime = CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset);
                        string strCloseTime = CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset);
                        bool bOpen = BitConverter.ToBoolean(pData, nOffset);
                        nOffset++;
                        if (bOpen)
                        {
                            strExt1 = CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset);
                            strExt2 = CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset);
                            strExt3 = CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset);
                        }
                        switch (nTypeID)
                        {
                            case 1:
                                break;
                            case 2:
                                AppConfig.g_pInfo.m_ExtBonus = bOpen;
                                break;
                            case 3:
                                // The grand-prix time range comes as extra 1 with "--" between
                                // start and end, so "A--B" gives start A and end B; the grand-prix
                                // config is requested as well.
                                AppConfig.g_pInfo.DJIsOpen = bOpen;
                                if (bOpen && strExt1 != null)
                                {
                                    CheckUpdate_GrandPrix();
                                    strExt1 = strExt1.Replace("--", "#");
                                    string[] pTimes = strExt1.Split(new char[] { '#' });
                                    AppConfig.g_pInfo.DJStime = pTimes[0];
                                    AppConfig.g_pInfo.DJEtime = pTimes[1];
                                }
                                break;
                            case 4:
                                AppConfig.g_pInfo.m_bWheelFortuneEnabled = bOpen;
                                break;
                            case 5:
                                APP.Stake.g_pInfo.isOpenStake = bOpen;
                                break;
                            case 6:
                                // This type stores the third extra string, not the open flag.
                                APP.Stake.g_pInfo.isAoBiShopOpen = strExt3;
                                break;
                            case 7:
                                AppConfig.g_pInfo.isShowConfirmDialog = bOpen;
                                break;
                            case 8:
                                if (onRacerBidding != null && bOpen)
                                {
                                    onRacerBidding.Invoke(string.Empty, 0);
                                }
                                break;
                            case 9:
                                // This type always sets the flag to true, whatever the open flag
                                // says.
                                AppConfig.g_pInfo.YunyingHuodong = true;
                                break;
                            case 10:
                                if (bOpen)
                                {
                                    // Day rewards in extra 2: days split by '@', rewards by '#',
                                    // each "id,count". "1,100#2,5@3,50" gives day 0 ids "1,2" and
                                    // counts "100,5", and day 1 ids "3" and counts "50".
                                    string[] pDays = strExt2.Split(new char[] { '@' });
                                    List<Core.Day7Info> pDayLst = new List<Core.Day7Info>();
                                    for (int d = 0; d < pDays.Length; d++)
                                    {
                                        Core.Day7Info dayInfo = new Core.Day7Info();
                                        string[] pDayRewards = pDays[d].Split(new char[] { '#' });
                                        string strRewardIds = string.Empty;
                                        string strRewardCnts = string.Empty;
                                        for (int r = 0; r < pDayRewards.Length; r++)
                                        {
                                            string[] pPair = pDayRewards[r].Split(new char[] { ',' });
                                            strRewardIds = strRewardIds + pPair[0] + ",";
                                            strRewardCnts = strRewardCnts + pPair[1] + ",";
                                        }
                                        // Every reward adds a trailing comma, so the last comma is
                                        // removed here.
                                        if (strRewardIds.Substring(strRewardIds.Length - 1, 1).Equals(","))
                                        {
                                            strRewardIds = strRewardIds.Substring(0, strRewardIds.Length - 1);
                                        }
                                        if (strRewardCnts.Substring(strRewardCnts.Length - 1, 1).Equals(","))
                                        {
                                            strRewardCnts = strRewardCnts.Substring(0, strRewardCnts.Length - 1);
                                        }
                                        dayInfo.dayIndex = d;
                                        dayInfo.strRewardID = strRewardIds;
                                        dayInfo.strRewardCnt = strRewardCnts;
                                        pDayLst.Add(dayInfo);
                                    }
                                    AppConfig.g_pInfo.m_pSignCfg.ParseFresh7(pDayLst);
                                }
                                break;
                            case 27:
                                AppConfig.g_pInfo.CumulativeRechargeIsOpen = bOpen;
                                AppConfig.g_pInfo.CumulativeRechargeOpenTime = strOpenTime;
                                break;
                            case 28:
                                AppConfig.g_pInfo.SingleRechargeIsOPen = bOpen;
                                AppConfig.g_pInfo.SingleRechargeOpenTime = strOpenTime;
                                break;
                            case 29:
                                AppConfig.g_pInfo.m_TotalSigns = bOpen;
                                break;
                            case 30:
                                AppConfig.g_pInfo.ActivityPackageIsOpen = bOpen;
                                break;
                            case 31:
                                AppConfig.g_pInfo.LargePackageIsOpen = bOpen;
                                break;
                            case 32:
                                AppConfig.g_pInfo.ActivityCoinExchangeIsOpen = bOpen;
                                break;
                            case 33:
                                AppConfig.g_pInfo.IsOpenFirstPackage = bOpen;
                                break;
                            default:
                                break;
                        }
                        // Any record whose name contains "challenge" becomes a competition toggle
                        // entry, whatever its type id.
                        if (strTypeName.Contains("challenge"))
                        {
                            ParentTableData pToggle = new ParentTableData();
                            pToggle.TypeName = strTypeName;
                            pToggle.WhetherOpen = bOpen;
                            pToggle.OpenTime = strOpenTime;
                            AppConfig.g_pInfo.competitionTogs.Add(pToggle);
                        }
                    }
                }
                break;
            case 11120:
                // Warning only; the payload is not read.
                UIToast.Instance.SetText("仓库容量已达上限,请及时扩容！");
                break;
            case 11121:
                {
                    using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian(pData))
                    {
                        // Gift amount, then the new total coin count, which replaces the stored
                        // count.
                        int nGiveGold = pMs.ReadInt();
                        int nCoinCnt = pMs.ReadInt();
                        AppConfig.g_pInfo.setCoinCnt(nCoinCnt);
                        if (onNetUpdateUI != null)
                        {
                            onNetUpdateUI.Invoke(this, true, NetUpdateUICmd.Cmd_TimeGiveGold, 0, nGiveGold);
                        }
                    }
                }
                break;
            case 11122:
                {
                    using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian(pData))
                    {
                        bool bShow = false;
                        // Any show byte above 0 turns the cover on; the int value goes with it.
                        if (pMs.ReadByte() > 0)
                        {
                            bShow = true;
                        }
                        int nValue = pMs.ReadInt();
                        if (onUpdateCover != null)
                        {
                            onUpdateCover.Invoke(bShow, nValue);
                        }
                    }
                }
                break;
            case 1010:
                {
                    using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian(pData))
                    {
                        // Room id, racer count and a started byte equal to 1; logged and
                        // forwarded.
                        string strRoomId = pMs.ReadUTF8String();
                        int nRacerCnt = pMs.ReadInt();
                        bool bStarted = pMs.ReadByte() == 1;
                        Debug.LogWarningFormat("房间Id:{0},房间人数:{1},是否开始:{2}", strRoomId, nRacerCnt, bStarted);
                        if (onJoinSuccess != null)
                        {
                            onJoinSuccess.Invoke(strRoomId, nRacerCnt, bStarted);
                        }
                    }
                }
                break;
            case 1014:
                {
                    using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian(pData))
                    {
                        // A cancel byte of 1 clears race data, closes every link and reopens login
                        // before listeners are told.
                        bool bCanceled = pMs.ReadByte() == 1;
                        if (bCanceled)
                        {
                            AppConfig.g_pInfo.ClearRaceData();
                            closeAllSocket();
                            createConnection_Login();
                        }
                        if (onCancelMatch != null)
                        {
                            onCancelMatch.Invoke(bCanceled);
                        }
                    }
                }
                break;
            case 11128:
                {
                    using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian(pData))
                    {
                        int nOffset = 0;
                        // A "id,count#id,count" string; each id sets the remaining count of the
                        // matching bounty. Entries at positions past the bounty list's length are
                        // skipped even if their id matches.
                        string strBounty = CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset);
                        string[] pEntries = strBounty.Split(new char[] { '#' });
                        for (int i = 0; i < pEntries.Length; i++)
                        {
                            string[] pPair = pEntries[i].Split(new char[] { ',' });
                            for (int j = 0; j < AppConfig.g_pInfo.bountyList.Count; j++)
                            {
                                if (AppConfig.g_pInfo.bountyList[j].Id == pPair[0] && i < AppConfig.g_pInfo.bountyList.Count)
                                {
                                    AppConfig.g_pInfo.bountyList[j].RemainNum = int.Parse(pPair[1]);
                                    break;
                                }
                            }
                        }
                        if (onUpdateBountyNum != null)
                        {
                            onUpdateBountyNum.Invoke(AppConfig.g_pInfo.bountyList);
                        }
                    }
                }
                break;
            case 11130:
                {
                    using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian(pData))
                    {
                        // A byte count of entries, each a name and an int; every toggle whose name
                        // contains that name takes the count.
                        int nCnt = AppConfig.Byte2Int(pData[0]);
                        int nOffset = 1;
                        for (int i = 0; i < nCnt; i++)
                        {
                            string strTypeName = CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset);
                            int nOnlineNum = BitConverter.ToInt32(pData, nOffset);
                            nOffset += 4;
                            for (int j = 0; j < AppConfig.g_pInfo.competitionTogs.Count; j++)
                            {
                                if (AppConfig.g_pInfo.competitionTogs[j].TypeName.Contains(strTypeName))
                                {
                                    AppConfig.g_pInfo.competitionTogs[j].OnLineNum = nOnlineNum;
                                }
                            }
                        }
                        if (onUpdateCompetitionOnLineNum != null)
                        {
                            onUpdateCompetitionOnLineNum.Invoke(null);
                        }
                    }
                }
                break;
            case 11126:
                {
                    using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian(pData))
                    {
                        // Enterable when the byte is 1; otherwise a message and value follow. When
                        // enterable the value stays 1000.
                        bool bEnterable = pMs.ReadByte() == 1;
                        string strMsg = string.Empty;
                        int nValue = 1000;
                        if (!bEnterable)
                        {
                            strMsg = pMs.ReadUTF8String();
                            nValue = pMs.ReadInt();
                        }
                        if (onUpdateEnterCondition != null)
                        {
                            onUpdateEnterCondition.Invoke(bEnterable, strMsg, nValue);
                        }
                    }
                }
                break;
            case 11134:
                {
                    using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian(pData))
                    {
                        int nCarId = 0;
                        int nStar = 0;
                        int nAttrCnt = 0;
                        // Result byte 0 is success. Then kart id, star byte, attribute count byte
                        // and id/value int pairs. The matching kart takes the new star and the
                        // value array; the ids are read but not stored.
                        int nResult = pMs.ReadByte();
                        KartInfo pKart = null;
                        if (nResult == 0)
                        {
                            nCarId = pMs.ReadInt();
                            nStar = pMs.ReadByte();
                            nAttrCnt = pMs.ReadByte();
                            int[] pAttrIds = new int[nAttrCnt];
                            int[] pAttrValues = new int[nAttrCnt];
                            for (int i = 0; i < nAttrCnt; i++)
                            {
                                pAttrIds[i] = pMs.ReadInt();
                                pAttrValues[i] = pMs.ReadInt();
                                Debug.Log("shuxing++++" + pAttrValues[i]);
                            }
                            for (int k = 0; k < AppConfig.g_pInfo.m_pKartInfo.Length; k++)
                            {
                                if (nCarId == AppConfig.g_pInfo.m_pKartInfo[k].GetID())
                                {
                                    AppConfig.g_pInfo.m_pKartInfo[k].initialStar = nStar;
                                    AppConfig.g_pInfo.m_pKartInfo[k].stoneCurrNumber = pAttrValues;
                                    pKart = AppConfig.g_pInfo.m_pKartInfo[k];
                                }
                            }
                        }
                        if (onUpgradeCarAttribute != null)
                        {
                            onUpgradeCarAttribute.Invoke(nResult, pKart);
                        }
                    }
                }
                break;
            case 11136:
                {
                    using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian(pData))
                    {
                        int nCarId = 0;
                        int nStar = 0;
                        int nAttrCnt = 0;
                        // Same layout and kart update as the attribute upgrade, reported through
                        // onUpgradeCarStair.
                        int nResult = pMs.ReadByte();
                        KartInfo pKart = null;
                        if (nResult == 0)
                        {
                            nCarId = pMs.ReadInt();
                            nStar = pMs.ReadByte();
                            nAttrCnt = pMs.ReadByte();
                            int[] pAttrIds = new int[nAttrCnt];
                            int[] pAttrValues = new int[nAttrCnt];
                            for (int i = 0; i < nAttrCnt; i++)
                            {
                                pAttrIds[i] = pMs.ReadInt();
                                pAttrValues[i] = pMs.ReadInt();
                            }
                            for (int k = 0; k < AppConfig.g_pInfo.m_pKartInfo.Length; k++)
                            {
                                if (nCarId == AppConfig.g_pInfo.m_pKartInfo[k].GetID())
                                {
                                    AppConfig.g_pInfo.m_pKartInfo[k].initialStar = nStar;
                                    AppConfig.g_pInfo.m_pKartInfo[k].stoneCurrNumber = pAttrValues;
                                    pKart = AppConfig.g_pInfo.m_pKartInfo[k];
                                }
                            }
                        }
                        if (onUpgradeCarStair != null)
                        {
                            onUpgradeCarStair.Invoke(nResult, pKart);
                        }
                    }
                }
                break;
            case 11138:
                {
                    using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian(pData))
                    {
                        // A short kart count; each kart uses the same layout as the upgrade
                        // replies, without a result byte. No event is raised.
                        int nKartCnt = pMs.ReadShort();
                        for (int i = 0; i < nKartCnt; i++)
                        {
                            int nCarId = pMs.ReadInt();
                            int nStar = pMs.ReadByte();
                            int nAttrCnt = pMs.ReadByte();
                            int[] pAttrIds = new int[nAttrCnt];
                            int[] pAttrValues = new int[nAttrCnt];
                            for (int j = 0; j < nAttrCnt; j++)
                            {
                                pAttrIds[j] = pMs.ReadInt();
                                pAttrValues[j] = pMs.ReadInt();
                            }
                            for (int k = 0; k < AppConfig.g_pInfo.m_pKartInfo.Length; k++)
                            {
                                if (AppConfig.g_pInfo.m_pKartInfo[k].GetID() == nCarId)
                                {
                                    AppConfig.g_pInfo.m_pKartInfo[k].initialStar = nStar;
                                    AppConfig.g_pInfo.m_pKartInfo[k].stoneCurrNumber = pAttrValues;
                                }
                            }
                        }
                    }
                }
                break;
            case 11140:
                {
                    using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian(pData))
                    {
                        // Match id, name and an unlocked byte equal to 1.
                        int nMatchId = pMs.ReadInt();
                        string strMatchName = pMs.ReadUTF8String();
                        bool bUnlocked = pMs.ReadByte() == 1;
                        if (onTourMatchUnlock != null)
                        {
                            onTourMatchUnlock.Invoke(nMatchId, strMatchName, bUnlocked);
                        }
                    }
                }
                break;
            case 11132:
                {
                    using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian(pData))
                    {
                        // A one-byte count of match id and int pairs; each record is stored plus
                        // one, so a server value of 0 shows as 1.
                        int nRecordCnt = pMs.ReadByte();
                        string[] pMatchIds = new string[nRecordCnt];
                        int[] pRecords = new int[nRecordCnt];
                        for (int i = 0; i < nRecordCnt; i++)
                        {
                            pMatchIds[i] = pMs.ReadUTF8String();
                            pRecords[i] = pMs.ReadInt() + 1;
                        }
                        if (onFetchMatchRecord != null)
                        {
                            onFetchMatchRecord.Invoke(nRecordCnt, pMatchIds, pRecords);
                        }
                    }
                }
                break;
            case 11142:
                {
                    using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian(pData))
                    {
                        // The first six ints are skipped; the seventh is the grow point.
                        for (int i = 0; i < 6; i++)
                        {
                            pMs.ReadInt();
                        }
                        int nGrowPoint = pMs.ReadInt();
                        AppConfig.g_pInfo.growPoint = nGrowPoint;
                        if (IonUpdatePlayerMessage != null)
                        {
                            IonUpdatePlayerMessage.Invoke(nGrowPoint);
                        }
                    }
                }
                break;
            case 11144:
                {
                    using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian(pData))
                    {
                        // The whole announcement list is replaced by a new list of type, title and
                        // content entries.
                        int nAnnounceCnt = pMs.ReadByte();
                        AppConfig.g_pInfo.AnnouncesList = new List<Announce>();
                        List<Announce> pAnnounces = new List<Announce>();
                        for (int i = 0; i < nAnnounceCnt; i++)
                        {
                            Announce announce = new Announce();
                            announce.type = pMs.ReadByte();
                            announce.title = pMs.ReadUTF8String();
                            announce.content = pMs.ReadUTF8String();
                            pAnnounces.Add(announce);
                        }
                        AppConfig.g_pInfo.AnnouncesList = pAnnounces;
                    }
                }
                break;
            case 11145:
                {
                    using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian(pData))
                    {
                        // Over flag, claimable index, needed time, then rewards as '|'-separated
                        // ints such as "10|20|50". Time.time is stored alongside the needed time.
                        bool bOver = pMs.ReadByte() == 1;
                        int nCanGetIndex = pMs.ReadByte();
                        int nNeedTime = pMs.ReadInt();
                        string strRewards = pMs.ReadUTF8String();
                        string[] pRewardParts = strRewards.Split(new char[] { '|' });
                        AppConfig.g_pInfo.onLineRewardList.Clear();
                        for (int i = 0; i < pRewardParts.Length; i++)
                        {
                            AppConfig.g_pInfo.onLineRewardList.Add(int.Parse(pRewardParts[i]));
                        }
                        AppConfig.g_pInfo.onLineRewardIsOver = bOver;
                        AppConfig.g_pInfo.onLineCanGetRewardIndex = nCanGetIndex;
                        AppConfig.g_pInfo.onLineNeedTime = nNeedTime;
                        AppConfig.g_pInfo.onLineUpdateTime = Time.time;
                    }
                }
                break;
            case 11147:
                {
                    using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian(pData))
                    {
                        bool bSuccess = pMs.ReadByte() == 1;
                        int nValue = pMs.ReadInt();
                        if (onNetUpdateUI != null)
                        {
                            onNetUpdateUI.Invoke(this, bSuccess, NetUpdateUICmd.Cmd_OnLineGetReward, 0, nValue);
                        }
                    }
                }
                break;
            case 15001:
                {
                    using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian(pData))
                    {
                        // Each list is a byte count followed by one byte per id. The two received
                        // lists are replaced only when their count is above 0, so an empty list
                        // keeps the old array; the claimable list is set to null when empty.
                        int nRechargeNum = pMs.ReadInt();
                        int nCumulativeCnt = pMs.ReadByte();
                        if (nCumulativeCnt > 0)
                        {
                            AppConfig.g_pInfo.CumulativeGetedRewardID = new int[nCumulativeCnt];
                            for (int i = 0; i < nCumulativeCnt; i++)
                            {
                                AppConfig.g_pInfo.CumulativeGetedRewardID[i] = pMs.ReadByte();
                            }
                        }
                        int nSingleCnt = pMs.ReadByte();
                        if (nSingleCnt > 0)
                        {
                            AppConfig.g_pInfo.SingleGetedRewardID = new int[nSingleCnt];
                            for (int i = 0; i < nSingleCnt; i++)
                            {
                                AppConfig.g_pInfo.SingleGetedRewardID[i] = pMs.ReadByte();
                            }
                        }
                        int nSingleCanGetCnt = pMs.ReadByte();
                        if (nSingleCanGetCnt > 0)
                        {
                            AppConfig.g_pInfo.SingleCanGetRewardID = new int[nSingleCanGetCnt];
                            for (int i = 0; i < nSingleCanGetCnt; i++)
                            {
                                AppConfig.g_pInfo.SingleCanGetRewardID[i] = pMs.ReadByte();
                            }
                        }
                        else
                        {
                            AppConfig.g_pInfo.SingleCanGetRewardID = null;
                        }
                        AppConfig.g_pInfo.CumulativeRechargeNum = nRechargeNum;
                        if (IUpdateRechargeReward != null)
                        {
                            IUpdateRechargeReward.Invoke();
                        }
                    }
                }
                break;
            case 15003:
                {
                    using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian(pData))
                    {
                        // Success byte equal to 1, then the reward id as a byte.
                        bool bSuccess = pMs.ReadByte() == 1;
                        int nRewardId = pMs.ReadByte();
                        if (IUpdateGetRechargeReward != null)
                        {
                            IUpdateGetRechargeReward.Invoke(bSuccess, nRewardId);
                        }
                    }
                }
                break;
            case 15004:
                {
                    using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian(pData))
                    {
                        // Only the remaining wheel spin count is updated.
                        AppConfig.g_pInfo.m_nRestWheelSpinCnt = pMs.ReadInt();
                    }
                }
                break;
            case 15005:
                {
                    using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian(pData))
                    {
                        // A bought byte equal to 1 is stored and passed on.
                        bool bBought = pMs.ReadByte() == 1;
                        AppConfig.g_pInfo.IsBuyFirstPackage = bBought;
                        if (IUpdateFirstPackage != null)
                        {
                            IUpdateFirstPackage.Invoke(bBought);
                        }
                    }
                }
                break;
            default:
                // Unhandled ids are logged and skipped; the next queued item is still processed.
                Debug.LogWarningFormat("unknow message:{0}", nMsgId);
                break;
        }
    }

    #endregion recv callback
}
