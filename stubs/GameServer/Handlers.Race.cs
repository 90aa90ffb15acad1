// Stand-in for the game's servers: the match and game servers. The arenas' online counts; matching puts the player in
// a room with AI racers (they run on the client's own AI); the game server's messages of that race, its finish order,
// the rewards and the entry fee, all computed from the requests, the arena table and the player state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using APP;

namespace GameServer
{
    /// <summary>The room of the race being matched or played: the arena, the racers, and who finished in what time.</summary>
    public class RaceRoom
    {
        public string Id;
        public ArenaItem Arena;
        /// <summary>Instead of an arena, the competition this race is a round of.</summary>
        public ParentTableData Match;
        public List<MatchedRacerInfo> Racers = new List<MatchedRacerInfo>();
        public int MapId;
        public string Banker = string.Empty;
        public bool Canceled, Started, Ended;
        public Session Game;
        /// <summary>The finishers in the order their finish came, with their time in ms.</summary>
        public List<KeyValuePair<string, int>> Finished = new List<KeyValuePair<string, int>>();
    }

    public partial class Handlers
    {
        /// <summary>How long the match server takes to fill a room with rivals.</summary>
        public int MatchDelayMs = 1500;
        /// <summary>How many AI rivals a room gets; 0: one to three, at random.</summary>
        public int Rivals;
        /// <summary>The room now being matched or raced (one player).</summary>
        public RaceRoom Room { get; private set; }

        static readonly string[] s_pAINames = { "疾风", "闪电侠", "赤兔", "飞鹰", "雷神" };
        ArenaItem[] m_pArenas;
        RoadConfig[] m_pRoads;
        List<KeyValuePair<int, KartAttribute>> m_lstKarts;

        void RegisterRace()
        {
            Register(11059, ArenaOnlineCnt);
            Register(1000, MatchRacer);
            Register(1003, CancelMatch);
            Register(2001, GamePing);
            Register(2003, EnterGameSrv);
            Register(2005, SceneLoading);
            Register(2008, RacerIsReady);
            Register(2010, ContactItem);
            Register(2014, CompleteRace);
            // the racers' positions and events go to the other human racers: there are none, the AI runs on the client
            Register(2012, (s, r) => { });
            Register(2022, (s, r) => { });
        }

        // ---- tables the servers share with the client ----

        ArenaItem[] Arenas()
        {
            if (m_pArenas == null)
            {
                int nRows;
                using (GameDataTableParser p = ConfigTable("dt_cfg1", "matchpatternnew", out nRows))
                {
                    m_pArenas = new ArenaItem[nRows];
                    for (int i = 0; i < nRows; i++) m_pArenas[i] = ArenaItem.Parse(p, i);
                }
            }
            return m_pArenas;
        }

        RoadConfig Road(int nMap)
        {
            if (m_pRoads == null)
            {
                int nRows;
                using (GameDataTableParser p = ConfigTable("dt_cfg1", "tracknew", out nRows))
                {
                    m_pRoads = new RoadConfig[nRows];
                    for (int i = 0; i < nRows; i++) m_pRoads[i] = RoadConfig.Parse(p, i);
                }
            }
            return Array.Find(m_pRoads, r => r.TypeID == nMap);
        }

        // the karts an AI racer may drive, with their base attributes
        List<KeyValuePair<int, KartAttribute>> Karts()
        {
            if (m_lstKarts == null)
            {
                m_lstKarts = new List<KeyValuePair<int, KartAttribute>>();
                int nRows;
                using (GameDataTableParser p = ConfigTable("dt_cfg1", "carnew", out nRows))
                    for (int i = 0; i < nRows; i++)
                    {
                        KartAttribute attr = new KartAttribute();
                        string[] pIds = p.getItem("PropertyID", i).Split(',');
                        string[] pValues = p.getItem("attributeValues", i).Split('#');
                        for (int k = 0; k < pIds.Length; k++) attr.ParseByRENNOVEX(pIds[k], pValues[k]);
                        m_lstKarts.Add(new KeyValuePair<int, KartAttribute>(int.Parse(p.getItem("id", i)), attr));
                    }
            }
            return m_lstKarts;
        }

        // ---- login server ----

