using APP;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ChatTests : BootTest
    {
        const string CHAT = "UIRoot/UIPopUpWindowRoot/Chat(Clone)/Chat2/";
        const string WORLD = CHAT + "World_Chat_Scroll_View/Grid/ChatItem";

        public ChatTests()
        {
            BootToMainMenu();
            // The friend list has to be in before any test runs, since the friend chat test picks
            // its friend by name from that list.
            Assert.True(RunUntil(() => AppConfig.g_pInfo.m_dictAllFriends.Count > 0));
        }

        static string Text(string path)
        {
            return Find(path).GetComponent<UILabel>().text;
        }

        // typed a moment after the chat opened
        static void Say(string strText)
        {
            RunUntil(() => true);
            UIInput input = Find(CHAT + "Input").GetComponent<UIInput>();
            input.Insert(strText);
            input.Submit();
        }

        // a line with an emote goes to the world chat and comes back under the player's name, the emote drawn in it
        [Fact]
        public void WorldChatLineComesBackWithItsEmote()
        {
            Assert.Null(GameHost.Execute("open WindowID_Chat"));
            // ChatItem0 is always the welcome line, so the first line sent by a test lands in
            // ChatItem1.
            Assert.Equal("欢迎来到小奥电竞世界！", Text(WORLD + "0/Content_Label"));
            RunUntil(() => true);
            // The emote is picked before the text is typed, so it goes out with that same line.
            Assert.Null(Click(CHAT + "Emotion/001"));
            Say("大家好");
            Assert.True(RunUntil(() => Find(WORLD + "1") != null));
            Assert.Equal("小五车手:", Text(WORLD + "1/Name_Label"));
            // The chosen emote 001 comes back as the spaced "&" ahead of the typed words, and the
            // Motion sprite under this item draws it.
            Assert.Equal("   &   大家好", Text(WORLD + "1/Content_Label"));
            Assert.Equal("001", Find(WORLD + "1/Motion").GetComponentInChildren<UISprite>().spriteName);
            Assert.True(UIMainMenu.instance.chatRedDot.activeSelf);
        }

        // closed and opened again, the chat still shows each line once
        [Fact]
        public void ReopenedChatShowsALineOnce()
        {
            GameHost.Execute("open WindowID_Chat");
            Assert.Null(Click(CHAT + "CloseButton"));
            GameHost.Execute("open WindowID_Chat");
            Say("你好");
            Assert.True(RunUntil(() => Find(WORLD + "1") != null));
            // The wait goes on half a second past the first echo, so a second copy from the
            // reopened window has time to show up as ChatItem2.
            RunUntil(() => false, 0.5f);
            Assert.Null(Find(WORLD + "2"));
        }

        // a friend is chatted with from his row in the friend list; his answer marks him in the chat's friend list, and
        // the talk is still there after a restart
        [Fact]
        public void FriendChatIsKeptAcrossARestart()
        {
            GameHost.Execute("open WindowID_FriendMenu");
            Assert.Null(Click(FriendMenuTests.Row("闪电")));
            Assert.Null(Click(FriendMenuTests.MENU + "FriendMessage/ChatButton"));
            Assert.Equal("与闪电私聊中...", Text(CHAT + "Friend_Label"));
            Say("一起跑一把？");
            Assert.Equal("一起跑一把？", Text(CHAT + "Friend_Chat_Scroll_View/Grid/ChatItem0/Content_Label"));
            // This flag is set by the friend's answer, so the friend list below is only checked
            // once the answer is in.
            Assert.True(RunUntil(() => AppConfig.g_pInfo.TipChatRecorder));

            Assert.Null(Click(CHAT + "BtnFriend"));
            Assert.True(RunUntil(() => Find(CHAT + "Friend_List_Scroll_View/Grid/FriendItem0") != null));
            Assert.Equal("闪电", Text(CHAT + "Friend_List_Scroll_View/Grid/FriendItem0/Name_Label"));
            Assert.True(Find(CHAT + "Friend_List_Scroll_View/Grid/FriendItem0/Reddot").activeSelf);

            // A fresh process with the first scene built again means the history read below comes
            // from what was stored, not from memory.
            GameHost.Execute("quit");
            FreshProcess();
            GameHost.BuildFirstScene();
            Assert.True(RunUntil(MainMenuShown));
            FriendChatHistory pHistory = AppConfig.g_pInfo.GetChatHistoryLst()[0];
            Assert.Equal("100002", pHistory.strFriendID);
            // Two messages are kept: the line sent and the friend's answer, with the sent one at
            // index 1.
            Assert.Equal(2, pHistory.m_lstMsg.Count);
            Assert.True(pHistory.m_lstMsg[1].IsMySendMessage());
        }
    }
}
