using Xunit;

namespace Game.Tests
{
    public class TutorialTests : BootTest
    {
        const string POPUP = "UIRoot/UIPopUpWindowRoot/";

        // J34: a new player opening the profile gets the skill tutorial (step 8 not passed); its button closes it
        // and the step is passed on the server
        [Fact]
        public void ProfileGuideShowsSkillTutorialAndPassesStep()
        {
            m_pServer.State.GuideFlags.Remove(8);
            BootToMainMenu();
            Assert.Null(Host.GameHost.Execute("open WindowID_PlayerInfo"));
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
    }
}
