// Stand-in for the game's servers: the player's own replies: daily tasks and achievements, the profile (nickname,
// icon), skills, and the newbie-guide steps done. The rules read the client's config tables in res/configBundles/.
using System;
using System.Collections.Generic;
using System.IO;
using APP;

namespace GameServer
{
    public partial class Handlers
    {
        static readonly string[] s_pNameHeads = { "飞驰的", "快乐的", "疾风", "闪耀", "无敌" };
        static readonly string[] s_pNameTails = { "车手", "小五", "车神", "漂移侠", "旋风" };

        void RegisterPlayer()
        {
            Register(11043, FetchAchievement);
            Register(11020, UpgradeSkill);
            Register(11022, EquipSkill);
            Register(11024, ResetUserInfo);
            Register(11049, RandomNickname);
            Register(11104, UnlockUserIcon);
            m_lstLoginPushes.Add(SendTaskList);
        }

        #region 任务和成就
        Dictionary<int, AchievementData> TaskTable()
        {
            int nLine;
            Dictionary<int, AchievementData> dict = new Dictionary<int, AchievementData>();
            using (GameDataTableParser p = ConfigTable("dt_cfg2", "Task", out nLine))
                for (int i = 0; i < nLine; i++)
                {
                    AchievementData pData = new AchievementData(p, i);
                    dict.Add(pData.ID, pData);
                }
            return dict;
        }

        static int TaskState(Achievement a, AchievementData pData)
        {
            if (a.Taken)
                return (int)AchievementItem.ACHIEVEMENT_STATE.ACHIEVEMENT_STAT_TAKED;
            if (a.Progress >= pData.target_Num)
                return (int)AchievementItem.ACHIEVEMENT_STATE.ACHIEVEMENT_STAT_CAN_TAKED;
            return (int)AchievementItem.ACHIEVEMENT_STATE.ACHIEVEMENT_STAT_NONE;
        }

        static void WriteTask(MemoryStream_LittleEndian ms, Achievement a, Dictionary<int, AchievementData> dictTable)
        {
            ms.WriteShort((short)a.Id);
            ms.WriteShort((short)a.Progress);
            ms.WriteByte((byte)TaskState(a, dictTable[a.Id]));
        }

        /// <summary>11045, the daily tasks and the achievements shown now; sent after the login.</summary>
        void SendTaskList(Session pSession)
        {
            PlayerState p = m_pServer.State;
            Dictionary<int, AchievementData> dictTable = TaskTable();
            using (MemoryStream_LittleEndian ms = new MemoryStream_LittleEndian())
            {
                ms.WriteShort((short)p.Tasks.Count);
                foreach (Achievement a in p.Tasks) WriteTask(ms, a, dictTable);
                ms.WriteShort((short)p.Achievements.Count);
                foreach (Achievement a in p.Achievements) WriteTask(ms, a, dictTable);
                pSession.Send(11045, ms.ToArray());
            }
        }

        /// <summary>
        /// 11043 (a task id) → 11044 [ok, id]. A finished task not yet taken gives its reward (the 11029 push), then 11046
        /// tells its new state; an achievement with a next one in the table gives way to it, which keeps the progress made.
        /// </summary>
        void FetchAchievement(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            int nId = pRequest.ReadShort();
            PlayerState p = m_pServer.State;
            Dictionary<int, AchievementData> dictTable = TaskTable();
            Achievement a = p.Tasks.Find(t => t.Id == nId) ?? p.Achievements.Find(t => t.Id == nId);
            bool bOk = a != null && TaskState(a, dictTable[nId]) == (int)AchievementItem.ACHIEVEMENT_STATE.ACHIEVEMENT_STAT_CAN_TAKED;
            using (MemoryStream_LittleEndian ms = new MemoryStream_LittleEndian())
            {
                Records.WriteBool(ms, bOk);
                ms.WriteShort((short)nId);
                pSession.Send(11044, ms.ToArray());
            }
            if (!bOk)
                return;

            AchievementData pData = dictTable[nId];
            a.Taken = true;
            pSession.Send(11029, Records.AssetsChanged(p, p.Give(pData.reward_Type, pData.reward_Num)));

            Achievement pNext = null;
            int nIndex = p.Achievements.IndexOf(a);
            if (nIndex >= 0 && dictTable.ContainsKey(pData.next_MissionId))
            {
                pNext = new Achievement { Id = pData.next_MissionId, Progress = a.Progress };
                p.Achievements[nIndex] = pNext;
            }
            using (MemoryStream_LittleEndian ms = new MemoryStream_LittleEndian())
            {
                WriteTask(ms, a, dictTable);
                Records.WriteBool(ms, pNext != null);
                if (pNext != null)
                    WriteTask(ms, pNext, dictTable);
                pSession.Send(11046, ms.ToArray());
            }
        }
        #endregion

