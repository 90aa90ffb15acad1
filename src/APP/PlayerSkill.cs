/*
 * Holds the player skills with their per-level attributes, skill-book costs and player-level
 * requirements, filled from two config tables and leveled from server data. PrevParse builds one
 * skill per type id 1..5. For each table, its PrevParse_ call sizes the arrays from the highest
 * Level per SkillID, and then its ParseLine_ calls fill them. EndParse must run after both tables
 * to set the max level. Runtime queries read the shared AppConfig.g_pInfo for player level,
 * skill-book count and resource info.
 */
using System;
using System.Collections.Generic;

namespace APP
{
    /// <summary>
    /// 玩家技能：1经验加成，2冲刺（主动），3金币加成，4飓风（主动），5VIP加成
    /// 属性按等级来自SkillAttributes表，升级消耗的技能书和玩家等级来自SkillUpgradeLevel表
    /// </summary>
    public class PlayerSkill
    {
        /// <summary>
        /// Number of skills PrevParse creates, with TypeIDs 1 to this count.
        /// </summary>
        public const int g_nSkillCnt = 5;
        /// <summary>
        /// Example: skill type 3 looks up resource id 500003.
        /// </summary>
        public const int g_nResInfoIDBase = 500000;     //IDSummary中技能的id为500000+TypeID

        public readonly int TypeID;
        protected int m_nSkillType;         //0被动，1主动
        protected short m_nLevel;           //0为未解锁
        protected bool m_bUsing;
        protected int m_nMaxLevel;
        /// <summary>
        /// Indexed directly by level, from 0 to the highest level found in the table; reads go
        /// through GetBonusAttribute's clamp.
        /// </summary>
        protected float[] m_pAttributes;    //按等级
        protected int[] m_pUpgradePrint;    //升到该等级要的技能书
        protected int[] m_pUpgradePlayerLv; //升到该等级要的玩家等级

        protected PlayerSkill(int nTypeID)
        {
            TypeID = nTypeID;
        }

        public int Level
        {
            get { return m_nLevel; }
        }

        public int GetCurrentLevel()
        {
            return m_nLevel;
        }

        public int GetMaxLevel()
        {
            return m_nMaxLevel;
        }

        public bool IsLocked()
        {
            return m_nLevel < 1;
        }

        public bool IsUsing()
        {
            return m_bUsing;
        }

        public int GetSkillType()
        {
            return m_nSkillType;
        }

        /// <summary>
        /// nFlg为0是当前等级的属性，否则是下一级的
        /// </summary>
        public float GetAttribute(int nFlg)
        {
            // The next level is capped at m_nMaxLevel, so at max level both flags give the same
            // value; for example, level 2 of max 5 with nFlg 1 reads index 3.
            return GetBonusAttribute(nFlg == 0 ? m_nLevel : Math.Min(m_nLevel + 1, m_nMaxLevel), this);
        }

        public static float GetBonusAttribute(int nLevel, PlayerSkill pSkill)
        {
            // Clamps the level into 0..Length-1, so an out-of-range level reads the nearest end;
            // for example, level 9 with a 6-entry array reads index 5.
            return pSkill.m_pAttributes[Math.Max(0, Math.Min(nLevel, pSkill.m_pAttributes.Length - 1))];
        }

        public int GetUnlockMinLevel()
        {
            // Level 1 is reached by unlocking, so its player-level entry is the unlock
            // requirement.
            return m_pUpgradePlayerLv[1];
        }

        public ResInfo GetResInfo()
        {
            return AppConfig.g_pInfo.FindResInfo(g_nResInfoIDBase + TypeID);
        }

        /// <summary>
        /// 升到下一级要的技能书（满级时为最后一级的）
        /// </summary>
        public List<ItemUpgradeObj> GetEnhanceMaterialLst()
        {
            // Entries in m_pUpgradePrint are the cost of reaching that level, so nNext picks the
            // next level's cost, or the top level's at max.
            int nNext = Math.Min(m_nLevel + 1, m_nMaxLevel);
            List<ItemUpgradeObj> lst = new List<ItemUpgradeObj>();
            lst.Add(new ItemUpgradeObj(AppConfig.g_pInfo.FindSinglePartment(IKartMaterial.PrefabTypeID_SkillPrint), m_pUpgradePrint[nNext]));
            return lst;
        }

        /// <summary>
        /// -1可以升级，0未解锁，1已满级，2玩家等级不足，3技能书不足
        /// </summary>
        public int IsUpgradeable()
        {
            // The checks run in the order of the return codes, so a locked skill reports 0 even if
            // level 1 is affordable. The max-level check keeps m_nLevel + 1 inside the arrays for
            // the two lookups after it.
            if (IsLocked())
            {
                return 0;
            }
            if (m_nLevel >= m_nMaxLevel)
            {
                return 1;
            }
            // Example: a skill at level 2 needs m_pUpgradePlayerLv[3] and m_pUpgradePrint[3], the
            // requirements for reaching level 3.
            if (AppConfig.g_pInfo.PlayerLevel < m_pUpgradePlayerLv[m_nLevel + 1])
            {
                return 2;
            }
            if (AppConfig.g_pInfo.GetSkillPrintCnt() < m_pUpgradePrint[m_nLevel + 1])
            {
                return 3;
            }
            return -1;
        }

