
/// <summary>
/// RacingMsg 状态 10：某赛车吃到道具
/// </summary>
public struct EatItem
{
    public int nRacerId;
    public int nItemType;
}
