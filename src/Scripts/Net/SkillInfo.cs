
/// <summary>
/// RacingMsg 状态 8：使用技能（nSkillID 见 Skill_ID）
/// </summary>
public struct SkillInfo
{
    public int frame;
    public int racerid;
    public int nSkillID;
    /// <summary>
    /// This is the struct's only 64-bit field. MsgDtFactory gives it 8 bytes, so the whole struct
    /// serializes to 32 bytes in this field order.
    /// </summary>
    public long itemId;
    public int nWayPtIndex;
    public int offset;
    public int targetid;

    public SkillInfo(int frame, int racerid, int nSkillID, long itemId, int nWayPtIndex, int offset, int targetid)
    {
        this.frame = frame;
        this.racerid = racerid;
        this.nSkillID = nSkillID;
        this.itemId = itemId;
        this.nWayPtIndex = nWayPtIndex;
        this.offset = offset;
        this.targetid = targetid;
    }
}
