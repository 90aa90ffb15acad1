/// <summary>
/// 赛车的速度状态
/// </summary>
public enum CarState
{
    Normal,
    SpeedUp,            //加速中
    SpeedDown,          //减速中
    CollisionLeft,      //撞击左方
    CollisionRight,     //撞击右方
    ACCLERATED,
}
