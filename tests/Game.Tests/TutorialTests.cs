using Xunit;

namespace Game.Tests
{
    public class TutorialTests : BootTest
    {
        const string POPUP = "UIRoot/UIPopUpWindowRoot/";

        // J34: the main menu leads a player without step 8 to the profile, which shows the skill tutorial; its button
        // closes it and the step is passed on the server
        [Fact]
        public void ProfileGuideShowsSkillTutorialAndPassesStep()
        {
            m_pServer.State.GuideFlags.Remove(8);
            BootToMainMenu();
            Assert.True(RunUntil(() => Find(POPUP + "TeachSkillUnLock(Clone)/btnMain") != null));
            Assert.Null(Click(POPUP + "TeachSkillUnLock(Clone)/btnMain"));
            Assert.True(RunUntil(() => Find(POPUP + "TeachSkillUnLock1(Clone)/btnMain") != null));
            Assert.True(FishGuideFlg.isDoGuide);
            Assert.Equal("这里可以查看你的技能，技能越强比赛收益越大哦！",
                Find(POPUP + "TeachSkillUnLock1(Clone)/content").GetComponent<UILabel>().text);

            Assert.Null(Click(POPUP + "TeachSkillUnLock1(Clone)/btnMain"));
            Assert.True(RunUntil(() => m_pServer.State.GuideFlags.Contains(8)));
            Assert.Null(Find(POPUP + "TeachSkillUnLock1(Clone)/btnMain"));
            Assert.False(FishGuideFlg.isDoGuide);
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
            Assert.Equal(0, m_pServer.State.LotteryFree[0]);
            Assert.True(RunUntil(() => m_pServer.State.GuideFlags.Contains(10)));
            Assert.Empty(UnityEngine.Debug.Errors);
        }
    }
}