        #region 技能
        /// <summary>The skill books and the player level that level nLevel of a skill asks for; false past its last level.</summary>
        bool SkillUpgradeCost(int nSkillId, int nLevel, out int nPrints, out int nPlayerLevel)
        {
            int nLine;
            nPrints = nPlayerLevel = 0;
            using (GameDataTableParser p = ConfigTable("dt_cfg1", "SkillUpgradeLevel", out nLine))
                for (int i = 0; i < nLine; i++)
                    if (int.Parse(p.getItem("SkillID", i)) == nSkillId && int.Parse(p.getItem("Level", i)) == nLevel)
                    {
                        nPrints = int.Parse(p.getItem("PrintCnt", i));
                        nPlayerLevel = int.Parse(p.getItem("PlayerLevel", i));
                        return true;
                    }
            return false;
        }

        /// <summary>1 for a skill used in the race (one at a time), 0 for a bonus that always works.</summary>
        int SkillType(int nSkillId)
        {
            int nLine;
            using (GameDataTableParser p = ConfigTable("dt_cfg1", "SkillAttributes", out nLine))
                for (int i = 0; i < nLine; i++)
                    if (int.Parse(p.getItem("SkillID", i)) == nSkillId)
                        return int.Parse(p.getItem("SkillType", i));
            return 0;
        }

        /// <summary>11021 / 11023: [skill id, ok]; when ok, the skill books and all skills.</summary>
        static byte[] SkillReply(PlayerState p, int nSkillId, bool bOk)
        {
            using (MemoryStream_LittleEndian ms = new MemoryStream_LittleEndian())
            {
                ms.WriteByte((byte)nSkillId);
                Records.WriteBool(ms, bOk);
                if (bOk)
                    Records.WriteSkills(ms, p);
                return ms.ToArray();
            }
        }

        /// <summary>11020 (a skill id) → 11021: an unlocked skill goes up a level when the player's level and skill books suffice; the books are spent.</summary>
        void UpgradeSkill(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            int nId = pRequest.ReadInt();
            PlayerState p = m_pServer.State;
            Skill pSkill = p.Skills.Find(s => s.Id == nId);
            int nPrints = 0, nPlayerLevel = 0;
            bool bOk = pSkill != null && SkillUpgradeCost(nId, pSkill.Level + 1, out nPrints, out nPlayerLevel)
                && p.Level >= nPlayerLevel && p.SkillPrints >= nPrints;
            if (bOk)
            {
                pSkill.Level++;
                p.SkillPrints -= (short)nPrints;
            }
            pSession.Send(11021, SkillReply(p, nId, bOk));
        }

        /// <summary>11022 (a skill id) → 11023: an unlocked skill is put to use; a race skill takes the place of the other race skill.</summary>
        void EquipSkill(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            int nId = pRequest.ReadInt();
            PlayerState p = m_pServer.State;
            Skill pSkill = p.Skills.Find(s => s.Id == nId);
            if (pSkill != null)
            {
                if (SkillType(nId) == 1)
                    foreach (Skill s in p.Skills)
                        if (SkillType(s.Id) == 1)
                            s.Using = false;
                pSkill.Using = true;
            }
            pSession.Send(11023, SkillReply(p, nId, pSkill != null));
        }
        #endregion

