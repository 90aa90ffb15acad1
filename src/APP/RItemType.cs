/*
 * Names only Lottery, which at 7 is the last of the eight item types RoadConfig reads.
 */
namespace APP
{
    /// <summary>
    /// 赛道道具的种类0..7（下标同RoadItemManager.prefabName：加速带，氮气瓶，道具箱，路锥，栅栏，两种空，彩票）
    /// </summary>
    public enum RItemType
    {
        Lottery = 7,
    }
}
