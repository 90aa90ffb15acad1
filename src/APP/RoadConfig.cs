/*
 * Parses one track row into start and end waypoints and an end wait timeout. For each of the eight
 * item types it also reads alternative placement sets, each set an array of style-and-waypoint
 * pairs. GetItemCount gives how many sets a type has. GetItemPlacementCfg returns one set by
 * index, or null when the index is out of range.
 */
namespace APP
{
    /// <summary>
    /// tracknew表的一行：赛道的起止路点，终点等待时间和各种道具的摆放
    /// 道具列Item0..Item7：多套摆放以';'分隔，一套里各组以'#'分隔，每组"样式,路点"
    /// </summary>
    public class RoadConfig
    {
        public const int g_nItemTypeCnt = 8;

        public int TypeID;
        public int m_nStartIndex;
        public int m_nEndIndex;
        public float m_fEndWaitTimeout;
        protected RoadItemInfo[][][] m_pItemPlacement;  //[道具种类][第几套][组]

        public int GetItemCount(RItemType nType)
        {
            // Counts sets, not items; returns 0 when the type's cell was empty.
            return m_pItemPlacement[(int)nType].Length;
        }

        public RoadItemInfo[] GetItemPlacementCfg(RItemType nType, int nIndex)
        {
            RoadItemInfo[][] pLst = m_pItemPlacement[(int)nType];
            if (nIndex < 0 || nIndex >= pLst.Length)
            {
                return null;
            }
            return pLst[nIndex];
        }

        public static RoadConfig Parse(GameDataTableParser p, int nRow)
        {
            RoadConfig pCfg = new RoadConfig();
            pCfg.TypeID = int.Parse(p.getItem("id", nRow));
            pCfg.m_nStartIndex = int.Parse(p.getItem("StartIndex", nRow));
            pCfg.m_nEndIndex = int.Parse(p.getItem("EndIndex", nRow));
            pCfg.m_fEndWaitTimeout = float.Parse(p.getItem("EndWaitTimeout", nRow));
            pCfg.m_pItemPlacement = new RoadItemInfo[g_nItemTypeCnt][][];
            for (int i = 0; i < g_nItemTypeCnt; i++)
            {
                string strCell = p.getItem("Item" + i, nRow);
                // An empty cell gives zero sets rather than one set holding an empty group, which
                // int.Parse could not read.
                string[] pSets = string.IsNullOrEmpty(strCell) ? new string[0] : strCell.Split(';');
                pCfg.m_pItemPlacement[i] = new RoadItemInfo[pSets.Length][];
                for (int j = 0; j < pSets.Length; j++)
                {
                    // Example: the cell "2,15#3,40;1,7" makes two sets, {(2,15),(3,40)} and
                    // {(1,7)}, where the first number of a pair goes to Data and the second to
                    // Position.
                    string[] pGroups = pSets[j].Split(CfgStrSeparator.g_strHash);
                    RoadItemInfo[] pItems = new RoadItemInfo[pGroups.Length];
                    for (int k = 0; k < pGroups.Length; k++)
                    {
                        string[] pPair = pGroups[k].Split(CfgStrSeparator.g_strComma);
                        pItems[k] = new RoadItemInfo();
                        pItems[k].Data = int.Parse(pPair[0]);
                        pItems[k].Position = int.Parse(pPair[1]);
                    }
                    pCfg.m_pItemPlacement[i][j] = pItems;
                }
            }
            return pCfg;
        }
    }
}
