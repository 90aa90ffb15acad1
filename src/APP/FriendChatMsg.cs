/*
 * Holds one friend chat message, stamped with the UTC ticks of its construction, and whether it
 * was sent from this side.
 */
using System;

namespace APP
{
    /// <summary>
    /// 一条好友聊天消息
    /// </summary>
    [Serializable]
    public class FriendChatMsg
    {
        public readonly string strMsg;
        public readonly long lTicks;    //UTC
        protected readonly bool m_bSentByMe;
        public bool bRead;

        public FriendChatMsg(string strMsg, bool bSentByMe)
        {
            this.strMsg = strMsg;
            m_bSentByMe = bSentByMe;
            // Own messages start read, while received ones stay unread until bRead is set.
            bRead = bSentByMe;
            lTicks = DateTime.UtcNow.Ticks;
        }

        public bool IsMySendMessage()
        {
            return m_bSentByMe;
        }
    }
}
