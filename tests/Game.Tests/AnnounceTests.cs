using APP;
using Host;
using TinyFrameWork;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class AnnounceTests : BootTest
    {
        const string ANNOUNCE = "UIRoot/UIPopUpWindowRoot/Announce(Clone)/";

        public AnnounceTests()
        {
            BootToMainMenu();
            // Every test starts on the first announcement page.
            Assert.Null(GameHost.Execute("open WindowID_Announce"));
        }

        static string Text(string strPath)
        {
            // Find returning null makes this throw, so call it only on objects that are shown.
            return Find(strPath).GetComponent<UILabel>().text;
        }

        // the announcements the server pushed page one by one, each with its type's picture; after the last, the
        // sign window opens while the seven-day sign waits
        [Fact]
        public void AnnouncementsPageThenTheSignWindowOpens()
        {
            Assert.Equal("新版本上线", Text(ANNOUNCE + "Title"));
            Assert.Equal("新赛道和新赛车已开放，快来体验！", Text(ANNOUNCE + "Label"));
            Assert.NotNull(Find(ANNOUNCE + "Item1"));

            Assert.Null(Click(ANNOUNCE + "BtnKnow"));
            Assert.Equal("七日签到", Text(ANNOUNCE + "Title"));
            Assert.NotNull(Find(ANNOUNCE + "Item2"));
            // The second page replaces the first page's type picture.
            Assert.Null(Find(ANNOUNCE + "Item1"));

            // Closing on the last page opens the sign window and sets isShowSign.
            Assert.Null(Click(ANNOUNCE + "BtnClose"));
            Assert.Null(Find(ANNOUNCE));
            Assert.Equal(WindowID.WindowID_UISign, UIManager.GetInstance().curWindowID);
            Assert.True(AppConfig.g_pInfo.isShowSign);
        }

        // shown again, the announcements start from the first; the sign window opens only the first time
        [Fact]
        public void ShownAgainTheAnnouncementsStartOver()
        {
            Assert.Null(Click(ANNOUNCE + "BtnKnow"));
            // The second BtnKnow, on the last page, closes the window and the sign window opens.
            Assert.Null(Click(ANNOUNCE + "BtnKnow"));
            Assert.Null(Click("UIRoot/UIPopUpWindowRoot/TopBar(Clone)/ReturnButton"));
            Assert.True(MainMenuShown());

            Assert.Null(GameHost.Execute("open WindowID_Announce"));
            Assert.Equal("新版本上线", Text(ANNOUNCE + "Title"));
            Assert.Null(Click(ANNOUNCE + "BtnKnow"));
            Assert.Null(Click(ANNOUNCE + "BtnKnow"));
            Assert.Null(Find(ANNOUNCE));
            // The sign window does not open on a second pass.
            Assert.Null(Find("UIRoot/UINormalWindowRoot/UISign(Clone)"));
        }
    }
}
