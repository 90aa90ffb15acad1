using System;

/// <summary>
/// 进入游戏服（2003）时附带的自己的参赛信息：int32 参赛次数
/// </summary>
public struct CompetitorInfo
{
    public int nEnterCnt;

    public byte[] ToByteArray()
    {
        return BitConverter.GetBytes(nEnterCnt);
    }
}
