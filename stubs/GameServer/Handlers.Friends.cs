// Stand-in for the game's servers: friends — the list, requests, flowers, friend mail, search, nearby and interesting
// players, friend chat and race invitations, answered from the player state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using APP;

namespace GameServer
{
    /// <summary>A friend mail to the player: 1 a friend request, 3 a flower, 4 a challenge; Handled once answered (or,
    /// for a notice, once delivered).</summary>
    public class FriendMail { public int Type; public string SenderId, Content; public long Time = DateTimeOffset.UtcNow.ToUnixTimeSeconds(); public bool Handled; }

    public partial class Handlers
    {
        const int MAIL_FLOWER = 3;
        const string FRIEND_PK_ARENA = "c5_haoyoupk";
        /// <summary>The game's own account, the friend the friend guide makes (UITeachFriendThird, UITeachFriendForth).</summary>
        const string GUIDE_FRIEND = "c5admin";

        // the connections the friend mails went to
        readonly HashSet<Session> m_setMailedSessions = new HashSet<Session>();

        void RegisterFriends()
        {
            Register(11065, AddFriend);
            Register(11067, FriendList);
            Register(11071, InviteFriendPK);
            Register(CodeProtocol16P.HandleFriendEmail_F, HandleFriendMail);
            Register(11082, SearchPlayer);
            Register(11087, PostFlower);
            Register(11090, FriendTalk);
            Register(11106, NearPlayers);
            Register(11108, InterestPlayers);
            Register(11093, FriendGuideRequest);
            Register(11095, FriendGuideAccept);
            Register(11097, FriendGuideFlower);
            m_lstLoginPushes.Add(PushFriendship);
        }

        OtherPlayer FindPlayer(string strId)
        {
            return m_pServer.State.Players.Find(o => o.UserId == strId);
        }

        static void WriteResult(MemoryStream_LittleEndian ms, string strError)
        {
            Records.WriteBool(ms, strError == null);
            if (strError != null) ms.WriteUTF8String(strError);
        }

        static byte[] Result(string strError)
        {
            using (var ms = new MemoryStream_LittleEndian())
            {
                WriteResult(ms, strError);
                return ms.ToArray();
            }
        }

        /// <summary>11067 [from, count] → 11068 [flag, n, n × friend]; the first time on a connection also 11084, the
        /// friend mails still to answer.</summary>
        void FriendList(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            int nFrom = pRequest.ReadInt(), nCount = pRequest.ReadInt();
            pSession.Send(11068, FriendListRecord(nFrom, nCount));
            if (m_setMailedSessions.Add(pSession))
                pSession.Send(11084, FriendMails());
        }

        /// <summary>id, nickname, region, icon, level, state, power, races finished, win rate, friendship, flower postable.</summary>
        byte[] FriendListRecord(int nFrom = 0, int nCount = int.MaxValue)
        {
            PlayerState p = m_pServer.State;
            List<OtherPlayer> pFriends = p.Friends.Select(FindPlayer).Where(o => o != null).Skip(nFrom).Take(nCount).ToList();
            using (var ms = new MemoryStream_LittleEndian())
            {
                ms.WriteInt(0);
                ms.WriteInt(pFriends.Count);
                foreach (OtherPlayer o in pFriends)
                {
                    ms.WriteUTF8String(o.UserId); ms.WriteUTF8String(o.Nickname); ms.WriteUTF8String(o.Region ?? "");
                    ms.WriteInt(o.Icon); ms.WriteInt(o.Level); ms.WriteInt(o.State);
                    int nPower;
                    o.Scores.TryGetValue("pow", out nPower);
                    ms.WriteInt(nPower); ms.WriteInt(o.Completed); ms.WriteInt(o.WinRate); ms.WriteInt(o.Friendship);
                    Records.WriteBool(ms, !p.FlowersSent.Contains(o.UserId));
                }
                return ms.ToArray();
            }
        }

