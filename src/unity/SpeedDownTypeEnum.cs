/// <summary>
/// 减速类型（比赛消息里以整数传递）
/// </summary>
public enum SpeedDownTypeEnum
{
    Missiled = 0,       //空投导弹
    Tornado = 1,        //龙卷风
    RoadBlocks = 2,     //路障
    RoadBox = 3,        //障碍箱
    RoadCar = 4,        //路障车
    RoadRailing = 5,    //路栏
    RaceCar = 6,        //赛车
}
