/*
 * Splits three cells of one RankingReward row on the shared hash separator and keeps the pieces as
 * strings; an empty cell yields one empty string.
 */
namespace APP
{
    /// <summary>
    /// RankingReward表的一行：积分赛一段名次（WinningConditions，'#'分隔）的奖励
    /// </summary>
    public class RankingRewardData
    {
        public string[] WinningConditions;
        public string[] Rewards;
        public string[] RewardsId;

        public RankingRewardData(GameDataTableParser p, int nRow)
        {
            WinningConditions = p.getItem("WinningConditions", nRow).Split(CfgStrSeparator.g_strHash);
            Rewards = p.getItem("Rewards", nRow).Split(CfgStrSeparator.g_strHash);
            RewardsId = p.getItem("RewardsId", nRow).Split(CfgStrSeparator.g_strHash);
        }
    }
}