        /// <summary>11059 → 11060: each open arena and how many race in it now.</summary>
        void ArenaOnlineCnt(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            List<ArenaItem> lst = new List<ArenaItem>(Array.FindAll(Arenas(), a => a.whetherOpen));
            using (var ms = new MemoryStream_LittleEndian())
            {
                ms.WriteByte((byte)lst.Count);
                foreach (ArenaItem a in lst)
                {
                    ms.WriteUTF8String(a.strMatchMode);
                    ms.WriteInt(OnlineIn(a.strMatchMode));
                }
                pSession.Send(11060, ms.ToArray());
            }
        }

        /// <summary>How many race in a mode now: the racers of the server's room of it while it matches or races, and the
        /// seed's players online in it.</summary>
        int OnlineIn(string strMode)
        {
            int nCnt = m_pServer.State.Players.FindAll(o => o.State != 0 && o.Arena == strMode).Count;
            RaceRoom pRoom = Room;
            if (pRoom != null && pRoom.Arena.strMatchMode == strMode && !pRoom.Canceled && !pRoom.Ended)
                nCnt += pRoom.Racers.Count;
            return nCnt;
        }

        // ---- match server ----

        /// <summary>
        /// 1000 [arena id][the player as a racer] → 1001 [0][why] when there is no such arena or the coins don't reach the
        /// entry fee; else 1002 state 0 (the room with the player), and a moment later 1002 state 1: the full room, with
        /// one to three AI rivals and this server as the game server. The entry fee is taken then.
        /// </summary>
        void MatchRacer(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            pSession.Role = "match";
            string strArena = pRequest.ReadUTF8String();
            MatchedRacerInfo pMe = MatchedRacerInfo.Parse(pRequest);
            ArenaItem pArena = Array.Find(Arenas(), a => a.strMatchMode == strArena);
            if (pArena == null && MatchCompete(pSession, strArena, pMe))
                return;
            PlayerState p = m_pServer.State;
            string strError = pArena == null ? "比赛场未开放" : p.Money.Coins < pArena.enterCoinCnt ? "金币不足" : null;
            if (strError != null)
            {
                RefuseMatch(pSession, strError);
                return;
            }

            NewRace(pSession, new RaceRoom { Arena = pArena, MapId = 0 }, pMe, Rivals > 0 ? Rivals : m_pRandom.Next(1, 4), () =>
            {
                p.Money.Coins -= pArena.enterCoinCnt;
                int nArena = pArena.GetID();
                if (nArena < p.ArenaEnterCounts.Count)
                    p.ArenaEnterCounts[nArena]++;
            });
        }

        // 1001 [0][why]: no match
        static void RefuseMatch(Session pSession, string strError)
        {
            using (var ms = new MemoryStream_LittleEndian())
            {
                ms.WriteByte(0);
                ms.WriteUTF8String(strError);
                pSession.Send(1001, ms.ToArray());
            }
        }

        // a race room with the player and nRivals AI rivals: 1002 state 0 now; a moment later, unless cancelled, pfnFull
        // (the fee), then state 1
        RaceRoom NewRace(Session pSession, RaceRoom pRoom, MatchedRacerInfo pMe, int nRivals, Action pfnFull)
        {
            pRoom.Id = "r" + DateTime.UtcNow.Ticks + "#ai";
            pRoom.Racers.Add(pMe);
            Room = pRoom;
            pSession.Send(1002, RoomRecord(pRoom, 0));
            for (int i = 0; i < nRivals; i++)
                pRoom.Racers.Add(AIRacer(i + 1, pMe));
            Task.Delay(MatchDelayMs).ContinueWith(t =>
            {
                lock (m_pServer.State)
                {
                    if (pRoom.Canceled || Room != pRoom)
                        return;
                    if (pfnFull != null)
                        pfnFull();
                    pSession.Send(1002, RoomRecord(pRoom, 1));
                }
            });
            return pRoom;
        }

