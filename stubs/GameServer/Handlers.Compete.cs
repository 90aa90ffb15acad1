// Stand-in for the game's servers: the competitions (bounty, challenge, activity and tour matches) and the grand prix,
// answered from the config tables the client has and the player state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using APP;

namespace GameServer
{
    public partial class Handlers
    {
        /// <summary>How long a competition takes to fill a sign-up's room with AI players.</summary>
        public int JoinDelayMs = 3000;
        /// <summary>How long the other rooms of a round take to finish after the player's.</summary>
        public int RoundWaitMs = 2000;
        /// <summary>The competition the player signed up for (one player).</summary>
        public CompeteRoom Compete { get; private set; }

        void RegisterCompete()
        {
            Register(1009, JoinMatch);
            Register(1012, StartMatch);
            Register(1013, CancelJoin);
            Register(11129, CompetitionOnlineNum);
            Register(11127, BountyRemainNum);
            Register(11125, EnterCondition);
            Register(11131, EntryRecord);
            Register(11139, UnlockTourMatch);
            Register(11061, GrandPrixState);
            Register(11063, FetchGrandPrix);
        }

        /// <summary>The rows of a table of dt_cfg2, read as the client reads them.</summary>
        List<T> ReadTable<T>(string strName, Func<GameDataTableParser, int, T> pfnRow)
        {
            var pRows = new List<T>();
            int nLine;
            using (GameDataTableParser p = ConfigTable("dt_cfg2", strName, out nLine))
                for (int i = 0; i < nLine; i++)
                    pRows.Add(pfnRow(p, i));
            return pRows;
        }

        List<ParentTableData> Matches()
        {
            var pAll = new List<ParentTableData>();
            pAll.AddRange(ReadTable("BountyMatch", (p, i) => new BountyData(p, i)));
            pAll.AddRange(ReadTable("ChallengeMatch", (p, i) => new ChallengeMatchData(p, i)));
            pAll.AddRange(ReadTable("ActivityMatch", (p, i) => new ActivityMatchData(p, i)));
            pAll.AddRange(ReadTable("TourMatch", (p, i) => new TourMatchData(p, i)));
            return pAll;
        }

        static int Amount(PlayerState p, int nMoneyId)
        {
            if (nMoneyId == IKartMaterial.PrefabTypeID_Coin) return p.Money.Coins;
            if (nMoneyId == IKartMaterial.PrefabTypeID_Diamond) return p.Money.Diamonds;
            if (nMoneyId == IKartMaterial.PrefabTypeID_AoBi) return p.Money.AoCoins;
            return 0;
        }

        static int Score(PlayerState p, string strBoard)
        {
            int n;
            return p.Scores.TryGetValue(strBoard, out n) ? n : 0;
        }

        /// <summary>11129 → 11130 [byte n] n × [match id][int players waiting].</summary>
        void CompetitionOnlineNum(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            Dictionary<string, int> pOnline = m_pServer.State.Compete.Online;
            using (var ms = new MemoryStream_LittleEndian())
            {
                ms.WriteByte((byte)pOnline.Count);
                foreach (KeyValuePair<string, int> kv in pOnline)
                {
                    ms.WriteUTF8String(kv.Key);
                    ms.WriteInt(kv.Value);
                }
                pSession.Send(11130, ms.ToArray());
            }
        }

        /// <summary>11127 → 11128 ["id,entries left#id,entries left..."] for each bounty match.</summary>
        void BountyRemainNum(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            Dictionary<string, int> pRemain = m_pServer.State.Compete.BountyRemain;
            List<string> pEntries = new List<string>();
            foreach (BountyData b in ReadTable("BountyMatch", (p, i) => new BountyData(p, i)))
            {
                int n;
                pRemain.TryGetValue(b.Id, out n);
                pEntries.Add(b.Id + "," + n);
            }
            using (var ms = new MemoryStream_LittleEndian())
            {
                ms.WriteUTF8String(string.Join("#", pEntries));
                pSession.Send(11128, ms.ToArray());
            }
        }

