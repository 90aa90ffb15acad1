using System;
using APP;
using Host;
using TinyFrameWork;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // arena and matching, race, results: from the lobby as a player goes, against the server's AI rivals
    public class RaceTests : BootTest
    {
        const string ARENA = "UIRoot/UINormalWindowRoot/Arena(Clone)/";
        /// <summary>
        /// Room cards are told apart by "#n" appended to this path.
        /// </summary>
        const string ROOM = ARENA + "item/scrollview/Grid/NewUIArenaRommItem(Clone)";
        const string MATCHING = "UIRoot/UINormalWindowRoot/Matching(Clone)/";
        const string HUD = "UIRoot/UINormalWindowRoot/InGame(Clone)/";
        const string RESULT = "UIRoot/UINormalWindowRoot/NewUIMatchResult(Clone)/";

        public RaceTests()
        {
            // The server's matching delay is shortened to 300 ms for these tests. The cancel test
            // raises it again.
            m_pServer.Handlers.MatchDelayMs = 300;
        }

        static string Text(string path)
        {
            return GameHost.Find(path).GetComponent<UILabel>().text;
        }

        // the arena, a room chosen by its card (#1 the practice room, #2 the rookie room)
        void ChooseRoom(int nCard)
        {
            Assert.Null(GameHost.Execute("open WindowID_Arena"));
            Assert.True(RunUntil(() => Find(ARENA + "BtnStart") != null));
            Assert.Null(Click(ROOM + "#" + nCard + "/background"));
        }

        // from the lobby to the start of a race in that room
        void StartRace(int nCard, int nRivals)
        {
            m_pServer.Handlers.Rivals = nRivals;
            BootToMainMenu();
            // past the newbie guide's race steps (perfect start, full nitro, skill), whose popups are the tutorial's
            AppConfig.g_pInfo.setFishLocalGuiFlg(9);
            AppConfig.g_pInfo.setFishLocalGuiFlg(20);
            ChooseRoom(nCard);
            Assert.Null(Click(ARENA + "BtnStart"));
            // On timeout, the errors logged so far become the failure message.
            Assert.True(RunUntil(() => InGameCtrl.Instance != null && InGameCtrl.Instance.isStartGame, 30),
                string.Join("; ", UnityEngine.Debug.Errors));
        }

        // the rookie room's card shows its fee, rules and who races in it; starting matches a room that fills with the
        // server's rivals, a rival takes the bank, the fee shown is taken, the race scene loads with a kart for each racer
        // and the countdown starts
        [Fact]
        public void MatchingARoomFillsItWithRivalsAndLoadsTheRace()
        {
            // Two rivals, so the room fills with three racers.
            m_pServer.Handlers.Rivals = 2;
            BootToMainMenu();
            ChooseRoom(2);
            RunUntil(() => true);
            Assert.Equal("(需持有[FFFF00FF]100[-]金币方可进入)", Text(ARENA + "bottom/DwObj/NeedCoinLabel"));
            // The rookie room's entry fee of 300, which is taken from the coins further down.
            Assert.Equal("300", Text(ARENA + "EnterMoney"));
            Assert.Equal("当前在线人数：1", Text(ROOM + "#2/peoplenum"));
            Assert.Null(Click(ARENA + "bottom/DwObj/RuleButton"));
            Assert.Equal("比赛规则", Text(ARENA + "RuleObject/title"));
            Assert.StartsWith("1、本场匹配方式为2人、3人、4人随机自由匹配！\n2、本场单局需缴纳参赛费2000金币", Text(ARENA + "RuleObject/content"));

            Assert.Null(Click(ARENA + "BtnStart"));
            // Item0 is the player. Item2 appears once the second rival has joined.
            Assert.True(RunUntil(() => Find(MATCHING + "MatchItemsObject/Item0/hide") != null));
            Assert.Equal(m_pServer.State.Nickname, Text(MATCHING + "MatchItemsObject/Item0/hide/name"));
            Assert.True(RunUntil(() => Find(MATCHING + "MatchItemsObject/Item2/hide") != null));
            Assert.True(RunUntil(() => Text(MATCHING + "uptip-Label") == "匹配成功！正在进入房间"));

            Assert.True(RunUntil(() => InGameCtrl.Instance != null && InGameCtrl.Instance.isStartCountDown, 20));
            // Three karts: the player plus two rivals.
            Assert.Equal(3, InGameCtrl.Instance.carCount);
            Assert.Equal("ai_1", AppConfig.g_pInfo.pCurrentRoom.strBankerID);
            Assert.NotNull(GameObject.Find("CarEmpty/CarReal"));
            Assert.NotNull(GameObject.Find("player1"));
            Assert.True(RunUntil(() => Text(HUD + "CountDown") == "3"));
            // 5000 starting coins less the 300 fee.
            Assert.Equal(5000 - 300, m_pServer.State.Money.Coins);
            // The path's trailing '/' is trimmed so it names the window itself.
            Assert.Null(Find(MATCHING.TrimEnd('/')));
        }

        // cancelling in the matching room goes back to the lobby; no fee is taken
        [Fact]
        public void CancelledMatchingGoesBackWithoutTheFee()
        {
            // A 5 s matching delay, so the cancel comes before the room can fill.
            m_pServer.Handlers.MatchDelayMs = 5000;
            BootToMainMenu();
            ChooseRoom(2);
            Assert.Null(Click(ARENA + "BtnStart"));
            // Waits until the server holds a room, so there is one to cancel.
            Assert.True(RunUntil(() => Find(MATCHING + "MatchItemsObject/Item0/hide") != null && m_pServer.Handlers.Room != null));
            RunUntil(() => true);
            Assert.Null(Click(MATCHING + "btnReturn"));
            Assert.True(RunUntil(() => MainMenuShown() && Find(MATCHING.TrimEnd('/')) == null));
            // Gives the cancel time to reach the server before its state is checked.
            Run(0.5f);
            Assert.True(m_pServer.Handlers.Room.Canceled);
            // The coins stay at the starting 5000.
            Assert.Equal(5000, m_pServer.State.Money.Coins);
            Assert.True(InGameCtrl.Instance == null);   // as Unity compares: none, or one destroyed with an earlier test's race
        }

        // short of the room's coins, starting offers the coin-exchange package instead of matching
        [Fact]
        public void ShortOfTheFeeOffersTheExchangeInsteadOfMatching()
        {
            // 50 coins is below the 100 this room asks for to enter.
            m_pServer.State.Money.Coins = 50;
            BootToMainMenu();
            ChooseRoom(2);
            Assert.Null(Click(ARENA + "BtnStart"));
            Assert.True(RunUntil(() => Find("UIRoot/UIPopUpWindowRoot/ActivityPackage(Clone)/EnsureBtn") != null));
            // A pause, so a matching window opened late would still be caught.
            Run(0.5f);
            Assert.Null(Find(MATCHING.TrimEnd('/')));
            Assert.Null(m_pServer.Handlers.Room);
        }

        // the chosen room's rewards show as icons; holding one shows its name and use, letting go hides them
        [Fact]
        public void HoldingARewardIconShowsWhatItIs()
        {
            BootToMainMenu();
            ChooseRoom(2);
            RunUntil(() => true);
            // The room's three reward icons, in order.
            Assert.Equal(new[] { "bj_2_0", "lj_chilun", "Jinbi" }, Array.ConvertAll(new[] { 0, 1, 2 },
                i => Find(ARENA + "bottom/DwObj/Reward" + i + "/icon").GetComponent<UISprite>().spriteName));
            Assert.Null(GameHost.Execute("press " + ARENA + "bottom/DwObj/Reward0/bg"));
            Assert.Equal("白色悬挂", Text(ARENA + "intropanel/name-Label"));
            Assert.Equal("提升赛车性能的悬挂", Text(ARENA + "intropanel/intro-Label"));
            Assert.Null(GameHost.Execute("release " + ARENA + "bottom/DwObj/Reward0/bg"));
            Assert.Null(Find(ARENA + "intropanel"));
        }

        // after the countdown the player's kart drives the lap with the HUD's buttons (touch control switched on):
        // a press moves it one lane, the road's edge stops it; it crosses the finish and waits for the others
        [Fact]
        public void ThePlayersKartDrivesToTheFinish()
        {
            // The practice room with one rival.
            StartRace(1, 1);
            CarCtrl car = InGameCtrl.Instance.carCtrl;
            // each lottery box on the road is one the road items' manager tracks
            Transform pool = PathologicalGames.PoolManager.Pools["Default"].group;
            // Every active lottery box in the pool must be in roadItemDict.
            foreach (Transform t in pool)
                if (t.name.StartsWith("Lottery") && t.gameObject.activeSelf)
                    Assert.True(RoadItemManager.Instance.roadItemDict.ContainsValue(t), t.name + " left on the road untracked");
            // The turn buttons are not there until the control mode is switched on.
            Assert.Null(Find(HUD + "BtnTurnRight"));
            Assert.Null(Click(HUD + "BtnCtrMode"));
            RunUntil(() => true);
            Assert.True(AppConfig.g_pInfo.IsControllerOn());

            float fLane = car.offsetAim;
            // Two presses to the right move the aim only one step, lowering offsetAim by
            // offsetStep. The second press is stopped by the road's edge.
            for (int i = 0; i < 2; i++)
            {
                Assert.Null(GameHost.Execute("press " + HUD + "BtnTurnRight"));
                // Held and released 0.3 s apart, so each counts as its own press.
                Run(0.3f);
                Assert.Null(GameHost.Execute("release " + HUD + "BtnTurnRight"));
                Run(0.3f);
            }
            Assert.Equal(fLane - car.offsetStep, car.offsetAim, 3);
            // The kart reaches its target lane, to within 0.05.
            Assert.True(RunUntil(() => Mathf.Abs(car.offset - car.offsetAim) < 0.05f));
            // the perfect start's release effect shows, then goes back to the pool
            Assert.True(RunUntil(() => car.effectTransform.Find("fang") != null));
            Transform fang = car.effectTransform.Find("fang");
            Assert.Equal(Vector3.one, fang.localScale);
            Assert.True(RunUntil(() => fang.parent == pool && !fang.gameObject.activeSelf));

            // Allows up to 60 s for the lap.
            Assert.True(RunUntil(() => car.isHitEndLine, 60));
            Assert.True(RunUntil(() => Find(HUD + "waiting/Success") != null));
            Assert.True(InGameCtrl.Instance.carTab[InGameCtrl.Instance.myRacerID].isCompleteRace);
            Assert.StartsWith("第", UIInGame.Instance.transform.Find("waiting/Wait/RankLabel").GetComponent<UILabel>().text);
        }

        // a road item of that kind (its prefab's name) put where the player's kart is, as if the kart drove into it
        static RoadItem DriveInto(string strKind)
        {
            CarCtrl car = InGameCtrl.Instance.carCtrl;
            // Only the first active item of that kind is moved. Gives null if there is none.
            foreach (Transform t in RoadItemManager.Instance.roadItemDict.Values)
                if (t.name == strKind && t.gameObject.activeSelf)
                {
                    t.position = car.transform.position;
                    return t.GetComponent<RoadItem>();
                }
            return null;
        }

        // the HUD's buttons: the road items the player touches count once the server confirms them: a box gives a prop
        // that its button uses up, two nitro bottles fill the tank and the nitro button boosts the kart; the skill boosts
        // it, then cools down
        [Fact]
        public void SkillPropsAndNitroBoostFromTheHUD()
        {
            StartRace(1, 1);
            CarCtrl car = InGameCtrl.Instance.carCtrl;
            RoadItem box = DriveInto("roadbox");
            // The prop counts only once the server confirms the box.
            Assert.True(RunUntil(() => UIInGame.Instance.CurrentFreeProp != PropType.None));
            Assert.False(box.gameObject.activeSelf);
            Assert.Null(Click(HUD + "BtnFreeProp"));
            Assert.Equal(PropType.None, UIInGame.Instance.CurrentFreeProp);

            DriveInto("danqiping");
            // One bottle gives 7. The test expects the nitro button to refuse a press before the
            // tank is full.
            Assert.True(RunUntil(() => car.nitroNum == 7));
            Assert.NotNull(Click(HUD + "Nitro/BtnNitro"));
            DriveInto("danqiping");
            // The second bottle fills the tank to nitroNumMax and shows "full".
            Assert.True(RunUntil(() => car.nitroNum == car.nitroNumMax && GameHost.Find(HUD + "Nitro/full") != null));
            Assert.Null(Click(HUD + "Nitro/BtnNitro"));
            Assert.True(car.isUsingNitro);
            Assert.Equal(SpeedUpTypeEnum.Nitrogen, car.speedUpType_Tools);
            // The boost runs until the tank is empty.
            Assert.True(RunUntil(() => car.nitroNum == 0));

            Assert.Null(Click(HUD + "BtnSkill"));
            Assert.Equal(SpeedUpTypeEnum.BoostSkill, car.speedUpType_Tools);
            Assert.NotNull(Find(HUD + "BtnSkill/cooldown"));
            // A press during the cooldown is refused.
            Assert.NotNull(Click(HUD + "BtnSkill"));
            Assert.True(RunUntil(() => Find(HUD + "BtnSkill/cooldown") == null));
            Assert.Null(Click(HUD + "BtnSkill"));
        }

        // a rival's tornado that catches the player's kart slows it once the server confirms the hit
        [Fact]
        public void ARivalsTornadoSlowsThePlayersKart()
        {
            StartRace(1, 1);
            CarCtrl car = InGameCtrl.Instance.carCtrl;
            // With one rival the racer ids are 0 and 1, so the rival's is 1 minus the player's.
            int nRival = 1 - InGameCtrl.Instance.myRacerID;
            // index++ gives this item an id not used before.
            long itemId = GlobalItemID.GetIDWithUser(RoadItemManager.Instance.index++, 20000);
            RoadItemManager.Instance.OtherUseHurrican(InGameCtrl.Instance.DoWhileNum, nRival, itemId, 0, 0);
            Assert.True(RunUntil(() => RoadItemManager.Instance.roadItemDict.ContainsKey(itemId)));
            Assert.False(car.IsBoostDown);
            Hurrican tornado = RoadItemManager.Instance.roadItemDict[itemId].GetComponent<Hurrican>();
            // The tornado is put on the kart's waypoint and lane, 1 behind it, so it catches the
            // kart.
            tornado.wpIndex = car.wpIndex;
            tornado.forward = car.forward - 1f;
            tornado.offset = car.offset;
            Assert.True(RunUntil(() => car.IsBoostDown));
            // The tornado is gone after the hit.
            Assert.False(tornado.gameObject.activeSelf);
        }

        // a rival's rocket flies its arc before it drops
        [Fact]
        public void ARivalsRocketFliesItsArc()
        {
            StartRace(1, 1);
            int nRival = 1 - InGameCtrl.Instance.myRacerID;
            long itemId = GlobalItemID.GetIDWithUser(RoadItemManager.Instance.index++, 20000);
            // The rocket is fired from the rival's waypoint.
            int nWp = InGameCtrl.Instance.carTab[nRival].aiCarCtrl.wpIndex;
            RoadItemManager.Instance.OtherFireRocket(InGameCtrl.Instance.DoWhileNum, nRival, itemId, nWp, 0);
            Assert.True(RunUntil(() => RoadItemManager.Instance.roadItemDict.ContainsKey(itemId)));
            Transform rocket = GameUtility.FindDeepChild(RoadItemManager.Instance.roadItemDict[itemId].gameObject, "rocket");
            float fFired = Time.time;
            Assert.True(RunUntil(() => !rocket.gameObject.activeSelf));
            // The arc takes between 0.6 and 1 s.
            Assert.InRange(Time.time - fFired, 0.6f, 1f);
        }

        // the results list every racer in finish order; Return leads back to the lobby, where the coins show the
        // reward the player's row showed
        [Fact]
        public void ResultsShowAndReturnLeadsToTheLobbyWithTheReward()
        {
            StartRace(1, 1);
            Assert.True(RunUntil(() => Find(RESULT + "BtnReturn") != null, 90));
            RewardData[] rewards = AppConfig.g_pInfo.pCurrentReward;
            // Two rows: the player and the one rival.
            Assert.Equal(2, rewards.Length);
            // The rows are in finish order, so the player's row is found by user id.
            int nMine = Array.FindIndex(rewards, r => r.strRacerID == m_pServer.State.UserId);
            string strRow = RESULT + "item" + nMine + "/hide/";
            Assert.True(RunUntil(() => Find(strRow + "name") != null));
            Assert.Equal(m_pServer.State.Nickname, Text(strRow + "name"));
            // In this room the winner's reward is 200 and the other's is 0.
            Assert.Equal(nMine == 0 ? "200" : "0", Text(strRow + "reward"));
            // A time under one minute, as 00:ss with a fraction.
            Assert.Matches(@"^00:\d\d\.\d+$", Text(strRow + "time"));

            Assert.Null(Click(RESULT + "BtnReturn"));
            Assert.True(RunUntil(() => MainMenuShown() && Find(RESULT.TrimEnd('/')) == null && Find(HUD.TrimEnd('/')) == null, 20));
            // Example: a win gives 5000 + 200 = 5200, a loss leaves 5000.
            string strCoins = (5000 + (nMine == 0 ? 200 : 0)).ToString();
            Assert.True(RunUntil(() => Text("UIRoot/UIPopUpWindowRoot/TopBar(Clone)/Coin/Label") == strCoins));
            // Leaving the race clears both the race controller and the current room.
            Assert.Null(InGameCtrl.Instance);
            Assert.Null(AppConfig.g_pInfo.pCurrentRoom);

            // the next race starts with a new HUD: its countdown shows again
            ChooseRoom(1);
            Assert.Null(Click(ARENA + "BtnStart"));
            Assert.True(RunUntil(() => InGameCtrl.Instance != null && InGameCtrl.Instance.isStartCountDown, 20));
            // The screen dump shows the new countdown at 3.
            Assert.True(RunUntil(() => GameHost.Execute("screen").Contains("InGame(Clone)/CountDown = 3")));
        }

        // a full rookie room pays its winner the reward its window shows (the others' fees less 15%), and the player his
        // own fee back besides when he wins
        [Fact]
        public void RookieRoomsWinnerGetsTheRewardTheWindowShows()
        {
            StartRace(2, 3);
            Assert.True(RunUntil(() => Find(RESULT + "item0/hide/reward") != null, 90));
            // 765 is the three rivals' fees, 3 × 300 = 900, less 15%.
            Assert.Equal("765", Text(RESULT + "item0/hide/reward"));
            bool bWon = AppConfig.g_pInfo.pCurrentReward[0].strRacerID == m_pServer.State.UserId;
            // After the 300 fee, a win adds the 765 reward and the player's own 300 back: 5000 −
            // 300 + 1065 = 5765.
            Assert.Equal(5000 - 300 + (bWon ? 765 + 300 : 0), m_pServer.State.Money.Coins);
        }
    }
}
