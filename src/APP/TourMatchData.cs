/*
 * Parses one TourMatch row on top of the fields the ParentTableData base constructor reads first
 * from the same row. The constraint stays raw text, and the two reward cells are split on the hash
 * separator.
 */
namespace APP
{
    /// <summary>
    /// TourMatch表的一行：锦标赛的一站；IntegralConstraint为进入要的积分，StageReward为晋级奖励
    /// </summary>
    public class TourMatchData : ParentTableData
    {
        public int Index;
        public string IntegralConstraint;
        public string[] StageReward;
        public string[] StageRewardId;

        public TourMatchData(GameDataTableParser p, int nRow)
            : base(p, nRow)
        {
            Index = int.Parse(p.getItem("Index", nRow));
            IntegralConstraint = p.getItem("IntegralConstraint", nRow);
            StageReward = p.getItem("StageReward", nRow).Split(CfgStrSeparator.g_strHash);
            StageRewardId = p.getItem("StageRewardId", nRow).Split(CfgStrSeparator.g_strHash);
        }
    }
}
