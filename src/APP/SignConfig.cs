/*
 * Holds the sign-in reward configs and the player's progress for daily sign-in, accumulated-day
 * rewards and the new-player seven days. Rewards come from two tables and a server list; progress
 * comes from the server through SetData, ResetSetAccumulateSignData and SetSevenSignData. Each
 * reward object keeps its SignConfig and computes its state from the shared counters on demand, so
 * states follow the counters at once. UpdateSignState advances the counters when the server
 * confirms a sign and returns the reward granted.
 */
using System;
using System.Collections.Generic;

namespace APP
{
    /// <summary>
    /// 签到：每日签到（SignIn表，类型30），累计签到奖励（ContinuitySign表，类型0），新手七天签到（类型7）
    /// 各奖励的状态：-1已领取，0可领取，1未达成
    /// </summary>
    public class SignConfig
    {
        /// <summary>
        /// Type codes returned by GetSignType and matched in UpdateSignState's switch.
        /// </summary>
        public const int SignType_Daily = 30;
        public const int SignType_Fresh7 = 7;
        public const int SignType_Accumulate = 0;

        /// <summary>
        /// 一项奖励
        /// </summary>
        public struct Reward
        {
            /// <summary>
            /// Both helpers look up this pair's id in the shared AppConfig.g_pInfo.
            /// </summary>
            public IDCntPair reward;

            public ResInfo GetResInfo()
            {
                return AppConfig.g_pInfo.FindResInfo(reward.nID);
            }

            public IKartMaterial CreateTemplate()
            {
                return AppConfig.g_pInfo.CreateMaterialTemplate(reward.nID);
            }
        }

        /// <summary>
        /// Common view of the three reward kinds: GetID gives the day for daily and seven-day
        /// rewards and the table id for accumulated ones.
        /// </summary>
        public interface ISignRwd
        {
            int GetSignType();
            int GetID();
            Reward[] GetReward();
        }

        /// <summary>
        /// 每日签到的一天
        /// </summary>
        public class SignReward : ISignRwd
        {
            public int nDay;        //1起
            public Reward reward;
            protected SignConfig m_pCfg;

            public SignReward(SignConfig pCfg)
            {
                m_pCfg = pCfg;
            }

            public int GetSignType()
            {
                return SignType_Daily;
            }

            public int GetID()
            {
                return nDay;
            }

            public Reward[] GetReward()
            {
                // A new one-element array is made on each call, so callers handle every kind as a
                // list.
                return new Reward[] { reward };
            }

            public int GetState()
            {
                // Uses the month's signed-day count and today flag, which the accumulated rewards
                // read too.
                return dayState(nDay, m_pCfg.m_nAccSignCnt, m_pCfg.m_bTodaySigned);
            }
        }

        /// <summary>
        /// 新手七天签到的一天
        /// </summary>
        public class FishReward : ISignRwd
        {
            public int nDay;        //1起
            public Reward[] pRewards;
            protected SignConfig m_pCfg;

            public FishReward(SignConfig pCfg)
            {
                m_pCfg = pCfg;
            }

            public int GetSignType()
            {
                return SignType_Fresh7;
            }

            public int GetID()
            {
                return nDay;
            }

            public Reward[] GetReward()
            {
                return pRewards;
            }

            public int GetState()
            {
                // Same rule as daily sign-in, but with the separate seven-day counter and flag.
                return dayState(nDay, m_pCfg.m_nSevenSignCnt, m_pCfg.m_bSevenTodaySigned);
            }
        }

        /// <summary>
        /// 本月累计签到满nMinAccumulateSign天的奖励
        /// </summary>
        public class AccmltReward : ISignRwd
        {
            public int nID;
            public int nMinAccumulateSign;
            public Reward[] pRewards;
            /// <summary>
            /// Set from the server's list of claimed ids or when a claim is confirmed; it takes
            /// precedence over the day count.
            /// </summary>
            public bool bFetched;
            protected SignConfig m_pCfg;

            public AccmltReward(SignConfig pCfg)
            {
                m_pCfg = pCfg;
            }

