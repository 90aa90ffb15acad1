// Stand-in for the game's servers: the HTTP side (lobby answer, res/ files, leaderboard) and the TCP side (login, match
// and game roles on one port, told apart by the first message), on loopback ports, startable in-process.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace GameServer
{
    public enum UpdateNotice { None, Optional, Forced }

    public class StandInServer
    {
        TcpListener m_pTcp;
        HttpSide m_pHttp;
        readonly List<Session> m_lstSessions = new List<Session>();

        public PlayerState State { get; private set; }
        public Handlers Handlers { get; private set; }
        /// <summary>What 11122 says after each login.</summary>
        public UpdateNotice Update = UpdateNotice.None;
        /// <summary>The res/ folder served over HTTP.</summary>
        public string ResPath = UnityEngine.EngineLoop.ResPath;

        public int TcpPort { get; private set; }
        public int HttpPort { get { return m_pHttp == null ? 0 : m_pHttp.Port; } }
        public string TcpEndPoint { get { return "127.0.0.1:" + TcpPort; } }
        public string HttpUrl { get { return "http://127.0.0.1:" + HttpPort + "/"; } }
        /// <summary>The lobby answer of /c5online/serverc5.jsp: the TCP side, then the HTTP side.</summary>
        public string LobbyAnswer { get { return TcpEndPoint + "#127.0.0.1:" + HttpPort; } }

        public StandInServer(PlayerState pState = null)
        {
            State = pState ?? PlayerState.LoadSeed();
            Handlers = new Handlers(this);
        }

        /// <summary>Listens on 127.0.0.1; a port of 0 takes any free one.</summary>
        public void Start(int nHttpPort = 0, int nTcpPort = 0)
        {
            CRC16AndXOR.Instance.Start();
            MsgDtFactory.RegistClass();

            m_pTcp = new TcpListener(IPAddress.Loopback, nTcpPort);
            m_pTcp.Start();
            TcpPort = ((IPEndPoint)m_pTcp.LocalEndpoint).Port;
            Task.Run(AcceptLoop);

            m_pHttp = new HttpSide(this);
            m_pHttp.Start(nHttpPort);
        }

        public void Stop()
        {
            m_pHttp?.Stop();
            m_pTcp?.Stop();
            DropConnections();
        }

        public int SessionCount { get { lock (m_lstSessions) return m_lstSessions.Count; } }

        /// <summary>Closes every client connection, as a server that goes away.</summary>
        public void DropConnections()
        {
            Session[] pAll;
            lock (m_lstSessions) pAll = m_lstSessions.ToArray();
            foreach (Session s in pAll) s.Close();
        }

        /// <summary>Sends a message to every connection in a role (login, match, game), but the one excepted.</summary>
        public void Push(string strRole, short nMsgId, byte[] pPayload, Session pExcept = null)
        {
            Session[] pAll;
            lock (m_lstSessions) pAll = m_lstSessions.ToArray();
            foreach (Session s in pAll) if (s.Role == strRole && s != pExcept) s.Send(nMsgId, pPayload);
        }

        /// <summary>11029 to the lobby: level, exp, money and the changed sections.</summary>
        public void PushAssetsChanged(Records.Changed eChanged)
        {
            lock (State) Push("login", 11029, Records.AssetsChanged(State, eChanged));
        }

        async Task AcceptLoop()
        {
            while (true)
            {
                TcpClient pClient;
                try { pClient = await m_pTcp.AcceptTcpClientAsync(); }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException) { return; }
                pClient.NoDelay = true;
                var s = new Session(this, pClient);
                lock (m_lstSessions) m_lstSessions.Add(s);
                _ = s.RunAsync();
            }
        }

        internal void Remove(Session s)
        {
            lock (m_lstSessions) m_lstSessions.Remove(s);
        }
    }
}
