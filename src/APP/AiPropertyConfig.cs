/*
 * Reads the AiPropertynew table into m_AiPropertys. Rows are keyed by their MatchId text, and each
 * value is an array indexed by AiType that grows when a higher type appears.
 */
using System;
using System.Collections.Generic;

namespace APP
{
    /// <summary>
    /// AiPropertynew表：每个比赛（id同GlobalManager.strMatchId）三种电脑对手（0,1,2）的参数
    /// </summary>
    public class AiPropertyConfig
    {
        public readonly Dictionary<string, AiProperty[]> m_AiPropertys = new Dictionary<string, AiProperty[]>();

        public void ParseTable_AiPropertyConfig(GameDataTableParser p, int nLine)
        {
            // Clearing first means a second parse replaces the earlier data instead of merging
            // with it.
            m_AiPropertys.Clear();
            for (int i = 0; i < nLine; i++)
            {
                string strMatchId = p.getItem("MatchId", i);
                int nAiType = int.Parse(p.getItem("AiType", i));
                AiProperty[] pLst;
                if (!m_AiPropertys.TryGetValue(strMatchId, out pLst))
                {
                    pLst = new AiProperty[0];
                }
                if (nAiType >= pLst.Length)
                {
                    // Resize keeps the existing entries. Example: for one match, rows with AiType
                    // 2 and then 0 give a length-3 array, and slot 1 stays null unless some row
                    // fills it.
                    Array.Resize(ref pLst, nAiType + 1);
                }
                AiProperty pItem = new AiProperty();
                pItem.aiMinAccRange = float.Parse(p.getItem("MinAcc", i));
                pItem.aiMaxAccRange = float.Parse(p.getItem("MaxAcc", i));
                pItem.backwardWayPointIndex = int.Parse(p.getItem("Backward", i));
                pItem.forwardWayPointIndex = int.Parse(p.getItem("Forward", i));
                pItem.aiMinRateRange = float.Parse(p.getItem("MinRate", i));
                pItem.aiMaxRateRange = float.Parse(p.getItem("MaxRate", i));
                pLst[nAiType] = pItem;
                // The array is stored back every time because Array.Resize creates a new array,
                // and the dictionary would otherwise keep the old, shorter one.
                m_AiPropertys[strMatchId] = pLst;
            }
        }
    }
}
