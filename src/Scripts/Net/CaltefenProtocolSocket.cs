/*
 * Frames messages for the byte stream underneath. To send, SendProtocol puts the message id before
 * the body and compresses the result when it exceeds 300 bytes. FixBuffer then runs EncryptComm
 * over it, takes GetCrc16 of the output, and writes the length, compression flag, checksum and
 * bytes. To receive, parseMessage gathers stream bytes in m_ReceiveMS and cuts out whole frames.
 * parseMessage_2 then checks the checksum, runs EncryptComm again to recover the plain bytes,
 * decompresses them if flagged, splits off the id and calls dispatchProtocol.
 */
using System.Timers;
using System.Net.Sockets;
using UnityEngine;
public class CaltefenProtocolSocket : CaltefenAsyncSocket
{
    private const int CompressWhenLenBigThan = 300;


    public CaltefenProtocolSocket()
    {
        m_ReceiveMS = new MemoryStream_LittleEndian();
    }

    protected virtual void dispatchProtocol(short nMsgId, byte[] pData)
    {

    }

    protected void parseMessage_2(byte[] pMessage)
    {
        if (pMessage == null)
            return;

        // Number of bytes after the one-byte flag and the two-byte checksum.
        int nSnapLen = pMessage.Length - 1 - sizeof(short);
        if (pMessage.Length < 1)
            return;

        if (pMessage.Length > 5242880)
        {
            // 超长目前断定是错误协议
            return;
        }

        short nSrvSnap;
        byte[] pMsgContent = new byte[nSnapLen];

        bool bCompress = false;
        using (MemoryStream_LittleEndian pMS = new MemoryStream_LittleEndian(pMessage))
        {
            bCompress = pMS.ReadByte() == 1;
            nSrvSnap = pMS.ReadShort();

            pMS.Position = 3;
            pMS.Read(pMsgContent, 0, pMsgContent.Length);
        }

        int nSnap = CRC16AndXOR.Instance.GetCrc16(pMsgContent);

        // A frame whose checksum does not match is dropped with no report.
        if (nSnap == nSrvSnap)
        {
            // The same EncryptComm call used when sending turns the bytes back.
            byte[] pRealProtocolContent = CRC16AndXOR.Instance.EncryptComm(pMsgContent);

            if (bCompress)
                pRealProtocolContent = ZlibHelper.DeCompressBytesToBytes(pRealProtocolContent);

            short nMessageID;
            byte[] pMessageContent = new byte[pRealProtocolContent.Length - sizeof(short)];
            using (MemoryStream_LittleEndian pMS = new MemoryStream_LittleEndian(pRealProtocolContent))
            {
                nMessageID = pMS.ReadShort();

                pMS.Position = 2;
                pMS.Read(pMessageContent, 0, pMessageContent.Length);
            }

            dispatchProtocol(nMessageID, pMessageContent);

            pMessageContent = null;
            pRealProtocolContent = null;
        }

        pMsgContent = null;
    }

    protected MemoryStream_LittleEndian m_ReceiveMS;

    protected override void parseMessage(byte[] pBuffer, int nLength)
    {
        // New bytes go after any partial frame left over from earlier reads.
        m_ReceiveMS.Position = m_ReceiveMS.Length;
        m_ReceiveMS.Write(pBuffer, 0, nLength);

        while (true)
        {
            // 至少包含2个字节的长度
            if (m_ReceiveMS.Length <= 2)
                break;

            m_ReceiveMS.Position = 0;
            // The length is unsigned and counts the bytes after itself, so a value of 13 needs 15
            // buffered bytes before the frame is cut.
            int nLen = (ushort)m_ReceiveMS.ReadShort();

            // 计算包含头部的总长度
            int nTLen = 2 + nLen;
            if (m_ReceiveMS.Length < nTLen)
                break;

            byte[] buffer = new byte[nLen];
            m_ReceiveMS.Position = 2;
            m_ReceiveMS.Read(buffer, 0, nLen);

            parseMessage_2(buffer);

            // Bytes past this frame (for example 5 left out of 20 buffered) move to the front, so
            // the next pass reads their length at position 0.
            int remLen = (int)m_ReceiveMS.Length - nTLen;
            if (remLen > 0)
            {
                m_ReceiveMS.Position = nTLen;
                byte[] pBufTemp = new byte[remLen];
                m_ReceiveMS.Read(pBufTemp, 0, remLen);

                m_ReceiveMS.Position = 0;
                m_ReceiveMS.SetLength(0);
                m_ReceiveMS.Write(pBufTemp, 0, pBufTemp.Length);
                m_ReceiveMS.Position = m_ReceiveMS.Length;

                pBufTemp = null;
            }
            else
            {
                m_ReceiveMS.Position = 0;
                m_ReceiveMS.SetLength(0);
                break;
            }
        }
    }

    public void SendProtocol(short msgID, byte[] byteData)
    {
        // 空协议
        if (byteData == null)
            return;

        byte[] byteCompress = null;
        bool bCompress = false;
        using (MemoryStream_LittleEndian pWMS = new MemoryStream_LittleEndian())
        {
            pWMS.WriteShort(msgID);
            pWMS.WriteBytes(byteData);
            byteCompress = pWMS.ToArray();
            // Compression starts above 300 bytes of id plus body, so a 299-byte body makes 301
            // bytes and is compressed.
            bCompress = (byteCompress.Length > CompressWhenLenBigThan);
            if (bCompress)
                byteCompress = ZlibHelper.CompressBytesToBytes(byteCompress, 1);
            //通过command和content制作协议内容
        }

        byte[] bytes = FixBuffer(byteCompress, bCompress);
        //将协议内容放到socket中发送
        SendMessage(bytes);
    }

    private byte[] FixBuffer(byte[] buffer, bool bCompressed)
    {
        if (buffer == null)
            return null;

        byte[] bEncryContent = CRC16AndXOR.Instance.EncryptComm(buffer);
        buffer = null;

        short nSnap = CRC16AndXOR.Instance.GetCrc16(bEncryContent);

        using (MemoryStream_LittleEndian pWMS = new MemoryStream_LittleEndian())
        {
            // The length covers flag, checksum and content, so 10 content bytes give 13 and a
            // 15-byte frame.
            pWMS.WriteShort((short)(bEncryContent.Length + 1 + sizeof(short)));

            //压缩处理
            if (bCompressed)
                pWMS.WriteByte(1);
            else
                pWMS.WriteByte(0);

            pWMS.WriteShort(nSnap);
            pWMS.WriteBytes(bEncryContent);

            byte[] nr = pWMS.ToArray();
            return nr;
        }
    }

}
