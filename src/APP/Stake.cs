/*
 * Holds the betting game state pushed by the server behind one static instance. The state is the
 * open flag, the time left in the round and whether the last bet got a reply. It also keeps lists
 * of the player's bets, the round's drawn items, all players' totals and the winner announcements.
 */
using System.Collections.Generic;
using UnityEngine;

namespace APP
{
    /// <summary>
    /// 游戏城押注（水果机）的状态，数据来自服务器
    /// </summary>
    public class Stake
    {
        public static Stake g_pInfo;

        public bool isOpenStake;
        public string isAoBiShopOpen = string.Empty;
        public bool isNeedStakeRes;
        public int stakeEndTime;                //本轮押注剩余时间，0以下为结算中
        public bool isStakeOk = true;           //上次押注已得到回复
        public List<RewarMyInfo> m_lstRewarMyInfo = new List<RewarMyInfo>();
        public List<RewarAllItem> m_lstRewarAllItem = new List<RewarAllItem>();
        public List<RewarAllInfo> m_lstRewarAllInfo = new List<RewarAllInfo>();
        public List<RewarInfo> m_lstRewarInfo = new List<RewarInfo>();

        /// <summary>
        /// 押注开放、本轮未结束、上次押注已回复，且金币够一注（1000）时才能押；不够时提示兑换
        /// </summary>
        public bool isCanStake(string strFrom)
        {
            // The && chain stops at the first false, so the coin check with the caller's name runs
            // only when the other three conditions pass.
            bool bCan = isOpenStake && stakeEndTime > 0 && isStakeOk
                && NetConnection.g_pInstance.IsMoneyEnough(new IDCntPair(IKartMaterial.PrefabTypeID_Coin, 1000), strFrom);
            if (!bCan)
            {
                Debug.LogFormat("{0}: cannot stake now", strFrom);
            }
            return bCan;
        }
    }
}
