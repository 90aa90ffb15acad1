/*
 * Parses one ActivityRecharge row: three integer columns through int.Parse, which throws on a
 * blank or non-numeric cell, and two reward lists split on the hash separator.
 */
namespace APP
{
    /// <summary>
    /// ActivityRecharge表的一行：充值活动的一档；TypeID 1累计充值，2单笔充值；Value为金额（分）
    /// </summary>
    public class RechargeRewardData
    {
        public int Id;
        public int TypeID;
        public int Value;
        public string[] RewardIds;
        public string[] RewardNums;

        public RechargeRewardData(GameDataTableParser p, int nRow)
        {
            Id = int.Parse(p.getItem("Id", nRow));
            TypeID = int.Parse(p.getItem("TypeID", nRow));
            Value = int.Parse(p.getItem("Value", nRow));
            RewardIds = p.getItem("RewardIds", nRow).Split(CfgStrSeparator.g_strHash);
            // This cell is split separately from RewardIds, so a count pairs with an id only by
            // position.
            RewardNums = p.getItem("RewardNums", nRow).Split(CfgStrSeparator.g_strHash);
        }
    }
}
