/*
 * Parses one friend mail record from a byte buffer and tracks its read state. The constructor
 * advances the caller's offset, so consecutive records can be read from one buffer.
 * SetNotifyEmailRead marks only plain notifications as read, and IsExpired compares the send time
 * plus seven days with a given UTC time.
 */
using System;

namespace APP
{
    /// <summary>
    /// 好友邮件（11084）：nType 1加好友请求，3送花，4挑战通知；已读和未过期的存为friendmail.bytes
    /// </summary>
    [Serializable]
    public class FriendEmail
    {
        public const int EmailType_BeFriendReq = 1;
        public const int READSTATE_READED_ACCEPT = 1;
        public const int READSTATE_READED_REJECT = 2;
        public const int READSTATE_READED_NOOPT = 3;
        protected const int g_nExpireDays = 7;

        public int nType;
        public string strSenderID;
        public string strSenderName;
        public int nIconId;
        public string strContent;
        protected long m_lSendTime;     //unix秒
        protected int m_nReadState;     //0未读

        /// <summary>
        /// i32 type, str senderId, str senderName, i32 icon, str content, i64 sendTime, byte readState
        /// </summary>
        public FriendEmail(byte[] pData, ref int nOffset)
        {
            nType = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
            strSenderID = CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset);
            strSenderName = CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset);
            nIconId = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
            strContent = CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset);
            // The i64 is read with BitConverter, which follows the machine's byte order. The
            // offset is advanced by hand because no socket helper is used for this field.
            m_lSendTime = BitConverter.ToInt64(pData, nOffset);
            nOffset += 8;
            // The read state takes one byte, widened to int; 0 means unread.
            m_nReadState = pData[nOffset++];
        }

        /// <summary>
        /// 0未读，其它见READSTATE_*
        /// </summary>
        public int IsRead()
        {
            return m_nReadState;
        }

        public void SetRead(int nState)
        {
            m_nReadState = nState;
        }

        /// <summary>
        /// 打开好友邮件时，只是通知的邮件（请求和送花之外）算已读
        /// </summary>
        public void SetNotifyEmailRead()
        {
            // Type 1 requests and type 3 flowers keep their state until handled. Example: an
            // unread type 4 challenge becomes READSTATE_READED_NOOPT, while a mail that is already
            // read is left unchanged.
            if (m_nReadState == 0 && nType != EmailType_BeFriendReq && nType != 3)
            {
                m_nReadState = READSTATE_READED_NOOPT;
            }
        }

        public bool IsExpired(DateTime dtUtcNow)
        {
            // Example: a mail sent at second S expires once dtUtcNow passes Epoch plus S seconds
            // plus 7 days; at exactly that instant it is not yet expired.
            return CaltefenAsyncSocket.Epoch.AddSeconds(m_lSendTime).AddDays(g_nExpireDays) < dtUtcNow;
        }

        public FriendInfo GetFriendInfo()
        {
            FriendInfo pInfo;
            AppConfig.g_pInfo.m_dictAllFriends.TryGetValue(strSenderID, out pInfo);
            return pInfo;
        }
    }
}