        public void clrState()
        {
            // Only the player's progress is reset; the table data stays.
            m_nLevel = 0;
            m_bUsing = false;
        }

        public void UnlockFromSrv(short nLevel, bool bUsing)
        {
            // The server's level is stored as given; attribute reads still pass through
            // GetBonusAttribute's clamp.
            m_nLevel = nLevel;
            m_bUsing = bUsing;
        }

        #region 配置表
        public static PlayerSkill[] PrevParse()
        {
            PlayerSkill[] pSkills = new PlayerSkill[g_nSkillCnt];
            for (int i = 0; i < pSkills.Length; i++)
            {
                // TypeID is i + 1, so table SkillIDs 1..5 match these skills; findSkill ignores
                // rows with other ids.
                pSkills[i] = new PlayerSkill(i + 1);
            }
            return pSkills;
        }

        protected static PlayerSkill findSkill(PlayerSkill[] pSkills, GameDataTableParser p, int nRow)
        {
            int nID = int.Parse(p.getItem("SkillID", nRow));
            // Returns null when no skill has that id, and callers skip such rows; a non-numeric
            // SkillID throws in int.Parse.
            return Array.Find(pSkills, (s) => s.TypeID == nID);
        }

        //各技能的最高等级
        protected static int[] maxLevelOfTable(PlayerSkill[] pSkills, GameDataTableParser p, int nLine)
        {
            // pMax is indexed like pSkills, and a skill with no rows keeps 0; for example, rows
            // with Level 1..5 for SkillID 2 give pMax[1] = 5.
            int[] pMax = new int[pSkills.Length];
            for (int i = 0; i < nLine; i++)
            {
                PlayerSkill pSkill = findSkill(pSkills, p, i);
                if (pSkill != null)
                {
                    int nIndex = Array.IndexOf(pSkills, pSkill);
                    pMax[nIndex] = Math.Max(pMax[nIndex], int.Parse(p.getItem("Level", i)));
                }
            }
            return pMax;
        }

        public static void PrevParse_Attribute(PlayerSkill[] pSkills, GameDataTableParser p, int nLine)
        {
            int[] pMax = maxLevelOfTable(pSkills, p, nLine);
            for (int i = 0; i < pSkills.Length; i++)
            {
                // Length is highest level + 1, so a level indexes directly; a level with no row
                // keeps 0.
                pSkills[i].m_pAttributes = new float[pMax[i] + 1];
            }
        }

        public static void ParseLine_Attribute(PlayerSkill[] pSkills, GameDataTableParser p, int nRow, int nLine)
        {
            PlayerSkill pSkill = findSkill(pSkills, p, nRow);
            if (pSkill == null)
            {
                return;
            }
            // Each row overwrites the type, so the skill's last row in the table decides it.
            pSkill.m_nSkillType = int.Parse(p.getItem("SkillType", nRow));
            // Level indexes the array sized from the same table's rows, so the index stays in
            // range when both passes read the same rows.
            pSkill.m_pAttributes[int.Parse(p.getItem("Level", nRow))] = float.Parse(p.getItem("Attribute", nRow));
        }

        public static void PrevParse_UpgradeLevel(PlayerSkill[] pSkills, GameDataTableParser p, int nLine)
        {
            int[] pMax = maxLevelOfTable(pSkills, p, nLine);
            for (int i = 0; i < pSkills.Length; i++)
            {
                pSkills[i].m_pUpgradePrint = new int[pMax[i] + 1];
                pSkills[i].m_pUpgradePlayerLv = new int[pMax[i] + 1];
            }
        }

        public static void ParseLine_UpgradeLevel(PlayerSkill[] pSkills, GameDataTableParser p, int nRow, int nLine)
        {
            PlayerSkill pSkill = findSkill(pSkills, p, nRow);
            if (pSkill == null)
            {
                return;
            }
            int nLevel = int.Parse(p.getItem("Level", nRow));
            pSkill.m_pUpgradePrint[nLevel] = int.Parse(p.getItem("PrintCnt", nRow));
            pSkill.m_pUpgradePlayerLv[nLevel] = int.Parse(p.getItem("PlayerLevel", nRow));
        }

        /// <summary>
        /// 两张表都读完后：最高等级取两表都配置了的等级
        /// </summary>
        public static void EndParse(PlayerSkill[] pSkills)
        {
            foreach (PlayerSkill pSkill in pSkills)
            {
                // Both lengths are highest level + 1, so the smaller one minus 1 is the highest
                // level both tables reach; for example, attributes up to level 6 and upgrades up
                // to level 5 give max level 5.
                pSkill.m_nMaxLevel = Math.Min(pSkill.m_pAttributes.Length, pSkill.m_pUpgradePrint.Length) - 1;
            }
        }
        #endregion
    }
}
