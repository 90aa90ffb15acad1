/*
 * Holds one racer of a matched room and converts it to and from the match protocol. Write and
 * Parse handle the same fields in the same order, so a racer written by one is read back by the
 * other. ToByteArrayStartWith puts the arena id before the racer to build a match request. IsAI
 * only checks the id prefix, so a null id counts as a human racer.
 */
using System;

/// <summary>
/// 房间里的一个赛车手：id、段位积分、战斗力、本地状态，和他的阵容
/// </summary>
public class MatchedRacerInfo
{
    // AI 赛车手的 id 前缀
    private const string AIPrefix = "ai_";

    public string strRacerID;
    public int nPoint;
    public string nPointName;
    public int nCompetition;
    // 0 比赛中，1 已到终点，2 掉线
    public int m_nLocalState;
    public CompetitorInfoWithID content;

    public static bool IsAI(string strRacerID)
    {
        return strRacerID != null && strRacerID.StartsWith(AIPrefix);
    }

    public bool IsAI()
    {
        return IsAI(strRacerID);
    }

    /// <summary>
    /// 匹配请求（1000/1009）：utf8 竞技场或赛事 id，然后是自己
    /// </summary>
    public byte[] ToByteArrayStartWith(string strArena)
    {
        using (MemoryStream_LittleEndian pMS = new MemoryStream_LittleEndian())
        {
            pMS.WriteUTF8String(strArena);
            Write(pMS);
            return pMS.ToArray();
        }
    }

    /// <summary>
    /// utf8 id；int32 积分；utf8 段位名；int32 战斗力；int32 阵容长度 + 阵容
    /// </summary>
    public void Write(MemoryStream_LittleEndian pMS)
    {
        pMS.WriteUTF8String(strRacerID);
        pMS.WriteInt(nPoint);
        pMS.WriteUTF8String(nPointName);
        pMS.WriteInt(nCompetition);
        // The lineup is turned into bytes first so that its byte length can be written before it.
        byte[] pContent = content.ToByteArray();
        pMS.WriteInt(pContent.Length);
        pMS.WriteBytes(pContent);
    }

    public static MatchedRacerInfo Parse(MemoryStream_LittleEndian pMS)
    {
        MatchedRacerInfo pInfo = new MatchedRacerInfo();
        pInfo.strRacerID = pMS.ReadUTF8String();
        pInfo.nPoint = pMS.ReadInt();
        pInfo.nPointName = pMS.ReadUTF8String();
        pInfo.nCompetition = pMS.ReadInt();
        // The int32 lineup length is read and dropped. CompetitorInfoWithID.Parse reads the lineup
        // straight from the stream that follows.
        pMS.ReadInt();
        pInfo.content = CompetitorInfoWithID.Parse(pMS);
        return pInfo;
    }
}
