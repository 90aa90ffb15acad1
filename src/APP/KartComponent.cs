/*
 * Represents one owned component instance, with a UUID, a durability and an optional kart it is
 * fitted to; all static data comes from its KartComponentTemplate. Upgrade queries go through
 * AppConfig.g_pInfo, which builds the upgraded template and checks each upgrade cost against
 * stock. MaterialStore also creates instances with a null UUID and a null owner to serve as item
 * templates.
 */
using System.Collections.Generic;

namespace APP
{
    /// <summary>
    /// 部件：有uuid和耐久，可以装在一辆赛车上
    /// </summary>
    public class KartComponent : IKartMaterial
    {
        protected readonly string m_strUUID;
        protected readonly KartComponentTemplate m_pTemplate;
        protected short m_nDurability;
        /// <summary>
        /// Null means the component is not fitted, which MaterialStore.GetComponentLst uses to list
        /// free components.
        /// </summary>
        protected KartInfo m_pOwner;

        public KartComponent(string strUUID, KartComponentTemplate pTemplate, short nDurability, KartInfo pOwner)
            : base(pTemplate.TypeID)
        {
            m_strUUID = strUUID;
            m_pTemplate = pTemplate;
            m_nDurability = nDurability;
            m_pOwner = pOwner;
        }

        public string getUUID()
        {
            return m_strUUID;
        }

        public override string GetUUID()
        {
            return m_strUUID;
        }

        public KartInfo getOwner()
        {
            return m_pOwner;
        }

        public void setOwner(KartInfo pOwner)
        {
            m_pOwner = pOwner;
        }

        /// <summary>
        /// 部件小类，即赛车上的槽位1..4
        /// </summary>
        public int getCompentType()
        {
            return m_pTemplate.nSlotType;
        }

        public override bool GetIntFlg(out int nLevel, out int nSmallType, out int nFramework, out int nStarCnt, out int nQuality)
        {
            nLevel = m_pTemplate.nLevel;
            nSmallType = m_pTemplate.nSlotType;
            nFramework = m_pTemplate.nFramework;
            nStarCnt = m_pTemplate.nStarCnt;
            nQuality = m_pTemplate.nQuality;
            return true;
        }

        public override KartAttribute GetAttribute(int nFlg)
        {
            if (nFlg == 0)
            {
                return m_pTemplate.m_attr;
            }
            // Any non-zero flag returns the upgraded template's attributes, or this component's
            // own attributes when fully upgraded.
            return GetUpgradeToMaterial().GetAttribute(0);
        }

        /// <summary>
        /// 升级后的部件（模板）；已满级时是自己
        /// </summary>
        public IKartMaterial GetUpgradeToMaterial()
        {
            if (m_pTemplate.nUpgradeToID == 0)
            {
                return this;
            }
            return AppConfig.g_pInfo.CreateMaterialTemplate(m_pTemplate.nUpgradeToID);
        }

        public List<ItemUpgradeObj> GetUpgradeMaterialLst()
        {
            return GetConsumptionDetail(m_pTemplate.pUpgradeCost, null);
        }

        public bool IsUpgradeable()
        {
            // A fully upgraded component (target id 0) is never upgradeable, whatever is in stock.
            if (m_pTemplate.nUpgradeToID == 0)
            {
                return false;
            }
            // Every cost entry must be covered, so an empty cost list with a non-zero target
            // counts as upgradeable.
            foreach (IDCntPair pair in m_pTemplate.pUpgradeCost)
            {
                if (!AppConfig.g_pInfo.IsMaterialEnough(pair))
                {
                    return false;
                }
            }
            return true;
        }

        public override int[] AccessPath()
        {
            return m_pTemplate.pAccessPath;
        }
    }
}
