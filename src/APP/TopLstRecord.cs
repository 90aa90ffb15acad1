/*
 * Stores one leaderboard entry, turning the score text into an integer and building the avatar
 * sprite name from the icon id.
 */
using System.Globalization;

namespace APP
{
    /// <summary>
    /// 排行榜的一条；nRank为-1时不在榜上
    /// </summary>
    public class TopLstRecord
    {
        public string strNickName;
        public int nLevel;
        public string strUserID;
        public int nScore;
        public int nRank;
        public string strTitleName;
        public string strRegion;
        public int iconId;
        public string iconName;

        public TopLstRecord(string strNickName, int nLevel, string strUserID, string strRecords, int nRank, string strTitleName, string strRegion, int iconId)
        {
            this.strNickName = strNickName;
            this.nLevel = nLevel;
            this.strUserID = strUserID;
            double fScore;
            // The invariant culture reads '.' as the decimal point whatever the device locale. A
            // failed parse leaves 0, and the cast drops the fraction, so "1234.9" gives 1234.
            double.TryParse(strRecords, NumberStyles.Float, CultureInfo.InvariantCulture, out fScore);
            nScore = (int)fScore;
            this.nRank = nRank;
            this.strTitleName = strTitleName;
            this.strRegion = strRegion;
            this.iconId = iconId;
            iconName = "btn_youxinei_TX" + iconId;
        }
    }
}
