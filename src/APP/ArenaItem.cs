/*
 * Holds one arena's table configuration plus runtime counters that Parse does not set. Parse
 * builds an item from one row and turns the RaiseInfo, FlowReward and RewardID cells into arrays.
 * The Is* methods classify the arena by matchType, by whether raise tiers exist, or by the open
 * flag. ClickCnt2RaiseInfo picks a raise tier from how many raises have happened.
 */
using System;

namespace APP
{
    /// <summary>
    /// matchpatternnew表的一行：一个比赛场
    /// matchType：0练习场，1排位赛，4大奖赛，5好友PK
    /// </summary>
    public class ArenaItem
    {
        protected const int MatchType_Fish = 0;
        protected const int MatchType_Ranked = 1;
        protected const int MatchType_GrandPrix = 4;
        protected const int MatchType_FriendPK = 5;

        protected int m_nID;
        public string strMatchMode;
        public string strMatchName;
        public int matchType;
        public int displayOrder;        //1起
        public int nSortIndex;
        public bool whetherOpen;
        public IDCntPair enterKey;      //入场费
        public int enterCoinCnt;        //入场要有的金币
        public IDCntPair[] raiseInfo;   //押注：nID倍数，nCnt金币
        public int[][] friendPKFlowReward;  //好友PK 2..6人时各名次得的花
        protected int[] m_pRewardLst;

        //运行时
        public int nEnterCount;
        public int nOnlineCnt;
        public int nMatchPoint;
        public string nMatchPointName = string.Empty;

        public int GetID()
        {
            return m_nID;
        }

        public int[] GetRewardLst()
        {
            return m_pRewardLst;
        }

        public int MaxRaiseCnt
        {
            // This property and IsArenaRaiseable both read raiseInfo.Length, so they rely on Parse
            // having set raiseInfo.
            get { return raiseInfo.Length; }
        }

        public bool IsFishArena()
        {
            return matchType == MatchType_Fish;
        }

        public bool IsGrandPrix()
        {
            return matchType == MatchType_GrandPrix;
        }

        public bool IsFriendPK()
        {
            return matchType == MatchType_FriendPK;
        }

        public bool IsArenaRaiseable()
        {
            return raiseInfo.Length > 0;
        }

        public bool IsSimpleEnterable()
        {
            return whetherOpen;
        }

        /// <summary>
        /// 已押注nBiddingPoint次时的押注档位；nNotBiddingCnt为还没押过的人数
        /// </summary>
        public IDCntPair ClickCnt2RaiseInfo(int nBiddingPoint, int nRacerCnt, out int nNotBiddingCnt)
        {
            // Example: 5 racers with 2 raises leaves 3 who have not raised; more raises than
            // racers gives 0 rather than a negative count.
            nNotBiddingCnt = Math.Max(0, nRacerCnt - nBiddingPoint);
            // The index is clamped into the tier array. With 3 tiers, 0 raises picks tier 0 and 7
            // raises picks tier 2. With no tiers the index clamps to 0, which is out of range and
            // throws.
            return raiseInfo[Math.Max(0, Math.Min(nBiddingPoint, raiseInfo.Length - 1))];
        }

        public static ArenaItem Parse(GameDataTableParser p, int nRow)
        {
            ArenaItem pItem = new ArenaItem();
            pItem.m_nID = int.Parse(p.getItem("id", nRow));
            pItem.strMatchMode = p.getItem("MatchMode", nRow);
            pItem.strMatchName = p.getItem("MatchName", nRow);
            pItem.matchType = int.Parse(p.getItem("MatchType", nRow));
            pItem.displayOrder = int.Parse(p.getItem("DisplayOrder", nRow));
            pItem.nSortIndex = int.Parse(p.getItem("SortIndex", nRow));
            // Only the exact text "1" opens the arena; any other value, including an empty cell,
            // leaves it closed.
            pItem.whetherOpen = p.getItem("WhetherOpen", nRow) == "1";
            pItem.enterKey = new IDCntPair(int.Parse(p.getItem("EnterKeyID", nRow)), int.Parse(p.getItem("EnterKeyCnt", nRow)));
            pItem.enterCoinCnt = int.Parse(p.getItem("EnterCoinCnt", nRow));
            pItem.raiseInfo = IDCntPair.ParseLst(p.getItem("RaiseInfo", nRow));
            string strFlow = p.getItem("FlowReward", nRow);
            // Groups are split on '#' and each group's numbers on ','. Example: "3,1#5,3,1" gives
            // [[3,1],[5,3,1]]. An empty cell gives no groups.
            string[] pGroups = string.IsNullOrEmpty(strFlow) ? new string[0] : strFlow.Split(CfgStrSeparator.g_strHash);
            pItem.friendPKFlowReward = new int[pGroups.Length][];
            for (int i = 0; i < pGroups.Length; i++)
            {
                pItem.friendPKFlowReward[i] = Array.ConvertAll(pGroups[i].Split(CfgStrSeparator.g_strComma), int.Parse);
            }
            // RewardID separates ids with '#' through ParseIntLst, unlike FlowReward, which uses
            // ',' inside each group.
            pItem.m_pRewardLst = CfgStrSeparator.ParseIntLst(p.getItem("RewardID", nRow));
            return pItem;
        }
    }
}
