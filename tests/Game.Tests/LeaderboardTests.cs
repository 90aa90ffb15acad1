using APP;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LeaderboardTests : BootTest
    {
        const string BOARD = "UIRoot/UINormalWindowRoot/UILeaderboard(Clone)/";

        /// <summary>
        /// Returns null for a missing object, so waits can poll paths that are not built yet.
        /// </summary>
        static string Text(string path)
        {
            GameObject go = Find(path);
            return go == null ? null : go.GetComponent<UILabel>().text;
        }

        // the power board opens with the best first and my place; the wealth tab ranks my coins; the friends tab lists my friends
        [Fact]
        public void BoardsRankThePlayersAndShowMyPlace()
        {
            BootToMainMenu();
            Assert.Null(Host.GameHost.Execute("open WindowID_UILeaderboard"));
            // Waits for both my place and a fourth row, since the list and the self label can
            // arrive at different frames.
            Assert.True(RunUntil(() => Text(BOARD + "Self_Label") == "3" && Find(BOARD + "Scroll View/Grid/Item3") != null));
            Assert.Equal("竞技力", Text(BOARD + "Title_Sprite/Type_Label"));
            Assert.NotNull(Find(BOARD + "Scroll View/Grid/Item0/RankSprite0"));
            // The top rank shows a sprite instead of a number label.
            Assert.Null(Find(BOARD + "Scroll View/Grid/Item0/Rank_Label"));
            Assert.Equal("风驰", Text(BOARD + "Scroll View/Grid/Item0/Name_Label"));
            Assert.Equal("1900", Text(BOARD + "Scroll View/Grid/Item0/Score_Label"));
            Assert.Equal("4", Text(BOARD + "Scroll View/Grid/Item3/Rank_Label"));

            Assert.Null(Click(BOARD + "Tabs/Tab1"));
            // On the wealth board my row is third, and its score must equal my coin count.
            Assert.True(RunUntil(() => Text(BOARD + "Scroll View/Grid/Item2/Score_Label") == AppConfig.g_pInfo.CoinCnt.ToString()));
            Assert.Equal("财富", Text(BOARD + "Title_Sprite/Type_Label"));
            Assert.Equal("小五车手", Text(BOARD + "Scroll View/Grid/Item2/Name_Label"));

            Assert.Null(Click(BOARD + "Tabs/Tab3"));
            // The friends tab hides my place and the main list and shows a separate friend list.
            Assert.Null(Find(BOARD + "Self_Label"));
            Assert.Null(Find(BOARD + "Scroll View"));
            Assert.NotNull(Find(BOARD + "Friend_Scroll View"));
            // The friend list has exactly as many entries as the client's sorted friend list.
            Assert.Equal(AppConfig.g_pInfo.GetSortedFriendLst_Power().Count, Find(BOARD + "Friend_Scroll View").GetComponent<UIList>().Count);
        }

        // a player with no score on a board is not ranked there
        [Fact]
        public void PlayerWithoutAScoreIsNotOnTheBoard()
        {
            // Removing the score before boot means the client never receives a power score for me.
            m_pServer.State.Scores.Remove("pow");
            BootToMainMenu();
            Assert.Null(Host.GameHost.Execute("open WindowID_UILeaderboard"));
            // Without a score, my place shows the unranked text.
            Assert.True(RunUntil(() => Text(BOARD + "Self_Label") == "未上榜"));
            // Three players remain, so the others close up and the third row shows the next player
            // in order.
            Assert.True(RunUntil(() => Find(BOARD + "Scroll View").GetComponent<UIList>().Count == 3));
            Assert.Equal("漂移王", Text(BOARD + "Scroll View/Grid/Item2/Name_Label"));
        }
    }
}
