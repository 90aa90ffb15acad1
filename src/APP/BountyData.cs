/*
 * Reads the Index and MaxMoneyReward columns on top of ParentTableData's handling of the row. The
 * constructor does not set RemainNum, so it starts at 0.
 */
namespace APP
{
    /// <summary>
    /// BountyMatch表的一行：赏金赛
    /// </summary>
    public class BountyData : ParentTableData
    {
        public int Index;
        public int MaxMoneyReward;
        public int RemainNum;       //今日剩余次数，来自服务器

        public BountyData(GameDataTableParser p, int nRow)
            : base(p, nRow)
        {
            Index = int.Parse(p.getItem("Index", nRow));
            MaxMoneyReward = int.Parse(p.getItem("MaxMoneyReward", nRow));
        }
    }
}
