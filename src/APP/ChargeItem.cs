/*
 * Describes store entries from two tables. parseRow reads the columns both tables share, and
 * ParseTable_CashStore and ParseTable_DiamondStore each build one item per row and add their own
 * fields. The Consume, Produce and ExtBonus cells go through IDCntPair.ParseLst.
 */
namespace APP
{
    /// <summary>
    /// 商城条目：C5Chargenew表（人民币购买）和C5GoldExchangenew表（钻石兑换）
    /// consumeItem为花费（人民币以分计），produceItem为得到的物品，extBonusItem为多送的
    /// </summary>
    public class ChargeItem
    {
        public int TypeID;
        public string strName;
        public int m_nDspOrder;             //小于0不显示
        public IDCntPair consumeItem;
        public IDCntPair[] produceItem;
        public IDCntPair extBonusItem;
        public bool isDoubleGive;
        public int nBillingPointType;       //见BillingPointType，3为推送礼包
        public string strPaySDKProductType;

        public IDCntPair GetExtBonusItem()
        {
            return extBonusItem;
        }

        /// <summary>
        /// 人民币价格（分），C5Chargenew表的条目用
        /// </summary>
        public int GetRmb()
        {
            // Returns the count of the consume pair; it is a price in fen only for items from the
            // cash table.
            return consumeItem.nCnt;
        }

        protected static ChargeItem parseRow(GameDataTableParser p, int nRow)
        {
            ChargeItem pItem = new ChargeItem();
            pItem.TypeID = int.Parse(p.getItem("id", nRow));
            pItem.strName = p.getItem("Name", nRow);
            pItem.m_nDspOrder = int.Parse(p.getItem("DisplayOrder", nRow));
            // Only the first consume pair is kept; if ParseLst returns no pairs, indexing [0]
            // throws.
            pItem.consumeItem = IDCntPair.ParseLst(p.getItem("Consume", nRow))[0];
            pItem.produceItem = IDCntPair.ParseLst(p.getItem("Produce", nRow));
            IDCntPair[] pBonus = IDCntPair.ParseLst(p.getItem("ExtBonus", nRow));
            // ExtBonus is optional: when the cell yields no pairs, extBonusItem keeps its default
            // value.
            if (pBonus.Length > 0)
            {
                pItem.extBonusItem = pBonus[0];
            }
            pItem.isDoubleGive = p.getItem("DoubleGive", nRow) == "1";
            return pItem;
        }

        public static ChargeItem[] ParseTable_CashStore(GameDataTableParser p, int nLine)
        {
            // Row order is kept, so pItems[i] comes from row i.
            ChargeItem[] pItems = new ChargeItem[nLine];
            for (int i = 0; i < nLine; i++)
            {
                pItems[i] = parseRow(p, i);
                pItems[i].nBillingPointType = int.Parse(p.getItem("BillingPointType", i));
                // Only the cash table reads BillingPointType and PaySDKProductType. Diamond items
                // keep nBillingPointType at 0 and get an empty product type.
                pItems[i].strPaySDKProductType = p.getItem("PaySDKProductType", i);
            }
            return pItems;
        }

        public static ChargeItem[] ParseTable_DiamondStore(GameDataTableParser p, int nLine)
        {
            ChargeItem[] pItems = new ChargeItem[nLine];
            for (int i = 0; i < nLine; i++)
            {
                pItems[i] = parseRow(p, i);
                pItems[i].strPaySDKProductType = string.Empty;
            }
            return pItems;
        }
    }
}
