/*
 * Pairs an item id with a count, and parses table cells that list several such pairs.
 */
using System;

namespace APP
{
    /// <summary>
    /// 物品id和数量
    /// </summary>
    [Serializable]
    public struct IDCntPair
    {
        public int nID;
        public int nCnt;

        public IDCntPair(int nID, int nCnt)
        {
            this.nID = nID;
            this.nCnt = nCnt;
        }

        /// <summary>
        /// 配置表单元格"id,数量#id,数量"
        /// </summary>
        internal static IDCntPair[] ParseLst(string strCell)
        {
            // A null or empty cell yields an empty array rather than null.
            if (string.IsNullOrEmpty(strCell))
            {
                return new IDCntPair[0];
            }
            string[] pItems = strCell.Split(CfgStrSeparator.g_strHash);
            IDCntPair[] pResult = new IDCntPair[pItems.Length];
            for (int i = 0; i < pItems.Length; i++)
            {
                // Each item needs at least two fields, and fields past the second are ignored,
                // e.g. "5,2" gives id 5 and count 2; non-numeric text makes int.Parse throw.
                string[] pPair = pItems[i].Split(CfgStrSeparator.g_strComma);
                pResult[i].nID = int.Parse(pPair[0]);
                pResult[i].nCnt = int.Parse(pPair[1]);
            }
            return pResult;
        }
    }
}
