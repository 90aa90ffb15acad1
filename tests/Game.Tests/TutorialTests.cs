using System.Linq;
using Xunit;

namespace Game.Tests
{
    public class TutorialTests : BootTest
    {
        const string POPUP = "UIRoot/UIPopUpWindowRoot/";

        // the main menu leads a player without step 8 to the profile, which shows the skill tutorial; its button
        // closes it and the step is passed on the server
        [Fact]
        public void ProfileGuideShowsSkillTutorialAndPassesStep()
        {
            // Removed before boot, so the main menu reads step 8 as not passed and starts its
            // guide.
            m_pServer.State.GuideFlags.Remove(8);
            BootToMainMenu();
            Assert.True(RunUntil(() => Find(POPUP + "TeachSkillUnLock(Clone)/btnMain") != null));
            Assert.Null(Click(POPUP + "TeachSkillUnLock(Clone)/btnMain"));
            Assert.True(RunUntil(() => Find(POPUP + "TeachSkillUnLock1(Clone)/btnMain") != null));
            // The guide flag stays up while a tutorial popup is open, and is cleared once the last
            // one closes.
            Assert.True(FishGuideFlg.isDoGuide);
            Assert.Equal("这里可以查看你的技能，技能越强比赛收益越大哦！",
                Find(POPUP + "TeachSkillUnLock1(Clone)/content").GetComponent<UILabel>().text);

            Assert.Null(Click(POPUP + "TeachSkillUnLock1(Clone)/btnMain"));
            Assert.True(RunUntil(() => m_pServer.State.GuideFlags.Contains(8)));
            Assert.Null(Find(POPUP + "TeachSkillUnLock1(Clone)/btnMain"));
            Assert.False(FishGuideFlg.isDoGuide);
            Assert.Empty(UnityEngine.Debug.Errors);
        }

        // a player past the first race (only step 0 passed) is led to the garage, which has no guide of its own: the
        // step is passed as the menu's guide shows, and the garage's return brings the next guide
        [Fact]
        public void GarageGuidePassesItsStepAndLeadsToTheNext()
        {
            // Only step 0 is left, the state right after the first race.
            m_pServer.State.GuideFlags.RemoveAll(f => f != 0);
            BootToMainMenu();
            Assert.True(RunUntil(() => Find(POPUP + "TeachMainMneu2(Clone)/btnMain") != null));
            Assert.Null(Click(POPUP + "TeachMainMneu2(Clone)/btnMain"));
            // The garage opens on the same click, with no wait.
            Assert.NotNull(Find("UIRoot/UINormalWindowRoot/Carupgrade(Clone)"));
            Assert.True(RunUntil(() => m_pServer.State.GuideFlags.Contains(1)));

            Assert.Null(Click(POPUP + "TopBar(Clone)/ReturnButton"));
            Assert.True(RunUntil(() => Find(POPUP + "TeachSkillUnLock(Clone)/btnMain") != null));
            // The menu's garage guide doesn't come back once step 1 is passed; the next guide
            // takes its place.
            Assert.Null(Find(POPUP + "TeachMainMneu2(Clone)/btnMain"));
            Assert.Empty(UnityEngine.Debug.Errors);
        }

        // the main menu leads a player without step 10 to the lottery, where its tutorial shows; its button draws the
        // platinum lottery, and the draw passes the step
        [Fact]
        public void LotteryGuideDrawsThroughItsButton()
        {
            m_pServer.State.GuideFlags.Remove(10);
            BootToMainMenu();
            Assert.True(RunUntil(() => Find(POPUP + "TeachGameFail(Clone)/btnMain") != null));
            Assert.Null(Click(POPUP + "TeachGameFail(Clone)/btnMain"));
            Assert.True(RunUntil(() => Find(POPUP + "TeachGameFail1(Clone)/btnMain") != null));
            Assert.Equal("点击抽奖吧！", Find(POPUP + "TeachGameFail1(Clone)/content").GetComponent<UILabel>().text);

            Assert.Null(Click(POPUP + "TeachGameFail1(Clone)/btnMain"));
            Assert.True(RunUntil(() => Find(POPUP + "Reward(Clone)/Continue_Button") != null));
            Assert.Null(Find(POPUP + "TeachGameFail1(Clone)/btnMain"));
            // The guide's button goes through the server's draw, which leaves LotteryFree[0] at 0.
            Assert.Equal(0, m_pServer.State.LotteryFree[0]);
            Assert.True(RunUntil(() => m_pServer.State.GuideFlags.Contains(10)));
            Assert.Empty(UnityEngine.Debug.Errors);
        }

