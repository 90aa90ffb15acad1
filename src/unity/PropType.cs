/// <summary>
/// 道具类型：数值同道具提示的序号（火箭弹 0、护盾 1、烟雾弹 2、加速 3）和技能号（龙卷风 4）
/// </summary>
public enum PropType
{
    None = -1,
    Rocket = 0,     //火箭弹
    Shield = 1,     //无敌护盾
    Smoke = 2,      //烟雾弹
    Fog = Smoke,    //烟雾弹（RoadItemManager 的叫法）
    SpeedUp = 3,    //加速
    Hurrican = 4,   //龙卷风
}
