/// <summary>
/// 给电脑赛车看的道具位置：type 1 为要去吃的（加速带、氮气瓶、道具箱），-1 为要躲的障碍
/// </summary>
public class RoadItemInfoForAIICar
{
    /// <summary>
    /// Waypoint index of the item.
    /// </summary>
    public int wpIndex;
    public float offset;
    public int type;

    /// <summary>
    /// Stores the three values as given, with no check on range or type.
    /// </summary>
    public RoadItemInfoForAIICar(int wpIndex, float offset, int type)
    {
        this.wpIndex = wpIndex;
        this.offset = offset;
        this.type = type;
    }
}
