/*
 * One shared instance computes a table-driven CRC-16 over a byte array and masks bytes with a
 * repeating key. Start must run before GetCrc16, which reads the table; EncryptComm needs no
 * table.
 */
using System;

/// <summary>
/// 协议包体校验与加密：CRC16（CCITT，多项式 0x1021，初值 0xFFFF）与循环密钥异或（加密解密同一运算）
/// </summary>
public class CRC16AndXOR
{
    private static readonly CRC16AndXOR g_pInstance = new CRC16AndXOR();

    public static CRC16AndXOR Instance
    {
        get { return g_pInstance; }
    }

    private static readonly byte[] m_pXorKey = System.Text.Encoding.ASCII.GetBytes("c5online");

    private ushort[] m_pCrcTable;

    /// <summary>
    /// 生成 CRC 表，收发之前调用一次
    /// </summary>
    public void Start()
    {
        // Repeated calls keep the table already built.
        if (m_pCrcTable != null)
            return;

        ushort[] pTable = new ushort[256];
        for (int i = 0; i < 256; i++)
        {
            // Each entry is byte i pushed through eight shift-and-xor steps; for example, i = 1
            // gives 0x1021.
            ushort nCrc = (ushort)(i << 8);
            for (int j = 0; j < 8; j++)
            {
                nCrc = (nCrc & 0x8000) != 0 ? (ushort)((nCrc << 1) ^ 0x1021) : (ushort)(nCrc << 1);
            }
            pTable[i] = nCrc;
        }
        m_pCrcTable = pTable;
    }

    public short GetCrc16(byte[] pData)
    {
        ushort nCrc = 0xFFFF;
        for (int i = 0; i < pData.Length; i++)
        {
            nCrc = (ushort)((nCrc << 8) ^ m_pCrcTable[((nCrc >> 8) ^ pData[i]) & 0xFF]);
        }
        // The 16 bits come back as a signed short, so values above 0x7FFF are negative.
        return (short)nCrc;
    }

    public byte[] EncryptComm(byte[] pData)
    {
        byte[] pRet = new byte[pData.Length];
        for (int i = 0; i < pData.Length; i++)
        {
            // The key position wraps with the data index, so applying the method twice restores
            // the input.
            pRet[i] = (byte)(pData[i] ^ m_pXorKey[i % m_pXorKey.Length]);
        }
        return pRet;
    }
}
