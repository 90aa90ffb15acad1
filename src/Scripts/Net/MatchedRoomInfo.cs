/*
 * Describes a matched room and reads or writes it in the order given above. Parse returns the
 * state and leaves pRoom null when the state is negative. Write takes the state as an argument
 * and, like Parse, stops after it when the state is negative. nMyBidCnt, strBankerID and
 * pCurrentRoad are not read or written by either method. CreateFakeInstance builds a room with
 * empty ids and only the local player, so code that expects a room can still run when no match was
 * made.
 */
using System;
using System.Collections.Generic;
using APP;

/// <summary>
/// 匹配到的房间（1002、11075）：int32 状态（小于 0 失败，0 等人，大于 0 人齐开赛）；
/// 状态不小于 0 时：utf8 房间 id；utf8 游戏服地址 ip:port；utf8 竞技场或赛事 id；byte 人数；每人一个 MatchedRacerInfo
/// </summary>
public class MatchedRoomInfo
{
    public string strRoomID;
    public string strSrvEndPt;
    // 竞技场的 strMatchMode，或赛事的 Id
    public string strArenaID;
    public int nMyBidCnt;
    public string strBankerID;

    public MatchedRacerInfo[] pRacers { get; set; }
    public RoadConfig pCurrentRoad { get; set; }

    public int RacerCount
    {
        get { return pRacers == null ? 0 : pRacers.Length; }
    }

    public ArenaItem GetAreanItem()
    {
        return AppConfig.g_pInfo.GetAreanItemById(strArenaID);
    }

    public ParentTableData GetAreanData()
    {
        AppConfig pApp = AppConfig.g_pInfo;
        // Four lists are searched in a fixed order: bounty, challenge, activity, then tour. The
        // first entry whose Id matches wins, and null comes back when no list has it.
        ParentTableData pData = pApp.bountyList.Find(p => p.Id == strArenaID);
        if (pData == null)
            pData = pApp.challengeMatchList.Find(p => p.Id == strArenaID);
        if (pData == null)
            pData = pApp.activityMatchList.Find(p => p.Id == strArenaID);
        if (pData == null)
            pData = pApp.tourMatchList.Find(p => p.Id == strArenaID);
        return pData;
    }

    public void Write(MemoryStream_LittleEndian pMS, int nState)
    {
        pMS.WriteInt(nState);
        if (nState < 0)
            return;
        pMS.WriteUTF8String(strRoomID);
        pMS.WriteUTF8String(strSrvEndPt);
        pMS.WriteUTF8String(strArenaID);
        // The racer count goes out as one byte, the same width Parse reads at its array size.
        pMS.WriteByte((byte)RacerCount);
        for (int i = 0; i < RacerCount; i++)
        {
            pRacers[i].Write(pMS);
        }
    }

    public static int Parse(MemoryStream_LittleEndian pMS, out MatchedRoomInfo pRoom)
    {
        pRoom = null;
        int nState = pMS.ReadInt();
        if (nState < 0)
            return nState;

        pRoom = new MatchedRoomInfo();
        pRoom.strRoomID = pMS.ReadUTF8String();
        pRoom.strSrvEndPt = pMS.ReadUTF8String();
        pRoom.strArenaID = pMS.ReadUTF8String();
        // The byte read here sets the array length, so a count of 0 gives an empty racer array
        // rather than null.
        MatchedRacerInfo[] pRacers = new MatchedRacerInfo[pMS.ReadByte()];
        for (int i = 0; i < pRacers.Length; i++)
        {
            pRacers[i] = MatchedRacerInfo.Parse(pMS);
        }
        pRoom.pRacers = pRacers;
        return nState;
    }

    /// <summary>
    /// 没有匹配房间时（单机进赛道）：只有自己的房间
    /// </summary>
    public static MatchedRoomInfo CreateFakeInstance()
    {
        MatchedRoomInfo pRoom = new MatchedRoomInfo();
        pRoom.strRoomID = string.Empty;
        pRoom.strSrvEndPt = string.Empty;
        pRoom.strArenaID = string.Empty;
        // The room's only racer is the local player's own match info.
        pRoom.pRacers = new MatchedRacerInfo[] { AppConfig.g_pInfo.MkMyMatchInfo(null) };
        return pRoom;
    }
}
