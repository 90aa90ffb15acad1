using APP;
using Xunit;

namespace Game.Tests
{
    // the config AppConfig loads at the start and the player record of the login
    public class DataTests : BootTest
    {
        /// <summary>
        /// Kart, 30-day sign and lottery values, each read through AppConfig's own lookups.
        /// </summary>
        [Fact]
        public void ConfigTablesLoadFromResIntoAppConfig()
        {
            BootToMainMenu();
            AppConfig app = AppConfig.g_pInfo;
            KartInfo kart = app.FindKartById(100201);
            Assert.Equal("猎豹", kart.carName);
            Assert.Equal(IKartMaterial.PrefabTypeID_Coin, kart.buyTokenId);
            Assert.Equal(20000, kart.price);
            // Index 1 of the 30-day list is the second day.
            SignConfig.SignReward day2 = app.m_pSignCfg.Get30DaySignCfg()[1];
            Assert.Equal(2, day2.nDay);
            Assert.Equal(new IDCntPair(IKartMaterial.PrefabTypeID_Coin, 800), day2.reward.reward);
            ILottery lottery = app.GetLotteryConfig(ILottery.Type.Component2);
            Assert.Equal(new IDCntPair(IKartMaterial.PrefabTypeID_Coin, 20000), lottery.GetPrice(2));
        }

        // the 11001 reply fills the player: name, money, karts, mails
        [Fact]
        public void LoginReplyFillsThePlayer()
        {
            BootToMainMenu();
            AppConfig app = AppConfig.g_pInfo;
            // Compared with the server's state, not fixed numbers, so its starting values can
            // change.
            Assert.Equal(m_pServer.State.Nickname, app.NickName);
            Assert.Equal(m_pServer.State.Money.Coins, app.CoinCnt);
            Assert.Equal(m_pServer.State.Money.Diamonds, app.DiamondCnt);
            // The owned kart is unlocked; the one for sale stays locked.
            Assert.False(app.FindKartById(100101).IsLocked());
            Assert.True(app.FindKartById(100201).IsLocked());
            Assert.Equal(3, app.GetEmailLst().Count);
            Assert.Equal("新手礼包", app.GetEmailLst().Find(e => e.strID == "m1").strTitle);
        }
    }
}
