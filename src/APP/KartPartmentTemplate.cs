/*
 * Parses one stackable-item table row into the quality, level and access path data used by
 * KartPartment.
 */
namespace APP
{
    /// <summary>
    /// component表的一行：零件/图纸的品质、等级和获取途径
    /// </summary>
    public class KartPartmentTemplate
    {
        public int TypeID;
        public int nQuality;
        public int nLevel;
        public int[] pAccessPath;

        public static KartPartmentTemplate Parse(GameDataTableParser p, int nRow)
        {
            KartPartmentTemplate pItem = new KartPartmentTemplate();
            // A non-integer id returns null instead of throwing; the remaining columns must parse.
            if (!int.TryParse(p.getItem("id", nRow), out pItem.TypeID))
            {
                return null;
            }
            pItem.nQuality = int.Parse(p.getItem("Quality", nRow));
            pItem.nLevel = int.Parse(p.getItem("Level", nRow));
            pItem.pAccessPath = CfgStrSeparator.ParseIntLst(p.getItem("AccessPath", nRow));
            return pItem;
        }
    }
}