        // the friend guide of a player without friends (steps 17, 18 not passed): its first step brings c5admin's friend
        // request, the third takes it, the fourth sends him a flower; both steps are passed on the server
        [Fact]
        public void FriendGuideMakesC5adminAFriendAndSendsHimAFlower()
        {
            // Both steps and the friend list are cleared, so c5admin's request is new and can be
            // taken.
            m_pServer.State.GuideFlags.RemoveAll(f => f == 17 || f == 18);
            m_pServer.State.Friends.Clear();
            BootToMainMenu();
            Assert.Null(Host.GameHost.Execute("open WindowID_TeachFriendFirst"));
            Assert.True(RunUntil(() => Find(POPUP + "TeachFriendFirst(Clone)/btnMain") != null));
            Assert.Null(Click(POPUP + "TeachFriendFirst(Clone)/btnMain"));
            Assert.True(RunUntil(() => APP.AppConfig.g_pInfo.m_lstFriendMail.Any(m => m.strSenderID == "c5admin")));
            Assert.Null(Click(POPUP + "TeachFriendSecond(Clone)/btnMain"));
            Assert.True(RunUntil(() => Find(POPUP + "TeachFriendThird(Clone)/btnMain") != null));

            Assert.Null(Click(POPUP + "TeachFriendThird(Clone)/btnMain"));
            Assert.True(RunUntil(() => Find(POPUP + "TeachFriendForth(Clone)/btnMain") != null));
            // Taking the request on the third step makes c5admin a friend on the server.
            Assert.Contains("c5admin", m_pServer.State.Friends);
            Assert.Null(Click(POPUP + "TeachFriendForth(Clone)/btnMain"));
            Assert.True(RunUntil(() => Find(POPUP + "TeachCommon(Clone)/btnMain") != null));
            Assert.Contains("c5admin", m_pServer.State.FlowersSent);
            Assert.True(RunUntil(() => m_pServer.State.GuideFlags.Contains(17) && m_pServer.State.GuideFlags.Contains(18)));
            Assert.Empty(UnityEngine.Debug.Errors);
        }

        // the race's guide (step 9 not passed, the tornado skill on): the skill first cools down, then its popup asks to
        // use it; the step goes to the game server, which keeps it with the lobby's steps
        [Fact]
        public void RaceGuideStepIsKeptByTheServer()
        {
            const string ARENA = "UIRoot/UINormalWindowRoot/Arena(Clone)/";
            m_pServer.State.GuideFlags.Remove(9);
            m_pServer.State.Skills.ForEach(s => s.Using = s.Id != 2);
            m_pServer.Handlers.Rivals = 1;
            BootToMainMenu();
            Assert.Null(Host.GameHost.Execute("open WindowID_Arena"));
            Assert.True(RunUntil(() => Find(ARENA + "BtnStart") != null));
            // A room must be picked before BtnStart starts the race.
            Assert.Null(Click(ARENA + "item/scrollview/Grid/NewUIArenaRommItem(Clone)/background"));
            Assert.Null(Click(ARENA + "BtnStart"));
            // Up to 40, for the race to start and the skill to cool down before the popup shows.
            Assert.True(RunUntil(() => Find(POPUP + "TeachPropInGame(Clone)/btnMain") != null, 40));
            Assert.Equal("对准前方车辆使用【龙卷风】，可攻击对方", Find(POPUP + "TeachPropInGame(Clone)/QiPao/Label").GetComponent<UILabel>().text);
            // The step reaches the server while the popup is still open, not on its button.
            Assert.True(RunUntil(() => m_pServer.State.GuideFlags.Contains(9)));
            Assert.Null(Click(POPUP + "TeachPropInGame(Clone)/btnMain"));
            Assert.Null(Find(POPUP + "TeachPropInGame(Clone)/btnMain"));
        }
    }
}
