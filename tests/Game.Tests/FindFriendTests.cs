/*
 * UI tests for the find-friend popup and the post-race add-friend window, each driven against the
 * in-process game and its fake server. Each test boots to the main menu, goes through the friend
 * menu into the popup, works it by typed input, clicks, a fed camera image or a fed location, and
 * then checks both the labels shown and what the server recorded, such as
 * m_pServer.State.FriendRequestsSent. RunUntil polls frames until the server's reply has reached
 * the UI.
 */
using APP;
using GameServer;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class FindFriendTests : BootTest
    {
        /// <summary>
        /// Root of the popup; every widget path below is appended to it, so a renamed clone breaks
        /// every lookup.
        /// </summary>
        const string FIND = "UIRoot/UIPopUpWindowRoot/FindFriend(Clone)/";
        /// <summary>
        /// The shared toast label; the tests compare its text to a message and do not just check
        /// that it exists.
        /// </summary>
        const string TOAST = "UIRoot/UIToast(Clone)/Label";

        /// <summary>
        /// Boots first, so each test that calls this starts from the main menu; the friend menu
        /// must be open before its find button can be clicked.
        /// </summary>
        void OpenFindFriend()
        {
            BootToMainMenu();
            Assert.Null(GameHost.Execute("open WindowID_FriendMenu"));
            Assert.Null(Click(FriendMenuTests.MENU + "FindFriendButton"));
        }

        /// <summary>
        /// A missing object fails with a null dereference rather than returning null, so callers
        /// first wait for the path to exist.
        /// </summary>
        static string Text(string path)
        {
            return GameHost.Find(path).GetComponent<UILabel>().text;
        }

        // a player is found by his id and asked to be a friend; an unknown id is told
        [Fact]
        public void FindByIdAndAsk()
        {
            OpenFindFriend();
            GameHost.Execute("type " + FIND + "FindGameObject/FindInput 999999");
            Assert.Null(Click(FIND + "FindGameObject/FindButton"));
            // The toast and its text are checked together because the toast object may exist
            // before it carries the not-found message.
            Assert.True(RunUntil(() => Find(TOAST) != null && Text(TOAST) == "没有找到该玩家"));
            // A failed search must not leave a player card behind.
            Assert.Null(Find(FIND + "FriendMessage"));

            GameHost.Execute("type " + FIND + "FindGameObject/FindInput 100004");
            Assert.Null(Click(FIND + "FindGameObject/FindButton"));
            // The card appears only once the server's reply arrives, so the test waits rather than
            // asserting at once.
            Assert.True(RunUntil(() => Find(FIND + "FriendMessage") != null));
            Assert.Equal("风驰", Text(FIND + "FriendMessage/PlayerName"));
            Assert.Equal("1900", Text(FIND + "FriendMessage/PlayerPower"));
            // The card for this search offers no chat button.
            Assert.Null(Find(FIND + "FriendMessage/ChatButton"));

            Assert.Null(Click(FIND + "FriendMessage/AddButton"));
            // The request closes the card; the server's list is checked only after that, once the
            // reply has come back.
            Assert.True(RunUntil(() => Find(FIND + "FriendMessage") == null));
            Assert.Contains("100004", m_pServer.State.FriendRequestsSent);
            // No connection-waiting overlay may be left open after the exchange.
            Assert.Null(Find("UIRoot/UIConnectionWaiting(Clone)"));
        }

        // the camera sees the QR code another player's game shows of his id: that player is found
        [Fact]
        public void ScanningAPlayersQRCodeFindsHim()
        {
            OpenFindFriend();
            // A QR image of the id, 200 wide, stands in for the camera's picture; the scan must
            // decode it into a search for player 100005.
            WebCamTexture.Feed = AppConfig.g_pInfo.CreateQRCode("100005", 200);
            try
            {
                // The finally block below resets the static feed even when an assert fails, so
                // later tests in the same process see no camera image.
                Assert.Null(Click(FIND + "FindGameObject/ScanButton"));
                Assert.True(RunUntil(() => Find(FIND + "FriendMessage") != null));
                Assert.Equal("小旋风", Text(FIND + "FriendMessage/PlayerName"));
                // Once a player is found, the scan texture is gone.
                Assert.Null(Find(FIND + "QrTexture"));
            }
            finally
            {
                WebCamTexture.Feed = null;
            }
        }

        // nearby strangers come nearest first, five to a page; "replace" shows the next page, and past the last one
        // the first again
        [Fact]
        public void NearbyPlayersPageByDistance()
        {
            // Adds four strangers at latitudes 30 to 33 and longitude 120, all far from the fed
            // position, so they sort after the nearer seeded players.
            for (int i = 0; i < 4; i++)
                m_pServer.State.Players.Add(new OtherPlayer { UserId = "20000" + i, Nickname = "路人" + i, Level = 10, Icon = 1, Lat = 30 + i, Lon = 120 });
            // Location must be enabled and given a reading before the popup opens, which is when
            // the game reads it.
            Input.location.isEnabledByUser = true;
            Input.location.lastData = new LocationInfo { latitude = 31.2300f, longitude = 121.4700f };
            OpenFindFriend();
            // Waits until the game has stored a latitude, so the near list is requested with a
            // real position.
            Assert.True(RunUntil(() => AppConfig.g_pInfo.nLastLatitude != 0));
            Assert.Null(Click(FIND + "NearPersionToggle"));
            string SLOT = FIND + "NearPersionGameObject/NearPersionSlot";
            // Slots are numbered from 1, so a slot 5 means the first page is full.
            Assert.True(RunUntil(() => Find(SLOT + "5") != null));
            Assert.Equal("小旋风", Text(SLOT + "1/NameLabel"));
            Assert.Equal("957米", Text(SLOT + "1/DistanceLabel"));
            // The fifth and farthest player on the first page is shown with the over-20-km text
            // instead of an exact distance.
            Assert.Equal("大于20千米", Text(SLOT + "5/DistanceLabel"));

            Assert.Null(Click(FIND + "NearPersionGameObject/NearReplaceButton"));
            // The second page holds only two players, so slot 3 disappearing marks that it has
            // loaded.
            Assert.True(RunUntil(() => Find(SLOT + "3") == null));
            Assert.Equal(new[] { "路人3", "风驰" }, new[] { Text(SLOT + "1/NameLabel"), Text(SLOT + "2/NameLabel") });

            Assert.Null(Click(FIND + "NearPersionGameObject/NearReplaceButton"));
            // Replacing past the last page wraps back to the first, full page.
            Assert.True(RunUntil(() => Find(SLOT + "5") != null));
            Assert.Equal("小旋风", Text(SLOT + "1/NameLabel"));
        }

        // with no strangers nearby, the near page is asked for once, not again and again
        [Fact]
        public void NoStrangersNearbyAsksOnce()
        {
            m_pServer.State.Players.Clear();
            OpenFindFriend();
            int nReplies = 0;
            // Subscribed after the popup opens, so only the replies that follow the toggle are
            // counted.
            NetConnection.g_pInstance.onUpdateFriendUI += (sender, nFlg, obj1, obj2) => { if (nFlg == NetUpdateFriendUICmd.Cmd_UpdateFriendNearPlayer_int_int) nReplies++; };
            Assert.Null(Click(FIND + "NearPersionToggle"));
            Assert.True(RunUntil(() => nReplies > 0));
            // Two more seconds of frames give any repeated request time to show up as a second
            // reply.
            Run(2f);
            Assert.Equal(1, nReplies);
        }

        // an interesting player opens on the right and is asked to be a friend
        [Fact]
        public void AskingAnInterestingPlayer()
        {
            OpenFindFriend();
            // Interest slots are numbered from 0, unlike the near slots.
            Assert.Null(Click(FIND + "InterestPersionToggle"));
            string INTEREST = FIND + "InterestPersionGameObject/";
            Assert.True(RunUntil(() => Find(INTEREST + "InterestPersionSlot0") != null));
            Assert.Equal("小旋风", Text(INTEREST + "InterestPersionSlot0/NameLabel"));
            // Only three interesting players are shown.
            Assert.Null(Find(INTEREST + "InterestPersionSlot3"));

            // Clicking a slot opens that player's details synchronously; the name is read without
            // waiting.
            Assert.Null(Click(INTEREST + "InterestPersionSlot1"));
            Assert.Equal("追风少年", Text(INTEREST + "PlayerMessage/PlayerName"));
            Assert.Null(Click(INTEREST + "PlayerMessage/AddButton"));
            Assert.True(RunUntil(() => Find(INTEREST + "PlayerMessage") == null));
            Assert.Equal("好友请求已发送！", Text(TOAST));
            Assert.Contains("100006", m_pServer.State.FriendRequestsSent);
        }

        // after a race, the other players of the room (not the AI) can be asked from the match result
        [Fact]
        public void AskingARacerOfTheMatch()
        {
            BootToMainMenu();
            // All three racers are built from my own match info and then made different: one gets
            // an AI id and one a real player id with a nickname.
            MatchedRacerInfo me = AppConfig.g_pInfo.MkMyMatchInfo(null), ai = AppConfig.g_pInfo.MkMyMatchInfo(null), other = AppConfig.g_pInfo.MkMyMatchInfo(null);
            ai.strRacerID = "ai_1";
            other.strRacerID = "100004";
            other.content.strNickName = "风驰";
            AppConfig.g_pInfo.pCurrentRoom = new MatchedRoomInfo { pRacers = new[] { me, ai, other } };

            Assert.Null(GameHost.Execute("open WindowID_MatchResultAddFriend"));
            const string RESULT = "UIRoot/UIPopUpWindowRoot/MatchResultAddFriend(Clone)/";
            Assert.Equal("风驰", Text(RESULT + "PlayerSlot1/NameLabel"));
            // Only one slot is listed: my own entry and the AI entry are both left out.
            Assert.Null(Find(RESULT + "PlayerSlot2"));
            Assert.Null(Click(RESULT + "PlayerSlot1/FriendBgSprite"));
            // The added mark shows right after the click, before the server has answered; the
            // request is confirmed by the wait below.
            Assert.NotNull(Find(RESULT + "PlayerSlot1/Added"));
            Assert.True(RunUntil(() => m_pServer.State.FriendRequestsSent.Contains("100004")));
        }
    }
}
