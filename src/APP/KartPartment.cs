/*
 * Represents a stackable item by id and count, with grade data from an optional
 * KartPartmentTemplate; MaterialStore merges same-id counts through m_nCnt.
 */
namespace APP
{
    /// <summary>
    /// 可叠加的物品：零件，图纸，技能书，货币（以及它们的模板，数量为0）
    /// </summary>
    public class KartPartment : IKartMaterial
    {
        internal int m_nCnt;
        protected readonly KartPartmentTemplate m_pTemplate;

        public KartPartment(int nTypeID, int nCnt, KartPartmentTemplate pTemplate)
            : base(nTypeID)
        {
            m_nCnt = nCnt;
            m_pTemplate = pTemplate;
        }

        public override bool GetIntFlg(out int nLevel, out int nSmallType, out int nFramework, out int nStarCnt, out int nQuality)
        {
            nSmallType = 0;
            nFramework = 0;
            nStarCnt = 0;
            // Ids without a template report zero level and quality and return false.
            if (m_pTemplate == null)
            {
                nLevel = 0;
                nQuality = 0;
                return false;
            }
            nLevel = m_pTemplate.nLevel;
            nQuality = m_pTemplate.nQuality;
            return true;
        }

        public override int[] AccessPath()
        {
            // Falls back to an empty array when no template exists.
            return m_pTemplate == null ? new int[0] : m_pTemplate.pAccessPath;
        }
    }
}
