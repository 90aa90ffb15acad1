/*
 * Plain data holder for one AI opponent's tuning values, filled by AiPropertyConfig from one table
 * row.
 */
namespace APP
{
    /// <summary>
    /// 一种电脑对手的行为参数
    /// </summary>
    public class AiProperty
    {
        public float aiMinAccRange;
        public float aiMaxAccRange;
        public int backwardWayPointIndex;
        public int forwardWayPointIndex;
        public float aiMinRateRange;
        public float aiMaxRateRange;
    }
}
