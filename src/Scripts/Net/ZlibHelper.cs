/*
 * Compresses and decompresses byte arrays in the zlib format with ZLibStream, using in-memory
 * streams.
 */
using System.IO;
using System.IO.Compression;

/// <summary>
/// 协议包体的 zlib 压缩与解压
/// </summary>
public static class ZlibHelper
{
    /// <summary>
    /// nLevel：1 最快，9 最小，0 不压缩
    /// </summary>
    public static byte[] CompressBytesToBytes(byte[] pData, int nLevel)
    {
        // Levels map as follows: 0 or below is no compression, 1 to 5 is fastest, 6 to 8 is
        // optimal, and 9 or above is smallest size. For example, level 7 gives Optimal.
        CompressionLevel eLevel = nLevel <= 0 ? CompressionLevel.NoCompression
            : nLevel < 6 ? CompressionLevel.Fastest
            : nLevel < 9 ? CompressionLevel.Optimal : CompressionLevel.SmallestSize;

        using (MemoryStream pOut = new MemoryStream())
        {
            // The output stream is left open so the zlib stream can be disposed first. Disposing
            // it writes the final block before ToArray reads the output.
            using (ZLibStream pZ = new ZLibStream(pOut, eLevel, true))
            {
                pZ.Write(pData, 0, pData.Length);
            }
            return pOut.ToArray();
        }
    }

    public static byte[] DeCompressBytesToBytes(byte[] pData)
    {
        using (MemoryStream pIn = new MemoryStream(pData))
        using (ZLibStream pZ = new ZLibStream(pIn, CompressionMode.Decompress))
        using (MemoryStream pOut = new MemoryStream())
        {
            pZ.CopyTo(pOut);
            return pOut.ToArray();
        }
    }
}
