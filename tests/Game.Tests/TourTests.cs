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

        public TourTests()
        {
            BootToMainMenu();
        }

        static string Text(string path)
        {
            GameObject go = Find(path);
            return go == null ? null : go.GetComponent<UILabel>().text;
        }

        static string Sprite(string path)
        {
            return Find(path).GetComponent<UISprite>().spriteName;
        }

        // J30: the city tour opens from the activity list on the stage my points reach; that stage enters its match, the
        // others don't; the score board ranks the tour points, the rewards go by rank
        [Fact]
        public void TourOpensOnTheStageMyPointsReach()
        {
            Assert.Null(Host.GameHost.Execute("open WindowID_ActivityCompetition"));
            Assert.True(RunUntil(() => Find(POP + "ActivityCompetition(Clone)/ActGrid/ActItem0/SignUpButton") != null));
            Assert.Equal("城市巡回赛", Text(POP + "ActivityCompetition(Clone)/ActGrid/ActItem0/NameLabel"));
            Assert.Null(Click(POP + "ActivityCompetition(Clone)/ActGrid/ActItem0/SignUpButton"));
            Assert.True(RunUntil(() => Find(TOUR + "BtnTour2") != null && Sprite(TOUR + "BtnTour2") == "car_olx_chengshi_anniu0"));
            Assert.Equal("car_olx_chengshi_anniu1", Sprite(TOUR + "BtnTour1"));
            Assert.Equal("car_olx_chengshi_anniu1", Sprite(TOUR + "BtnTour3"));
            Assert.Null(Find(TOUR + "EntrySuccess"));

            Assert.Null(Click(TOUR + "BtnTour3"));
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
            m_pServer.State.Scores["xunhuisai"] = 1200;
            int nCoins = AppConfig.g_pInfo.CoinCnt;
            Assert.Null(Host.GameHost.Execute("open WindowID_TourMatch"));
            Assert.True(RunUntil(() => Find(TOUR + "EntrySuccess") != null));
            Assert.Equal("恭喜您获得[F9D801FF]巡回赛第3站[-]挑战资格，您离大奖又近了一步了", Text(TOUR + "EntrySuccess/LabelTip"));
            Assert.Equal("3000", Text(TOUR + "EntrySuccess/Num_Label"));
            Assert.Equal("car_olx_chengshi_anniu0", Sprite(TOUR + "BtnTour3"));
            Assert.True(RunUntil(() => AppConfig.g_pInfo.CoinCnt == nCoins + 3000));
            Assert.True(RunUntil(() => Find(TOUR + "EntrySuccess") == null));

            Assert.Null(Click(TOUR + "BtnClose"));
            Assert.Null(Host.GameHost.Execute("open WindowID_TourMatch"));
            RunUntil(() => false, 1f);
            Assert.Equal("car_olx_chengshi_anniu0", Sprite(TOUR + "BtnTour3"));
            Assert.Equal(nCoins + 3000, AppConfig.g_pInfo.CoinCnt);
            Assert.Equal(2, m_pServer.State.Compete.TourStage);
        }

        // J30: after a race (as the race leaves it: its scene's item manager, the room, the results, the points the
        // server added), the tour result, the eliminated (each time) and the final windows show the outcome and lead back to the menu
        [Fact]
        public void RaceEndWindowsShowTheOutcomeAndLeadBackToTheMenu()
        {
            AppConfig app = AppConfig.g_pInfo;
            new GameObject("RoadItemManager").AddComponent<RoadItemManager>();
            MatchedRacerInfo me = app.MkMyMatchInfo(null);
            MatchedRacerInfo other = new MatchedRacerInfo { strRacerID = "100004", content = me.content };
            other.content.strNickName = "风驰";
            app.pCurrentRoom = new MatchedRoomInfo { strRoomID = "room-2", strArenaID = "xunhuisai_2", pRacers = new[] { other, me } };
            app.pCurrentReward = new[]
            {
                new RewardData { strRacerID = "100004", nRacerIndexInRoom = 0, nMillisecond = 61250, nPoint = 60, nRewardExp = 30 },
                new RewardData { strRacerID = me.strRacerID, nRacerIndexInRoom = 1, nMillisecond = 63500, nPoint = 40, nRewardExp = 20, nRewardType = 500 },
            };
            m_pServer.State.Scores["xunhuisai"] += 40;

            const string RESULT = "UIRoot/UINormalWindowRoot/EntryTourMatchResult(Clone)/";
            UIManager.GetInstance().ShowWindow(WindowID.WindowID_EntryTourMatchResult);
            Assert.True(RunUntil(() => Text(RESULT + "LabelTotal") == "当前积分：  860   [FFB600FF]+40[-]"));
            Assert.Equal("风驰", Text(RESULT + "Scroll View/Grid/Item0/Name_Label"));
            Assert.Null(Find(RESULT + "Scroll View/Grid/Item0/Self_Sprite"));
            Assert.Equal("40", Text(RESULT + "Scroll View/Grid/Item1/Score_Label"));
            Assert.Equal("500", Text(RESULT + "Scroll View/Grid/Item1/Reward_Label"));
            Assert.NotNull(Find(RESULT + "Scroll View/Grid/Item1/Self_Sprite"));
            Assert.Null(Click(RESULT + "BtnClose"));
            Assert.True(RunUntil(() => MainMenuShown() && Find(RESULT + "LabelTotal") == null));

            for (int i = 0; i < 2; i++)
            {
                new GameObject("RoadItemManager").AddComponent<RoadItemManager>();
                UIManager.GetInstance().ShowWindow(WindowID.WindowID_EntryWaitFailed);
                Assert.Null(Click("UIRoot/UINormalWindowRoot/EntryWaitFailed(Clone)/BtnClose"));
                Assert.True(RunUntil(() => MainMenuShown() && Find("UIRoot/UINormalWindowRoot/EntryWaitFailed(Clone)") == null));
            }

            new GameObject("RoadItemManager").AddComponent<RoadItemManager>();
            UIEntrySuccess success = UIManager.GetInstance().ShowWindow(WindowID.WindowID_EntrySuccess) as UIEntrySuccess;
            success.Init(0, app.challengeMatchList[0]);
            Assert.Equal("car_olx_shangjinjiesuan_1", Sprite(POP + "EntrySuccess(Clone)/Rank_Sprite"));
            Assert.Equal("500", Text(POP + "EntrySuccess(Clone)/Num_Label2"));
            Assert.Equal("经验: 50", Text(POP + "EntrySuccess(Clone)/Exp_Label"));
            Assert.Null(Click(POP + "EntrySuccess(Clone)/BtnClose"));
            Assert.True(RunUntil(() => MainMenuShown() && Find(POP + "EntrySuccess(Clone)") == null));
            Assert.Empty(Debug.Errors);
        }
    }
}
