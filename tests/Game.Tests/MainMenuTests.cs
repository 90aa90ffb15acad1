using Xunit;

namespace Game.Tests
{
    // the main menu: its buttons, the first-charge package, the guide it starts
    public class MainMenuTests : BootTest
    {
        const string MENU = "UIRoot/UINormalWindowRoot/MainMenu(Clone)/";
        const string POPUP = "UIRoot/UIPopUpWindowRoot/";

        // the buttons of table EventControl show unless the table closes them (the grand prix); each button opens
        // its window, and the return comes back to the menu, from the garage too, and from its shop to the garage
        [Fact]
        public void ButtonsOpenTheirWindows()
        {
            BootToMainMenu();
            // Table EventControl closes the grand prix, so its button is absent.
            Assert.Null(Find(MENU + "Buttons/RewardGame"));
            Assert.Equal("btn_youjian", Find(MENU + "Buttons/UIMail").GetComponent<UISprite>().spriteName);

            Assert.Null(Click(MENU + "Buttons/UIMail"));
            Assert.NotNull(Find("UIRoot/UINormalWindowRoot/UIMail(Clone)"));
            // The main menu is hidden while a window is open over it.
            Assert.False(MainMenuShown());
            Assert.Null(Click(POPUP + "TopBar(Clone)/ReturnButton"));
            Assert.True(MainMenuShown());

            Assert.Null(Click(MENU + "Windows/Carupgrade"));
            // The top bar's coin opens the shop. Returns go back one window at a time: shop to
            // garage, then garage to menu.
            Assert.Null(Click(POPUP + "TopBar(Clone)/Coin"));
            Assert.NotNull(Find("UIRoot/UINormalWindowRoot/Shop(Clone)"));
            Assert.Null(Click(POPUP + "TopBar(Clone)/ReturnButton"));
            Assert.NotNull(Find("UIRoot/UINormalWindowRoot/Carupgrade(Clone)"));
            Assert.Null(Click(POPUP + "TopBar(Clone)/ReturnButton"));
            Assert.True(MainMenuShown());

            Assert.Null(Click(MENU + "Windows/Settings"));
            Assert.NotNull(Find("UIRoot/UINormalWindowRoot/Settings(Clone)/Music_Toggle"));
        }

        // while the first-charge package is open and not bought, its button shows the package; once bought it is gone
        [Fact]
        public void FirstChargeButtonShowsThePackageUntilBought()
        {
            BootToMainMenu();
            Assert.Null(Click(MENU + "FirstPackageButton"));
            Assert.Equal("¥6", Find(POPUP + "ActivityPackage(Clone)/FirstChargeGiftObj/MoneyLabel").GetComponent<UILabel>().text);

            // This is set on the server before the restart, so the client has to learn it at
            // login.
            m_pServer.State.Recharge.FirstPackageBought = true;
            FreshProcess();
            Host.GameHost.BuildFirstScene();
            Assert.True(RunUntil(MainMenuShown));
            // The flag arrives after the menu shows. Wait for it before checking that the button
            // is gone.
            Assert.True(RunUntil(() => APP.AppConfig.g_pInfo.IsBuyFirstPackage));
            Assert.Null(Find(MENU + "FirstPackageButton"));
        }

        // a new player (no guide step done) is led from the main menu to the arena and its first match
        [Fact]
        public void NewPlayerIsLedToTheArena()
        {
            // No guide flags makes the player new.
            m_pServer.State.GuideFlags.Clear();
            BootToMainMenu();
            Assert.True(RunUntil(() => Find(POPUP + "TeachMainMneu(Clone)/btnMain") != null));
            Assert.True(FishGuideFlg.isDoGuide);

            Assert.Null(Click(POPUP + "TeachMainMneu(Clone)/btnMain"));
            Assert.Null(Find(POPUP + "TeachMainMneu(Clone)/btnMain"));
            Assert.NotNull(Find("UIRoot/UINormalWindowRoot/Arena(Clone)/BtnStart"));
            Assert.Equal("点击进入比赛吧！", Find(POPUP + "TeachArena(Clone)/content").GetComponent<UILabel>().text);
            Assert.Empty(UnityEngine.Debug.Errors);
        }
    }
}
