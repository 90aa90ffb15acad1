using System.IO;
using APP;
using TinyFrameWork;
using GameServer;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartTests : BootTest
    {
        // cover → resource check and download → config → login → main menu with the player's money
        [Fact]
        public void BootsThroughDownloadAndLoginToTheMainMenu()
        {
            BootToMainMenu();
            Assert.Equal(m_pServer.State.Nickname, AppConfig.g_pInfo.NickName);
            Assert.Equal(m_pServer.State.Money.Coins.ToString(), Find("UIRoot/UIPopUpWindowRoot/TopBar(Clone)/Coin/Label").GetComponent<UILabel>().text);
            Assert.True(File.Exists(Path.Combine(m_strSaveDir, "bundles", "uiprefab.zip")));
            Assert.Contains("MainMenu", GameHost.Execute("screen"));
        }

        // a second start finds the bundles current: no download dialog
        [Fact]
        public void SecondStartDownloadsNothing()
        {
            BootToMainMenu();
            FreshProcess();
            GameHost.BuildFirstScene();
            Assert.True(RunUntil(MainMenuShown));
            // The second start reuses the first start's save directory, so the bundles it
            // downloaded are found current and the cover counts nothing to fetch.
            Assert.False(UICover.upNum > 0);
        }

        // the server drops the connection; the dialog's button logs in again and the main menu comes back
        [Fact]
        public void ReconnectsAfterTheServerDropsTheConnection()
        {
            BootToMainMenu();
            m_pServer.DropConnections();
            Assert.True(RunUntil(() => Find("UIRoot/UIPopUpWindowRoot/UICommonMessageBox(Clone)") != null));
            GameObject box = Find("UIRoot/UIPopUpWindowRoot/UICommonMessageBox(Clone)");
            Assert.StartsWith("您的网络不稳定", box.FindDeepChild<UILabel>("content-Label").text);
            Assert.Null(Click("UIRoot/UIPopUpWindowRoot/UICommonMessageBox(Clone)/BtnService"));
            // All three must hold together: a new session on the server, auto-connection no longer
            // pending, and the main menu shown again.
            Assert.True(RunUntil(() => m_pServer.SessionCount > 0 && !GlobalManager.Instance.NeedAutoConnection() && MainMenuShown()));
        }

        // a forced update notice shows on the cover, and closing it quits
        [Fact]
        public void ForcedUpdateNoticeQuits()
        {
            // Set before the first scene is built, so the cover's first check already meets the
            // forced notice.
            m_pServer.Update = UpdateNotice.Forced;
            GameHost.BuildFirstScene();
            Assert.True(RunUntil(() => Find("UIRoot/UICover/downDialog/Button") != null));
            Click("UIRoot/UICover/downDialog/Button");
            Assert.True(RunUntil(() => Find("UIRoot/UICover/NewUpdateFrame") != null));
            Assert.Null(Click("UIRoot/UICover/NewUpdateFrame/CloseTipsButton"));
            // Closing the notice asks the engine loop to quit instead of going on to login.
            Assert.True(EngineLoop.QuitRequested);
            Assert.False(MainMenuShown());
        }
    }
}
