
/// <summary>
/// RacingMsg 状态 7：换挡（1 完美，2 过早，3 过晚）
/// </summary>
public struct GearSwitch
{
    public int nChangeSportState;
    public int nCarSport;
    public int nDoWhileNum;

    public GearSwitch(int nChangeSportState, int nCarSport, int nDoWhileNum)
    {
        this.nChangeSportState = nChangeSportState;
        this.nCarSport = nCarSport;
        this.nDoWhileNum = nDoWhileNum;
    }
}
