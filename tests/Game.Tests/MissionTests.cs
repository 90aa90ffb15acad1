/*
 * The mission window's daily tasks and achievements, opened through the host's open command after
 * boot. Each test claims the first list item and compares the client's coins, item state and
 * popups with the test server's state. The item's child sprite tells its state: bgCompleteSprite
 * before a claim, bgTakeOverSprite once taken, and bgIngSprite for an achievement still in
 * progress.
 */
using APP;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MissionTests : BootTest
    {
        const string MISSION = "UIRoot/UINormalWindowRoot/Mission(Clone)/";
        const string ITEM0 = MISSION + "List/Grid/Item0/Icon_Sprite/";
        const string TOAST = "UIRoot/UIToast(Clone)/Label";

        /// <summary>
        /// Boots, asserts the host's open command returns null, then waits for the first item's
        /// icon, so every test starts with the list filled.
        /// </summary>
        void OpenMissions()
        {
            BootToMainMenu();
            Assert.Null(Host.GameHost.Execute("open WindowID_Mission"));
            Assert.True(RunUntil(() => Find(ITEM0) != null));
        }

        /// <summary>
        /// Returns null for a missing object, so RunUntil conditions can poll a label that is not
        /// built yet without throwing.
        /// </summary>
        static string Text(string path)
        {
            GameObject go = Find(path);
            return go == null ? null : go.GetComponent<UILabel>().text;
        }

        // a finished daily task is claimed with its button: the coins rise by its reward, the reward popup shows it,
        // and the task turns to taken
        [Fact]
        public void ClaimingAFinishedTaskGivesItsReward()
        {
            OpenMissions();
            // Read before the claim so the reward is checked as a difference: the task's reward of
            // 1000 must land on top of whatever the player held.
            int nCoins = AppConfig.g_pInfo.CoinCnt;
            Assert.Equal("完成3场比赛(3/3)", Text(ITEM0 + "bgCompleteSprite/Name_Label"));
            // The red dot on Tab1 marks a claim waiting in the daily tab.
            Assert.True(Find(MISSION + "Tab1/RedDot").GetComponent<UISprite>().enabled);

            Assert.Null(Click(ITEM0 + "bgCompleteSprite/ClaimState"));
            // The claim goes through the server, so the test waits for the taken sprite before
            // checking the coins.
            Assert.True(RunUntil(() => Find(ITEM0 + "bgTakeOverSprite") != null));
            Assert.True(RunUntil(() => AppConfig.g_pInfo.CoinCnt == nCoins + 1000));
            Assert.Equal("金币", Text("UIRoot/UIPopUpWindowRoot/Reward(Clone)/Panel_Nomal/RewardList/Grid/RewardItem0/Name_Label"));
            Assert.Null(Find(ITEM0 + "bgCompleteSprite"));
            Assert.Null(Find("UIRoot/UIConnectionWaiting(Clone)"));
            Assert.True(m_pServer.State.Tasks[0].Taken);

            Assert.Null(Click("UIRoot/UIPopUpWindowRoot/Reward(Clone)/Continue_Button"));
            RunUntil(() => true);
            Assert.Null(Find("UIRoot/UIPopUpWindowRoot/Reward(Clone)"));
            Assert.Empty(Debug.Errors);
        }

        // a claimed achievement gives way to the next one of its chain, which keeps the progress made
        [Fact]
        public void ClaimedAchievementGivesWayToTheNextKeepingTheProgress()
        {
            OpenMissions();
            Assert.Null(Click(MISSION + "Tab2"));
            // Tab2 holds the achievements; its first item must show the chain's first step done at
            // 10 of 10.
            Assert.True(RunUntil(() => Text(ITEM0 + "bgCompleteSprite/Name_Label") == "累计完成10场比赛(10/10)"));

            Assert.Null(Click(ITEM0 + "bgCompleteSprite/ClaimState"));
            // The same slot now holds the next step, with the 10 already made carried over against
            // its new target of 50.
            Assert.True(RunUntil(() => Text(ITEM0 + "bgIngSprite/Name_Label") == "累计完成50场比赛(10/50)"));
            Assert.Equal(102, AppConfig.g_pInfo.GetAchievementList()[0].nTypeID);
        }

        // a claim the server refuses (taken meanwhile) gives nothing and says so
        [Fact]
        public void RefusedClaimGivesNothing()
        {
            OpenMissions();
            int nCoins = AppConfig.g_pInfo.CoinCnt;
            // Marks the task taken on the server only, under the state's lock, so the client still
            // shows it claimable and the server refuses the claim.
            lock (m_pServer.State) m_pServer.State.Tasks[0].Taken = true;

            Assert.Null(Click(ITEM0 + "bgCompleteSprite/ClaimState"));
            Assert.True(RunUntil(() => Text(TOAST) == "领取失败"));
            // Half a second more, so a reward that arrived late would still show in the coins
            // compared next.
            Run(0.5f);
            Assert.Equal(nCoins, AppConfig.g_pInfo.CoinCnt);
            Assert.Null(Find("UIRoot/UIPopUpWindowRoot/Reward(Clone)"));
        }
    }
}
