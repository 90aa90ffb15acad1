/*
 * UI tests for friend mail, the popup that lists friend requests and flower gifts from the fake
 * server. Each test boots, waits until the three seeded mails have loaded, opens the popup through
 * the friend menu, acts on one sender's row, and then checks the row's marks, the server's state
 * and, in one case, the state after a restart.
 */
using System.Linq;
using APP;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class FriendMailTests : BootTest
    {
        const string MAIL = "UIRoot/UIPopUpWindowRoot/FriendMail(Clone)/";

        /// <summary>
        /// Callers must boot to the main menu first; this waits for the mail list so the popup
        /// opens with all three rows.
        /// </summary>
        void OpenFriendMail()
        {
            Assert.True(RunUntil(() => AppConfig.g_pInfo.m_lstFriendMail.Count == 3));
            Assert.Null(GameHost.Execute("open WindowID_FriendMenu"));
            Assert.Null(Click(FriendMenuTests.MENU + "FriendMailButton"));
            // At least one cloned row must exist at once, before the window's instance is awaited.
            Assert.NotNull(Find(MAIL + "FriendMailGrid/FriendMailSlot(Clone)"));
            Assert.True(RunUntil(() => UIFriendMail.instance != null));
        }

        /// <summary>The row of the mail from that sender.</summary>
        static string Row(string strSender)
        {
            for (int i = 1; GameHost.Find(MAIL + "FriendMailGrid/FriendMailSlot(Clone)#" + i) != null; i++)
            {
                string path = MAIL + "FriendMailGrid/FriendMailSlot(Clone)#" + i;
                if (GameHost.Find(path + "/NameLabel").GetComponent<UILabel>().text == strSender)
                    return path;
            }
            return null;
        }

        // the friend request is agreed to; its row says so, and once the mail closes the new friend is in the list
        [Fact]
        public void AgreeingToARequestMakesAFriend()
        {
            BootToMainMenu();
            OpenFriendMail();
            // The menu's mail button shows the count of the three loaded mails.
            Assert.Equal("新消息X3", Find(FriendMenuTests.MENU + "FriendMailButton/MessageLabel").GetComponent<UILabel>().text);
            Assert.NotNull(GameHost.Find(Row("漂移王") + "/NoEmail"));

            Assert.Null(Click(Row("小旋风") + "/Agree"));
            // Both the server and the client's friend dictionary must hold the new friend before
            // the row is checked.
            Assert.True(RunUntil(() => m_pServer.State.Friends.Contains("100005") && AppConfig.g_pInfo.m_dictAllFriends.ContainsKey("100005")));
            Assert.NotNull(GameHost.Find(Row("小旋风") + "/Agreed"));
            // The Agree button is replaced by the Agreed mark, so it cannot be pressed twice.
            Assert.Null(GameHost.Find(Row("小旋风") + "/Agree"));

            Assert.Null(Click(MAIL + "CloseButton"));
            // The friend list is refreshed only after the mail popup closes.
            Assert.True(RunUntil(() => FriendMenuTests.Row("小旋风") != null));
        }

        // a refused request stays refused after a restart, and the server does not bring it back
        [Fact]
        public void ARefusedRequestStaysRefused()
        {
            BootToMainMenu();
            OpenFriendMail();
            Assert.Null(Click(Row("小旋风") + "/Refuse"));
            Assert.NotNull(GameHost.Find(Row("小旋风") + "/Refused"));
            // Every mail the server holds must be handled, except type 3 mails, which the check
            // leaves out.
            Assert.True(RunUntil(() => m_pServer.State.FriendMails.TrueForAll(m => m.Handled || m.Type == 3)));
            Assert.DoesNotContain("100005", m_pServer.State.Friends);

            GameHost.Execute("quit");
            // A new process reloads everything from the server and the save folder, so the refused
            // mark below must come from persisted state.
            FreshProcess();
            GameHost.BuildFirstScene();
            Assert.True(RunUntil(MainMenuShown));
            // The refused mail is still among the three; it is not dropped and not offered again.
            Assert.True(RunUntil(() => AppConfig.g_pInfo.m_lstFriendMail.Count == 3));
            Assert.Null(GameHost.Execute("open WindowID_FriendMail"));
            RunUntil(() => UIFriendMail.instance != null);
            Assert.NotNull(GameHost.Find(Row("小旋风") + "/Refused"));
            Assert.Null(GameHost.Find(Row("小旋风") + "/Agree"));
        }

        // a flower is given back to the friend who sent one
        [Fact]
        public void GivingAFlowerBack()
        {
            BootToMainMenu();
            OpenFriendMail();
            Assert.Null(Click(Row("闪电") + "/BackGive"));
            Assert.True(RunUntil(() => GameHost.Find(Row("闪电") + "/GivedFlowers") != null));
            Assert.True(RunUntil(() => m_pServer.State.FlowersSent.Contains("100002")));
            // Giving back sets the mail's read state to READSTATE_READED_NOOPT, read with no
            // action left.
            Assert.Equal(FriendEmail.READSTATE_READED_NOOPT, AppConfig.g_pInfo.m_lstFriendMail.First(m => m.strSenderID == "100002").IsRead());
        }
    }
}
