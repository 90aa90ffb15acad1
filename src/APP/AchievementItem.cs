/*
 * Holds one task or achievement. It is built from an AchievementData row, which gives the fixed
 * title, target and reward, and setProgress later updates its progress and state. GetCurrentCnt
 * caps progress at the target, and Tip flags the claimable state. ParseAdd first fills the shared
 * AchievementData.achievements table and then wraps each of its entries.
 */
using System.Collections.Generic;

namespace APP
{
    /// <summary>
    /// 任务/成就的一项：配置来自Task表（AchievementData读的成就表），进度和状态来自服务器
    /// </summary>
    public class AchievementItem
    {
        /// <summary>
        /// These values are what setProgress receives as nState; the state is stored as a plain
        /// int, not as this enum.
        /// </summary>
        public enum ACHIEVEMENT_STATE
        {
            ACHIEVEMENT_STAT_NONE = 1,          //进行中
            ACHIEVEMENT_STAT_CAN_TAKED = 2,     //已完成，可领取
            ACHIEVEMENT_STAT_TAKED = 3,         //已领取
        }

        public readonly int nTypeID;
        public readonly string m_strTitle;
        public readonly int m_nTargetCnt;
        public readonly IDCntPair m_reward;
        protected int m_nProgress;
        /// <summary>
        /// A new item counts as in progress until setProgress is called.
        /// </summary>
        protected int m_nState = (int)ACHIEVEMENT_STATE.ACHIEVEMENT_STAT_NONE;

        public AchievementItem(AchievementData pData)
        {
            nTypeID = pData.ID;
            m_strTitle = pData.mission_Description;
            m_nTargetCnt = pData.target_Num;
            m_reward = new IDCntPair(pData.reward_Type, pData.reward_Num);
        }

        public int GetState()
        {
            return m_nState;
        }

        public int GetCurrentCnt()
        {
            // Example: progress 12 with target 10 reports 10, so the counter never shows more than
            // the goal.
            return m_nProgress < m_nTargetCnt ? m_nProgress : m_nTargetCnt;
        }

        public void setProgress(int nProgress, int nState)
        {
            // Nothing checks that the state agrees with the progress; both are stored as given.
            m_nProgress = nProgress;
            m_nState = nState;
        }

        public bool Tip()
        {
            // Only the completed-but-unclaimed state (2) raises a tip; claimed items (3) do not.
            return m_nState == (int)ACHIEVEMENT_STATE.ACHIEVEMENT_STAT_CAN_TAKED;
        }

        /// <summary>
        /// 读Task表（列见AchievementData），按id加入dict
        /// </summary>
        public static void ParseAdd(GameDataTableParser p, int nLine, SortedList<int, AchievementItem> dict)
        {
            // Parse writes into the static AchievementData.achievements, so the loop below goes
            // over that whole table, including any entries it already held.
            AchievementData.Parse(p, nLine, AchievementData.achievements);
            foreach (KeyValuePair<int, AchievementData> kv in AchievementData.achievements)
            {
                // SortedList.Add throws on a key that dict already holds, for example when
                // ParseAdd runs twice into the same list.
                dict.Add(kv.Key, new AchievementItem(kv.Value));
            }
        }
    }
}
