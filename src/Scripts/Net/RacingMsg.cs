/*
 * Carries one in-race sync message: a state number plus an optional content struct whose layout
 * MsgDtFactory defines by state.
 */
using System;
using System.IO;

/// <summary>
/// 比赛中的同步消息（2022 上传，2023 转发）：int32 状态 + 状态对应的内容（见 MsgDtFactory）
/// </summary>
public struct RacingMsg
{
    public int nState;
    public object pContent;

    public RacingMsg(int nState)
    {
        this.nState = nState;
        this.pContent = null;
    }

    public static RacingMsg CreateInstance<T>(int nState, T pContent)
    {
        RacingMsg msg = new RacingMsg(nState);
        msg.pContent = pContent;
        return msg;
    }

    public void WriteStream(Stream pStream)
    {
        pStream.Write(BitConverter.GetBytes(nState), 0, 4);
        if (pContent != null)
        {
            byte[] pBytes = MsgDtFactory.ToByteArray(pContent);
            pStream.Write(pBytes, 0, pBytes.Length);
        }
    }

    public static bool ParseData(byte[] pData, int nOffset, int nLength, out RacingMsg msg)
    {
        msg = new RacingMsg(0);
        // The message must hold at least the 4-byte state and must lie inside pData.
        if (pData == null || nLength < 4 || nOffset + nLength > pData.Length)
            return false;

        msg.nState = BitConverter.ToInt32(pData, nOffset);
        // Exactly 4 bytes is a valid message with no content. Any extra bytes must parse as the
        // registered struct for that state, or the whole message is rejected.
        if (nLength > 4)
        {
            msg.pContent = MsgDtFactory.CreateContent(msg.nState, pData, nOffset + 4, nLength - 4);
            if (msg.pContent == null)
                return false;
        }
        return true;
    }
}
