
/// <summary>
/// RacingMsg 状态 9：减速
/// </summary>
public struct SpeedDownType
{
    /// <summary>
    /// Sent as three int32 values in declaration order, 12 bytes in total. Reordering the fields
    /// changes the byte layout.
    /// </summary>
    public int nAdjType;
    public int nSportIndex;
    public int nRhsId;

    public SpeedDownType(int nAdjType, int nSportIndex, int nRhsId)
    {
        this.nAdjType = nAdjType;
        this.nSportIndex = nSportIndex;
        this.nRhsId = nRhsId;
    }
}
