/*
 * Tracks one lottery's remaining free draws and total draws bought, with price and pity count read
 * from its LotteryConfig. CreateInstance builds it and reports its type, and OnBuyLottery updates
 * the counters after a purchase.
 */
namespace APP
{
    /// <summary>
    /// 一种抽奖：免费次数，累计抽的次数（服务器登录时给出）
    /// </summary>
    public class ILottery
    {
        public enum Type
        {
            Component1 = 0,     //白金夺宝（钻石）
            Component2 = 1,     //紫金夺宝（金币）
            Component3 = 2,
            Component4 = 3,
        }

        public int m_nRestFreeCnt;
        public int m_nTotalBuyCnt;
        protected readonly LotteryConfig m_pCfg;

        protected ILottery(LotteryConfig pCfg)
        {
            m_pCfg = pCfg;
        }

        public static ILottery CreateInstance(LotteryConfig pCfg, out Type eType)
        {
            eType = (Type)pCfg.nType;
            return new ILottery(pCfg);
        }

        public new Type GetType()
        {
            return (Type)m_pCfg.nType;
        }

        public bool IsFree()
        {
            return m_nRestFreeCnt > 0;
        }

        /// <summary>
        /// 抽nCnt次的花费
        /// </summary>
        public IDCntPair GetPrice(int nCnt)
        {
            return new IDCntPair(m_pCfg.price.nID, m_pCfg.price.nCnt * nCnt);
        }

        /// <summary>
        /// 再抽几次必得好奖
        /// </summary>
        public int GetRestLuckCount()
        {
            // Returns the draws left to the next multiple of nLuckCnt, e.g. nLuckCnt 10 and 23
            // draws gives 10 - 3 = 7. At an exact multiple it returns nLuckCnt, and an nLuckCnt of
            // 0 throws.
            return m_pCfg.nLuckCnt - m_nTotalBuyCnt % m_pCfg.nLuckCnt;
        }

        /// <summary>
        /// 买到了：单抽时先用免费次数
        /// </summary>
        public void OnBuyLottery(LotteryResult pResult)
        {
            // Only a single draw uses a free chance; multi-draws just add to the total.
            if (pResult.nLotteryCnt == 1 && IsFree())
            {
                m_nRestFreeCnt--;
            }
            m_nTotalBuyCnt += pResult.nLotteryCnt;
        }
    }
}
