/// <summary>
/// 变道事件：数值同比赛消息的状态号（1 向左，2 向右）
/// </summary>
public enum CarEvent
{
    Normal = 0,
    TurnLeft = 1,
    TurnRight = 2,
}