            public int GetSignType()
            {
                return SignType_Accumulate;
            }

            public int GetID()
            {
                return nID;
            }

            public Reward[] GetReward()
            {
                return pRewards;
            }

            public int GetState()
            {
                if (bFetched)
                {
                    return -1;
                }
                // Example: 7 days signed against a 7-day threshold gives 0 (claimable), and 6 days
                // signed gives 1.
                return m_pCfg.m_nAccSignCnt >= nMinAccumulateSign ? 0 : 1;
            }
        }

        //第nDay天：已签nSignedCnt天，今天是否已签
        protected static int dayState(int nDay, int nSignedCnt, bool bTodaySigned)
        {
            // Days up to the signed count are done; only the next day is claimable, and only while
            // today is unsigned. Example: with 3 signed and today not signed, day 4 gives 0 and
            // day 5 gives 1; with today signed, day 4 gives 1.
            if (nDay <= nSignedCnt)
            {
                return -1;
            }
            return (nDay == nSignedCnt + 1 && !bTodaySigned) ? 0 : 1;
        }

        public FishReward[] m_pFreshRewards;
        public AccmltReward[] m_pAccumulateRwds;
        /// <summary>
        /// UpdateSignState hands out the entry at the signed count, so rows must be in day order
        /// whatever nDay says.
        /// </summary>
        protected SignReward[] m_pSignRewards;
        public int m_nCurrentMonth;
        public int m_nAccSignCnt;               //本月已签天数
        protected bool m_bTodaySigned;
        protected int m_nSevenSignCnt;
        protected bool m_bSevenTodaySigned;
        public int nActivityIndex;
        public int[] pActivitySignIndex;

        public SignReward[] Get30DaySignCfg()
        {
            return m_pSignRewards;
        }

        public void TipSignData(out bool bDailySign, out bool bAccumulateSign, out bool bActivitySign)
        {
            // Daily sign-in is possible while today is unsigned and the table has days left. The
            // other two flags are set when any reward of their kind is claimable. A flag is false
            // when its config was never parsed.
            bDailySign = m_pSignRewards != null && !m_bTodaySigned && m_nAccSignCnt < m_pSignRewards.Length;
            bAccumulateSign = m_pAccumulateRwds != null && Array.Exists(m_pAccumulateRwds, (r) => r.GetState() == 0);
            bActivitySign = m_pFreshRewards != null && Array.Exists(m_pFreshRewards, (r) => r.GetState() == 0);
        }

        public void SetData(int nMonth, bool bTodaySigned, int nDaySignedCnt)
        {
            // Only stores the values; the rewards read them on their next GetState.
            m_nCurrentMonth = nMonth;
            m_bTodaySigned = bTodaySigned;
            m_nAccSignCnt = nDaySignedCnt;
        }

        /// <summary>
        /// pAlreadySigned：已领取的累计签到奖励id
        /// </summary>
        public void ResetSetAccumulateSignData(int[] pAlreadySigned)
        {
            if (m_pAccumulateRwds == null)
            {
                return;
            }
            foreach (AccmltReward pRwd in m_pAccumulateRwds)
            {
                // A reward missing from the list is marked unclaimed, so each call replaces every
                // claimed flag.
                pRwd.bFetched = Array.IndexOf(pAlreadySigned, pRwd.nID) > -1;
            }
        }

        public void SetSevenSignData(bool bTodaySigned, int nSevenSignDayCount)
        {
            m_bSevenTodaySigned = bTodaySigned;
            m_nSevenSignCnt = nSevenSignDayCount;
        }

