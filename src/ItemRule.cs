/// <summary>
/// 道具摆放的样式，数值即 RoadItemManager.itemStyle 表中的数
/// </summary>
public enum ItemRule
{
    Horizontal = 0,     //一个
    Horizontal2 = 1,    //横排两个
    Horizontal2_1 = 2,  //横排两个，隔一条车道
    Horizontal3_1 = 3,  //横排三个，各隔一条车道
    Horizontal4 = 4,    //横排四个
    Vettical2 = 5,      //竖排两个
    Vettical6 = 6,      //竖排六个
    LeftLean2 = 7,      //向左斜两个
    RightLean2 = 8,     //向右斜两个
    LeftLean4 = 9,      //向左斜四个
    RightLean4 = 10,    //向右斜四个
    Vettical4 = 11,     //两排两个
}