        /// <summary>11084: n × (type, sender id, sender name, icon, content, time, read state 0); a notice counts as
        /// handled once it went out.</summary>
        byte[] FriendMails()
        {
            List<FriendMail> pMails = m_pServer.State.FriendMails.FindAll(m => !m.Handled);
            using (var ms = new MemoryStream_LittleEndian())
            {
                ms.WriteInt(pMails.Count);
                foreach (FriendMail m in pMails)
                {
                    OtherPlayer o = FindPlayer(m.SenderId);
                    ms.WriteInt(m.Type); ms.WriteUTF8String(m.SenderId); ms.WriteUTF8String(o != null ? o.Nickname : m.SenderId);
                    ms.WriteInt(o != null ? o.Icon : 1); ms.WriteUTF8String(m.Content); Records.WriteLong(ms, m.Time); ms.WriteByte(0);
                    if (m.Type != FriendEmail.EmailType_BeFriendReq && m.Type != MAIL_FLOWER) m.Handled = true;
                }
                return ms.ToArray();
            }
        }

        /// <summary>11092 [free voice talks, friendship, activation]: after the login and after each change.</summary>
        void PushFriendship(Session pSession)
        {
            PlayerState p = m_pServer.State;
            using (var ms = new MemoryStream_LittleEndian())
            {
                ms.WriteInt(p.FreeAudioTalks); ms.WriteInt(p.Friendship); ms.WriteInt(p.Activation);
                pSession.Send(11092, ms.ToArray());
            }
        }

        /// <summary>11093, the friend guide's first step: c5admin asks to be friends; the friend mails (11084) follow, for
        /// the guide's next window looks for his.</summary>
        void FriendGuideRequest(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            PlayerState p = m_pServer.State;
            if (FindPlayer(GUIDE_FRIEND) == null)
                p.Players.Add(new OtherPlayer { UserId = GUIDE_FRIEND, Nickname = "C5小助手", Level = 1, Icon = 1, State = -2 });
            if (!p.Friends.Contains(GUIDE_FRIEND))
                p.FriendMails.Add(new FriendMail { Type = FriendEmail.EmailType_BeFriendReq, SenderId = GUIDE_FRIEND, Content = "想加你为好友，一起比赛吧！" });
            m_setMailedSessions.Add(pSession);
            pSession.Send(11084, FriendMails());
        }

        /// <summary>11095 [friend id], the friend guide's third step: his request is taken, he is a friend (no answer; the
        /// client asks for the list next).</summary>
        void FriendGuideAccept(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            string strId = pRequest.ReadUTF8String();
            PlayerState p = m_pServer.State;
            p.FriendMails.FindAll(m => m.Type == FriendEmail.EmailType_BeFriendReq && m.SenderId == strId).ForEach(m => m.Handled = true);
            if (!p.Friends.Contains(strId) && FindPlayer(strId) != null)
                p.Friends.Add(strId);
        }

        /// <summary>11097, the friend guide's fourth step: a flower goes to c5admin (no answer; the client asks for the list,
        /// where his flower is no longer postable).</summary>
        void FriendGuideFlower(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            if (!m_pServer.State.FlowersSent.Contains(GUIDE_FRIEND))
                m_pServer.State.FlowersSent.Add(GUIDE_FRIEND);
        }

        /// <summary>11065 [id] → 11081, the request sent or why not.</summary>
        void AddFriend(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            string strId = pRequest.ReadUTF8String();
            PlayerState p = m_pServer.State;
            string strError = null;
            if (FindPlayer(strId) == null) strError = "该玩家不存在";
            else if (p.Friends.Contains(strId)) strError = "对方已经是你的好友";
            else if (!p.FriendRequestsSent.Contains(strId)) p.FriendRequestsSent.Add(strId);
            pSession.Send(11081, Result(strError));
        }

        /// <summary>11080 [accept, sender id] → 11081; an accepted request makes a friend, and the list (11068) follows.</summary>
        void HandleFriendMail(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            bool bAccept = pRequest.ReadByte() != 0;
            string strId = pRequest.ReadUTF8String();
            PlayerState p = m_pServer.State;
            List<FriendMail> pRequests = p.FriendMails.FindAll(m => m.Type == FriendEmail.EmailType_BeFriendReq && m.SenderId == strId && !m.Handled);
            if (pRequests.Count == 0)
            {
                pSession.Send(11081, Result("该请求已处理"));
                return;
            }
            pRequests.ForEach(m => m.Handled = true);
            if (bAccept && !p.Friends.Contains(strId) && FindPlayer(strId) != null)
                p.Friends.Add(strId);
            pSession.Send(11081, Result(null));
            if (bAccept)
                pSession.Send(11068, FriendListRecord());
        }