        /// <summary>
        /// 服务器确认签到成功（11031）：每日签到再签一天，累计签到的奖励id在pData[nOffset]
        /// </summary>
        public ISignRwd UpdateSignState(int nSignType, bool bSuccess, byte[] pData, int nOffset)
        {
            // A failed sign changes nothing and returns null.
            if (!bSuccess)
            {
                return null;
            }
            switch (nSignType)
            {
                case SignType_Daily:
                    if (m_pSignRewards == null || m_nAccSignCnt >= m_pSignRewards.Length)
                    {
                        return null;
                    }
                    m_bTodaySigned = true;
                    // The post-increment returns the reward at the old count and then advances it;
                    // for example, with 4 days signed, entry 4 (day 5) is returned and the count
                    // becomes 5.
                    return m_pSignRewards[m_nAccSignCnt++];
                case SignType_Accumulate:
                    {
                        // Only the single byte at nOffset is read as the reward id.
                        int nID = pData[nOffset];
                        // The day count is left alone; only the matched reward's flag is set, and
                        // an unknown id returns null.
                        AccmltReward pRwd = m_pAccumulateRwds == null ? null : Array.Find(m_pAccumulateRwds, (r) => r.nID == nID);
                        if (pRwd != null)
                        {
                            pRwd.bFetched = true;
                        }
                        return pRwd;
                    }
                case SignType_Fresh7:
                    if (m_pFreshRewards == null || m_nSevenSignCnt >= m_pFreshRewards.Length)
                    {
                        return null;
                    }
                    m_bSevenTodaySigned = true;
                    // Same as the daily case, using the seven-day counter and list.
                    return m_pFreshRewards[m_nSevenSignCnt++];
            }
            // Any other sign type returns null.
            return null;
        }

        protected static Reward[] parseRewards(string strCell)
        {
            IDCntPair[] pPairs = IDCntPair.ParseLst(strCell);
            Reward[] pRewards = new Reward[pPairs.Length];
            for (int i = 0; i < pPairs.Length; i++)
            {
                // Reward is a struct, so the field is written straight into the array element.
                pRewards[i].reward = pPairs[i];
            }
            return pRewards;
        }

        /// <summary>
        /// SignIn表：Day，Reward（"id,数量"）
        /// </summary>
        public void ParseSign30(GameDataTableParser p, int nLine)
        {
            // Replaces any earlier list with rows 0 to nLine - 1.
            m_pSignRewards = new SignReward[nLine];
            for (int i = 0; i < nLine; i++)
            {
                SignReward pRwd = new SignReward(this);
                pRwd.nDay = int.Parse(p.getItem("Day", i));
                // Only the first pair of the Reward cell is kept.
                pRwd.reward = parseRewards(p.getItem("Reward", i))[0];
                m_pSignRewards[i] = pRwd;
            }
        }

        /// <summary>
        /// ContinuitySign表：id，Days，Rewards（"id,数量#id,数量"）
        /// </summary>
        public void ParseAccumulate30(GameDataTableParser p, int nLine)
        {
            m_pAccumulateRwds = new AccmltReward[nLine];
            for (int i = 0; i < nLine; i++)
            {
                AccmltReward pRwd = new AccmltReward(this);
                pRwd.nID = int.Parse(p.getItem("id", i));
                pRwd.nMinAccumulateSign = int.Parse(p.getItem("Days", i));
                pRwd.pRewards = parseRewards(p.getItem("Rewards", i));
                m_pAccumulateRwds[i] = pRwd;
            }
        }

        /// <summary>
        /// 新手七天签到：服务器EventControl推来的每天奖励（"id,id"与"数量,数量"）
        /// </summary>
        public void ParseFresh7(List<Core.Day7Info> pDays)
        {
            m_pFreshRewards = new FishReward[pDays.Count];
            for (int i = 0; i < pDays.Count; i++)
            {
                // Ids and counts pair by position, so both strings need the same number of
                // entries.
                string[] pIds = pDays[i].strRewardID.Split(',');
                string[] pCnts = pDays[i].strRewardCnt.Split(',');
                FishReward pRwd = new FishReward(this);
                // dayIndex counts from 0 and nDay from 1, which is what dayState compares against
                // the signed count.
                pRwd.nDay = pDays[i].dayIndex + 1;
                pRwd.pRewards = new Reward[pIds.Length];
                for (int r = 0; r < pIds.Length; r++)
                {
                    pRwd.pRewards[r].reward = new IDCntPair(int.Parse(pIds[r]), int.Parse(pCnts[r]));
                }
                m_pFreshRewards[i] = pRwd;
            }
        }
    }
}