        // an AI rival: a kart of the table, about the player's level and rank
        MatchedRacerInfo AIRacer(int n, MatchedRacerInfo pMe)
        {
            KeyValuePair<int, KartAttribute> kart = Karts()[m_pRandom.Next(Karts().Count)];
            MatchedRacerInfo pAI = new MatchedRacerInfo();
            pAI.strRacerID = "ai_" + n;
            pAI.nPoint = pMe.nPoint;
            pAI.nPointName = pMe.nPointName;
            pAI.nCompetition = kart.Value.CalcCompetition();
            pAI.content.nRacerIcon = 1 + m_pRandom.Next(4);
            pAI.content.strNickName = s_pAINames[(n - 1) % s_pAINames.Length];
            pAI.content.kartAttribute = kart.Value;
            pAI.content.nKartId = kart.Key;
            pAI.content.nLevel = pMe.content.nLevel;
            pAI.content.nCurrentSkillId = -1;
            pAI.content.nCurrentSkillLv = -1;
            return pAI;
        }

        // the room and the racers in it now (a matched room's rivals join after its state 0)
        byte[] RoomRecord(RaceRoom pRoom, int nState)
        {
            MatchedRoomInfo pInfo = new MatchedRoomInfo();
            pInfo.strRoomID = pRoom.Id;
            pInfo.strSrvEndPt = m_pServer.TcpEndPoint;
            pInfo.strArenaID = pRoom.Arena != null ? pRoom.Arena.strMatchMode : pRoom.Match.Id;
            pInfo.pRacers = pRoom.Racers.ToArray();
            using (var ms = new MemoryStream_LittleEndian())
            {
                pInfo.Write(ms, nState);
                return ms.ToArray();
            }
        }

        /// <summary>1003 → 1004 [1]: the matching stops, no fee is taken.</summary>
        void CancelMatch(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            if (Room != null && !Room.Started)
                Room.Canceled = true;
            pSession.Send(1004, new byte[] { 1 });
        }

        // ---- game server ----

        /// <summary>2001 → 2002, the ping echoed.</summary>
        void GamePing(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            pSession.Send(2002, pRequest.ToArray());
        }

        /// <summary>
        /// 2003 [user id][racer count][room id]... → 2004 [map][item set] of the matched room; in an arena with stakes
        /// first 2032 (the bidding opens) and 2034 [banker][bids]: an AI rival takes the bank with one bid.
        /// </summary>
        void EnterGameSrv(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            pSession.Role = "game";
            string strUser = pRequest.ReadUTF8String();
            pRequest.ReadByte();
            string strRoom = pRequest.ReadUTF8String();
            if (Room == null || Room.Id != strRoom || Room.Canceled)
                return;
            Room.Game = pSession;
            Room.Started = true;
            MatchedRacerInfo pBanker = Room.Racers.Find(r => r.IsAI());
            if (Room.Arena != null && Room.Arena.IsArenaRaiseable() && pBanker != null)
            {
                Room.Banker = pBanker.strRacerID;
                pSession.Send(2032, new byte[0]);
                using (var ms = new MemoryStream_LittleEndian())
                {
                    ms.WriteUTF8String(Room.Banker);
                    ms.WriteInt(1);
                    pSession.Send(2034, ms.ToArray());
                }
            }
            using (var ms = new MemoryStream_LittleEndian())
            {
                ms.WriteInt(Room.MapId);
                ms.WriteInt(0);
                pSession.Send(2004, ms.ToArray());
            }
        }

        /// <summary>2005 [percent]: at 100 the player's scene is loaded → 2007, the human racers in the scene.</summary>
        void SceneLoading(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            if (pRequest.ReadInt() < 100 || Room == null)
                return;
            List<MatchedRacerInfo> lstHumans = Room.Racers.FindAll(r => !r.IsAI());
            using (var ms = new MemoryStream_LittleEndian())
            {
                ms.WriteByte((byte)lstHumans.Count);
                foreach (MatchedRacerInfo r in lstHumans) ms.WriteUTF8String(r.strRacerID);
                pSession.Send(2007, ms.ToArray());
            }
        }

