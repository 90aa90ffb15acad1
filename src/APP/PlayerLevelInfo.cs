/*
 * Reads the level table into a list of rows, each holding a level and its per-level experience, in
 * table order.
 */
using System.Collections.Generic;

namespace APP
{
    /// <summary>
    /// levelExp表的一行：等级和升到下一级要的经验（AppConfig载入后累加成总经验）
    /// </summary>
    public class PlayerLevelInfo
    {
        public int m_nLevel;
        public int m_nUpgradeExp;

        public static List<PlayerLevelInfo> Parse(GameDataTableParser p, int nLine)
        {
            // Capacity is set to the row count. An nLine of 0 returns an empty list, and a bad
            // Level or Exp cell makes int.Parse throw.
            List<PlayerLevelInfo> lst = new List<PlayerLevelInfo>(nLine);
            for (int i = 0; i < nLine; i++)
            {
                PlayerLevelInfo pInfo = new PlayerLevelInfo();
                pInfo.m_nLevel = int.Parse(p.getItem("Level", i));
                pInfo.m_nUpgradeExp = int.Parse(p.getItem("Exp", i));
                lst.Add(pInfo);
            }
            return lst;
        }
    }
}
