using APP;
using TinyFrameWork;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class GrandPrixTests : BootTest
    {
        const string PRIX = "UIRoot/UINormalWindowRoot/RewardGame(Clone)/";
        const string REWARD = "UIRoot/UIPopUpWindowRoot/Reward(Clone)/";

        static string Text(string path)
        {
            GameObject go = Find(path);
            return go == null ? null : go.GetComponent<UILabel>().text;
        }

        // once the grand prix state has come after the login
        void OpenGrandPrix()
        {
            // IsEnabled is set once the grand prix state arrives after login. The window is opened
            // only after that.
            Assert.True(RunUntil(() => AppConfig.g_pInfo.m_pGPrixConfig.IsEnabled));
            Assert.Null(Host.GameHost.Execute("open WindowID_RewardGame"));
            // Rows 0 to 3 must exist, so wait for the fourth one.
            Assert.True(RunUntil(() => Find(PRIX + "RewardGrid/NewUIRewardGameRankItem(Clone)3") != null));
        }

        // collects the next reward through the window's buttons and the reward popup
        void CollectNext()
        {
            // Collecting takes the window's button and then the big-reward button under
            // GetBigRewardObj.
            Assert.Null(Click(PRIX + "GetRewardButton"));
            Assert.Null(Click(PRIX + "GetBigRewardObj/CurGetRewardButton"));
            Assert.True(RunUntil(() => Find(REWARD + "Continue_Button") != null));
        }

        // the grand prix ranks the tickets and shows mine; each reward my tickets reach is collected in turn, the
        // button goes when none is left; joining asks the match server for the grand prix arena
        [Fact]
        public void TicketsRankAndCollectEachRewardTheyReach()
        {
            BootToMainMenu();
            OpenGrandPrix();
            // 60 tickets puts me second, behind the 80 of the first row.
            Assert.True(RunUntil(() => Text(PRIX + "MyTicket") == "60"));
            Assert.Equal("2", Text(PRIX + "MyRankLabel"));
            Assert.Equal("风驰", Text(PRIX + "RewardGrid/NewUIRewardGameRankItem(Clone)0/NameLabel"));
            Assert.Equal("80", Text(PRIX + "RewardGrid/NewUIRewardGameRankItem(Clone)0/TicketLabel"));
            Assert.Equal("深圳", Text(PRIX + "RewardGrid/NewUIRewardGameRankItem(Clone)1/AreaLabel"));

            int nCoins = AppConfig.g_pInfo.CoinCnt;
            CollectNext();
            // The first reward is at 10 tickets and gives 5000 coins.
            Assert.Equal("累计奖券数量已达到[FF000FFF]10[-],恭喜您获得：", Text(REWARD + "Panel_Nomal/Panel_Title_Label"));
            Assert.True(RunUntil(() => AppConfig.g_pInfo.CoinCnt == nCoins + 5000));
            Assert.Null(Click(REWARD + "Continue_Button"));
            Assert.Null(Find(REWARD + "Continue_Button"));
            Assert.NotNull(Find(PRIX + "GetRewardButton"));

            int nDiamonds = AppConfig.g_pInfo.DiamondCnt;
            CollectNext();
            // The second reward gives 50 diamonds. The next stage needs 100 tickets, which 60 does
            // not reach, so the button goes.
            Assert.Equal("累积奖券数量达到[FF000FFF]100[-],可领取下阶段奖励", Text(REWARD + "Panel_Nomal/DownLabel"));
            Assert.True(RunUntil(() => AppConfig.g_pInfo.DiamondCnt == nDiamonds + 50));
            Assert.Null(Click(REWARD + "Continue_Button"));
            Assert.Null(Find(PRIX + "GetRewardButton"));
            // The server records rewards 1 and 2 as fetched.
            Assert.Equal(new[] { 1, 2 }, m_pServer.State.Compete.GrandPrixFetched);
            Assert.Empty(Debug.Errors);

            // the race side takes over from here: the match server gets the grand prix arena
            Assert.Null(Click(PRIX + "JoinButton"));
            // Room stays null until the match server gets the join.
            Assert.True(RunUntil(() => m_pServer.Handlers.Room != null && m_pServer.Handlers.Room.Arena.IsGrandPrix()));
        }

        // a collected reward stays collected when I log in again; a reward my tickets don't reach is not offered
        [Fact]
        public void CollectedRewardStaysCollectedAndUnreachedIsNotOffered()
        {
            // 30 tickets reach the first reward at 10 but not the second, which 60 reached in the
            // test above.
            m_pServer.State.Money.Ticks = 30;
            BootToMainMenu();
            OpenGrandPrix();
            CollectNext();
            Assert.Null(Click(REWARD + "Continue_Button"));
            Assert.Null(Find(PRIX + "GetRewardButton"));

            FreshProcess();
            Host.GameHost.BuildFirstScene();
            Assert.True(RunUntil(MainMenuShown));
            OpenGrandPrix();
            Assert.Null(Find(PRIX + "GetRewardButton"));
            // No reward is both reached and uncollected.
            Assert.Null(AppConfig.g_pInfo.m_pGPrixConfig.GetFirstFetchableReward());
            Assert.Equal(new[] { 1 }, m_pServer.State.Compete.GrandPrixFetched);
        }
    }
}
