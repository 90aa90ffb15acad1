/*
 * Converts a racer's line-up to and from a byte record through MemoryStream_LittleEndian. The
 * record holds an int icon, a UTF-8 nickname, four kart attribute floats, four ints for kart,
 * level and the two colours, two shorts for the skill, and the entry count. ToByteArray and Parse
 * use the same field order, so a change to one must be made in the other.
 */
using System;
using APP;

/// <summary>
/// 参赛者的阵容（MatchedRacerInfo.content）：头像、昵称、赛车及属性、等级、颜色、当前技能、参赛次数
/// </summary>
public struct CompetitorInfoWithID
{
    public int nRacerIcon;
    public string strNickName;
    public KartAttribute kartAttribute;
    public int nKartId;
    public int nLevel;
    public int nColorId_Paint;
    public int nColorId_Sticker;
    public short nCurrentSkillId;
    public short nCurrentSkillLv;
    public int nEnterCnt;

    public byte[] ToByteArray()
    {
        using (MemoryStream_LittleEndian pMS = new MemoryStream_LittleEndian())
        {
            pMS.WriteInt(nRacerIcon);
            pMS.WriteUTF8String(strNickName);
            // Floats are written as BitConverter's bytes, which follow the machine's byte order
            // rather than the stream's.
            pMS.WriteBytes(BitConverter.GetBytes(kartAttribute.fAttr_mxspeed));
            pMS.WriteBytes(BitConverter.GetBytes(kartAttribute.fAttr_accspeed));
            pMS.WriteBytes(BitConverter.GetBytes(kartAttribute.fAttr_control));
            pMS.WriteBytes(BitConverter.GetBytes(kartAttribute.fAttr_nitro));
            pMS.WriteInt(nKartId);
            pMS.WriteInt(nLevel);
            pMS.WriteInt(nColorId_Paint);
            pMS.WriteInt(nColorId_Sticker);
            pMS.WriteShort(nCurrentSkillId);
            pMS.WriteShort(nCurrentSkillLv);
            pMS.WriteInt(nEnterCnt);
            return pMS.ToArray();
        }
    }

    public static CompetitorInfoWithID Parse(MemoryStream_LittleEndian pMS)
    {
        CompetitorInfoWithID info = new CompetitorInfoWithID();
        info.nRacerIcon = pMS.ReadInt();
        info.strNickName = pMS.ReadUTF8String();
        info.kartAttribute.fAttr_mxspeed = readFloat(pMS);
        info.kartAttribute.fAttr_accspeed = readFloat(pMS);
        info.kartAttribute.fAttr_control = readFloat(pMS);
        info.kartAttribute.fAttr_nitro = readFloat(pMS);
        info.nKartId = pMS.ReadInt();
        info.nLevel = pMS.ReadInt();
        info.nColorId_Paint = pMS.ReadInt();
        info.nColorId_Sticker = pMS.ReadInt();
        info.nCurrentSkillId = pMS.ReadShort();
        info.nCurrentSkillLv = pMS.ReadShort();
        info.nEnterCnt = pMS.ReadInt();
        return info;
    }

    private static float readFloat(MemoryStream_LittleEndian pMS)
    {
        // Reads four bytes as an int and reinterprets its bits as a float with no numeric
        // conversion, mirroring the BitConverter bytes written in ToByteArray.
        return BitConverter.Int32BitsToSingle(pMS.ReadInt());
    }
}
