/*
 * Parses one lottery table row into type, single-draw price and pity count, which ILottery uses.
 */
namespace APP
{
    /// <summary>
    /// LuckDraw表的一行：抽奖种类（0..3），每抽的花费，几抽必得好奖
    /// </summary>
    public class LotteryConfig
    {
        public int nType;
        public IDCntPair price;     //一抽的花费
        public int nLuckCnt;

        public static LotteryConfig Parse(GameDataTableParser p, int nRow)
        {
            LotteryConfig pCfg = new LotteryConfig();
            pCfg.nType = int.Parse(p.getItem("Type", nRow));
            // The Price cell must hold at least one pair; only the first pair is kept.
            pCfg.price = IDCntPair.ParseLst(p.getItem("Price", nRow))[0];
            pCfg.nLuckCnt = int.Parse(p.getItem("LuckCnt", nRow));
            return pCfg;
        }
    }
}
