using System.IO;
using APP;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // the game as the Android player: the SDK signs it in, the payment SDK is asked for cash, the microphone records
    public class AndroidTests : BootTest
    {
        const string SHOP = "UIRoot/UINormalWindowRoot/Shop(Clone)/";
        const string CHAT = "UIRoot/UIPopUpWindowRoot/Chat(Clone)/Chat2/";

        public AndroidTests()
        {
            // The base constructor has already set the Windows player; this switches to Android
            // before the boot, so sign-in and payment take the SDK path.
            GameHost.UseAndroid();
            BootToMainMenu();
        }

        static string Text(string path)
        {
            GameObject go = Find(path);
            return go == null ? null : go.GetComponent<UILabel>().text;
        }

        // the SDK signs this device in, and the game logs in under the id it answered
        [Fact]
        public void SdkSignInReachesTheMainMenu()
        {
            string strDevice = File.ReadAllText(Path.Combine(m_strSaveDir, "sdkdevice.txt"));
            // The game's device id is the one the SDK saved, with "&1002" appended.
            Assert.Equal(strDevice + "&1002", AppConfig.g_pInfo.DevId);
        }

        // a diamond pack for cash goes to the payment SDK, which answers unpaid: the game says so, no diamonds come
        [Fact]
        public void CashPurchaseAnsweredUnpaidGivesNoDiamonds()
        {
            int nDiamonds = AppConfig.g_pInfo.DiamondCnt;
            Assert.Null(GameHost.Execute("open WindowID_Shop"));
            // The shop items come from the server; the price label shows once they have arrived.
            Assert.True(RunUntil(() => Text(SHOP + "ScrollView/Grid/ShopItem0/Buy_Label") == "￥6"));
            Assert.Null(Click(SHOP + "ScrollView/Grid/ShopItem0/Buy_Button"));
            Assert.True(RunUntil(() => Text("UIRoot/UIToast(Clone)/Label") == "支付失败!"));
            // Always false, so this steps frames for half a second; the result is ignored.
            RunUntil(() => false, 0.5f);
            Assert.Equal(nDiamonds, AppConfig.g_pInfo.DiamondCnt);
            // Neither the client nor the server gained diamonds.
            Assert.Equal(nDiamonds, m_pServer.State.Money.Diamonds);
        }

        // the voice button held for two seconds records, and the message shows in the world chat with its length;
        // playing it animates its waves for about the clip's length, then stops
        [Fact]
        public void VoiceMessageReachesTheWorldChat()
        {
            Assert.Null(GameHost.Execute("open WindowID_Chat"));
            RunUntil(() => true);
            Assert.Null(Click(CHAT + "BtnSwitch"));
            Assert.Null(GameHost.Execute("press " + CHAT + "Btnvoice"));
            // The hold lasts a little over two seconds so the clip reaches the two seconds its
            // label shows.
            Run(2.5f);
            Assert.Null(GameHost.Execute("release " + CHAT + "Btnvoice"));
            Assert.True(RunUntil(() => Find(CHAT + "World_Chat_Scroll_View/Grid/ChatItem1") != null));
            Assert.Equal("小五车手:", Text(CHAT + "World_Chat_Scroll_View/Grid/ChatItem1/Name_Label"));
            Assert.Equal("2''", Text(CHAT + "World_Chat_Scroll_View/Grid/ChatItem1/VoiceBtn/Label"));

            string strWave = CHAT + "World_Chat_Scroll_View/Grid/ChatItem1/VoiceBtn/Background/Wave1";
            Assert.Null(Click(CHAT + "World_Chat_Scroll_View/Grid/ChatItem1/VoiceBtn"));
            Assert.True(RunUntil(() => Find(strWave).GetComponent<UISprite>().enabled, 1f));
            // Three seconds is past the two-second clip, so the waves must have stopped.
            Run(3f);
            Assert.False(Find(strWave).GetComponent<UISprite>().enabled);
        }
    }
}