        /// <summary>
        /// 11125 (match id) → 11126 [byte ok] or [0][message][int code]: open, entries left today, level (1004), the kart
        /// the match asks for (1005), the entry fee (1003), the tour points a stage asks for. The fee is paid on joining.
        /// </summary>
        void EnterCondition(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            string strId = pRequest.ReadUTF8String();
            PlayerState p = m_pServer.State;
            ParentTableData pMatch = Matches().Find(m => m.Id == strId);
            Activity pToggle = p.Activities.Find(t => t.Name.Contains(strId));
            string strMsg = null;
            int nCode = 1000;
            int nEntries;
            if (pMatch == null || (pToggle != null && !pToggle.Open))
                strMsg = "暂未开启，请关注开启时间！";
            else if (pMatch is BountyData && (!p.Compete.BountyRemain.TryGetValue(strId, out nEntries) || nEntries <= 0))
                strMsg = "今日次数已用完，明天再来吧！";
            else if (p.Level < int.Parse(pMatch.LevelLimits))
            {
                nCode = 1004;
                strMsg = "等级不足";
            }
            else if (pMatch.VehicleRestriction[0] != "0" && !Array.Exists(pMatch.VehicleRestriction, k => p.Karts.Exists(x => x.Id == int.Parse(k))))
            {
                nCode = 1005;
                strMsg = "没有指定赛车";
            }
            else if (Amount(p, int.Parse(pMatch.EntryConsumptionID)) < int.Parse(pMatch.EntryConsumption))
            {
                nCode = 1003;
                strMsg = "余额不足";
            }
            else if (pMatch is TourMatchData && Score(p, "xunhuisai") < int.Parse(((TourMatchData)pMatch).IntegralConstraint))
                strMsg = string.Format("需 {0}积分方可进入", ((TourMatchData)pMatch).IntegralConstraint);

            using (var ms = new MemoryStream_LittleEndian())
            {
                Records.WriteBool(ms, strMsg == null);
                if (strMsg != null)
                {
                    ms.WriteUTF8String(strMsg);
                    ms.WriteInt(nCode);
                }
                pSession.Send(11126, ms.ToArray());
            }
        }

        /// <summary>11131 (match id) → 11132 [byte n] n × [date][int rank from 0]: my results in that match.</summary>
        void EntryRecord(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            string strId = pRequest.ReadUTF8String();
            List<MatchRecord> pMine = m_pServer.State.Compete.Records.FindAll(r => r.Id == strId);
            using (var ms = new MemoryStream_LittleEndian())
            {
                ms.WriteByte((byte)pMine.Count);
                foreach (MatchRecord r in pMine)
                {
                    ms.WriteUTF8String(r.Date);
                    ms.WriteInt(r.Rank);
                }
                pSession.Send(11132, ms.ToArray());
            }
        }

        /// <summary>
        /// 11139 → 11140 [int tour points][id of the stage reached][byte newly unlocked]: the last stage my points reach;
        /// reaching a new one gives its stage rewards, with the 11029 push.
        /// </summary>
        void UnlockTourMatch(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            PlayerState p = m_pServer.State;
            List<TourMatchData> pStages = ReadTable("TourMatch", (t, i) => new TourMatchData(t, i));
            int nScore = Score(p, "xunhuisai");
            int nStage = pStages.FindLastIndex(t => int.Parse(t.IntegralConstraint) <= nScore);
            bool bUnlocked = nStage > p.Compete.TourStage;
            Records.Changed eChanged = Records.Changed.None;
            if (bUnlocked)
            {
                p.Compete.TourStage = nStage;
                for (int i = 0; i < pStages[nStage].StageRewardId.Length; i++)
                    eChanged |= p.Give(int.Parse(pStages[nStage].StageRewardId[i]), int.Parse(pStages[nStage].StageReward[i]));
            }
            using (var ms = new MemoryStream_LittleEndian())
            {
                ms.WriteInt(nScore);
                ms.WriteUTF8String(nStage >= 0 ? pStages[nStage].Id : string.Empty);
                Records.WriteBool(ms, bUnlocked);
                pSession.Send(11140, ms.ToArray());
            }
            if (bUnlocked)
                pSession.Send(11029, Records.AssetsChanged(p, eChanged));
        }

        static void AddOnline(PlayerState p, string strId, int n)
        {
            int nNow;
            p.Compete.Online.TryGetValue(strId, out nNow);
            p.Compete.Online[strId] = nNow + n;
        }

        // the entry fee and a bounty's try of today: taken on joining (1), given back on cancelling (-1)
        void PayEntry(ParentTableData pMatch, int nSign)
        {
            PlayerState p = m_pServer.State;
            p.Give(int.Parse(pMatch.EntryConsumptionID), -nSign * int.Parse(pMatch.EntryConsumption));
            if (pMatch is BountyData && p.Compete.BountyRemain.ContainsKey(pMatch.Id))
                p.Compete.BountyRemain[pMatch.Id] -= nSign;
        }

        // the value of a place in a table cell: group g (in a points match the room's size less two), place i; 0 past its end
        static int Cell(string[][] pGroups, int g, int i)
        {
            string[] pPlaces = pGroups[Math.Max(0, Math.Min(g, pGroups.Length - 1))];
            return i < pPlaces.Length ? int.Parse(pPlaces[i]) : 0;
        }

