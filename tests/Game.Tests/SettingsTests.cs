/*
 * Drives the settings-related windows end to end. Each test starts at the main menu, opens windows
 * with GameHost.Execute commands, types and clicks by hierarchy path, and runs frames until a
 * condition holds. It then checks both the client's AppConfig.g_pInfo and the test server's
 * m_pServer.State. Toast is shared with SignTests, and the code window test borrows SignTests'
 * reward popup helpers.
 */
using System.Linq;
using APP;
using Host;
using TinyFrameWork;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SettingsTests : BootTest
    {
        /// <summary>
        /// The "(Clone)" suffix is the name Unity gives to instantiated copies, so these paths
        /// match only windows created at run time under UIRoot.
        /// </summary>
        const string SETTINGS = "UIRoot/UINormalWindowRoot/Settings(Clone)/";
        const string CODE = "UIRoot/UINormalWindowRoot/Code(Clone)/";
        const string PROTOCOL = "UIRoot/UINormalWindowRoot/Protocol(Clone)/";
        const string RETURN = "UIRoot/UIPopUpWindowRoot/TopBar(Clone)/ReturnButton";

        public SettingsTests()
        {
            BootToMainMenu();
        }

        /// <summary>
        /// Returns null while no toast exists, so callers can poll it inside RunUntil before the
        /// label appears.
        /// </summary>
        internal static string Toast()
        {
            GameObject go = Find("UIRoot/UIToast(Clone)/Label");
            return go != null ? go.GetComponent<UILabel>().text : null;
        }

        /// <summary>
        /// Execute returns null when the command is accepted; the result of RunUntil with an
        /// always-true condition is not checked.
        /// </summary>
        static void Open(WindowID id)
        {
            Assert.Null(GameHost.Execute("open " + id));
            RunUntil(() => true);
        }

        static void Type(string strPath, string strText)
        {
            Assert.Null(GameHost.Execute("type " + strPath + " " + strText));
        }

        /// <summary>
        /// Unlike Toast it does not check for null, so a missing path fails the test with an
        /// exception rather than an assertion.
        /// </summary>
        static string Text(string strPath)
        {
            return Find(strPath).GetComponent<UILabel>().text;
        }

        // a code the server knows gives its rewards once; used again, or unknown, it brings the server's reason
        [Fact]
        public void ExchangeCodeGivesItsRewardsOnce()
        {
            const string WIN = "UIRoot/UINormalWindowRoot/ExchangeCode(Clone)/";
            Open(WindowID.WindowID_ExchangeCode);
            // Both counts are taken before the first redemption, so each later check is relative:
            // a good code adds 1000 coins and 20 diamonds.
            int nCoins = AppConfig.g_pInfo.CoinCnt, nDiamonds = AppConfig.g_pInfo.DiamondCnt;

            Type(WIN + "Input", "C5NEWBIE");
            Assert.Null(Click(WIN + "Exchange_Info/Sprite"));
            Assert.True(RunUntil(() => AppConfig.g_pInfo.CoinCnt == nCoins + 1000));
            Assert.Equal("兑换成功!", Toast());
            Assert.Equal(nDiamonds + 20, AppConfig.g_pInfo.DiamondCnt);
            Assert.Null(Find("UIRoot/UIConnectionWaiting(Clone)"));

            // The same code is sent again without retyping; it and an unknown code each bring a
            // different toast, and the final coin check shows that neither paid anything.
            Assert.Null(Click(WIN + "Exchange_Info/Sprite"));
            Assert.True(RunUntil(() => Toast() == "兑换码已被使用"));
            Type(WIN + "Input", "NOSUCHCODE");
            Assert.Null(Click(WIN + "Exchange_Info/Sprite"));
            Assert.True(RunUntil(() => Toast() == "兑换码不存在"));
            Assert.Equal(nCoins + 1000, AppConfig.g_pInfo.CoinCnt);
        }

        // redeemed in the code window, the rewards show in the reward popup, and closing it leads to the settings
        [Fact]
        public void CodeWindowShowsTheRewardsThenTheSettings()
        {
            Open(WindowID.WindowID_Code);
            // Typing into the input is enough to redeem here, with no click; the popup then lists
            // coins and diamonds in that order.
            Type(CODE + "Inpu_Code_Sprite", "C5NEWBIE");
            Assert.Equal(new[] { "金币", "钻石" }, SignTests.RewardsShown());
            SignTests.CloseReward();
            Assert.Equal(WindowID.WindowID_Settings, UIManager.GetInstance().curWindowID);
            Assert.Null(Find(CODE));
            Assert.NotNull(Find(SETTINGS));
        }

        // feedback goes from the settings to the server; a second one within ten minutes is turned down
        [Fact]
        public void FeedbackIsTakenOnceInTenMinutes()
        {
            Open(WindowID.WindowID_Settings);
            // Feedback reuses the code window under a different title, so its input is reached by
            // the same CODE path as a redemption.
            Assert.Null(Click(SETTINGS + "Feedback_Button"));
            Assert.Equal("用户反馈", Text(CODE + "WindowBg/Label"));
            Type(CODE + "Inpu_Code_Sprite", "希望增加新赛道");
            Assert.True(RunUntil(() => Toast() == "提交成功"));
            Assert.Equal(WindowID.WindowID_Settings, UIManager.GetInstance().curWindowID);
            Assert.Equal("希望增加新赛道", m_pServer.State.Advices.Single().Text);

            // The second feedback comes straight after the first, inside the ten minutes, so the
            // server keeps only the first advice and the code window stays current.
            Assert.Null(Click(SETTINGS + "Feedback_Button"));
            Type(CODE + "Inpu_Code_Sprite", "再提一条");
            Assert.True(RunUntil(() => Toast() == "反馈过于频繁，请间隔10分钟后再试!"));
            Assert.Single(m_pServer.State.Advices);
            Assert.Equal(WindowID.WindowID_Code, UIManager.GetInstance().curWindowID);
        }

        // the switches turned in the settings are saved when the window closes, and shown so at the next start
        [Fact]
        public void SwitchesAreKeptAcrossARestart()
        {
            Open(WindowID.WindowID_Settings);
            Assert.True(Find(SETTINGS + "Music_Toggle").GetComponent<UIToggle>().value);
            // Music, vibration and the bind toggle are flipped; music is already off on the audio
            // manager before the window closes.
            Assert.Null(Click(SETTINGS + "Music_Toggle"));
            Assert.Null(Click(SETTINGS + "Vibration_Toggle"));
            Assert.Null(Click(SETTINGS + "Bind_Button"));
            Assert.False(AudioManager.GetInstance.onMusic);
            Assert.Null(Click(RETURN));
            Assert.True(MainMenuShown());

            // FreshProcess and BuildFirstScene start the program again, so every flag checked
            // below must come from what was saved; effect and controller were never clicked and
            // stay on.
            FreshProcess();
            GameHost.BuildFirstScene();
            Assert.True(RunUntil(MainMenuShown));
            Assert.False(AudioManager.GetInstance.onMusic);
            Assert.False(AppConfig.g_pInfo.IsMusicOn());
            Assert.True(AppConfig.g_pInfo.IsEffectOn());
            Assert.False(AppConfig.g_pInfo.IsVibratoOn());
            Assert.True(AppConfig.g_pInfo.IsControllerOn());
            Open(WindowID.WindowID_Settings);
            Assert.False(Find(SETTINGS + "Music_Toggle").GetComponent<UIToggle>().value);
            Assert.True(Find(SETTINGS + "Sound_Toggle").GetComponent<UIToggle>().value);
            Assert.False(Find(SETTINGS + "Bind_Button").GetComponent<UIToggle>().value);
        }

        // the agreement, help and about buttons show their texts; the about text names the version and the service QQ
        [Fact]
        public void AgreementHelpAndAboutShowTheirTexts()
        {
            Open(WindowID.WindowID_Settings);
            // One Protocol window serves all three buttons; only the title, the body text and
            // whether CultureTexture exists differ, and RETURN brings back the settings between
            // them.
            Assert.Null(Click(SETTINGS + "Protocol_Button"));
            Assert.Equal("用户协议", Text(PROTOCOL + "Panel_Title_Label"));
            Assert.Equal(Resources.Load<TextAsset>("Config/Protocol").text, Text(PROTOCOL + "Scroll View/Label"));
            Assert.Null(Find(PROTOCOL + "CultureTexture"));

            Assert.Null(Click(RETURN));
            Assert.Null(Click(SETTINGS + "Help_Button"));
            Assert.Equal("游戏帮助", Text(PROTOCOL + "Panel_Title_Label"));
            Assert.Equal(Resources.Load<TextAsset>("Config/help").text, Text(PROTOCOL + "Scroll View/Label"));

            Assert.Null(Click(RETURN));
            Assert.Null(Click(SETTINGS + "About_Button"));
            Assert.Equal("关于游戏", Text(PROTOCOL + "Panel_Title_Label"));
            Assert.Equal("终极狂飙：竞赛版\n√ 客服QQ：800123456\n√ 版本号：", Text(PROTOCOL + "Scroll View/Label"));
            Assert.NotNull(Find(PROTOCOL + "CultureTexture"));
        }

        // the quit box: cancel closes it and leaves the lobby as it was; OK ends the program
        [Fact]
        public void QuitBoxCancelsOrEndsTheProgram()
        {
            const string QUIT = "UIRoot/UIPopUpWindowRoot/Quit(Clone)/";
            Open(WindowID.WindowID_Quit);
            // Cancel destroys the quit box without setting EngineLoop.QuitRequested; OK sets it,
            // and that flag is how ending the program is observed.
            Assert.Null(Click(QUIT + "BtnCancle"));
            Assert.Null(Find(QUIT));
            Assert.True(MainMenuShown());
            Assert.False(EngineLoop.QuitRequested);

            Open(WindowID.WindowID_Quit);
            Assert.Null(Click(QUIT + "BtnOK"));
            Assert.True(EngineLoop.QuitRequested);
        }
    }
}
