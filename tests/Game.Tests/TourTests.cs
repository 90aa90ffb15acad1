using APP;
using TinyFrameWork;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TourTests : BootTest
    {
        const string POP = "UIRoot/UIPopUpWindowRoot/";
        const string TOUR = POP + "TourMatch(Clone)/";

        /// <summary>
        /// xUnit makes a new instance for each Fact, so every test here starts from a freshly
        /// booted main menu.
        /// </summary>
        public TourTests()
        {
            BootToMainMenu();
        }

        static string Text(string path)
        {
            GameObject go = Find(path);
            // A missing label gives null instead of throwing, so RunUntil conditions can poll it
            // before the window exists.
            return go == null ? null : go.GetComponent<UILabel>().text;
        }

        static string Sprite(string path)
        {
            // Throws when the object is missing; callers check Find first, as the waits on
            // BtnTour2 do.
            return Find(path).GetComponent<UISprite>().spriteName;
        }

        // the city tour opens from the activity list on the stage my points reach; that stage enters its match, the
        // others don't; the score board ranks the tour points, the rewards go by rank
        [Fact]
        public void TourOpensOnTheStageMyPointsReach()
        {
            Assert.Null(Host.GameHost.Execute("open WindowID_ActivityCompetition"));
            Assert.True(RunUntil(() => Find(POP + "ActivityCompetition(Clone)/ActGrid/ActItem0/SignUpButton") != null));
            Assert.Equal("城市巡回赛", Text(POP + "ActivityCompetition(Clone)/ActGrid/ActItem0/NameLabel"));
            Assert.Null(Click(POP + "ActivityCompetition(Clone)/ActGrid/ActItem0/SignUpButton"));
            // The player's 860 tour points reach stage 2 only, so only its button has the anniu0
            // sprite, and no unlock notice shows.
            Assert.True(RunUntil(() => Find(TOUR + "BtnTour2") != null && Sprite(TOUR + "BtnTour2") == "car_olx_chengshi_anniu0"));
            Assert.Equal("car_olx_chengshi_anniu1", Sprite(TOUR + "BtnTour1"));
            Assert.Equal("car_olx_chengshi_anniu1", Sprite(TOUR + "BtnTour3"));
            Assert.Null(Find(TOUR + "EntrySuccess"));

            Assert.Null(Click(TOUR + "BtnTour3"));
            // Stage 3 needs 1000 points; 860 falls short, so its button only shows a toast.
            Assert.True(RunUntil(() => Text("UIRoot/UIToast(Clone)/Label") == "需 1000积分方可进入"));
            Assert.Null(Click(TOUR + "BtnTour2"));
            Assert.True(RunUntil(() => Find(POP + "Entry(Clone)/LabelTitle") != null));
            Assert.Equal("巡回赛第2站", Text(POP + "Entry(Clone)/LabelTitle"));
            Assert.Null(Find(POP + "Entry(Clone)/BtnRecord"));
            Assert.Null(Click(POP + "Entry(Clone)/BtnClose"));

            Assert.Null(Click(TOUR + "BtnScore"));
            Assert.True(RunUntil(() => Text(POP + "EntryScore(Clone)/Rank_Label") == "3"));
            Assert.True(RunUntil(() => Find(POP + "EntryScore(Clone)/Scroll View/Grid/Item3") != null));
            Assert.Equal("car_olx_xinxi_dengjishu1", Sprite(POP + "EntryScore(Clone)/Scroll View/Grid/Item0/Num_Sprite"));
            Assert.Equal("风驰", Text(POP + "EntryScore(Clone)/Scroll View/Grid/Item0/Name_Label"));
            Assert.Equal("860", Text(POP + "EntryScore(Clone)/Score_Label"));
            Assert.Null(Click(POP + "EntryScore(Clone)/BtnClose"));

            Assert.Null(Click(TOUR + "BtnReward"));
            Assert.StartsWith("钻石 +50    金币 +10000", Text(POP + "EntryReward(Clone)/Scroll View/Grid/Item0/Name_Label"));
            Assert.Empty(Debug.Errors);
        }

        // points that reach the next stage unlock it once, with its stage rewards
        [Fact]
        public void ReachingTheNextStageUnlocksItWithItsRewards()
        {
            // 1200 passes stage 3's 1000 points. It is set before the window opens, so the
            // window's first load sees it and unlocks that stage.
            m_pServer.State.Scores["xunhuisai"] = 1200;
            int nCoins = AppConfig.g_pInfo.CoinCnt;
            Assert.Null(Host.GameHost.Execute("open WindowID_TourMatch"));
            Assert.True(RunUntil(() => Find(TOUR + "EntrySuccess") != null));
            Assert.Equal("恭喜您获得[F9D801FF]巡回赛第3站[-]挑战资格，您离大奖又近了一步了", Text(TOUR + "EntrySuccess/LabelTip"));
            Assert.Equal("3000", Text(TOUR + "EntrySuccess/Num_Label"));
            Assert.Equal("car_olx_chengshi_anniu0", Sprite(TOUR + "BtnTour3"));
            // Stage 3's reward of 3000 coins reaches the client's count, e.g. 5000 becomes 8000.
            Assert.True(RunUntil(() => AppConfig.g_pInfo.CoinCnt == nCoins + 3000));
            Assert.True(RunUntil(() => Find(TOUR + "EntrySuccess") == null));

            Assert.Null(Click(TOUR + "BtnClose"));
            Assert.Null(Host.GameHost.Execute("open WindowID_TourMatch"));
            // Only runs the loop for a second, its result ignored, giving a repeated unlock or
            // reward time to show if it would.
            RunUntil(() => false, 1f);
            Assert.Equal("car_olx_chengshi_anniu0", Sprite(TOUR + "BtnTour3"));
            // Reopening grants nothing again: the coins stay at the first reward's total.
            Assert.Equal(nCoins + 3000, AppConfig.g_pInfo.CoinCnt);
            Assert.Equal(2, m_pServer.State.Compete.TourStage);
        }

        // the server's delays kept short; past the newbie guide's race steps, whose popups are the tutorial's
        void QuickRaces(int nRivals)
        {
            m_pServer.Handlers.JoinDelayMs = 500;
            m_pServer.Handlers.MatchDelayMs = 300;
            m_pServer.Handlers.RoundWaitMs = 300;
            m_pServer.Handlers.Rivals = nRivals;
            AppConfig.g_pInfo.setFishLocalGuiFlg(9);
            AppConfig.g_pInfo.setFishLocalGuiFlg(20);
        }

        // a tour stage joined from its entry takes its fee, races against the server's AI and shows the tour result:
        // each racer's points, my points added to the tour's board; it leads back to the menu
        [Fact]
        public void ATourStageIsRacedToItsResult()
        {
            QuickRaces(1);
            Assert.Null(Host.GameHost.Execute("open WindowID_TourMatch"));
            Assert.True(RunUntil(() => Find(TOUR + "BtnTour2") != null && Sprite(TOUR + "BtnTour2") == "car_olx_chengshi_anniu0"));
            Assert.Null(Click(TOUR + "BtnTour2"));
            Assert.True(RunUntil(() => Find(POP + "Entry(Clone)/BtnEntry") != null));
            Assert.Null(Click(POP + "Entry(Clone)/BtnEntry"));

            const string RESULT = "UIRoot/UINormalWindowRoot/EntryTourMatchResult(Clone)/";
            // The label can exist before it is filled, so the wait also needs non-empty text; up
            // to 90 for the whole race.
            Assert.True(RunUntil(() => Find(RESULT + "LabelTotal") != null && Text(RESULT + "LabelTotal") != "", 90));
            Assert.Equal("xunhuisai_2", AppConfig.g_pInfo.pCurrentRoom.strArenaID);
            // The player's index in pCurrentReward is the finishing place: first gets 3 points,
            // second gets 2.
            int nMine = System.Array.FindIndex(AppConfig.g_pInfo.pCurrentReward, r => r.strRacerID == m_pServer.State.UserId);
            int nPoints = new[] { 3, 2 }[nMine];
            // For example, second place leaves the board at 860 + 2 = 862.
            Assert.Equal(860 + nPoints, m_pServer.State.Scores["xunhuisai"]);
            Assert.Equal(string.Format("当前积分：  860   [FFB600FF]+{0}[-]", nPoints), Text(RESULT + "LabelTotal"));
            Assert.Equal(nPoints.ToString(), Text(RESULT + "Scroll View/Grid/Item" + nMine + "/Score_Label"));
            Assert.NotNull(Find(RESULT + "Scroll View/Grid/Item" + nMine + "/Self_Sprite"));
            // Coins start at 5000, the stage fee is 400, and the place pays 1000 or 500; first
            // place gives 5600.
            Assert.Equal(5000 - 400 + new[] { 1000, 500 }[nMine], m_pServer.State.Money.Coins);

            Assert.Null(Click(RESULT + "BtnClose"));
            Assert.True(RunUntil(() => MainMenuShown() && Find(RESULT + "LabelTotal") == null, 20));
        }

        // a round of an elimination match lost (only the first of a room under four goes on) shows the eliminated
        // window, which leads back to the menu; the match is over for the player. The rounds are races against the AI:
        // when the player wins them all, the final's window leads back and the player signs up again
        [Fact]
        public void ARoundLostShowsTheEliminatedWindowAndLeadsBackToTheMenu()
        {
            QuickRaces(2);
            // Enough coins for the fees of repeated sign-ups across the loop.
            m_pServer.State.Money.Coins = 20000;
            const string FAILED = "UIRoot/UINormalWindowRoot/EntryWaitFailed(Clone)";
            const string SUCCESS = POP + "EntrySuccess(Clone)/BtnClose";
            // At most five matches; a won match returns to the menu and signs up again, and the
            // loop stops once the eliminated window shows.
            for (int i = 0; i < 5 && Find(FAILED) == null; i++)
            {
                Assert.Null(Host.GameHost.Execute("open WindowID_ActivityCompetition"));
                Assert.True(RunUntil(() => Find(POP + "ActivityCompetition(Clone)/ActGrid/ActItem1/SignUpButton") != null));
                Assert.Null(Click(POP + "ActivityCompetition(Clone)/ActGrid/ActItem1/SignUpButton"));
                Assert.True(RunUntil(() => Find(POP + "Entry(Clone)/BtnEntry") != null));
                Assert.Null(Click(POP + "Entry(Clone)/BtnEntry"));
                // Either ending ends the wait, up to 120 for all the rounds of a match.
                Assert.True(RunUntil(() => Find(FAILED + "/BtnClose") != null || Find(SUCCESS) != null, 120));
                if (Find(SUCCESS) != null)
                {
                    Assert.Null(Click(SUCCESS));
                    Assert.True(RunUntil(() => MainMenuShown() && Find(SUCCESS) == null, 20));
                }
            }
            Assert.True(m_pServer.Handlers.Compete.Ended);
            // The match ended before a fourth round, so it ended by elimination.
            Assert.True(m_pServer.Handlers.Compete.Round < 4);
            Assert.Equal(6, m_pServer.State.Compete.Online["c5_huodongsai_2"]);
            Assert.Null(Click(FAILED + "/BtnClose"));
            Assert.True(RunUntil(() => MainMenuShown() && Find(FAILED) == null, 20));
        }
    }
}
