/*
 * Holds one system mail with its reward list and two flags, one for read and one for claimed.
 * IsFetched treats a mail without rewards as claimed, and GetOrder ranks mails from those flags.
 * GetRewardDetial looks up the resource info and type of one reward pair.
 */
using System;

namespace APP
{
    /// <summary>
    /// 系统邮件，可带奖励
    /// </summary>
    [Serializable]
    public class EmailData
    {
        public readonly string strID;
        public readonly string strTitle;
        public readonly string strDescription;
        public readonly string strSender;
        public readonly string strTime;
        public IDCntPair[] pReWards;
        protected bool m_bRead;
        protected bool m_bFetched;

        public EmailData(string strID, string strTitle, string strDescription, string strSender, IDCntPair[] pReWards, string strTime)
        {
            this.strID = strID;
            this.strTitle = strTitle;
            this.strDescription = strDescription;
            this.strSender = strSender;
            this.pReWards = pReWards;
            this.strTime = strTime;
        }

        public bool IsRead()
        {
            return m_bRead;
        }

        public void SetRead()
        {
            m_bRead = true;
        }

        /// <summary>
        /// 奖励已领取；没有奖励的邮件算已领取
        /// </summary>
        public bool IsFetched()
        {
            return m_bFetched || pReWards == null || pReWards.Length == 0;
        }

        public void setFatched()
        {
            m_bFetched = true;
        }

        /// <summary>
        /// 排序：有奖励未领取的在前，其次未读的，最后已处理的
        /// </summary>
        public int GetOrder()
        {
            // Example: an unread mail with an unclaimed reward gives 0, the same mail after
            // claiming gives 1, and after SetRead it gives 2.
            if (!IsFetched())
            {
                return 0;
            }
            return IsRead() ? 2 : 1;
        }

        public KMType GetRewardDetial(ref IDCntPair pair, out ResInfo pInfo)
        {
            // pair is passed by ref but only read. pInfo comes from the lookup in
            // AppConfig.g_pInfo, and the return value comes from IKartMaterial.GetIdTye.
            pInfo = AppConfig.g_pInfo.FindResInfo(pair.nID);
            return IKartMaterial.GetIdTye(pair.nID);
        }
    }
}
