/*
 * Holds the columns that several match tables share for one match entry, plus status fields the
 * table does not fill. The protected constructor reads a row for subclasses, while the public
 * parameterless one leaves every field at its default. Multi-value cells are split into arrays,
 * and reward cells are split twice, into groups and then entries.
 */
namespace APP
{
    /// <summary>
    /// 竞赛活动的一项：开关、开放时间、在线人数来自服务器；
    /// 赏金赛/挑战赛/幸运赛/锦标赛各表共有的列在这里读
    /// Rewards/RewardsId/ExpNum/PointNum按'#'分组，组内名次以','分隔
    /// </summary>
    public class ParentTableData
    {
        public string Id;
        public string TypeName;
        public bool WhetherOpen;
        public string OpenTime;
        public int OnLineNum;

        public string RoomName;
        public int MatchType;               //2淘汰赛，3积分赛
        public string EntryConsumptionID;
        public string EntryConsumption;
        public string LevelLimits;
        public string[] VehicleRestriction; //限定的赛车id，"0"为不限
        public int MaxPlayerNum;
        public int PromotionNum;            //淘汰赛每轮晋级人数
        public string[][] Rewards;
        public string[][] RewardsId;
        public string[] ExpNum;
        public string[] PointNum;

        public ParentTableData()
        {
        }

        protected ParentTableData(GameDataTableParser p, int nRow)
        {
            Id = p.getItem("Id", nRow);
            RoomName = p.getItem("RoomName", nRow);
            // MatchType and the two counts use int.Parse and throw on empty or non-numeric cells;
            // the string columns are kept as read.
            MatchType = int.Parse(p.getItem("MatchType", nRow));
            EntryConsumptionID = p.getItem("EntryConsumptionID", nRow);
            EntryConsumption = p.getItem("EntryConsumption", nRow);
            LevelLimits = p.getItem("LevelLimits", nRow);
            // Split never returns an empty array, so an empty cell gives one empty string.
            VehicleRestriction = p.getItem("VehicleRestriction", nRow).Split(CfgStrSeparator.g_strHash);
            MaxPlayerNum = int.Parse(p.getItem("MaxPlayerNum", nRow));
            PromotionNum = int.Parse(p.getItem("PromotionNum", nRow));
            Rewards = splitGroups(p.getItem("Rewards", nRow));
            RewardsId = splitGroups(p.getItem("RewardsId", nRow));
            ExpNum = p.getItem("ExpNum", nRow).Split(CfgStrSeparator.g_strHash);
            PointNum = p.getItem("PointNum", nRow).Split(CfgStrSeparator.g_strHash);
        }

        protected static string[][] splitGroups(string strCell)
        {
            // Splits by g_strHash into groups, then each group by g_strComma; a cell with no
            // separators gives one group holding one string.
            string[] pGroups = strCell.Split(CfgStrSeparator.g_strHash);
            string[][] pResult = new string[pGroups.Length][];
            for (int i = 0; i < pGroups.Length; i++)
            {
                pResult[i] = pGroups[i].Split(CfgStrSeparator.g_strComma);
            }
            return pResult;
        }
    }
}
