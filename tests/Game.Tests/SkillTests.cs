/*
 * Exercises the skill tab of the player info window, which OpenSkills reaches by booting, opening
 * the window and waiting for the grid. The first test upgrades and equips skills through the
 * client and checks the test server's skills. The second presets server state before boot, so each
 * upgrade is refused on the client and the server stays unchanged.
 */
using System.Linq;
using APP;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SkillTests : BootTest
    {
        const string INFO = "UIRoot/UINormalWindowRoot/PlayerInfo(Clone)/";
        const string GRID = INFO + "SkillInfo/Skill_Scroll_View/Grid/";
        const string TOAST = "UIRoot/UIToast(Clone)/Label";

        void OpenSkills()
        {
            BootToMainMenu();
            Assert.Null(Host.GameHost.Execute("open WindowID_PlayerInfo"));
            // Both the tab and the end of the connection wait are needed before clicking; Skill4
            // appearing marks the grid as filled.
            Assert.True(RunUntil(() => Find(INFO + "Tabs/Skill") != null && Find("UIRoot/UIConnectionWaiting(Clone)") == null));
            Assert.Null(Click(INFO + "Tabs/Skill"));
            Assert.True(RunUntil(() => Find(GRID + "Skill4") != null));
        }

        static string Text(string path)
        {
            GameObject go = Find(path);
            return go == null ? null : go.GetComponent<UILabel>().text;
        }

        static PlayerSkill MySkill(int nId)
        {
            // First throws if the player has no skill with that id.
            return AppConfig.g_pInfo.m_pMySkills.First(s => s.TypeID == nId);
        }

        // the skill tab lists the skills; upgrading one spends its skill books, equipping a race skill takes the
        // place of the other
        [Fact]
        public void SkillIsUpgradedAndAnotherEquipped()
        {
            OpenSkills();
            Assert.Equal("13级解锁", Text(GRID + "Skill2/Locked_Sprite/Label"));
            // In these tests cell SkillN shows the skill with id N+1: Skill0 is id 1, Skill1 is id
            // 2 and Skill3 is id 4.
            Assert.Equal("消耗技能书：2", Text(GRID + "Skill1/Unlocked/Skill_Count_Label"));

            Assert.Null(Click(GRID + "Skill1/Unlocked/Upgrade_Button"));
            Assert.True(RunUntil(() => Text(GRID + "Skill1/Unlocked/Level_Now_Label") == "2"));
            Assert.Equal("拥有技能书：3", Text(INFO + "Blueprint_Button/Name_Label"));
            // Spending the 2 books leaves 3, shown on the blueprint button and held by the client.
            Assert.Equal(3, AppConfig.g_pInfo.GetSkillPrintCnt());

            Assert.Null(Click(GRID + "Skill3/Unlocked/Skill_Use_Toggle"));
            Assert.True(RunUntil(() => MySkill(4).IsUsing() && !MySkill(2).IsUsing()));
            // Gives the toggles time to show the new using flags before they are read.
            Run(0.2f);
            Assert.True(Find(GRID + "Skill3/Unlocked/Skill_Use_Toggle").GetComponent<UIToggle>().value);
            Assert.False(Find(GRID + "Skill1/Unlocked/Skill_Use_Toggle").GetComponent<UIToggle>().value);
            Assert.True(m_pServer.State.Skills.Single(s => s.Id == 4).Using);
            Assert.Null(Find("UIRoot/UIConnectionWaiting(Clone)"));
            Assert.Empty(Debug.Errors);
        }

        // an upgrade past the last level, above the player's level or without the books is refused before asking the server
        [Fact]
        public void UpgradeIsRefusedAtMaxLevelLowPlayerLevelAndFewBooks()
        {
            // Level 7, one book and skill 1 at level 3 set up the three refusals: the last level,
            // a level above the player's, and too few books.
            m_pServer.State.Level = 7;
            m_pServer.State.SkillPrints = 1;
            m_pServer.State.Skills.Single(s => s.Id == 1).Level = 3;
            OpenSkills();

            Assert.Null(Click(GRID + "Skill0/Unlocked/Upgrade_Button"));
            Assert.Equal("已达最大级！", Text(TOAST));
            Assert.Null(Click(GRID + "Skill3/Unlocked/Upgrade_Button"));
            Assert.Equal("玩家等级不足！", Text(TOAST));
            Assert.Null(Click(GRID + "Skill1/Unlocked/Upgrade_Button"));
            Assert.Equal("技能书不足！", Text(TOAST));
            Assert.False(Find(GRID + "Skill1/Unlocked/Upgrade_Button/RedDot").GetComponent<UISprite>().enabled);

            // Half a second would let any sent request reach the server, yet its three levels and
            // its single book are unchanged.
            Run(0.5f);
            Assert.Equal(new short[] { 3, 1, 1 }, m_pServer.State.Skills.Select(s => s.Level).ToArray());
            Assert.Equal(1, m_pServer.State.SkillPrints);
        }
    }
}
