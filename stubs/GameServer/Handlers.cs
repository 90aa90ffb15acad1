// Stand-in for the game's servers: each request id maps to a handler that answers from the request and the player state.
using System;
using System.Collections.Generic;
using System.IO;

namespace GameServer
{
    public delegate void Handler(Session pSession, MemoryStream_LittleEndian pRequest);

    public partial class Handlers
    {
        readonly StandInServer m_pServer;
        readonly Dictionary<short, Handler> m_dictHandlers = new Dictionary<short, Handler>();

        /// <summary>Request ids that came with no handler, for a look at what the client asked.</summary>
        public readonly List<short> Unhandled = new List<short>();
        /// <summary>What each area pushes after the login reply.</summary>
        readonly List<Action<Session>> m_lstLoginPushes = new List<Action<Session>>();

        public Handlers(StandInServer pServer)
        {
            m_pServer = pServer;
            Register(11000, Login);
            Register(11047, Ping);
            Register(11026, FetchEmlReward);
            RegisterPlayer();
            RegisterPackage();
            RegisterStake();
            RegisterActivity();
            RegisterGuide();
            RegisterSettings();
            RegisterSign();
            m_lstLoginPushes.Add(PushAnnounces);
            RegisterGarage();
            RegisterCompete();
            RegisterFriends();
            RegisterChat();
            RegisterRace();
        }

        public void Register(short nMsgId, Handler pHandler) { m_dictHandlers[nMsgId] = pHandler; }

        /// <summary>A table of res/configBundles/, read as the client reads it.</summary>
        GameDataTableParser ConfigTable(string strBundle, string strName, out int nLine)
        {
            GameDataTableParser p = new GameDataTableParser();
            p.ReadTableFromBytes(File.ReadAllBytes(Path.Combine(m_pServer.ResPath, "configBundles", strBundle, strName + ".txt")), out nLine, out _, false);
            return p;
        }

        internal void Dispatch(Session pSession, short nMsgId, byte[] pData)
        {
            Handler pHandler;
            lock (m_pServer.State)
            {
                if (!m_dictHandlers.TryGetValue(nMsgId, out pHandler))
                {
                    lock (Unhandled) Unhandled.Add(nMsgId);
                    return;
                }
                using (var ms = new MemoryStream_LittleEndian(pData))
                    pHandler(pSession, ms);
            }
        }

        /// <summary>11000 → the update notice 11122 (the cover must know of it before the login ends), then 11001, the whole player record, then each area's pushes.</summary>
        void Login(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            string strDevId = pRequest.ReadUTF8String();
            int nChannel = pRequest.ReadInt();
            int nAppVersion = pRequest.ReadInt();
            pSession.Role = "login";

            PlayerState p = m_pServer.State;
            int nServerTime = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            using (var ms = new MemoryStream_LittleEndian())
            {
                ms.WriteByte((byte)(m_pServer.Update == UpdateNotice.None ? 0 : 1));
                ms.WriteInt(m_pServer.Update == UpdateNotice.Forced ? 1 : 0);
                pSession.Send(11122, ms.ToArray());
            }
            pSession.Send(11001, Records.LoginReply(p, m_pServer.TcpEndPoint, m_pServer.HttpUrl + "toplist", nServerTime));
            foreach (Action<Session> pPush in m_lstLoginPushes)
                pPush(pSession);
        }

        /// <summary>11026 (a mail id) → 11027 [ok, mail id]; when its rewards were still there, the 11029 push with them added.</summary>
        void FetchEmlReward(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            string strEmlId = pRequest.ReadUTF8String();
            PlayerState p = m_pServer.State;
            Mail pMail = p.Mails.Find(m => m.Id == strEmlId);
            bool bOk = pMail != null && pMail.Rewards.Count > 0 && !p.FetchedMails.Contains(strEmlId);
            Records.Changed eChanged = Records.Changed.None;
            if (bOk)
            {
                p.FetchedMails.Add(strEmlId);
                foreach (IdCnt r in pMail.Rewards)
                    eChanged |= p.Give(r.Id, r.Cnt);
            }
            using (var ms = new MemoryStream_LittleEndian())
            {
                Records.WriteBool(ms, bOk);
                ms.WriteUTF8String(strEmlId);
                pSession.Send(11027, ms.ToArray());
            }
            if (bOk)
                pSession.Send(11029, Records.AssetsChanged(p, eChanged));
        }

        /// <summary>11047 → 11048, the ping echoed.</summary>
        void Ping(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            pSession.Send(11048, pRequest.ToArray());
        }
    }
}
