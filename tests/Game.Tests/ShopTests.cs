/*
 * Boots to the main menu, opens shop windows through GameHost.Execute or buttons, and reads labels
 * by hierarchy path. The first test follows the path from the activity window to the shop and
 * back, checking the exchange's coin and diamond counts. The second presets a low diamond count on
 * the test server before boot to reach the buy offer.
 */
using APP;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // the shop: diamonds bought with money, coins exchanged for diamonds, the offer to top up when money is short
    public class ShopTests : BootTest
    {
        const string ACT = "UIRoot/UINormalWindowRoot/Activity(Clone)/";
        const string SHOP = "UIRoot/UINormalWindowRoot/Shop(Clone)/";
        const string BOX = "UIRoot/UIPopUpWindowRoot/UICommonMessageBox(Clone)/";

        /// <summary>
        /// Returns null when the object is missing, so it can be polled in RunUntil before a list
        /// or toast is built.
        /// </summary>
        static string Text(string path)
        {
            GameObject go = Find(path);
            return go == null ? null : go.GetComponent<UILabel>().text;
        }

        // from the activity's package page to the shop: coins exchanged for diamonds with their extra coins; back to the package page
        [Fact]
        public void ShopExchangesDiamondsForCoins()
        {
            BootToMainMenu();
            Assert.Null(Host.GameHost.Execute("open WindowID_Activity"));
            RunUntil(() => true);
            Assert.Null(Click(ACT + "Tabs/Package"));
            Assert.Null(Click(ACT + "PackagePage/ShopButton"));
            Assert.True(RunUntil(() => Text(SHOP + "ScrollView/Grid/ShopItem0/Name_Label") == "60钻石"));
            Assert.Equal("￥6", Text(SHOP + "ScrollView/Grid/ShopItem0/Buy_Label"));

            Assert.Null(Click(SHOP + "Tabs/Tab2"));
            RunUntil(() => true);
            Assert.Equal("多送500金币", Text(SHOP + "ScrollView/Grid/ShopItem1/Name_Label"));
            Assert.Equal("x5500", Text(SHOP + "ScrollView/Grid/ShopItem1/Content_Label"));
            Assert.Equal("兑换", Text(SHOP + "ScrollView/Grid/ShopItem1/Buy_Button/Label"));
            int nDiamonds = AppConfig.g_pInfo.DiamondCnt;
            Assert.Null(Click(SHOP + "ScrollView/Grid/ShopItem1/Buy_Button"));
            // The exchange pays 5500 coins for 50 diamonds; from the 5000 coins the test server
            // also holds in the other test, 5000 + 5500 = 10500 on the top bar.
            Assert.True(RunUntil(() => Text("UIRoot/UIPopUpWindowRoot/TopBar(Clone)/Coin/Label") == "10500"));
            Assert.Equal((nDiamonds - 50).ToString(), Text("UIRoot/UIPopUpWindowRoot/TopBar(Clone)/Diamond/Label"));
            Assert.Equal("购买成功！", Text("UIRoot/UIToast(Clone)/Label"));

            // Return leaves the shop for the activity window with its package tab still chosen,
            // and the empty Debug.Errors shows that nothing was logged as an error on the way.
            Assert.Null(Click("UIRoot/UIPopUpWindowRoot/TopBar(Clone)/ReturnButton"));
            Assert.True(RunUntil(() => Find(ACT + "PackagePage/ShopButton") != null));
            Assert.Null(Find(SHOP + "Tabs/Tab2"));
            Assert.True(Find(ACT + "Tabs/Package").GetComponent<UIToggle>().value);
            Assert.Empty(UnityEngine.Debug.Errors);
        }

        // short of diamonds: the exchange offers to buy some; off Android buying sends no payment, so nothing changes
        [Fact]
        public void ShortOfDiamondsTheOfferToBuyPaysNothing()
        {
            // Set before BootToMainMenu so the login loads the 5 diamonds, too few for the first
            // exchange item.
            m_pServer.State.Money.Diamonds = 5;
            BootToMainMenu();
            Assert.Null(Host.GameHost.Execute("open WindowID_Shop"));
            RunUntil(() => true);
            Assert.Null(Click(SHOP + "Tabs/Tab2"));
            RunUntil(() => true);
            Assert.Null(Click(SHOP + "ScrollView/Grid/ShopItem0/Buy_Button"));
            Assert.True(RunUntil(() => Find(BOX + "BtnService") != null));
            Assert.Equal("钻石不足", Text(BOX + "TopLabel"));
            Assert.Equal("您的钻石不足\n是否花费 6元购买60钻石钻石？", Text(BOX + "content-Label"));

            // After the offer is taken and half a second runs, client and server money still match
            // the starting values and the message box is still open.
            Assert.Null(Click(BOX + "BtnService"));
            Run(0.5f);
            Assert.Equal(5, AppConfig.g_pInfo.DiamondCnt);
            Assert.Equal(5, m_pServer.State.Money.Diamonds);
            Assert.Equal(5000, m_pServer.State.Money.Coins);
            Assert.NotNull(Find(BOX + "BtnClose"));
        }
    }
}
