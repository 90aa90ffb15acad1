/*
 * Keeps the grand prix reward tiers from the GrandPrixAward table, the player's ticket count and
 * each tier's fetched flag. ParseTable_GrandPrixAward has to run first: it rebuilds the tier list
 * sorted by ticket threshold, with every tier marked fetched. ReSetRewardState then reopens the
 * tiers whose ids it is given. GetFirstFetchableReward and FindNextReward walk that sorted list,
 * and SetItemState closes a tier after a successful claim.
 */
using System;
using System.Collections.Generic;

namespace APP
{
    /// <summary>
    /// 大奖赛：是否开启，起止时间，我的奖券，各档奖励（GrandPrixAward表）的领取状态
    /// </summary>
    public class GrandPrixConfig
    {
        public bool IsEnabled;
        public string m_strBegin;
        public string m_strEnd;
        protected int m_nTickCnt;
        protected readonly List<GrandPrixReward> m_lstReward = new List<GrandPrixReward>();

        public void SetTickCnt(int nTickCnt)
        {
            m_nTickCnt = nTickCnt;
        }

        public int GetTickCnt()
        {
            return m_nTickCnt;
        }

        /// <summary>
        /// pUnsignedLst：还没领取的奖励id
        /// </summary>
        public void ReSetRewardState(bool bEnabled, int[] pUnsignedLst)
        {
            IsEnabled = bEnabled;
            foreach (GrandPrixReward pReward in m_lstReward)
            {
                // A null list closes every tier; otherwise only ids found in the list reopen, e.g.
                // list {2} over tiers 1, 2, 3 leaves only tier 2 fetchable.
                pReward.bFetched = pUnsignedLst == null || Array.IndexOf(pUnsignedLst, pReward.TypeID) < 0;
            }
        }

        /// <summary>
        /// 奖券已够而还没领取的第一档
        /// </summary>
        public GrandPrixReward GetFirstFetchableReward()
        {
            if (!IsEnabled)
            {
                return null;
            }
            // Because the list is sorted ascending by threshold, this is the lowest unclaimed tier
            // the tickets reach; null when disabled or when none qualifies.
            return m_lstReward.Find((r) => !r.bFetched && r.nMinTicketCnt <= m_nTickCnt);
        }

        public GrandPrixReward FindNextReward(GrandPrixReward pReward)
        {
            int nIndex = m_lstReward.IndexOf(pReward);
            if (nIndex < 0 || nIndex + 1 >= m_lstReward.Count)
            {
                return null;
            }
            return m_lstReward[nIndex + 1];
        }

        /// <summary>
        /// 服务器领奖的结果（11064）
        /// </summary>
        public GrandPrixReward SetItemState(bool bSuccess, int nIndex)
        {
            // nIndex is matched against TypeID, not used as a list position.
            GrandPrixReward pReward = m_lstReward.Find((r) => r.TypeID == nIndex);
            if (pReward != null && bSuccess)
            {
                pReward.bFetched = true;
            }
            // A failed claim returns null even for a known tier.
            return bSuccess ? pReward : null;
        }

        /// <summary>
        /// GrandPrixAward表：id，MinTicket，Rewards（"id,数量#..."），按奖券从少到多
        /// </summary>
        public void ParseTable_GrandPrixAward(GameDataTableParser p, int nLine)
        {
            m_lstReward.Clear();
            for (int i = 0; i < nLine; i++)
            {
                GrandPrixReward pReward = new GrandPrixReward();
                pReward.TypeID = int.Parse(p.getItem("id", i));
                pReward.nMinTicketCnt = int.Parse(p.getItem("MinTicket", i));
                pReward.pRewards = IDCntPair.ParseLst(p.getItem("Rewards", i));
                pReward.bFetched = true;
                m_lstReward.Add(pReward);
            }
            m_lstReward.Sort((a, b) => a.nMinTicketCnt.CompareTo(b.nMinTicketCnt));
        }
    }
}
