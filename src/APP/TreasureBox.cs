/*
 * Holds a box's id and its reward pairs and resolves names, icons and item templates through the
 * shared AppConfig.g_pInfo. It also splits the rewards into money-type items and everything else
 * for display.
 */
using System.Collections.Generic;

namespace APP
{
    /// <summary>
    /// 比赛结束开出的宝箱（3001）：nBoxType为宝箱的id（IDSummary中有名称和图标）
    /// </summary>
    public class TreasureBox
    {
        protected readonly int m_nBoxType;
        public readonly IDCntPair[] pRewards;

        public TreasureBox(int nBoxType, IDCntPair[] pRewards)
        {
            m_nBoxType = nBoxType;
            this.pRewards = pRewards;
        }

        public ResInfo GetBoxResInfo()
        {
            return AppConfig.g_pInfo.FindResInfo(m_nBoxType);
        }

        public ResInfo GetResInfo(ref IDCntPair pair)
        {
            return AppConfig.g_pInfo.FindResInfo(pair.nID);
        }

        public IKartMaterial CreateMaterial(ref IDCntPair pair)
        {
            return AppConfig.g_pInfo.CreateMaterialTemplate(pair.nID);
        }

        /// <summary>
        /// 两组：货币和经验；其它物品
        /// </summary>
        public IDCntPair[][] GetSortedRewards()
        {
            List<IDCntPair> lstMoney = new List<IDCntPair>();
            List<IDCntPair> lstItem = new List<IDCntPair>();
            // A null reward array gives two empty groups.
            if (pRewards != null)
            {
                foreach (IDCntPair pair in pRewards)
                {
                    // The first group is whatever GetIdTye classes as Money; within each group the
                    // order follows pRewards.
                    if (IKartMaterial.GetIdTye(pair.nID) == KMType.Money)
                    {
                        lstMoney.Add(pair);
                    }
                    else
                    {
                        lstItem.Add(pair);
                    }
                }
            }
            return new IDCntPair[][] { lstMoney.ToArray(), lstItem.ToArray() };
        }
    }
}
