/*
 * Pairs the slot the wheel stopped on with the rewards granted.
 */
using System;

namespace APP
{
    /// <summary>
    /// 转盘转到的格子和得到的奖励
    /// </summary>
    public class WheelFortuneSpinResult
    {
        protected readonly WheelFortuneItem m_pHit;
        public readonly IDCntPair[] pReward;

        public WheelFortuneSpinResult(WheelFortuneItem pHit, IDCntPair[] pReward)
        {
            m_pHit = pHit;
            this.pReward = pReward;
        }

        /// <summary>
        /// 转到的格子在AppConfig.WheelFortuneLst中的下标
        /// </summary>
        public int IndexOfResult()
        {
            // Finds the slot by reference, so it gives -1 unless this exact object is in the list.
            return Array.IndexOf(AppConfig.g_pInfo.WheelFortuneLst, m_pHit);
        }

        /// <summary>
        /// 实物奖励：不是游戏里的物品
        /// </summary>
        public bool IsPhyReward(IDCntPair pair)
        {
            // An id whose type code is 0 counts as a physical prize.
            return IKartMaterial.GetIdTye(pair.nID) == 0;
        }
    }
}
