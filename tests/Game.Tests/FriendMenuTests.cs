using System.Linq;
using APP;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class FriendMenuTests : BootTest
    {
        internal const string MENU = "UIRoot/UIPopUpWindowRoot/FriendMenu(Clone)/";
        /// <summary>
        /// An index from 0 is appended to SLOT: MyFriendSlot0, MyFriendSlot1 and so on.
        /// </summary>
        internal const string SLOT = MENU + "HaveFriendObject/FriendGrid/MyFriendSlot";

        /// <summary>
        /// xUnit builds a new instance per fact, so every test boots afresh. The menu lists
        /// m_dictAllFriends, so at least one friend must have arrived before it opens.
        /// </summary>
        public FriendMenuTests()
        {
            BootToMainMenu();
            Assert.True(RunUntil(() => AppConfig.g_pInfo.m_dictAllFriends.Count > 0));
            Assert.Null(GameHost.Execute("open WindowID_FriendMenu"));
        }

        /// <summary>The friend row of that nickname.</summary>
        internal static string Row(string strNickname)
        {
            // Scans from index 0 up to the first missing slot. Returns null when no row has that
            // nickname.
            for (int i = 0; Find(SLOT + i) != null; i++)
                if (Find(SLOT + i + "/NameLabel").GetComponent<UILabel>().text == strNickname)
                    return SLOT + i;
            return null;
        }

        // my friendship and activation are the server's; the friends are listed, online first; a flower to one turns
        // his row to "sent", and the server keeps it for the day: after a restart the row still says sent
        [Fact]
        public void AFlowerGoesOnceADay()
        {
            Assert.Equal(m_pServer.State.Friendship.ToString(), Find(MENU + "Me/FriendNum").GetComponent<UILabel>().text);
            Assert.Equal(m_pServer.State.Activation.ToString(), Find(MENU + "Me/ActiveRate").GetComponent<UILabel>().text);
            // Slot 0 is the online friend and slot 1 the offline one, because the list puts online
            // friends first.
            Assert.Equal("闪电", Find(SLOT + "0/NameLabel").GetComponent<UILabel>().text);
            Assert.Equal("在线", Find(SLOT + "0/OnLine").GetComponent<UILabel>().text);
            Assert.Equal("离线", Find(SLOT + "1/OnLine").GetComponent<UILabel>().text);

            Assert.Null(Click(SLOT + "0/GiveFlowerButton"));
            // The server replies over several frames, so wait for the button swap.
            Assert.True(RunUntil(() => Find(Row("闪电") + "/SendedFlowerButton") != null));
            Assert.Null(Find(Row("闪电") + "/GiveFlowerButton"));
            Assert.Contains("100002", m_pServer.State.FlowersSent);
            Assert.Equal("赠送成功！", Find("UIRoot/UIToast(Clone)/Label").GetComponent<UILabel>().text);

            FreshProcess();
            GameHost.BuildFirstScene();
            Assert.True(RunUntil(() => MainMenuShown() && AppConfig.g_pInfo.m_dictAllFriends.Count > 0));
            // After the restart FlowerPostable comes from the server: 100002 got a flower today,
            // 100003 did not.
            Assert.False(AppConfig.g_pInfo.m_dictAllFriends["100002"].FlowerPostable);
            Assert.True(AppConfig.g_pInfo.m_dictAllFriends["100003"].FlowerPostable);
            GameHost.Execute("open WindowID_FriendMenu");
            Assert.NotNull(Find(Row("闪电") + "/SendedFlowerButton"));
        }

        // inviting to a race: an offline friend can't be picked, nobody picked is refused, the online friend picked
        // joins the room the matching window shows (the friend PK room keeps its return button); the room's race is run,
        // and the result window shows the friend PK's flowers by place
        [Fact]
        public void InvitedOnlineFriendRacesThePlayer()
        {
            // Click returns null on success. NotNull here means the offline friend's select button
            // refuses the click.
            Assert.NotNull(Click(Row("漂移王") + "/SelectButton"));
            Assert.Null(Click(MENU + "InviteCompetition"));
            Assert.Equal("请选择邀请好友", Find("UIRoot/UIToast(Clone)/Label").GetComponent<UILabel>().text);
            Assert.Null(Find("UIRoot/UINormalWindowRoot/Matching(Clone)"));

            Assert.Null(Click(Row("闪电") + "/SelectButton"));
            Assert.True(RunUntil(() => UIFriendMenu.instance.inviteFriendList.Count == 1));
            Assert.Null(Click(MENU + "InviteCompetition"));
            const string ITEM = "UIRoot/UINormalWindowRoot/Matching(Clone)/MatchItemsObject/Item";
            // Item0 is the player and Item1 the joined friend. Item2 stays hidden, so the room
            // holds two.
            Assert.True(RunUntil(() => Find(ITEM + "1/hide") != null));
            Assert.Equal("小五车手", Find(ITEM + "0/hide/name").GetComponent<UILabel>().text);
            Assert.Equal("闪电", Find(ITEM + "1/hide/name").GetComponent<UILabel>().text);
            Assert.Null(Find(ITEM + "2/hide"));
            // The player hosts the room.
            Assert.Equal(m_pServer.State.UserId, AppConfig.g_pInfo.pCurrentRoom.strBankerID);
            Assert.NotNull(Find("UIRoot/UINormalWindowRoot/Matching(Clone)/btnReturn"));

            const string RESULT = "UIRoot/UINormalWindowRoot/NewUIMatchResult(Clone)/";
            // The whole race gets up to 90 seconds. On failure, the message lists the errors
            // logged.
            Assert.True(RunUntil(() => Find(RESULT + "friend_1/hide/reward") != null, 90), string.Join("; ", UnityEngine.Debug.Errors));
            Assert.NotNull(Find(RESULT + "FriendRewardtitle"));
            // Flowers by place are 3 for first and 1 for second. The race result is not fixed, so
            // the friend's name may be in either place.
            Assert.Equal(new[] { "3", "1" }, new[] { 0, 1 }.Select(i => Find(RESULT + "friend_" + i + "/hide/reward").GetComponent<UILabel>().text));
            Assert.Contains("闪电", new[] { 0, 1 }.Select(i => Find(RESULT + "friend_" + i + "/hide/name").GetComponent<UILabel>().text));
        }
    }
}
