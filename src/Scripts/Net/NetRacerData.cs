/*
 * Holds one racer's track position and converts it to and from a fixed 20-byte record, with fields
 * at offsets 0, 4, 8, 12 and 16.
 */
using System;

/// <summary>
/// 赛车位置同步（2012 上传，2013 转发）：int32 路点；int32 毫秒；float 网络延迟；float 偏移；float 目标偏移
/// </summary>
public struct NetRacerData
{
    public int nWayPtIndex;
    public int nMillisecond;
    public float fDelay;
    public float fOffset;
    public float fOffsetAim;

    public NetRacerData(int nWayPtIndex, int nMillisecond, float fNetDelta, float fOffset, float fOffsetAim)
    {
        this.nWayPtIndex = nWayPtIndex;
        this.nMillisecond = nMillisecond;
        this.fDelay = fNetDelta;
        this.fOffset = fOffset;
        this.fOffsetAim = fOffsetAim;
    }

    public byte[] ToByteArray()
    {
        // The size is fixed: two int32 values and three floats, 4 bytes each.
        byte[] pRet = new byte[20];
        Buffer.BlockCopy(BitConverter.GetBytes(nWayPtIndex), 0, pRet, 0, 4);
        Buffer.BlockCopy(BitConverter.GetBytes(nMillisecond), 0, pRet, 4, 4);
        Buffer.BlockCopy(BitConverter.GetBytes(fDelay), 0, pRet, 8, 4);
        Buffer.BlockCopy(BitConverter.GetBytes(fOffset), 0, pRet, 12, 4);
        Buffer.BlockCopy(BitConverter.GetBytes(fOffsetAim), 0, pRet, 16, 4);
        return pRet;
    }

    /// <summary>
    /// The caller must make sure pData holds 20 bytes from nOffset. This method does no length
    /// check of its own beyond what BitConverter enforces.
    /// </summary>
    public static NetRacerData ParseData(byte[] pData, int nOffset)
    {
        return new NetRacerData(
            BitConverter.ToInt32(pData, nOffset),
            BitConverter.ToInt32(pData, nOffset + 4),
            BitConverter.ToSingle(pData, nOffset + 8),
            BitConverter.ToSingle(pData, nOffset + 12),
            BitConverter.ToSingle(pData, nOffset + 16));
    }
}
