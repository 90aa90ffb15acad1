/*
 * Covers the sign-in window's three tabs: daily cells, accumulated rewards and the seven-day sign.
 * Each test boots to the main menu, opens the window with a GameHost command, claims through a
 * click and waits on the shared reward popup. It then checks the client's counts and the test
 * server's sign state. Two tests also send a PlayerSign request directly through NetConnection to
 * show that the server refuses it.
 */
using System.Linq;
using APP;
using Host;
using TinyFrameWork;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SignTests : BootTest
    {
        const string SIGN = "UIRoot/UINormalWindowRoot/UISign(Clone)/";
        /// <summary>
        /// Tab N's page is the object named "Tab_Content N", so DAILY, ACCUMULATED and SEVEN follow
        /// Tab1, Tab2 and Tab3.
        /// </summary>
        const string DAILY = SIGN + "Tab_Content 1/Scroll View/Grid/";
        const string ACCUMULATED = SIGN + "Tab_Content 2/Scroll View/Grid/";
        const string SEVEN = SIGN + "Tab_Content 3/Scroll View/Grid/";

        public SignTests()
        {
            BootToMainMenu();
        }

        void OpenSign()
        {
            Assert.Null(GameHost.Execute("open WindowID_UISign"));
            RunUntil(() => true);
        }

        /// <summary>The names of the rewards the reward popup lists, once it shows.</summary>
        internal static string[] RewardsShown()
        {
            UIReward pReward = null;
            // The lambda keeps the last UIReward found, so the popup is used only once it exists
            // and is active in the hierarchy; names come back in child order.
            Assert.True(RunUntil(() => (pReward = Object.FindObjectOfType<UIReward>()) != null && pReward.gameObject.activeInHierarchy));
            return pReward.GetComponentsInChildren<UIRewardListItem>().Select(i => i.NameLabel.text).ToArray();
        }

        /// <summary>The reward popup's continue button.</summary>
        internal static void CloseReward()
        {
            UIReward pReward = Object.FindObjectOfType<UIReward>();
            Assert.True(UICamera.Click(GameUtility.FindDeepChild(pReward.gameObject, "Continue_Button").gameObject));
            // The popup is checked as inactive right after the click, with no frames run in
            // between.
            Assert.False(pReward.gameObject.activeSelf);
        }

        // today's cell of the month signs in: its reward is given and shown, and the cell turns signed
        [Fact]
        public void DailySignGivesTodaysReward()
        {
            OpenSign();
            int nCoins = AppConfig.g_pInfo.CoinCnt;
            // The preset state has three signed days, with Item2 already signed and Item3, today's
            // cell, paying 1000 coins.
            Assert.Equal("3", Find(SIGN + "SignedDays_Label").GetComponent<UILabel>().text);
            Assert.NotNull(Find(DAILY + "Item2/Signed"));
            Assert.Equal("X1000", Find(DAILY + "Item3/Name_Label").GetComponent<UILabel>().text);

            Assert.Null(Click(DAILY + "Item3"));
            Assert.Equal(new[] { "金币" }, RewardsShown());
            CloseReward();
            Assert.True(RunUntil(() => AppConfig.g_pInfo.CoinCnt == nCoins + 1000));
            Assert.NotNull(Find(DAILY + "Item3/Signed"));
            Assert.Null(Find(DAILY + "Item3/Signing"));
            // Signing raises the count from 3 to 4 and clears the tab's red dot.
            Assert.Equal("4", Find(SIGN + "SignedDays_Label").GetComponent<UILabel>().text);
            Assert.True(m_pServer.State.Sign.TodaySigned);
            Assert.False(Find(SIGN + "Tab1/RedDot").GetComponent<UISprite>().enabled);
        }

        // only the chosen tab's page shows; an accumulated reward is taken once the month's signed days reach it;
        // one not reached is refused
        [Fact]
        public void AccumulatedRewardWaitsForItsDays()
        {
            OpenSign();
            // A tab's page exists only while its tab is chosen, so switching tabs removes
            // Tab_Content 1 rather than hiding it.
            Assert.Null(Find(SIGN + "Tab_Content 2"));
            Assert.Null(Click(SIGN + "Tab2"));
            Assert.Null(Find(SIGN + "Tab_Content 1"));
            Assert.False(Find(ACCUMULATED + "Item1/Signing/Button").GetComponent<UIButton>().isEnabled);
            Assert.Equal("未达成", Find(ACCUMULATED + "Item1/Signing/Button/Label").GetComponent<UILabel>().text);

            Assert.Null(Click(ACCUMULATED + "Item0/Signing/Button"));
            Assert.Equal(new[] { "金币" }, RewardsShown());
            CloseReward();
            Assert.True(RunUntil(() => Find(ACCUMULATED + "Item0/Signed") != null));
            Assert.Equal(new[] { 1 }, m_pServer.State.Sign.Accumulated);

            // The request goes around the disabled button straight to the server, which answers
            // with a failure toast and leaves the claimed list at its single entry.
            NetConnection.g_pInstance.PlayerSign(AppConfig.g_pInfo.GetAcclSignReward()[1]);
            Assert.True(RunUntil(() => SettingsTests.Toast() == "领取失败"));
            Assert.Equal(new[] { 1 }, m_pServer.State.Sign.Accumulated);
        }

        // the seven-day sign's next day is taken from its tab with the day's rewards, once a day
        [Fact]
        public void SevenDaySignTakesTheNextDayOnce()
        {
            OpenSign();
            int nDiamonds = AppConfig.g_pInfo.DiamondCnt;
            Assert.Null(Click(SIGN + "Tab3"));
            Assert.NotNull(Find(SEVEN + "Item1/Signed"));
            Assert.Null(Click(SEVEN + "Item2/Signing/Button"));
            Assert.Equal(new[] { "钻石" }, RewardsShown());
            CloseReward();
            Assert.True(RunUntil(() => AppConfig.g_pInfo.DiamondCnt == nDiamonds + 10));
            Assert.NotNull(Find(SEVEN + "Item2/Signed"));
            // Once the day is taken, the next day's button is disabled and the server's count is
            // 3.
            Assert.False(Find(SEVEN + "Item3/Signing/Button").GetComponent<UIButton>().isEnabled);
            Assert.Equal(3, m_pServer.State.SevenSignDays);

            NetConnection.g_pInstance.PlayerSign(AppConfig.g_pInfo.GetFish7DaySignData()[3]);
            Assert.True(RunUntil(() => SettingsTests.Toast() == "领取失败"));
            Assert.Equal(3, m_pServer.State.SevenSignDays);
        }
    }
}