        #region 昵称和头像
        /// <summary>The HeadPortrait rows in order: the client names an icon by its row, and unlocks it by its id.</summary>
        List<IdCnt> IconPrices()
        {
            int nLine;
            List<IdCnt> lst = new List<IdCnt>();
            using (GameDataTableParser p = ConfigTable("dt_cfg1", "HeadPortrait", out nLine))
                for (int i = 0; i < nLine; i++)
                    lst.Add(new IdCnt { Id = int.Parse(p.getItem("id", i)), Cnt = int.Parse(p.getItem("Price", i)) });
            return lst;
        }

        static bool IsIconUnlocked(PlayerState p, IdCnt pIcon)
        {
            return pIcon.Cnt == 0 || p.UnlockedIcons.Contains(pIcon.Id);
        }

        /// <summary>
        /// 11024 [n, n × (type; 1 nickname, 2 icon row, 3 phone)] → 11025 with the changes made: a nickname that is not
        /// empty, an icon that is unlocked.
        /// </summary>
        void ResetUserInfo(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            PlayerState p = m_pServer.State;
            List<IdCnt> lstIcons = IconPrices();
            int n = pRequest.ReadShort();
            using (MemoryStream_LittleEndian ms = new MemoryStream_LittleEndian())
            {
                short nDone = 0;
                for (int i = 0; i < n; i++)
                {
                    int nType = pRequest.ReadByte();
                    if (nType == 1)
                    {
                        string strName = pRequest.ReadUTF8String().Trim();
                        if (strName.Length == 0)
                            continue;
                        p.Nickname = strName;
                        ms.WriteByte(1);
                        ms.WriteUTF8String(strName);
                    }
                    else if (nType == 2)
                    {
                        int nIcon = pRequest.ReadByte();
                        if (nIcon >= lstIcons.Count || !IsIconUnlocked(p, lstIcons[nIcon]))
                            continue;
                        p.Icon = nIcon;
                        ms.WriteByte(2);
                        ms.WriteByte((byte)nIcon);
                        ms.WriteUTF8String("");
                    }
                    else if (nType == 3)
                    {
                        p.Phone = pRequest.ReadUTF8String();
                        ms.WriteByte(3);
                        ms.WriteByte(0);
                        ms.WriteUTF8String(p.Phone);
                    }
                    else
                        break;
                    nDone++;
                }
                byte[] pChanges = ms.ToArray();
                using (MemoryStream_LittleEndian pReply = new MemoryStream_LittleEndian())
                {
                    pReply.WriteShort(nDone);
                    pReply.WriteBytes(pChanges);
                    pSession.Send(11025, pReply.ToArray());
                }
            }
        }

        /// <summary>11049 → 11050, a nickname made up at random.</summary>
        void RandomNickname(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            using (MemoryStream_LittleEndian ms = new MemoryStream_LittleEndian())
            {
                ms.WriteUTF8String(s_pNameHeads[m_pRandom.Next(s_pNameHeads.Length)] + s_pNameTails[m_pRandom.Next(s_pNameTails.Length)]);
                pSession.Send(11050, ms.ToArray());
            }
        }

        /// <summary>11104 (an icon id) → 11105 [ok, id, or else the reason]: a locked icon is bought with golden flowers, then the 11029 push.</summary>
        void UnlockUserIcon(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            int nId = pRequest.ReadInt();
            PlayerState p = m_pServer.State;
            IdCnt pIcon = IconPrices().Find(i => i.Id == nId);
            string strErr = null;
            if (pIcon == null)
                strErr = "没有这个头像";
            else if (IsIconUnlocked(p, pIcon))
                strErr = "头像已解锁";
            else if (p.Money.GoldenFlowers < pIcon.Cnt)
                strErr = "金花不足";
            else
            {
                p.Money.GoldenFlowers -= pIcon.Cnt;
                p.UnlockedIcons.Add(nId);
            }
            using (MemoryStream_LittleEndian ms = new MemoryStream_LittleEndian())
            {
                Records.WriteBool(ms, strErr == null);
                ms.WriteInt(nId);
                if (strErr != null)
                    ms.WriteUTF8String(strErr);
                pSession.Send(11105, ms.ToArray());
            }
            if (strErr == null)
                pSession.Send(11029, Records.AssetsChanged(p, Records.Changed.None));
        }
        #endregion
    }
}
