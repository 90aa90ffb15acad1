/*
 * Reads and writes the protocol's primitive values over a MemoryStream. Integers and doubles are
 * little-endian on every platform. A string is a u16 byte count followed by that many UTF-8 bytes.
 * Every read goes through readExactly, so a truncated buffer raises EndOfStreamException instead
 * of returning partial values.
 */
using System;
using System.Buffers.Binary;
using System.IO;
using System.Text;

/// <summary>
/// 小端字节流：协议的读写（整数小端，字符串为 u16 字节数 + UTF-8）
/// </summary>
public class MemoryStream_LittleEndian : MemoryStream
{
    public MemoryStream_LittleEndian()
    {
    }

    public MemoryStream_LittleEndian(byte[] pData)
        : base(pData)
    {
    }

    private byte[] readExactly(int nLen)
    {
        byte[] pBuf = new byte[nLen];
        // A single MemoryStream read returns everything still buffered, so a short count means the
        // stream ended before nLen bytes were available.
        if (Read(pBuf, 0, nLen) != nLen)
            throw new EndOfStreamException();
        return pBuf;
    }

    public short ReadShort()
    {
        return BinaryPrimitives.ReadInt16LittleEndian(readExactly(2));
    }

    public int ReadInt()
    {
        return BinaryPrimitives.ReadInt32LittleEndian(readExactly(4));
    }

    public long ReadLong()
    {
        return BinaryPrimitives.ReadInt64LittleEndian(readExactly(8));
    }

    public ulong ReadUlong()
    {
        return BinaryPrimitives.ReadUInt64LittleEndian(readExactly(8));
    }

    public double ReadDouble()
    {
        return BinaryPrimitives.ReadDoubleLittleEndian(readExactly(8));
    }

    public string ReadUTF8String()
    {
        ushort nLen = BinaryPrimitives.ReadUInt16LittleEndian(readExactly(2));
        // The length is unsigned, so up to 65535 bytes can be read. A length of 0 gives an empty
        // string.
        return Encoding.UTF8.GetString(readExactly(nLen));
    }

    public void WriteShort(short nV)
    {
        byte[] pBuf = new byte[2];
        BinaryPrimitives.WriteInt16LittleEndian(pBuf, nV);
        WriteBytes(pBuf);
    }

    public void WriteInt(int nV)
    {
        byte[] pBuf = new byte[4];
        BinaryPrimitives.WriteInt32LittleEndian(pBuf, nV);
        WriteBytes(pBuf);
    }

    public void WriteUlong(ulong nV)
    {
        byte[] pBuf = new byte[8];
        BinaryPrimitives.WriteUInt64LittleEndian(pBuf, nV);
        WriteBytes(pBuf);
    }

    public void WriteDouble(double fV)
    {
        byte[] pBuf = new byte[8];
        BinaryPrimitives.WriteDoubleLittleEndian(pBuf, fV);
        WriteBytes(pBuf);
    }

    public void WriteBytes(byte[] pData)
    {
        Write(pData, 0, pData.Length);
    }

    public void WriteUTF8String(string strV)
    {
        byte[] pData = Encoding.UTF8.GetBytes(strV);
        byte[] pLen = new byte[2];
        // The byte count is cast to ushort, so a string must fit in 65535 UTF-8 bytes to be read
        // back whole by ReadUTF8String.
        BinaryPrimitives.WriteUInt16LittleEndian(pLen, (ushort)pData.Length);
        WriteBytes(pLen);
        WriteBytes(pData);
    }
}