        /// <summary>11082 [id] → 11083 [ok, id, nickname, icon, level, power] or [0, why].</summary>
        void SearchPlayer(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            string strId = pRequest.ReadUTF8String().Trim();
            PlayerState p = m_pServer.State;
            OtherPlayer o = strId == p.UserId
                ? new OtherPlayer { UserId = p.UserId, Nickname = p.Nickname, Level = p.Level, Icon = p.Icon, Scores = p.Scores }
                : FindPlayer(strId);
            using (var ms = new MemoryStream_LittleEndian())
            {
                WriteResult(ms, o == null ? "没有找到该玩家" : null);
                if (o != null)
                {
                    int nPower;
                    o.Scores.TryGetValue("pow", out nPower);
                    ms.WriteUTF8String(o.UserId); ms.WriteUTF8String(o.Nickname); ms.WriteInt(o.Icon); ms.WriteInt(o.Level); ms.WriteInt(nPower);
                }
                pSession.Send(11083, ms.ToArray());
            }
        }

        /// <summary>11087 [friend id] → 11088: one flower a day to each friend; it answers his flowers to the player.</summary>
        void PostFlower(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            string strId = pRequest.ReadUTF8String();
            PlayerState p = m_pServer.State;
            string strError = null;
            if (!p.Friends.Contains(strId)) strError = "对方不是你的好友";
            else if (p.FlowersSent.Contains(strId)) strError = "今天已经送过花了";
            else
            {
                p.FlowersSent.Add(strId);
                p.FriendMails.FindAll(m => m.Type == MAIL_FLOWER && m.SenderId == strId).ForEach(m => m.Handled = true);
            }
            pSession.Send(11088, Result(strError));
        }

        /// <summary>11090 [friend id, server id, text]: an online friend gets it, and his client sends it back (11091).</summary>
        void FriendTalk(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            string strId = pRequest.ReadUTF8String();
            pRequest.ReadUTF8String();
            string strText = pRequest.ReadUTF8String();
            OtherPlayer o = FindPlayer(strId);
            if (!m_pServer.State.Friends.Contains(strId) || o == null || o.State == 0)
                return;
            using (var ms = new MemoryStream_LittleEndian())
            {
                ms.WriteInt(1);
                ms.WriteUTF8String(strId);
                ms.WriteUTF8String(strText);
                pSession.Send(11091, ms.ToArray());
            }
        }

