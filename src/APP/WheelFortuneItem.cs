/*
 * Parses one wheel slot: the server's result id, the reward's id and the count shown. FindResInfo
 * resolves the reward's display info.
 */
namespace APP
{
    /// <summary>
    /// LuckyTurntable表的一行：转盘上的一格
    /// </summary>
    public class WheelFortuneItem
    {
        public int nTypeID;         //服务器给出的结果序号
        public int nRewardID;
        public int nDisplayCnt;

        public WheelFortuneItem(GameDataTableParser p, int nRow)
        {
            nTypeID = int.Parse(p.getItem("id", nRow));
            nRewardID = int.Parse(p.getItem("RewardID", nRow));
            nDisplayCnt = int.Parse(p.getItem("DisplayCnt", nRow));
        }

        public ResInfo FindResInfo()
        {
            return AppConfig.g_pInfo.FindResInfo(nRewardID);
        }
    }
}
