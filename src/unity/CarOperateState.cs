/// <summary>
/// 赛车的变道操作
/// </summary>
public enum CarOperateState
{
    Normal,
    TurnLeft,
    TurnRight,
}
