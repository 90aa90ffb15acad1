using System.Linq;
using APP;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StakeTests : BootTest
    {
        const string CITY = "UIRoot/UIPopUpWindowRoot/GameCity(Clone)";

        // the bet button of kind k (1..7) is StakeButton(7-k), its stake bar StakeItem(k-1)
        static string Button(int nKind)
        {
            return CITY + "/StakeGrid/StakeButton" + (7 - nKind);
        }

        static string Text(string path)
        {
            return Find(path).GetComponent<UILabel>().text;
        }

        void OpenCity()
        {
            BootToMainMenu();
            Assert.Null(Host.GameHost.Execute("open WindowID_GameCity"));
            Assert.True(RunUntil(() => UIGameCity.instance.s_time > 0));
        }

        void Bet(int nKind)
        {
            Assert.Null(Click(Button(nKind)));
            // The next bet waits for the server's answer to this one.
            Assert.True(RunUntil(() => Stake.g_pInfo.isStakeOk));
        }

        // a bet on the apples spends a unit of coins and shows on its button, in this period's stake and in all stakes
        [Fact]
        public void BettingSpendsCoinsAndShowsTheStake()
        {
            OpenCity();
            int nCoins = AppConfig.g_pInfo.CoinCnt;
            Bet(1);
            Bet(1);
            // Each bet is one unit of 1000 coins: 2 bets are 2000, taken from both the client's
            // and the server's coins.
            Assert.Equal("2", Text(Button(1) + "/StakeNumLabel"));
            Assert.Equal("2000", Text(CITY + "/ThisPeriodLabel"));
            Assert.Equal((nCoins - 2000).ToString(), Text(CITY + "/MyCoinLabel"));
            Assert.Equal(nCoins - 2000, m_pServer.State.Money.Coins);
            Assert.True(RunUntil(() => Find(Button(1) + "/StakeItem0/StakedLabel").GetComponent<UILabel>().text == "已投注 2000"));
            // Units is indexed by kind, so kind 1 is Units[1].
            Assert.Equal(2, m_pServer.Handlers.CurrentStake.Units[1]);
        }

        // at the round's end three slots are drawn and shown; each unit on a drawn slot's kind wins its odds, paid into
        // the coins and told in the winners' list; betting is then closed until the next round
        [Fact]
        public void RoundEndShowsTheDrawAndPaysTheWin()
        {
            // 10000 coins with a 4 s betting window. Seven bets cost 7000, leaving 3000 before the
            // win.
            m_pServer.State.Money.Coins = 10000;
            m_pServer.Handlers.StakeBetSeconds = 4;
            OpenCity();
            for (int k = 1; k <= 7; k++)
                Bet(k);
            Assert.True(RunUntil(() => Find(CITY + "/StakeRewardGrid/StakeRewardItem(Clone)") != null));

            StakeRound pRound = m_pServer.Handlers.CurrentStake;
            // Results are 1-based slots, each mapped to a kind. With one unit on every kind, a
            // drawn slot pays its kind's odds × 1000; odds of 5 would add 5000.
            int nWon = pRound.Results.Sum(nSlot => Handlers.StakeOdds[Handlers.StakeSlotKinds[nSlot - 1]] * 1000);
            Assert.Equal(nWon, pRound.Won);
            for (int i = 0; i < 3; i++)
            {
                // The slot sprites are numbered from 0, hence Results[i] - 1.
                string strSlotSprite = Find(CITY + "/Slots/StakeSlot" + (pRound.Results[i] - 1) + "/Sprite").GetComponent<UISprite>().spriteName;
                Assert.Equal(strSlotSprite, Find(CITY + "/OpenResultObject/Result" + i + "/ResultSprite" + i).GetComponent<UISprite>().spriteName);
            }
            Assert.Equal(3000 + nWon, AppConfig.g_pInfo.CoinCnt);
            Assert.Equal((3000 + nWon).ToString(), Text(CITY + "/MyCoinLabel"));
            Assert.Equal("玩家[00FF01FF]小五车手[-]赢取奖金[00FF01FF]" + nWon + "[-]", Text(CITY + "/StakeRewardGrid/StakeRewardItem(Clone)/Label"));

            // A click while the round settles is refused with a toast, and kind 1 keeps its single
            // unit.
            Assert.Null(Click(Button(1)));
            Assert.Equal("正在结算本轮奖励，无法押注！", Text("UIRoot/UIToast(Clone)/Label"));
            Assert.Equal(1, pRound.Units[1]);
        }

        // the roll stops on the first drawn slot, also from the second round on, when the draw comes before the roll starts
        [Fact]
        public void EachRoundStopsOnTheDrawnSlot()
        {
            // Short betting and settling periods let two rounds pass within the test.
            m_pServer.Handlers.StakeBetSeconds = 2;
            m_pServer.Handlers.StakeSettleSeconds = 3;
            OpenCity();
            GameObject pResult0 = UIGameCity.instance.stakeResultSprites[0].gameObject;
            for (int nRound = 0; nRound < 2; nRound++)
            {
                // Each round, the first result sprite is hidden and then shown again with the
                // draw.
                Assert.True(RunUntil(() => !pResult0.activeSelf, 40));
                Assert.True(RunUntil(() => pResult0.activeSelf && !UIGameCity.instance.isFinishRoll, 60));
                // The roll's index is the first drawn slot mod 18: slot 18 stops at 0, slot 5 at
                // 5.
                Assert.Equal(m_pServer.Handlers.CurrentStake.Results[0] % 18, UIGameCity.instance.index);
            }
        }

        // with less than a unit of coins a bet is not sent; the player is offered diamonds for coins, and after the
        // exchange the bet goes
        [Fact]
        public void TooFewCoinsOfferAnExchangeInsteadOfABet()
        {
            // 500 coins is less than a unit of 1000, so the bet is not sent: isStakeOk stays true
            // and no unit is recorded.
            m_pServer.State.Money.Coins = 500;
            OpenCity();
            Assert.Null(Click(Button(3)));
            RunUntil(() => true);
            Assert.Equal("您的金币不足，是否立即使用\n10钻石兑换1000金币？", Text("UIRoot/UIPopUpWindowRoot/UICommonMessageBox(Clone)/content-Label"));
            Assert.True(Stake.g_pInfo.isStakeOk);
            Assert.Equal(0, m_pServer.Handlers.CurrentStake.Units.Sum());

            Assert.Null(Click("UIRoot/UIPopUpWindowRoot/UICommonMessageBox(Clone)/BtnService"));
            // 10 diamonds buy 1000 coins: 500 + 1000 = 1500. After the bet, 500 are left.
            Assert.True(RunUntil(() => AppConfig.g_pInfo.CoinCnt == 1500));
            Bet(3);
            Assert.Equal(1, m_pServer.Handlers.CurrentStake.Units[3]);
            Assert.Equal("500", Text(CITY + "/MyCoinLabel"));
        }
    }
}
