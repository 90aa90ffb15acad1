/*
 * Plain value type holding one racer's result and rewards; as a struct it is copied on assignment,
 * so changing a copy leaves the original as it was.
 */
namespace APP
{
    /// <summary>
    /// 一名赛车手的比赛结果和奖励（2034）
    /// </summary>
    public struct RewardData
    {
        public string strRacerID;
        public int nRacerIndexInRoom;
        public int nMillisecond;
        public int nRewardBase;
        public int nRewardType;
        public int nRewardExp;
        public int nPoint;
        public int nRewardGambling;
        public int nBetCount;
    }
}
