// Stand-in for the game's servers: sign-in (11030 daily, accumulated and seven-day; 11123 seven-day). The seven-day
// sign's rewards are those of activity toggle 10, which the login's 11143 carries to the client.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using APP;

namespace GameServer
{
    public partial class Handlers
    {
        SignConfig m_pSignTables;

        void RegisterSign()
        {
            Register(11030, PlayerSign);
            Register(11123, SignSevenDay);
        }

        /// <summary>The SignIn and ContinuitySign tables of res/, read as the client reads them.</summary>
        SignConfig SignTables
        {
            get
            {
                if (m_pSignTables == null)
                {
                    m_pSignTables = new SignConfig();
                    ReadCfg2Table("SignIn", m_pSignTables.ParseSign30);
                    ReadCfg2Table("ContinuitySign", m_pSignTables.ParseAccumulate30);
                }
                return m_pSignTables;
            }
        }

        void ReadCfg2Table(string strName, Action<GameDataTableParser, int> pfnParse)
        {
            int nLine;
            using (GameDataTableParser p = ConfigTable("dt_cfg2", strName, out nLine))
                pfnParse(p, nLine);
        }

        /// <summary>The seven-day sign's rewards, a day each: Ext2 of toggle 10, "id,cnt#id,cnt@id,cnt...".</summary>
        static List<IdCnt[]> SevenSignRewards(PlayerState p)
        {
            Activity t = p.Activities.Find(x => x.TypeId == 10 && x.Open);
            if (t == null)
                return new List<IdCnt[]>();
            return t.Ext2.Split('@').Select(d => d.Split('#').Select(r => r.Split(','))
                .Select(a => new IdCnt { Id = int.Parse(a[0]), Cnt = int.Parse(a[1]) }).ToArray()).ToList();
        }

        /// <summary>The next seven-day reward, when today's is not taken yet; null otherwise.</summary>
        static IdCnt[] SignSevenDayOnce(PlayerState p)
        {
            List<IdCnt[]> pDays = SevenSignRewards(p);
            if (p.SevenSignedToday || p.SevenSignDays >= pDays.Count)
                return null;
            p.SevenSignedToday = true;
            return pDays[p.SevenSignDays++];
        }

        /// <summary>11030 [type, id] → 11031 [ok, type] (an accumulated reward adds its id) and the 11029 push of the
        /// rewards. Type 30 signs today in the month, type 0 takes an accumulated reward whose days are reached, type 7
        /// signs the seven-day sign; each once.</summary>
        void PlayerSign(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            int nType = pRequest.ReadByte();
            int nId = pRequest.ReadByte();
            PlayerState p = m_pServer.State;
            Sign s = p.Sign;
            IdCnt[] pRewards = null;
            switch (nType)
            {
                case SignConfig.SignType_Daily:
                    SignConfig.SignReward[] pDays = SignTables.Get30DaySignCfg();
                    if (!s.TodaySigned && s.DaysSigned < pDays.Length)
                    {
                        s.TodaySigned = true;
                        pRewards = ToIdCnt(pDays[s.DaysSigned++].GetReward());
                    }
                    break;
                case SignConfig.SignType_Accumulate:
                    SignConfig.AccmltReward pAccml = Array.Find(SignTables.m_pAccumulateRwds, r => r.nID == nId);
                    if (pAccml != null && s.DaysSigned >= pAccml.nMinAccumulateSign && !s.Accumulated.Contains(nId))
                    {
                        s.Accumulated.Add(nId);
                        pRewards = ToIdCnt(pAccml.pRewards);
                    }
                    break;
                case SignConfig.SignType_Fresh7:
                    pRewards = SignSevenDayOnce(p);
                    break;
            }
            var pReply = new List<byte> { (byte)(pRewards != null ? 1 : 0), (byte)nType };
            if (nType == SignConfig.SignType_Accumulate)
                pReply.Add((byte)nId);
            pSession.Send(11031, pReply.ToArray());
            GiveAndPush(pSession, pRewards);
        }

        /// <summary>11123 [7] → 11124 [ok, 7, the days signed] and the 11029 push of the day's rewards.</summary>
        void SignSevenDay(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            int nType = pRequest.ReadByte();
            PlayerState p = m_pServer.State;
            IdCnt[] pRewards = SignSevenDayOnce(p);
            pSession.Send(11124, new byte[] { (byte)(pRewards != null ? 1 : 0), (byte)nType, (byte)p.SevenSignDays });
            GiveAndPush(pSession, pRewards);
        }

        void GiveAndPush(Session pSession, IdCnt[] pRewards)
        {
            if (pRewards == null)
                return;
            PlayerState p = m_pServer.State;
            Records.Changed eChanged = Records.Changed.None;
            foreach (IdCnt r in pRewards)
                eChanged |= p.Give(r.Id, r.Cnt);
            pSession.Send(11029, Records.AssetsChanged(p, eChanged));
        }

        static IdCnt[] ToIdCnt(SignConfig.Reward[] pRewards)
        {
            return pRewards.Select(r => new IdCnt { Id = r.reward.nID, Cnt = r.reward.nCnt }).ToArray();
        }
    }
}