        /// <summary>Metres between two places, -1 when either is unknown (0,0).</summary>
        static int Distance(double lat1, double lon1, double lat2, double lon2)
        {
            if ((lat1 == 0 && lon1 == 0) || (lat2 == 0 && lon2 == 0))
                return -1;
            double dLat = (lat2 - lat1) * Math.PI / 180, dLon = (lon2 - lon1) * Math.PI / 180;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) +
                Math.Cos(lat1 * Math.PI / 180) * Math.Cos(lat2 * Math.PI / 180) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return (int)(6371000 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a)));
        }

        /// <summary>[from, n, n × (id, nickname, icon, level, races finished, win rate, distance)], a page of the given players.</summary>
        static byte[] PlayerPage(List<OtherPlayer> pPlayers, int nFrom, int nCount, double lat, double lon)
        {
            List<OtherPlayer> pPage = pPlayers.Skip(nFrom).Take(nCount).ToList();
            using (var ms = new MemoryStream_LittleEndian())
            {
                ms.WriteInt(nFrom);
                ms.WriteInt(pPage.Count);
                foreach (OtherPlayer o in pPage)
                {
                    ms.WriteUTF8String(o.UserId); ms.WriteUTF8String(o.Nickname); ms.WriteInt(o.Icon); ms.WriteInt(o.Level);
                    ms.WriteInt(o.Completed); ms.WriteInt(o.WinRate); ms.WriteInt(Distance(lat, lon, o.Lat, o.Lon));
                }
                return ms.ToArray();
            }
        }

        /// <summary>The players who are not yet friends.</summary>
        List<OtherPlayer> Strangers()
        {
            return m_pServer.State.Players.FindAll(o => !m_pServer.State.Friends.Contains(o.UserId));
        }

        /// <summary>11106 [lat, lon, from, count] → 11107: the strangers nearest first (those of unknown place last).</summary>
        void NearPlayers(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            double lat = pRequest.ReadDouble(), lon = pRequest.ReadDouble();
            int nFrom = pRequest.ReadInt(), nCount = pRequest.ReadInt();
            List<OtherPlayer> pNear = Strangers().OrderBy(o => (uint)Distance(lat, lon, o.Lat, o.Lon)).ToList();
            pSession.Send(11107, PlayerPage(pNear, nFrom, nCount, lat, lon));
        }

        /// <summary>11108 [location setting, lat, lon, from, count] → 11109: the strangers closest to the player's level.</summary>
        void InterestPlayers(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            pRequest.ReadInt();
            double lat = pRequest.ReadDouble(), lon = pRequest.ReadDouble();
            int nFrom = pRequest.ReadInt(), nCount = pRequest.ReadInt();
            int nLevel = m_pServer.State.Level;
            List<OtherPlayer> pInterest = Strangers().OrderBy(o => Math.Abs(o.Level - nLevel)).ToList();
            pSession.Send(11109, PlayerPage(pInterest, nFrom, nCount, lat, lon));
        }

        /// <summary>11071 [my racer, n, n × (friend id, server id)]: the online friends invited accept, and the room with
        /// the player as banker and them in it comes as 11075 [banker, room state 0]; a moment later, unless another room
        /// took its place, state 1 starts its race on this server as an arena room's. The friends' clients are not here:
        /// the player's client drives them as it drives the arena's AI rivals (racer id "ai_" and the friend's id).</summary>
        void InviteFriendPK(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            PlayerState p = m_pServer.State;
            pRequest.ReadInt();
            CompetitorInfoWithID me = CompetitorInfoWithID.Parse(pRequest);
            var pRace = new RaceRoom { Id = "pk-" + p.UserId + "#ai", Arena = Array.Find(Arenas(), a => a.strMatchMode == FRIEND_PK_ARENA), MapId = 0 };
            pRace.Racers.Add(new MatchedRacerInfo { strRacerID = p.UserId, nPointName = "", content = me });
            int n = pRequest.ReadInt();
            for (int i = 0; i < n; i++)
            {
                OtherPlayer o = FindPlayer(pRequest.ReadUTF8String());
                pRequest.ReadUTF8String();
                if (o == null || o.State != -2 || !p.Friends.Contains(o.UserId) || pRace.Racers.Count >= 4)
                    continue;
                CompetitorInfoWithID friend = me;
                friend.nRacerIcon = o.Icon; friend.strNickName = o.Nickname; friend.nLevel = o.Level;
                friend.nCurrentSkillId = friend.nCurrentSkillLv = -1; friend.nEnterCnt = 0;
                pRace.Racers.Add(new MatchedRacerInfo { strRacerID = "ai_" + o.UserId, nPointName = "", content = friend });
            }
            Room = pRace;
            pSession.Send(11075, FriendPKRoom(pRace, 0));
            Task.Delay(MatchDelayMs).ContinueWith(t =>
            {
                lock (m_pServer.State)
                {
                    if (Room == pRace && !pRace.Canceled)
                        pSession.Send(11075, FriendPKRoom(pRace, 1));
                }
            });
        }

        // 11075 [banker][the room in that state]
        byte[] FriendPKRoom(RaceRoom pRace, int nState)
        {
            using (var ms = new MemoryStream_LittleEndian())
            {
                ms.WriteUTF8String(m_pServer.State.UserId);
                byte[] pRoom = RoomRecord(pRace, nState);
                ms.Write(pRoom, 0, pRoom.Length);
                return ms.ToArray();
            }
        }
    }
}
