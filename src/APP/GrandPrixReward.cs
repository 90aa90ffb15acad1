/*
 * One reward tier: its id, ticket threshold, the items it grants and whether it has been claimed.
 */
namespace APP
{
    /// <summary>
    /// 大奖赛的一档奖励：奖券满nMinTicketCnt可领
    /// </summary>
    public class GrandPrixReward
    {
        public int TypeID;
        public int nMinTicketCnt;
        public IDCntPair[] pRewards;
        public bool bFetched;
    }
}
