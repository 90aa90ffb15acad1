
/// <summary>
/// RacingMsg 状态 3：加速
/// </summary>
public struct SpeedUpType
{
    public int nAdjType;
    public int nSportIndex;

    public SpeedUpType(int nAdjType, int nSportIndex)
    {
        this.nAdjType = nAdjType;
        this.nSportIndex = nSportIndex;
    }
}
