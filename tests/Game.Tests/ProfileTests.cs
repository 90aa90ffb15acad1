/*
 * The player info window and the windows it leads to: renaming, the avatar list, and the separate
 * rename window with its random name. Each test opens its window through the host's open command
 * after boot. It acts through clicks and the host's type command, then checks the client's player
 * data against the test server's state. The avatar tests work on Avatar3, which starts locked at a
 * price of 200 golden flowers. One of them gives the player 199 flowers, one short of that price.
 */
using APP;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ProfileTests : BootTest
    {
        const string INFO = "UIRoot/UINormalWindowRoot/PlayerInfo(Clone)/PlayerInfo/";
        const string AVATAR = "UIRoot/UINormalWindowRoot/PlayerAvatar(Clone)/";
        const string TOAST = "UIRoot/UIToast(Clone)/Label";

        /// <summary>
        /// Waits both for the nick label and for the connection-waiting overlay to be gone, so the
        /// player's data has come from the server before any label is read.
        /// </summary>
        void OpenProfile()
        {
            BootToMainMenu();
            Assert.Null(Host.GameHost.Execute("open WindowID_PlayerInfo"));
            Assert.True(RunUntil(() => Find(INFO + "Left/Player_Nick_Label") != null && Find("UIRoot/UIConnectionWaiting(Clone)") == null));
        }

        /// <summary>
        /// Returns null for a missing object, so polls like the toast check can run before the
        /// label exists.
        /// </summary>
        static string Text(string path)
        {
            GameObject go = Find(path);
            return go == null ? null : go.GetComponent<UILabel>().text;
        }

        // the profile shows the player; its rename button opens the name box, and the new name is the player's
        [Fact]
        public void ProfileShowsThePlayerAndRenames()
        {
            OpenProfile();
            Assert.Equal("小五车手", Text(INFO + "Left/Player_Nick_Label"));
            // The ID and the level progress shown are compared as the exact strings the window
            // builds.
            Assert.Equal("100001", Text(INFO + "Right/ID_Label"));
            Assert.Equal("9000/12000", Text(INFO + "Right/Level_Progress_Bar/Label"));

            Assert.Null(Click(INFO + "Left/Player_Nick_Button"));
            // The host's type command enters the new name into the input of the Code window that
            // the rename button opened.
            Assert.Null(Host.GameHost.Execute("type UIRoot/UINormalWindowRoot/Code(Clone)/Inpu_Code_Sprite 飞车小王"));
            Assert.True(RunUntil(() => AppConfig.g_pInfo.NickName == "飞车小王"));
            Assert.Null(Click("UIRoot/UIPopUpWindowRoot/TopBar(Clone)/ReturnButton"));
            // After returning, the profile's own label must show the new name too, not only the
            // stored nickname.
            Assert.True(RunUntil(() => Text(INFO + "Left/Player_Nick_Label") == "飞车小王"));
            Assert.Equal("飞车小王", m_pServer.State.Nickname);
            Assert.Empty(Debug.Errors);
        }

        // a locked avatar shows its price; buying spends the golden flowers, then it can be used as the player's icon
        [Fact]
        public void LockedAvatarIsBoughtThenUsed()
        {
            OpenProfile();
            Assert.Null(Click(INFO + "Left/Player_Icon_Button"));
            // Avatar3 carries the lock overlay while Avatar2 does not, so the lock is marked per
            // avatar.
            Assert.True(RunUntil(() => Find(AVATAR + "List/Grid/Avatar3/LockbgBlack") != null));
            Assert.Null(Find(AVATAR + "List/Grid/Avatar2/LockbgBlack"));

            Assert.Null(Click(AVATAR + "List/Grid/Avatar3"));
            Assert.Equal("200", Text(AVATAR + "Use_Button/buy/txt"));
            Assert.Null(Click(AVATAR + "Use_Button"));
            Assert.True(RunUntil(() => Text(TOAST) == "解锁成功"));
            // After spending 200, the player is left with 50, so the player held 250 before the
            // purchase.
            Assert.True(RunUntil(() => AppConfig.g_pInfo.GoldenFlowerCnt == 50));
            Assert.Null(Find(AVATAR + "List/Grid/Avatar3/LockbgBlack"));

            // The same button now uses the unlocked avatar; the icon's sprite and the server's
            // Icon both become index 3.
            Assert.Null(Click(AVATAR + "Use_Button"));
            Assert.True(RunUntil(() => Find(INFO + "Left/Player_Icon_Button/Icon") != null));
            Assert.Equal("c5OL_pp_tx3", Find(INFO + "Left/Player_Icon_Button/Icon").GetComponent<UISprite>().spriteName);
            Assert.Equal(3, m_pServer.State.Icon);
        }

        // without the golden flowers the avatar stays locked and the server's reason is shown
        [Fact]
        public void AvatarNotBoughtWithoutTheFlowers()
        {
            // One flower short of the 200 that Avatar3 costs.
            m_pServer.State.Money.GoldenFlowers = 199;
            OpenProfile();
            Assert.Null(Click(INFO + "Left/Player_Icon_Button"));
            Assert.True(RunUntil(() => Find(AVATAR + "List/Grid/Avatar3") != null));

            Assert.Null(Click(AVATAR + "List/Grid/Avatar3"));
            Assert.Null(Click(AVATAR + "Use_Button"));
            Assert.True(RunUntil(() => Text(TOAST) == "金花不足"));
            // The client's avatar list still counts index 3 as locked, and the server keeps all
            // 199 flowers.
            Assert.True(AppConfig.g_pInfo.GetIconLst()[3].IsLocked());
            Assert.NotNull(Find(AVATAR + "List/Grid/Avatar3/LockbgBlack"));
            Assert.Equal(199, m_pServer.State.Money.GoldenFlowers);
        }

        // the rename window: a random name from the server, submitted, becomes the player's and closes the window
        [Fact]
        public void RandomNameIsSubmitted()
        {
            const string NAME = "UIRoot/UINormalWindowRoot/ChangeName(Clone)/";
            BootToMainMenu();
            Assert.Null(Host.GameHost.Execute("open WindowID_ChangeName"));
            Assert.True(RunUntil(() => Find(NAME + "RandomButton") != null));
            UIInput input = Find(NAME + "Inpu_Code_Sprite").GetComponent<UIInput>();
            // The input starts filled with the current nickname.
            Assert.Equal("小五车手", input.value);

            Assert.Null(Click(NAME + "RandomButton"));
            // Waits until the input differs from the old name, then keeps whatever random name
            // arrived for the checks after submitting.
            Assert.True(RunUntil(() => input.value != "小五车手"));
            string strName = input.value;
            Assert.Null(Click(NAME + "Submit_Button"));
            // Submitting closes the window and leads back to the main menu, where the name is
            // checked on both sides.
            Assert.True(RunUntil(MainMenuShown));
            Assert.Equal(strName, AppConfig.g_pInfo.NickName);
            Assert.Equal(strName, m_pServer.State.Nickname);
        }
    }
}
