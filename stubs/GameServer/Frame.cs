// Stand-in for the game's servers: the game's framing on the server side, with the game's own helpers.
using System;

namespace GameServer
{
    /// <summary>Builds a frame as CaltefenProtocolSocket.SendProtocol does: length, compress flag, crc, encrypted body.</summary>
    public static class Frame
    {
        const int CompressWhenLenBigThan = 300;

        public static byte[] Build(short nMsgId, byte[] pPayload)
        {
            byte[] pPlain;
            using (var ms = new MemoryStream_LittleEndian())
            {
                ms.WriteShort(nMsgId);
                ms.WriteBytes(pPayload);
                pPlain = ms.ToArray();
            }
            bool bCompress = pPlain.Length > CompressWhenLenBigThan;
            if (bCompress) pPlain = ZlibHelper.CompressBytesToBytes(pPlain, 1);
            byte[] pBody = CRC16AndXOR.Instance.EncryptComm(pPlain);
            using (var ms = new MemoryStream_LittleEndian())
            {
                ms.WriteShort((short)(pBody.Length + 3));
                ms.WriteByte((byte)(bCompress ? 1 : 0));
                ms.WriteShort(CRC16AndXOR.Instance.GetCrc16(pBody));
                ms.WriteBytes(pBody);
                return ms.ToArray();
            }
        }
    }

    /// <summary>Cuts received bytes into messages with the game's own parser (frames whose crc is wrong are dropped there).</summary>
    public class FrameReader : CaltefenProtocolSocket
    {
        readonly Action<short, byte[]> m_pfnOnMessage;

        public FrameReader(Action<short, byte[]> pfnOnMessage) { m_pfnOnMessage = pfnOnMessage; }

        public void Feed(byte[] pBuffer, int nLength) { parseMessage(pBuffer, nLength); }

        protected override void dispatchProtocol(short nMsgId, byte[] pData) { m_pfnOnMessage(nMsgId, pData); }
    }
}
