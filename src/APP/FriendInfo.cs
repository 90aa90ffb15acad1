/*
 * Describes a friend or a searched player. It is built either from search fields or by reading one
 * friend-list record from a byte buffer, which advances the caller's offset. Two comparers order
 * lists: one by state and then level, the other by highest power.
 */
namespace APP
{
    /// <summary>
    /// 好友（或搜索到的玩家）
    /// nState：0离线，-2在线，-1游戏中
    /// </summary>
    public class FriendInfo
    {
        public string strUserID;
        public string strNickname;
        public string strRegion;
        public string strSrvId;         //所在服务器，邀请PK时用
        public int nIconID;
        public int nLevel;
        public int nState;
        public int nMaxCompetition;
        public int nCompletionCnt;
        public int nWinCnt;             //胜率%
        public int nFriendship;
        protected bool m_bFlowerPostable;

        /// <summary>
        /// 搜索结果（11083）：头像，等级，最高战斗力
        /// </summary>
        public FriendInfo(string strUserID, string strNickname, int nIconID, int nLevel, int nMaxCompetition)
        {
            this.strUserID = strUserID;
            this.strNickname = strNickname;
            this.nIconID = nIconID;
            this.nLevel = nLevel;
            this.nMaxCompetition = nMaxCompetition;
            // Search results carry no region or server, so both are set to empty rather than left
            // null.
            strRegion = string.Empty;
            strSrvId = string.Empty;
        }

        /// <summary>
        /// 好友列表（11068）中的一项：
        /// str id, str nickname, str region, i32 icon, i32 level, i32 state, i32 maxCompetition,
        /// i32 completionCnt, i32 winRate, i32 friendship, byte flowerPostable
        /// </summary>
        public FriendInfo(byte[] pData, ref int nOffset)
        {
            strUserID = CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset);
            strNickname = CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset);
            strRegion = CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset);
            nIconID = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
            nLevel = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
            nState = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
            nMaxCompetition = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
            nCompletionCnt = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
            nWinCnt = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
            nFriendship = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
            // The last field is one byte, and any non-zero value means a flower can be sent.
            m_bFlowerPostable = pData[nOffset++] != 0;
            // The server id is not part of the record, so it starts empty.
            strSrvId = string.Empty;
        }

        public bool IsOnline()
        {
            // Only state -2 counts as online; the in-game state -1 does not.
            return nState == -2;
        }

        public bool FlowerPostable
        {
            get { return m_bFlowerPostable; }
        }

        public void setFlowerPostable(bool bPostable)
        {
            m_bFlowerPostable = bPostable;
        }

        /// <summary>
        /// 在线的在前，其次游戏中，再次离线；同状态按等级从高到低
        /// </summary>
        public static int Compare(FriendInfo a, FriendInfo b)
        {
            int nResult = a.nState.CompareTo(b.nState);
            if (nResult != 0)
            {
                // Ascending state puts -2 before -1, and this branch forces offline (0) after any
                // other state. Example: a=0, b=-1 gives nResult 1, and the result 1 places b
                // first.
                return a.nState == 0 ? 1 : (b.nState == 0 ? -1 : nResult);
            }
            // Within one state the higher level comes first. Example: a at level 30 and b at level
            // 12 give -1, so a sorts first.
            return b.nLevel.CompareTo(a.nLevel);
        }

        /// <summary>
        /// 战斗力从高到低
        /// </summary>
        public static int ComparePower(FriendInfo a, FriendInfo b)
        {
            // Comparing b with a gives descending order, the same way as the level tie-break in
            // Compare.
            return b.nMaxCompetition.CompareTo(a.nMaxCompetition);
        }
    }
}
