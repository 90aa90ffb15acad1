using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Tables of the config bundles, read by the game's own row classes as AppConfig reads them.
    public class ConfigTableTests : GameTest
    {
        static byte[] TableOf(string strBundle, string strName)
        {
            // The bundles are read from the configBundles folder under EngineLoop.ResPath.
            AssetBundle pBundle = AssetBundle.LoadFromFile(Path.Combine(EngineLoop.ResPath, "configBundles", strBundle));
            // If the asset is missing or is not a TextAsset, this throws a NullReferenceException,
            // so a missing table fails the test.
            return (pBundle.LoadAsset(strName) as TextAsset).bytes;
        }

        // as AppConfig.parse_cfg_EventControl
        static UIMainBtnPosData[] ReadButtons(byte[] pData)
        {
            using (GameDataTableParser p = new GameDataTableParser())
            {
                int nLine, nCol;
                Assert.True(p.ReadTableFromBytes(pData, out nLine, out nCol, false));
                UIMainBtnPosData[] pItems = new UIMainBtnPosData[nLine];
                for (int i = 0; i < nLine; i++)
                {
                    pItems[i] = new UIMainBtnPosData(p, i);
                }
                return pItems;
            }
        }

        // missions: the task table of dt_cfg2 gives the achievements with their chain and rewards.
        [Fact]
        public void TaskTableGivesAchievementsWithTheirNextMissionAndReward()
        {
            AchievementData.Parse_Config_Task(TableOf("dt_cfg2", "Task"));

            AchievementData pFirst = AchievementData.achievements[101];
            Assert.Equal(10, pFirst.target_Num);
            Assert.Equal(102, pFirst.next_MissionId);
            // A chain ends where next_MissionId is 0; here it runs 101 → 102 → end.
            Assert.Equal(0, AchievementData.achievements[pFirst.next_MissionId].next_MissionId);
            Assert.Equal("钻石", AchievementData.achievements[2].reward_Name);
            Assert.Equal(10, AchievementData.achievements[2].reward_Num);
        }

        // start: the main menu buttons of EventControl, in table order, with their switches.
        [Fact]
        public void EventControlGivesTheMainMenuButtons()
        {
            UIMainBtnPosData[] pItems = ReadButtons(TableOf("dt_cfg2", "EventControl"));

            Assert.Equal(5, pItems.Length);
            Assert.Equal("签到", pItems[0].BtnName);
            Assert.Equal(2, pItems[1].DisPlayOrder);
            Assert.True(pItems[0].IsShow);
            Assert.False(pItems[4].IsShow);
        }

        // A table saved by a Windows editor (BOM, CRLF, blank last line) reads the same.
        [Fact]
        public void TableWithBomAndCrlfReadsTheSame()
        {
            // Every \n becomes \r\n, and the extra \r\n adds the blank last line.
            string strText = Encoding.UTF8.GetString(TableOf("dt_cfg2", "EventControl")).Replace("\n", "\r\n") + "\r\n";
            // GetPreamble gives the UTF-8 byte order mark, which is put ahead of the text.
            List<byte> lst = new List<byte>(Encoding.UTF8.GetPreamble());
            lst.AddRange(Encoding.UTF8.GetBytes(strText));

            UIMainBtnPosData[] pItems = ReadButtons(lst.ToArray());

            // The count stays at five, so neither the BOM, the CRs nor the blank line add a row or
            // shift a field.
            Assert.Equal(5, pItems.Length);
            Assert.Equal(1, pItems[0].Id);
            Assert.Equal("btn_youjian", pItems[3].ResourceId);
            Assert.False(pItems[4].IsShow);
        }
    }
}
