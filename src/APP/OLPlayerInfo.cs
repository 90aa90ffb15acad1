/*
 * Reads one player entry from a server message buffer and advances the shared offset, so
 * consecutive entries can be read from one array.
 */
namespace APP
{
    /// <summary>
    /// 附近的或感兴趣的玩家（11107/11109）：
    /// str id, str nickname, i32 icon, i32 level, i32 completeCnt, i32 winRate, i32 distance(米，小于0为未知)
    /// </summary>
    public class OLPlayerInfo
    {
        public string strId;
        public string strNickname;
        public int nIconId;
        public int nLevel;
        public int nCompleteCnt;
        public int nWinCnt;
        public long lDistance;

        public OLPlayerInfo(byte[] pData, ref int nOffset)
        {
            // The field order must match the message layout of two strings then five ints; each
            // parse moves nOffset past the field it reads.
            strId = CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset);
            strNickname = CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset);
            nIconId = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
            nLevel = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
            nCompleteCnt = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
            nWinCnt = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
            // The distance is read as an int and widened to long.
            lDistance = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
        }
    }
}
