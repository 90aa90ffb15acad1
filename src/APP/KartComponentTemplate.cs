/*
 * Parses one component table row into the slot, grade, attribute and upgrade data that
 * KartComponent reads.
 */
namespace APP
{
    /// <summary>
    /// part表的一行：部件的槽位、品质、等级、改装等级、属性和升级配置
    /// </summary>
    public class KartComponentTemplate
    {
        public int TypeID;
        public int nSlotType;           //1..4
        public int nQuality;
        public int nLevel;
        public int nFramework;          //改装等级 +N
        public int nStarCnt;
        public KartAttribute m_attr;
        public int nUpgradeToID;        //升级后的部件，0为已满级
        public IDCntPair[] pUpgradeCost;
        public int[] pAccessPath;

        public static KartComponentTemplate Parse(GameDataTableParser p, int nRow)
        {
            KartComponentTemplate pItem = new KartComponentTemplate();
            // A non-integer id makes Parse return null instead of throwing. After that every
            // column must parse, or int.Parse and float.Parse throw.
            if (!int.TryParse(p.getItem("id", nRow), out pItem.TypeID))
            {
                return null;
            }
            pItem.nSlotType = int.Parse(p.getItem("SlotType", nRow));
            pItem.nQuality = int.Parse(p.getItem("Quality", nRow));
            pItem.nLevel = int.Parse(p.getItem("Level", nRow));
            pItem.nFramework = int.Parse(p.getItem("Framework", nRow));
            pItem.nStarCnt = int.Parse(p.getItem("Star", nRow));
            pItem.m_attr.fAttr_mxspeed = float.Parse(p.getItem("MaxSpeed", nRow));
            pItem.m_attr.fAttr_accspeed = float.Parse(p.getItem("AccSpeed", nRow));
            pItem.m_attr.fAttr_control = float.Parse(p.getItem("Control", nRow));
            pItem.m_attr.fAttr_nitro = float.Parse(p.getItem("Nitro", nRow));
            // A value of 0 means no further upgrade; KartComponent checks this before it uses
            // pUpgradeCost.
            pItem.nUpgradeToID = int.Parse(p.getItem("UpgradeTo", nRow));
            pItem.pUpgradeCost = IDCntPair.ParseLst(p.getItem("UpgradeCost", nRow));
            pItem.pAccessPath = CfgStrSeparator.ParseIntLst(p.getItem("AccessPath", nRow));
            return pItem;
        }
    }
}
