// Stand-in for the game's servers: the competitions (bounty, challenge, activity and tour matches) and the grand prix,
// answered from the config tables the client has and the player state.
using System;
using System.Collections.Generic;
using System.IO;
using APP;

namespace GameServer
{
    public partial class Handlers
    {
        void RegisterCompete()
        {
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
