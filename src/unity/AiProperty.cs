/// <summary>
/// 电脑赛车的性格（AiPropertynew 表的一行）：加速度范围、追赶与等待的路点差、跟随玩家速度的比例
/// </summary>
public class AiProperty
{
    public float aiMinAccRange;
    public float aiMaxAccRange;
    public int backwardWayPointIndex;   //落后玩家这么多路点时加速追赶
    public int forwardWayPointIndex;    //领先玩家这么多路点时减速等待
    public float aiMinRateRange;
    public float aiMaxRateRange;
}
