/*
 * The activity package window, driven the way the game's own windows drive it: show the window,
 * then pass it a charge item looked up by store and id. Each test gets a fresh boot to the main
 * menu, since xUnit builds a new instance for every fact. The tests check which of the window's
 * five parts shows for each item and what the labels say. They also check what buying does to the
 * client's and the server's money; store 2 items are bought with diamonds and store 1 items with
 * cash.
 */
using APP;
using TinyFrameWork;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PackageTests : BootTest
    {
        const string PACKAGE = "UIRoot/UIPopUpWindowRoot/ActivityPackage(Clone)";

        public PackageTests()
        {
            BootToMainMenu();
        }

        // as the windows that offer a package do: show the window, then the store item
        static void ShowPackage(int nStore, int nId)
        {
            // The `as` cast yields null if the window is of another type, and the next line would
            // then throw.
            UIActivityPackage window = UIManager.GetInstance().ShowWindow(WindowID.WindowID_ActivityPackage) as UIActivityPackage;
            window.ShowPackage(AppConfig.g_pInfo.FindChargeItemById(nStore, nId));
        }

        /// <summary>
        /// Unlike the helpers in the other files, this one throws if the object is missing.
        /// </summary>
        static string Text(string path)
        {
            return Find(PACKAGE + "/" + path).GetComponent<UILabel>().text;
        }

        // a large exchange package shows the coins its diamonds buy; buying it spends them, raises the coins and closes it
        [Fact]
        public void BuyingALargeExchangePackageTradesDiamondsForCoins()
        {
            // Both amounts are read before buying, so the 60-diamond price and the 8000-coin gain
            // can be checked as differences.
            int nCoins = AppConfig.g_pInfo.CoinCnt, nDiamonds = AppConfig.g_pInfo.DiamondCnt;
            ShowPackage(2, 5);
            Assert.Equal("x8000", Text("LargeExchangeObj/PackageItem0/CountLabel"));
            Assert.Equal("只需[ffb400]60[-]钻,机会仅此一次哦！", Text("LargeExchangeObj/GiveLabel"));

            Assert.Null(Click(PACKAGE + "/EnsureBtn"));
            UILabel coinLabel = Find("UIRoot/UIPopUpWindowRoot/TopBar(Clone)/Coin/Label").GetComponent<UILabel>();
            // Waits on the top bar's coin label, so the displayed coins are checked, not only the
            // stored count.
            Assert.True(RunUntil(() => coinLabel.text == (nCoins + 8000).ToString()));
            Assert.Equal(nDiamonds - 60, AppConfig.g_pInfo.DiamondCnt);
            // The server's diamonds must drop by the same 60 as the client's.
            Assert.Equal(nDiamonds - 60, m_pServer.State.Money.Diamonds);
            Assert.Null(Find(PACKAGE));
        }

        // the part shown follows what the item costs and its product type; each shows its price and contents
        [Fact]
        public void EachKindOfPackageShowsInItsOwnPart()
        {
            // Each ShowPackage call reuses the open window, so each check also proves that the
            // previous part is hidden again.
            ShowPackage(1, 20);
            AssertOnlyPartShown("LargeGiftObj", "¥30");
            Assert.Equal("x300", Text("LargeGiftObj/PackageItem0/CountLabel"));
            Assert.Equal("car_olx_chelibao_zuanshu300", Find(PACKAGE + "/LargeGiftObj/Num").GetComponent<UISprite>().spriteName);
            Assert.Equal("多送[ffb400]50[-]钻石,机会仅此一次哦！", Text("LargeGiftObj/GiveLabel"));

            ShowPackage(1, 7);
            AssertOnlyPartShown("GrowUpGiftObj", "¥30");
            Assert.Equal("x20000", Text("GrowUpGiftObj/PackageItem1/CountLabel"));

            ShowPackage(1, 6);
            AssertOnlyPartShown("FirstChargeGiftObj", "¥6");
            Assert.Equal("x5", Text("FirstChargeGiftObj/PackageItem2/CountLabel"));

            ShowPackage(1, 8);
            AssertOnlyPartShown("GeneralGiftObj", "¥1");
            Assert.NotNull(Find(PACKAGE + "/GeneralGiftObj/NewPlayer"));
            Assert.Null(Find(PACKAGE + "/GeneralGiftObj/Dream"));
            Assert.Equal("x10", Text("GeneralGiftObj/PackageItem0/CountLabel"));
        }

        /// <summary>
        /// Each of the five parts must exist exactly when it is the one named, and that part's
        /// price label must match.
        /// </summary>
        static void AssertOnlyPartShown(string strPart, string strPrice)
        {
            foreach (string part in new[] { "LargeGiftObj", "LargeExchangeObj", "GrowUpGiftObj", "GeneralGiftObj", "FirstChargeGiftObj" })
                Assert.Equal(part == strPart, Find(PACKAGE + "/" + part) != null);
            Assert.Equal(strPrice, Text(strPart + "/MoneyLabel"));
        }

        // off Android a cash package sends no payment, and diamonds too few for an exchange buy nothing: the window stays
        [Fact]
        public void CashPackagePaysNothingAndTooFewDiamondsBuyNothing()
        {
            // The server's money and the logged error count are taken first, so nothing either
            // click does can pass unseen.
            int nCoins = m_pServer.State.Money.Coins, nDiamonds = m_pServer.State.Money.Diamonds;
            int nErrors = UnityEngine.Debug.Errors.Count;
            ShowPackage(1, 20);
            Assert.Null(Click(PACKAGE + "/EnsureBtn"));
            // An exchange item whose diamond price the player's diamonds do not cover.
            ShowPackage(2, 9);
            Assert.Null(Click(PACKAGE + "/EnsureBtn"));
            Run(1f);
            RunUntil(() => true);
            // The exchange part from the second item still shows, so the refused purchase left the
            // window open.
            Assert.NotNull(Find(PACKAGE + "/LargeExchangeObj"));
            Assert.Equal(nCoins, m_pServer.State.Money.Coins);
            Assert.Equal(nDiamonds, m_pServer.State.Money.Diamonds);
            Assert.Equal(nDiamonds, AppConfig.g_pInfo.DiamondCnt);
            // An unchanged error count means that neither refusal logged an error.
            Assert.Equal(nErrors, UnityEngine.Debug.Errors.Count);
        }
    }
}
