/*
 * Holds one enhancement level's resulting attributes and the items it consumes.
 */
namespace APP
{
    /// <summary>
    /// 赛车一级强化的配置：强化后的属性和消耗
    /// </summary>
    public class ItemEnhancementCfg
    {
        public KartAttribute m_bonusAttr;
        public IDCntPair[] m_pConsumptionCfg;
    }
}
