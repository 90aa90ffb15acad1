/*
 * Writes nEnterCnt to a MemoryStream_LittleEndian and returns that stream's array; the using block
 * disposes the stream once the array is taken.
 */
namespace APP
{
    /// <summary>
    /// 进入游戏服时报给服务器的参赛信息：i32 本场参赛次数
    /// </summary>
    public struct CompetitorInfo
    {
        public int nEnterCnt;

        public byte[] ToByteArray()
        {
            using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian())
            {
                pMs.WriteInt(nEnterCnt);
                return pMs.ToArray();
            }
        }
    }
}
