/*
 * Result of one purchase: the draw count, the items won and the lottery they were bought from.
 */
namespace APP
{
    /// <summary>
    /// 一次抽奖的结果
    /// </summary>
    public class LotteryResult
    {
        public int nLotteryCnt;
        public IDCntPair[] pRewards;
        public ILottery pLottery;
    }
}