        static string[][] Places(string[] pCells)
        {
            return Array.ConvertAll(pCells, c => c.Split(','));
        }

        // AI rivals of a competition's race: Rivals, none when it is below 0; at random one to three, one or two in a
        // points match (its tables go by rooms of two and three)
        int CompeteRivals(ParentTableData pMatch)
        {
            return Rivals != 0 ? Math.Max(Rivals, 0) : m_pRandom.Next(1, pMatch.MatchType == 3 ? 3 : 4);
        }

        /// <summary>
        /// 1000 for a tour stage or the free bounty (sent to the match server as an arena's): 1001 [0][why] when no try is
        /// left today or the fee isn't reached; else a race room, as an arena's; the fee and the try are taken when it is
        /// full. False: no such competition.
        /// </summary>
        bool MatchCompete(Session pSession, string strId, MatchedRacerInfo pMe)
        {
            ParentTableData pMatch = Matches().Find(m => m.Id == strId);
            if (pMatch == null)
                return false;
            PlayerState p = m_pServer.State;
            int nTries;
            string strError = null;
            if (pMatch is BountyData && (!p.Compete.BountyRemain.TryGetValue(strId, out nTries) || nTries <= 0))
                strError = "今日次数已用完，明天再来吧！";
            else if (Amount(p, int.Parse(pMatch.EntryConsumptionID)) < int.Parse(pMatch.EntryConsumption))
                strError = "余额不足";
            if (strError != null)
            {
                RefuseMatch(pSession, strError);
                return true;
            }
            RaceRoom pRoom = null;
            pRoom = NewRace(pSession, new RaceRoom { Match = pMatch }, pMe, CompeteRivals(pMatch), () =>
            {
                PayEntry(pMatch, 1);
                AddOnline(p, strId, pRoom.Racers.Count);
            });
            return true;
        }

        byte[] Joined(CompeteRoom c)
        {
            using (var ms = new MemoryStream_LittleEndian())
            {
                ms.WriteUTF8String(c.Id);
                ms.WriteInt(Math.Max(c.Match.MaxPlayerNum - c.Players, 0));
                ms.WriteByte((byte)(c.Started ? 1 : 0));
                return ms.ToArray();
            }
        }

        /// <summary>
        /// 1009 [match id][the player as a racer] → 1010 [room][players still wanted][0]: the sign-up takes the fee and a
        /// bounty's try (the 11029 push); a moment later AI players fill the room and the match starts → 1010 [room][0][1].
        /// A sign-up again while one waits gets that room, with no fee.
        /// </summary>
        void JoinMatch(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            pSession.Role = "match";
            string strId = pRequest.ReadUTF8String();
            MatchedRacerInfo pMe = MatchedRacerInfo.Parse(pRequest);
            ParentTableData pMatch = Matches().Find(m => m.Id == strId);
            if (pMatch == null)
                return;
            PlayerState p = m_pServer.State;
            CompeteRoom c = Compete;
            if (c != null && !c.Started && !c.Canceled)
            {
                // a sign-up still waiting: no second fee nor room, the waiting room is answered on this connection
                c.Session = pSession;
                pSession.Send(1010, Joined(c));
                return;
            }
            PayEntry(pMatch, 1);
            c = new CompeteRoom { Id = "c" + DateTime.UtcNow.Ticks, Match = pMatch, Me = pMe, Session = pSession, Players = 1 };
            Compete = c;
            AddOnline(p, strId, 1);
            pSession.Send(1010, Joined(c));
            pSession.Send(11029, Records.AssetsChanged(p, Records.Changed.None));
            Task.Delay(JoinDelayMs).ContinueWith(t =>
            {
                lock (m_pServer.State)
                {
                    if (c.Canceled || Compete != c)
                        return;
                    int nMore = Math.Max(pMatch.MaxPlayerNum - c.Players, 0);
                    AddOnline(p, strId, nMore);
                    c.Players += nMore;
                    c.Started = true;
                    c.Session.Send(1010, Joined(c));
                }
            });
        }

        /// <summary>1013 [room] → 1014 [1]: the sign-up is cancelled, its fee and try given back; [0] once the match started.</summary>
        void CancelJoin(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            string strRoom = pRequest.ReadUTF8String();
            CompeteRoom c = Compete;
            bool bCanceled = c != null && c.Id == strRoom && !c.Started;
            if (bCanceled)
            {
                c.Canceled = true;
                PayEntry(c.Match, -1);
                AddOnline(m_pServer.State, c.Match.Id, -c.Players);
            }
            pSession.Send(1014, new byte[] { (byte)(bCanceled ? 1 : 0) });
        }

