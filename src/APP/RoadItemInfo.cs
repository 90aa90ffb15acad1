/*
 * Plain data for one group of road items, with no logic.
 */
namespace APP
{
    /// <summary>
    /// 赛道上的一组道具：Data为摆放样式（1起），Position为路点序号
    /// </summary>
    public class RoadItemInfo
    {
        public int Data;
        public int Position;
    }
}