        /// <summary>2008 → 2009 [start time ms]: every racer is ready, the countdown starts.</summary>
        void RacerIsReady(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            using (var ms = new MemoryStream_LittleEndian())
            {
                Records.WriteLong(ms, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
                pSession.Send(2009, ms.ToArray());
            }
        }

        /// <summary>2010 [type id][item id][kind][waypoint][road] → 2011 [racer][type id][item id]: the player touched that item.</summary>
        void ContactItem(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            int nTypeId = pRequest.ReadInt();
            int nItemId = pRequest.ReadInt();
            using (var ms = new MemoryStream_LittleEndian())
            {
                ms.WriteUTF8String(m_pServer.State.UserId);
                ms.WriteInt(nTypeId);
                ms.WriteInt(nItemId);
                pSession.Send(2011, ms.ToArray());
            }
        }

        /// <summary>
        /// 2014 [racer][ms]... → 2015 [racer][ms][0] for each racer's first finish (the client sends its AI racers'
        /// too); the race ends when all have finished, or the road's end wait after the first finish.
        /// </summary>
        void CompleteRace(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            string strRacer = pRequest.ReadUTF8String();
            int nMs = pRequest.ReadInt();
            RaceRoom pRoom = Room;
            if (pRoom == null || pRoom.Ended || !pRoom.Racers.Exists(r => r.strRacerID == strRacer)
                || pRoom.Finished.Exists(f => f.Key == strRacer))
                return;
            pRoom.Finished.Add(new KeyValuePair<string, int>(strRacer, nMs));
            using (var ms = new MemoryStream_LittleEndian())
            {
                ms.WriteUTF8String(strRacer);
                ms.WriteInt(nMs);
                ms.WriteInt(0);
                pSession.Send(2015, ms.ToArray());
            }
            if (pRoom.Finished.Count == pRoom.Racers.Count)
                EndRace(pRoom);
            else if (pRoom.Finished.Count == 1)
                Task.Delay((int)(Road(pRoom.MapId).m_fEndWaitTimeout * 1000)).ContinueWith(t =>
                {
                    lock (m_pServer.State) EndRace(pRoom);
                });
        }

        /// <summary>
        /// 2016, the results in finish order (those who didn't finish last): the winner gets the other racers' entry
        /// fees less 15%, and his own back (200 coins in a free arena; none in a friend PK, whose flowers by place the
        /// client reads from the arena table); experience and rank points by place.
        /// </summary>
        void EndRace(RaceRoom pRoom)
        {
            if (pRoom.Ended)
                return;
            pRoom.Ended = true;
            // the finishers in their order, then those who didn't finish
            List<MatchedRacerInfo> lstOrder = pRoom.Finished.ConvertAll(f => pRoom.Racers.Find(r => r.strRacerID == f.Key));
            lstOrder.AddRange(pRoom.Racers.FindAll(r => !lstOrder.Contains(r)));
            if (pRoom.Match != null)
            {
                EndRound(pRoom, lstOrder);
                return;
            }

            PlayerState p = m_pServer.State;
            int nFee = pRoom.Arena.enterCoinCnt;
            using (var ms = new MemoryStream_LittleEndian())
            {
                ms.WriteInt(lstOrder.Count);
                for (int i = 0; i < lstOrder.Count; i++)
                {
                    MatchedRacerInfo r = lstOrder[i];
                    bool bFinished = i < pRoom.Finished.Count;
                    int nCoins = !bFinished || i > 0 || pRoom.Arena.IsFriendPK() ? 0 : nFee == 0 ? 200 : nFee * (lstOrder.Count - 1) * 85 / 100;
                    int nExp = bFinished ? Math.Max(10, 30 - 10 * i) : 0;
                    int nPoints = bFinished ? Math.Max(0, 10 - 5 * i) : 0;
                    ms.WriteUTF8String(r.strRacerID);
                    ms.WriteInt(bFinished ? pRoom.Finished[i].Value : 0);
                    ms.WriteInt(nPoints);
                    ms.WriteInt(nCoins);
                    ms.WriteInt(nExp);
                    ms.WriteInt(r.nPoint + nPoints);
                    if (r.strRacerID == p.UserId)
                    {
                        p.Money.Coins += nCoins + (nCoins > 0 ? nFee : 0);
                        p.Exp += nExp;
                    }
                }
                if (pRoom.Arena.IsArenaRaiseable())
                {
                    ms.WriteUTF8String(pRoom.Banker);
                    ms.WriteInt(0);
                    foreach (MatchedRacerInfo r in lstOrder)
                    {
                        ms.WriteUTF8String(r.strRacerID);
                        ms.WriteInt(0);
                    }
                }
                pRoom.Game.Send(2016, ms.ToArray());
            }
        }
    }
}
