/*
 * Keeps the chat histories ordered by how recent they are. AddMsg moves the friend's history to
 * the front. SortFriendChatOrder drops histories whose friend is gone and orders the rest by last
 * message time. ClearExpiredMsg prunes old messages and then the histories left empty.
 * m_bInitialized is not serialized, so it is false after loading.
 */
using System;
using System.Collections.Generic;

namespace APP
{
    /// <summary>
    /// 所有好友聊天记录，最近聊过的在前；存为friendchat.bytes，保留g_nKeepDays天
    /// </summary>
    [Serializable]
    public class FriendChatRecorder
    {
        protected const int g_nKeepDays = 7;

        [NonSerialized]
        public bool m_bInitialized;
        public readonly List<FriendChatHistory> m_lstChatMsg = new List<FriendChatHistory>();

        public FriendChatHistory AddMsg(string strFriendId, string strContent, bool bSentByMe)
        {
            FriendChatHistory pHistory = m_lstChatMsg.Find((h) => h.strFriendID == strFriendId);
            if (pHistory == null)
            {
                pHistory = new FriendChatHistory(strFriendId);
            }
            else
            {
                // Removing here and inserting at 0 below keeps one history per friend and moves it
                // to the front.
                m_lstChatMsg.Remove(pHistory);
            }
            pHistory.m_lstMsg.Insert(0, new FriendChatMsg(strContent, bSentByMe));
            m_lstChatMsg.Insert(0, pHistory);
            return pHistory;
        }

        /// <summary>
        /// 去掉已不是好友的记录，按最后一条消息的时间排序
        /// </summary>
        public void SortFriendChatOrder()
        {
            m_lstChatMsg.RemoveAll((h) => h.friendInfo == null);
            // Comparing b with a sorts by descending last time; a history with no messages has
            // LastTicks 0 and goes last.
            m_lstChatMsg.Sort((a, b) => b.LastTicks.CompareTo(a.LastTicks));
        }

        public void ClearExpiredMsg()
        {
            // The cutoff is now minus g_nKeepDays in UTC ticks. Example: run on day 10, the cutoff
            // is day 3 and every message stamped earlier is removed.
            long lExpired = DateTime.UtcNow.AddDays(-g_nKeepDays).Ticks;
            foreach (FriendChatHistory pHistory in m_lstChatMsg)
            {
                pHistory.m_lstMsg.RemoveAll((m) => m.lTicks < lExpired);
            }
            // A history whose messages have all expired is dropped entirely.
            m_lstChatMsg.RemoveAll((h) => h.m_lstMsg.Count == 0);
        }

        public bool IsEmpty()
        {
            return m_lstChatMsg.Count == 0;
        }

        public bool TipChatRecorder()
        {
            return m_lstChatMsg.Exists((h) => h.TipChatMsg());
        }
    }
}
