/*
 * Keeps one friend's messages with the newest first. friendInfo looks the friend up in
 * AppConfig.g_pInfo.m_dictAllFriends on every read and gives null once the id is no longer there.
 * TipChatMsg reports whether any message is unread, and LastTicks gives the first message's time
 * for sorting, or 0 when there are no messages.
 */
using System;
using System.Collections.Generic;

namespace APP
{
    /// <summary>
    /// 和一位好友的聊天记录，最新的消息在前
    /// </summary>
    [Serializable]
    public class FriendChatHistory
    {
        public readonly string strFriendID;
        public readonly List<FriendChatMsg> m_lstMsg = new List<FriendChatMsg>();

        public FriendChatHistory(string strFriendID)
        {
            this.strFriendID = strFriendID;
        }

        public FriendInfo friendInfo
        {
            get
            {
                FriendInfo pInfo;
                AppConfig.g_pInfo.m_dictAllFriends.TryGetValue(strFriendID, out pInfo);
                return pInfo;
            }
        }

        public bool TipChatMsg()
        {
            return m_lstMsg.Exists((m) => !m.bRead);
        }

        public void SetAllRead()
        {
            foreach (FriendChatMsg pMsg in m_lstMsg)
            {
                pMsg.bRead = true;
            }
        }

        internal long LastTicks
        {
            get { return m_lstMsg.Count > 0 ? m_lstMsg[0].lTicks : 0; }
        }
    }
}
