using System;
using APP;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // the activity window's pages: online reward, recharge rewards, lottery, lucky wheel
    public class ActivityTests : BootTest
    {
        const string ACT = "UIRoot/UINormalWindowRoot/Activity(Clone)/";
        const string REWARD = "UIRoot/UIPopUpWindowRoot/Reward(Clone)/";
        const string COINS = "UIRoot/UIPopUpWindowRoot/TopBar(Clone)/Coin/Label";
        const string LOTTERY = ACT + "LotteryPage/LotteryGameObject/";
        const string WAIT = "UIRoot/UIConnectionWaiting(Clone)";

        /// <summary>
        /// Each page test boots to the main menu, opens the activity window and picks a tab,
        /// stepping one frame after each.
        /// </summary>
        void OpenPage(string strTab)
        {
            BootToMainMenu();
            Assert.Null(Host.GameHost.Execute("open WindowID_Activity"));
            // The loop steps a frame before it checks the condition, so an always-true condition
            // runs exactly one frame.
            RunUntil(() => true);
            Assert.Null(Click(ACT + "Tabs/" + strTab));
            RunUntil(() => true);
        }

        static string Text(string path)
        {
            GameObject go = Find(path);
            // A missing object gives null, so asserts can compare a label with a string while the
            // object is gone.
            return go == null ? null : go.GetComponent<UILabel>().text;
        }

        // the ready reward rains its coins; the cell turns to taken and the top bar counts to the next
        [Fact]
        public void OnLineRewardRainsItsCoins()
        {
            OpenPage("OnLine");
            Assert.Equal("可领取", Text(ACT + "OnLinePage/Grid/OnLineItem0/State"));
            Assert.Equal("未达成", Text(ACT + "OnLinePage/Grid/OnLineItem1/State"));

            Assert.Null(Click(ACT + "OnLinePage/GetButton"));
            // Coins before the collect are 5000, as the refused case shows; 5000 + 200 = 5200 on
            // the top bar.
            Assert.True(RunUntil(() => Text(ACT + "CoinRainEffect/addCoinLabel") == "在线奖励  金币+200"));
            // The coin rain lasts longer than a second; the label is still there after it and only
            // goes later.
            Run(1f);
            Assert.NotNull(Find(ACT + "CoinRainEffect/addCoinLabel"));
            Assert.Equal("5200", Text(COINS));
            Assert.Equal("已领取", Text(ACT + "OnLinePage/Grid/OnLineItem0/State"));
            Assert.Equal(3, AppConfig.g_pInfo.onLineRewardList.Count);
            Assert.NotEqual("00:00", Text("UIRoot/UIPopUpWindowRoot/TopBar(Clone)/OnLineTime"));
            Assert.True(RunUntil(() => Find(ACT + "CoinRainEffect/addCoinLabel") == null));
            Assert.Empty(UnityEngine.Debug.Errors);
        }

        // a reward not yet reached is refused: a toast, and the coins stay
        [Fact]
        public void OnLineRewardNotReachedIsRefused()
        {
            // Sixty seconds is beyond RunUntil's 15-second timeout, so the reward cannot turn
            // ready during this test.
            m_pServer.State.OnLine.ReadyAt = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 60;
            OpenPage("OnLine");
            Assert.Equal("未达成", Text(ACT + "OnLinePage/Grid/OnLineItem0/State"));

            Assert.Null(Click(ACT + "OnLinePage/GetButton"));
            Assert.True(RunUntil(() => Text("UIRoot/UIToast(Clone)/Label") == "领取失败！"));
            Assert.Equal("5000", Text(COINS));
            Assert.Null(Find(ACT + "CoinRainEffect/addCoinLabel"));
            // A refused collect must not leave the waiting overlay up.
            Assert.Null(Find("UIRoot/UIConnectionWaiting(Clone)"));
        }

        // a reward waited for turns ready on the page when its wait is over
        [Fact]
        public void OnLineRewardTurnsReadyWhenItsWaitIsOver()
        {
            // Two seconds ahead in Unix UTC seconds; the 5-second timeout leaves room for the wait
            // to end.
            m_pServer.State.OnLine.ReadyAt = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 2;
            OpenPage("OnLine");
            Assert.Equal("未达成", Text(ACT + "OnLinePage/Grid/OnLineItem0/State"));
            Assert.True(RunUntil(() => Text(ACT + "OnLinePage/Grid/OnLineItem0/State") == "可领取", 5f));
        }

        // a cumulative reward reached is collected once: the popup shows it, the coins rise, the row turns to collected
        [Fact]
        public void CumulativeRechargeRewardIsCollectedOnce()
        {
            OpenPage("Recharge");
            const string ROW = ACT + "RechargePage/RechargeGrid/RewardItem0/";
            Assert.Equal("累计充值6元", Text(ROW + "RechargeLabel"));
            Assert.Equal("未达成", Text(ACT + "RechargePage/RechargeGrid/RewardItem1/GetRewardButton/Label"));

            Assert.Null(Click(ROW + "GetRewardButton"));
            Assert.True(RunUntil(() => Find(REWARD + "Continue_Button") != null));
            Assert.Equal("X5000", Text(REWARD + "Panel_Nomal/RewardList/Grid/RewardItem0/ItemName_Label"));
            Assert.Equal("齿轮", Text(REWARD + "Panel_Nomal/RewardList/Grid/RewardItem1/Name_Label"));
            // 5000 + 5000 from the popup's first item = 10000.
            Assert.True(RunUntil(() => Text(COINS) == "10000"));
            Assert.Equal("已领取", Text(ROW + "GetRewardButton/Label"));
            // The disabled button keeps a second click from collecting the same row again.
            Assert.False(Find(ROW + "GetRewardButton").GetComponent<UIButton>().isEnabled);
            Assert.Contains(1, m_pServer.State.Recharge.CumulativeFetched);

            Assert.Null(Click(REWARD + "Continue_Button"));
            Assert.True(RunUntil(() => Find(REWARD + "Continue_Button") == null));

            // recharging now picks the cash item that covers the next step; off Android it pays nothing
            Assert.Null(Click(ACT + "RechargePage/RechargeButton"));
            Run(0.5f);
            // The server's total stays at 1000, so the click reached no payment.
            Assert.Equal(1000, m_pServer.State.Recharge.Total);
            Assert.Empty(UnityEngine.Debug.Errors);
        }

        // a single recharge made is collected; one not made only offers to recharge, which sends no payment here
        [Fact]
        public void SingleRechargeRewardAndGoingToRecharge()
        {
            OpenPage("SingleRecharge");
            const string MADE = ACT + "RechargePage/RechargeSingleGrid/RewardItem2/";
            const string NOT_MADE = ACT + "RechargePage/RechargeSingleGrid/RewardItem3/";
            Assert.Equal("去充值", Text(NOT_MADE + "GetRewardButton/Label"));
            Assert.Null(Click(NOT_MADE + "GetRewardButton"));
            Run(0.5f);
            Assert.Null(Find(REWARD + "Continue_Button"));
            // The not-made row still offers to recharge after the click, and no reward popup came.
            Assert.Equal("去充值", Text(NOT_MADE + "GetRewardButton/Label"));

            Assert.Equal("领取", Text(MADE + "GetRewardButton/Label"));
            Assert.Null(Click(MADE + "GetRewardButton"));
            Assert.True(RunUntil(() => Text(MADE + "GetRewardButton/Label") == "已领取"));
            Assert.Equal("X3000", Text(REWARD + "Panel_Nomal/RewardList/Grid/RewardItem0/ItemName_Label"));
            // 5000 + 3000 from the popup = 8000.
            Assert.Equal(8000, AppConfig.g_pInfo.CoinCnt);
            Assert.Empty(m_pServer.State.Recharge.SingleCanGet);
        }

        // when the server refuses a reward (here the sum fell short meanwhile), no reward pops up
        [Fact]
        public void RefusedRechargeRewardShowsNoReward()
        {
            OpenPage("Recharge");
            // The sum is lowered after the page opened, so the row still offers the reward but the
            // server refuses it.
            m_pServer.State.Recharge.Total = 0;
            Assert.Null(Click(ACT + "RechargePage/RechargeGrid/RewardItem0/GetRewardButton"));
            Assert.True(RunUntil(() => Find("UIRoot/UIConnectionWaiting(Clone)") == null));
            // Half a second more so a late reward popup would be seen.
            Run(0.5f);
            Assert.Null(Find(REWARD + "Continue_Button"));
            Assert.Equal(5000, AppConfig.g_pInfo.CoinCnt);
        }

        // the violet-gold draw costs more coins than the player has: the top-up offer exchanges diamonds for
        // coins, then the draw pays, shows its prize, and closing it comes back to the lottery page; a draw the server
        // refuses hides the waiting, and the button draws again
        [Fact]
        public void LotteryPageTopsUpCoinsThenDraws()
        {
            OpenPage("Lottery");
            int nDiamonds = AppConfig.g_pInfo.DiamondCnt;
            Assert.Equal("[00D4FFFF]再夺宝[-][FFC300FF]10[-][00D4FFFF]次，必得[-][FFC300FF]金色部件[-]", Text(LOTTERY + "tipzijin-Label"));
            const string BOX = "UIRoot/UIPopUpWindowRoot/UICommonMessageBox(Clone)/";
            Assert.Null(Click(LOTTERY + "btnVioletgold"));
            Assert.True(RunUntil(() => Find(BOX + "BtnService") != null));
            Assert.Equal("您的金币不足，是否立即使用\n50钻石兑换5000金币？", Text(BOX + "content-Label"));
            Assert.Null(Click(BOX + "BtnService"));
            // The exchange adds the 5000 coins and takes the 50 diamonds offered in the box.
            Assert.True(RunUntil(() => AppConfig.g_pInfo.CoinCnt == 10500));
            Assert.Equal(nDiamonds - 50, AppConfig.g_pInfo.DiamondCnt);
            Assert.Null(Find(BOX + "BtnService"));

            Assert.Null(Click(LOTTERY + "btnVioletgold"));
            Assert.True(RunUntil(() => Find(REWARD + "Continue_Button") != null));
            // The draw costs 10000 coins: 10500 down to 500.
            Assert.Equal(500, AppConfig.g_pInfo.CoinCnt);
            // The page's button is hidden while the prize shows and comes back when the popup
            // closes.
            Assert.Null(Find(LOTTERY + "btnVioletgold"));
            Assert.Null(Click(REWARD + "Continue_Button"));
            Assert.True(RunUntil(() => Find(LOTTERY + "btnVioletgold") != null));
            Assert.Equal("[00D4FFFF]再夺宝[-][FFC300FF]9[-][00D4FFFF]次，必得[-][FFC300FF]金色部件[-]", Text(LOTTERY + "tipzijin-Label"));
            // Closing the prize keeps the lottery tab selected rather than going to another page.
            Assert.True(Find(ACT + "Tabs/Lottery").GetComponent<UIToggle>().value);

            // No free platinum draw and no diamonds, so the server refuses this draw.
            m_pServer.State.LotteryFree[0] = 0;
            m_pServer.State.Money.Diamonds = 0;
            Assert.Null(Click(LOTTERY + "btnPlatina"));
            // The waiting overlay is up as soon as the click returns.
            Assert.NotNull(Find(WAIT));
            Assert.True(RunUntil(() => Find(WAIT) == null, 5));
            // A free draw again: the same button must still draw after the refusal.
            m_pServer.State.LotteryFree[0] = 1;
            Assert.Null(Click(LOTTERY + "btnPlatina"));
            Assert.True(RunUntil(() => Find(REWARD + "Continue_Button") != null));
        }

        // the lottery window's free platinum draw gives a prize of its pool; after it the draw is paid, one the
        // server refuses hides the waiting, and the button draws again
        [Fact]
        public void LotteryWindowFreeDraw()
        {
            BootToMainMenu();
            int nDiamonds = AppConfig.g_pInfo.DiamondCnt;
            const string WIN = "UIRoot/UINormalWindowRoot/Lottory(Clone)/LotteryGameObject/";
            Assert.Null(Host.GameHost.Execute("open WindowID_Lottory"));
            Assert.True(RunUntil(() => Find("UIRoot/UIConnectionWaiting(Clone)") == null && Find(WIN + "btnPlatina") != null));
            // The button's name sprite for the free draw; it changes once the free draw is used.
            Assert.Equal("C5OL_DB_MFDB", Find(WIN + "btnPlatina/name").GetComponent<UISprite>().spriteName);

            Assert.Null(Click(WIN + "btnPlatina"));
            Assert.True(RunUntil(() => Find(REWARD + "Continue_Button") != null));
            string strPrize = Text(REWARD + "Panel_Nomal/RewardList/Grid/RewardItem0/Name_Label");
            Assert.Contains(strPrize, new[] { "绿色引擎", "绿色悬挂", "弹簧", "芯片", "赛车图纸D" });
            // The free draw costs no diamonds, and the server's free count drops to 0.
            Assert.Equal(nDiamonds, AppConfig.g_pInfo.DiamondCnt);
            Assert.Equal(0, m_pServer.State.LotteryFree[0]);
            Assert.Null(Click(REWARD + "Continue_Button"));
            Assert.True(RunUntil(() => Find(REWARD + "Continue_Button") == null));
            Assert.Equal("C5OL_DB_DBYC", Find(WIN + "btnPlatina/name").GetComponent<UISprite>().spriteName);

            // The overlay must be gone first, so the NotNull below sees the overlay of the new
            // request.
            Assert.True(RunUntil(() => Find(WAIT) == null));
            m_pServer.State.Money.Diamonds = 0;
            Assert.Null(Click(WIN + "btnPlatina"));
            Assert.NotNull(Find(WAIT));
            Assert.True(RunUntil(() => Find(WAIT) == null, 5));
            // Diamonds back, so the paid draw goes through.
            m_pServer.State.Money.Diamonds = nDiamonds;
            Assert.Null(Click(WIN + "btnPlatina"));
            Assert.True(RunUntil(() => Find(REWARD + "Continue_Button") != null));
            Assert.Empty(UnityEngine.Debug.Errors);
        }

        // the wheel slows down and stops on the slot the server drew, then shows its prize; with no spin left it only tells how to get one
        [Fact]
        public void WheelStopsOnTheSlotWonAndGivesItsPrize()
        {
            OpenPage("RollPan");
            const string PAN = ACT + "RollPanPage/";
            Assert.Equal("剩余1次", Text(PAN + "NumLabel"));
            WheelFortuneSpinResult pResult = null;
            // Captures the server's spin result to know which slot the wheel must stop on.
            NetConnection.g_pInstance.onNetUpdateUI += (s, bOk, cmd, nFlg, pData) => { if (pData is WheelFortuneSpinResult r) pResult = r; };

            Assert.Null(Click(PAN + "StartButton"));
            Assert.True(RunUntil(() => Find(REWARD + "Continue_Button") != null));
            int nIndex = pResult.IndexOfResult();
            WheelFortuneItem pSlot = AppConfig.g_pInfo.WheelFortuneLst[nIndex];
            // Assert.Equal goes through Equals, which is exact, not the tolerant ==, so the
            // pointer must land exactly on the slot.
            Assert.Equal(Find(PAN + "Sprite" + nIndex).transform.localPosition, Find(PAN + "RollSprite").transform.localPosition);
            // A physical reward shows in its own panel, not in the reward list.
            string strShown = pResult.IsPhyReward(pResult.pReward[0]) ? Text(REWARD + "Panel_Nomal/PhyItem/Name_Label") : Text(REWARD + "Panel_Nomal/RewardList/Grid/RewardItem0/Name_Label");
            Assert.Equal(pSlot.FindResInfo().strName, strShown);
            Assert.Equal("剩余0次", Text(PAN + "NumLabel"));
            Assert.Equal(0, m_pServer.State.WheelSpins);

            Assert.Null(Click(REWARD + "Continue_Button"));
            Assert.Null(Click(PAN + "StartButton"));
            // With no spin left the click only shows the toast.
            Assert.True(RunUntil(() => Text("UIRoot/UIToast(Clone)/Label") == "充值10元获得1次机会!"));
        }
    }
}
