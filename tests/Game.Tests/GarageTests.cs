/*
 * UI tests for the garage and car-view windows, run against the fake server's kart, money and
 * grow-point state. Some tests change the server's kart before booting, so the client loads that
 * state at login; each then acts through the window and checks the labels, the client's KartInfo
 * and the server's records together. Most end by asserting that the engine logged no errors.
 */
using APP;
using GameServer;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class GarageTests : BootTest
    {
        const string GARAGE = "UIRoot/UINormalWindowRoot/Carupgrade(Clone)/";

        /// <summary>
        /// Waits until the grow-point label matches the server's value, which shows the window has
        /// its data.
        /// </summary>
        void OpenGarage()
        {
            BootToMainMenu();
            Assert.Null(GameHost.Execute("open WindowID_Carupgrade"));
            // The label is compared to the server's value as a string, so any formatting of the
            // number would fail this wait.
            Assert.True(RunUntil(() => Label(GARAGE + "GrowPointLabel") == m_pServer.State.GrowPoints.ToString()));
        }

        /// <summary>
        /// No null check: a missing path fails with a null dereference.
        /// </summary>
        static string Label(string path)
        {
            return Find(path).GetComponent<UILabel>().text;
        }

        // browsing to a locked kart and buying it spends its price, plays the unlock celebration and comes back to
        // the kart unlocked
        [Fact]
        public void BuyingALockedKartSpendsItsPriceAndCelebrates()
        {
            OpenGarage();
            Assert.Null(Click(GARAGE + "Pro_Button"));
            // Two steps forward land on a kart the test then requires to be locked.
            Assert.Null(Click(GARAGE + "Pro_Button"));
            KartInfo kart = AppConfig.g_pInfo.GetSelectedKartInfo();
            Assert.Equal(kart.carName, Label(GARAGE + "Level_Bg_Sprite/Name_Label"));
            Assert.True(kart.IsLocked());
            Assert.NotNull(Find(GARAGE + "Locked"));
            Assert.Equal(kart.price.ToString(), Label(GARAGE + "Buy_Button/Price_Bg_Sprite/Label"));
            // Diamonds are read before buying, so the spend can be checked exactly on both client
            // and server.
            int nDiamonds = AppConfig.g_pInfo.DiamondCnt;

            Assert.Null(Click(GARAGE + "Buy_Button"));
            Assert.True(RunUntil(() => Find("UIRoot/UINormalWindowRoot/UIUnlockCar(Clone)") != null));
            // The buy button's owned label appears only when the celebration is over and the
            // window has come back.
            Assert.True(RunUntil(() => Find(GARAGE + "Buy_Button/haveMessageLabel") != null));
            Assert.False(kart.IsLocked());
            Assert.Null(Find(GARAGE + "Locked"));
            Assert.Equal(nDiamonds - kart.price, AppConfig.g_pInfo.DiamondCnt);
            // The same price is deducted on the server, so the purchase is not only a client-side
            // change.
            Assert.Equal(nDiamonds - kart.price, m_pServer.State.Money.Diamonds);
            Assert.Contains(m_pServer.State.Karts, k => k.Id == kart.GetID());
            Assert.Empty(Debug.Errors);
        }

        // a stone costs grow points; with every attribute full the kart advances a star for its price and the stones
        // start again
        [Fact]
        public void FullStonesAdvanceTheKartAStar()
        {
            // The server's first kart is given three full stone rows of 5 and a fourth of 4 before
            // boot, so one stone completes it.
            Kart k = m_pServer.State.Karts[0];
            k.Stones = new[] { 5, 5, 5, 4 };
            OpenGarage();
            KartInfo kart = AppConfig.g_pInfo.GetSelectedKartInfo();
            Assert.Null(Click(GARAGE + "Buy_Button"));
            // With the fourth attribute one short, no advance button is shown.
            Assert.Null(Find(GARAGE + "Upgrade_Button"));
            int nCost = int.Parse(Label(GARAGE + "UpgradeBgSprite/CarUpgradeButton3/ConsumLabel"));

            Assert.Null(Click(GARAGE + "UpgradeBgSprite/CarUpgradeButton3"));
            Assert.True(RunUntil(() => Find(GARAGE + "Upgrade_Button") != null));
            // Assumes the server starts with 300 grow points; for a stone costing 40 the label
            // must read 260.
            Assert.Equal((300 - nCost).ToString(), Label(GARAGE + "GrowPointLabel"));
            Assert.Equal(5, kart.stoneCurrNumber[3]);
            // The advance price shown is the kart's price for its next star, index 1.
            Assert.Equal(kart.advancedConsumption[1], Label(GARAGE + "Upgrade_Button/Price_Bg_Sprite/Label"));

            int nCoins = AppConfig.g_pInfo.CoinCnt;
            Assert.Null(Click(GARAGE + "Upgrade_Button"));
            // The star and the coin drop are awaited together because both come back in the
            // server's reply.
            Assert.True(RunUntil(() => kart.initialStar == 1 && AppConfig.g_pInfo.CoinCnt < nCoins));
            Assert.Equal(nCoins - int.Parse(kart.advancedConsumption[1]), AppConfig.g_pInfo.CoinCnt);
            // After advancing, all four stone counts start again from zero.
            Assert.Equal(new[] { 0, 0, 0, 0 }, kart.stoneCurrNumber);
            Assert.Equal(1, k.Star);
            Assert.Null(Find(GARAGE + "Upgrade_Button"));
            Assert.Empty(Debug.Errors);
        }

        // at its last star a kart's stones still show whether the grow points buy the next one
        [Fact]
        public void AKartAtItsLastStarShowsItsStones()
        {
            // Star 2 is set on the server before boot; the check below shows it is the kart's last
            // star.
            m_pServer.State.Karts[0].Star = 2;
            OpenGarage();
            Assert.Null(Click(GARAGE + "Buy_Button"));
            KartInfo kart = AppConfig.g_pInfo.GetSelectedKartInfo();
            Assert.Equal(kart.highestStar - 1, kart.initialStar);
            // The first attribute's entry at index 13 must be affordable for the red dot below to
            // be required.
            Assert.True(int.Parse(kart.stoneTokenNumber[0][12 + 1]) <= m_pServer.State.GrowPoints);
            Assert.NotNull(Find(GARAGE + "UpgradeBgSprite/CarUpgradeButton0/reddot"));
            Assert.Empty(Debug.Errors);
        }

        // the car view: a drag across it turns the camera round the kart
        [Fact]
        public void DraggingOnTheCarViewTurnsTheCameraRoundTheKart()
        {
            OpenGarage();
            Assert.Null(GameHost.Execute("open WindowID_UIScanCar"));
            Transform rig = GameObject.Find("CameraRig").transform;
            // A few frames let the camera rig settle before its angle is taken as the starting
            // point.
            Run(0.3f);
            float fBefore = rig.eulerAngles.y;
            Assert.Null(GameHost.Execute("drag UIRoot/UINormalWindowRoot/UIScanCar(Clone)/WindowColliderBg(Cool) 640 0"));
            // Wraps the change into [-180, 180): from 350 to 20 degrees gives (20 - 350 + 540) %
            // 360 - 180 = 30.
            float fTurned = (rig.eulerAngles.y - fBefore + 540f) % 360f - 180f;
            Assert.True(fTurned > 10f, "turned " + fTurned);

            // Returning from the car view must land on the main menu.
            Assert.Null(Click("UIRoot/UINormalWindowRoot/UIScanCar(Clone)/btnReturn"));
            Assert.True(MainMenuShown());
            Assert.Empty(Debug.Errors);
        }

        // a kart's star stages: its attributes shown against the last stage's, and an unlocked kart below the last
        // stage can be enhanced
        [Fact]
        public void AnUnlockedKartHasItsStarStages()
        {
            BootToMainMenu();
            KartInfo kart = AppConfig.g_pInfo.GetSelectedKartInfo();
            KartAttribute percent = kart.GetAttribute_percent();
            // Both percentages must lie in the range 0.01 to 1, so neither is zero or above full.
            Assert.InRange(percent.fAttr_mxspeed, 0.01f, 1f);
            Assert.InRange(percent.fAttr_nitro, 0.01f, 1f);
            Assert.False(kart.IsMaxLevel());
            // The first enhance material is the coin type.
            Assert.Equal(IKartMaterial.PrefabTypeID_Coin, kart.GetEnhanceMaterialLst()[0].pMaterial.TypeID);
        }
    }
}