        /// <summary>1012 [user][room][round] → the round's race: a room with the player and AI rivals, as an arena's; its end is EndRound's 2035.</summary>
        void StartMatch(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            pSession.Role = "match";
            pRequest.ReadUTF8String();
            string strRoom = pRequest.ReadUTF8String();
            CompeteRoom c = Compete;
            if (c == null || c.Id != strRoom || !c.Started || c.Ended)
                return;
            c.Race = NewRace(pSession, new RaceRoom { Match = c.Match }, c.Me, CompeteRivals(c.Match), null);
        }

        byte[] RoundEnd(CompeteRoom c, int nRound, List<MatchedRacerInfo> lstOrder, bool bEnd)
        {
            using (var ms = new MemoryStream_LittleEndian())
            {
                ms.WriteUTF8String(c.Id);
                ms.WriteInt(nRound);
                ms.WriteUTF8String(c.Match.Id);
                ms.WriteInt(lstOrder.Count);
                foreach (MatchedRacerInfo r in lstOrder)
                    ms.WriteUTF8String(r.strRacerID);
                ms.WriteByte((byte)(bEnd ? 1 : 0));
                return ms.ToArray();
            }
        }

        /// <summary>
        /// The end of a competition's race (finish order). A round of a sign-up: 2035 [room][round][match][racers][0]; the
        /// first (of fewer than four) or first two go on, and get 2035 … [1] when the round's other rooms are done; the
        /// fourth round is the final: 2035 … [1], the place's rewards (its row of Rewards, ExpNum, PointNum) and a record.
        /// A tour stage or the free bounty: 2016, each racer's rewards by place, exp and points by the room's size and place; the tour points go
        /// to the tour's board, a bounty's place to the records.
        /// </summary>
        void EndRound(RaceRoom pRoom, List<MatchedRacerInfo> lstOrder)
        {
            PlayerState p = m_pServer.State;
            ParentTableData pMatch = pRoom.Match;
            int nRank = lstOrder.FindIndex(r => r.strRacerID == p.UserId);
            CompeteRoom c = Compete;
            if (c == null || c.Race != pRoom)
            {
                EndPointsRace(pRoom, lstOrder, nRank);
                return;
            }
            int nRound = ++c.Round;
            bool bFinal = nRound > 3;
            bool bOn = nRank < (lstOrder.Count < 4 ? 1 : 2);
            pRoom.Game.Send(2035, RoundEnd(c, nRound, lstOrder, bFinal));
            if (!bFinal && bOn)
            {
                Task.Delay(RoundWaitMs).ContinueWith(t =>
                {
                    lock (m_pServer.State) pRoom.Game.Send(2035, RoundEnd(c, nRound, lstOrder, true));
                });
                return;
            }
            c.Ended = true;
            AddOnline(p, pMatch.Id, -c.Players);
            if (!bFinal)
                return;
            GivePlace(p, pMatch, nRank);
            int g = pMatch.MatchType == 3 ? lstOrder.Count - 2 : nRank;
            int i = pMatch.MatchType == 3 ? nRank : 0;
            p.Exp += Cell(Places(pMatch.ExpNum), g, i);
            p.GrowPoints += Cell(Places(pMatch.PointNum), g, i);
            p.Compete.Records.Add(new MatchRecord { Id = pMatch.Id, Date = DateTime.Now.ToString("yyyy-MM-dd HH:mm"), Rank = nRank });
        }

        // a place's rewards: its row of Rewards and RewardsId, as the entry's reward and success windows show them
        static void GivePlace(PlayerState p, ParentTableData pMatch, int nRank)
        {
            if (nRank < pMatch.Rewards.Length)
                for (int j = 0; j < pMatch.Rewards[nRank].Length; j++)
                    p.Give(int.Parse(pMatch.RewardsId[nRank][j]), int.Parse(pMatch.Rewards[nRank][j]));
        }

        // 2016 of a tour stage or the free bounty: [n] n × [racer][ms][points][coins][exp][points]
        void EndPointsRace(RaceRoom pRoom, List<MatchedRacerInfo> lstOrder, int nRank)
        {
            PlayerState p = m_pServer.State;
            ParentTableData pMatch = pRoom.Match;
            int g = lstOrder.Count - 2;
            using (var ms = new MemoryStream_LittleEndian())
            {
                ms.WriteInt(lstOrder.Count);
                for (int i = 0; i < lstOrder.Count; i++)
                {
                    bool bFinished = i < pRoom.Finished.Count;
                    int nCoins = bFinished && i < pMatch.Rewards.Length ? int.Parse(pMatch.Rewards[i][0]) : 0;
                    int nExp = bFinished ? Cell(Places(pMatch.ExpNum), g, i) : 0;
                    int nPoints = bFinished ? Cell(Places(pMatch.PointNum), g, i) : 0;
                    ms.WriteUTF8String(lstOrder[i].strRacerID);
                    ms.WriteInt(bFinished ? pRoom.Finished[i].Value : 0);
                    ms.WriteInt(nPoints);
                    ms.WriteInt(nCoins);
                    ms.WriteInt(nExp);
                    ms.WriteInt(nPoints);
                }
                pRoom.Game.Send(2016, ms.ToArray());
            }
            if (nRank < pRoom.Finished.Count)
            {
                GivePlace(p, pMatch, nRank);
                p.Exp += Cell(Places(pMatch.ExpNum), g, nRank);
                if (pMatch is TourMatchData)
                    p.Scores["xunhuisai"] = Score(p, "xunhuisai") + Cell(Places(pMatch.PointNum), g, nRank);
                else
                    p.GrowPoints += Cell(Places(pMatch.PointNum), g, nRank);
            }
            if (pMatch is BountyData)
                p.Compete.Records.Add(new MatchRecord { Id = pMatch.Id, Date = DateTime.Now.ToString("yyyy-MM-dd HH:mm"), Rank = nRank });
            AddOnline(p, pMatch.Id, -lstOrder.Count);
        }

        /// <summary>A grand prix reward of GrandPrixAward: its id, the tickets it asks for and what it gives.</summary>
        class GrandPrixStep { public int Id, MinTicket; public IdCnt[] Rewards; }

        List<GrandPrixStep> GrandPrixSteps()
        {
            return ReadTable("GrandPrixAward", (p, i) => new GrandPrixStep
            {
                Id = int.Parse(p.getItem("id", i)),
                MinTicket = int.Parse(p.getItem("MinTicket", i)),
                Rewards = Array.ConvertAll(p.getItem("Rewards", i).Split('#'), s => new IdCnt { Id = int.Parse(s.Split(',')[0]), Cnt = int.Parse(s.Split(',')[1]) }),
            });
        }

        /// <summary>11061 → 11062 [bool open][if open: start][end][int n] n × [byte id of a reward not collected yet]; the grand prix is the switch of type 3.</summary>
        void GrandPrixState(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            PlayerState p = m_pServer.State;
            Activity pToggle = p.Activities.Find(t => t.TypeId == 3);
            using (var ms = new MemoryStream_LittleEndian())
            {
                Records.WriteBool(ms, pToggle != null && pToggle.Open);
                if (pToggle != null && pToggle.Open)
                {
                    string[] pTimes = pToggle.Ext1.Split(new[] { "--" }, StringSplitOptions.None);
                    ms.WriteUTF8String(pTimes[0]);
                    ms.WriteUTF8String(pTimes[pTimes.Length - 1]);
                    List<GrandPrixStep> pLeft = GrandPrixSteps().FindAll(s => !p.Compete.GrandPrixFetched.Contains(s.Id));
                    ms.WriteInt(pLeft.Count);
                    foreach (GrandPrixStep s in pLeft)
                        ms.WriteByte((byte)s.Id);
                }
                pSession.Send(11062, ms.ToArray());
            }
        }

        /// <summary>11063 (byte reward id) → 11064 [id][ok]: a reward my tickets reach and not collected yet; its items with the 11029 push.</summary>
        void FetchGrandPrix(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            int nId = pRequest.ReadByte();
            PlayerState p = m_pServer.State;
            Activity pToggle = p.Activities.Find(t => t.TypeId == 3);
            GrandPrixStep pStep = GrandPrixSteps().Find(s => s.Id == nId);
            bool bOk = pToggle != null && pToggle.Open && pStep != null && !p.Compete.GrandPrixFetched.Contains(nId) && p.Money.Ticks >= pStep.MinTicket;
            Records.Changed eChanged = Records.Changed.None;
            if (bOk)
            {
                p.Compete.GrandPrixFetched.Add(nId);
                foreach (IdCnt r in pStep.Rewards)
                    eChanged |= p.Give(r.Id, r.Cnt);
            }
            pSession.Send(11064, new byte[] { (byte)nId, (byte)(bOk ? 1 : 0) });
            if (bOk)
                pSession.Send(11029, Records.AssetsChanged(p, eChanged));
        }
    }
}
