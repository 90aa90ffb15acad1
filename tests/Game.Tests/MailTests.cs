/*
 * UI tests for the system mail window and its coin rewards, run against the fake server's mails.
 * The constructor boots, opens the window and waits for the first item; one test collects the
 * first mail's reward and checks the coins and marks, and the other opens a mail that has no
 * rewards and checks its read state after a restart.
 */
using System.Linq;
using APP;
using TinyFrameWork;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MailTests : BootTest
    {
        const string MAIL = "UIRoot/UINormalWindowRoot/UIMail(Clone)/";
        const string ITEM = MAIL + "scrollview/Grid/NewUIMailItem(Clone)";

        /// <summary>
        /// Runs before each test, so every test starts with the mail window open and its list
        /// loaded.
        /// </summary>
        public MailTests()
        {
            BootToMainMenu();
            Assert.Null(Host.GameHost.Execute("open WindowID_UIMail"));
            Assert.True(RunUntil(() => Find(ITEM) != null));
        }

        // the first mail is shown; its collect button raises the coins by its reward, and the mail turns to collected
        [Fact]
        public void CollectingAMailRaisesTheCoinsByItsReward()
        {
            EmailData pMail = AppConfig.g_pInfo.GetEmailLst()[0];
            // Sums every coin entry in the rewards, so a mail with two coin rewards raises the
            // count by both.
            int nReward = pMail.pReWards.Where(r => r.nID == IKartMaterial.PrefabTypeID_Coin).Sum(r => r.nCnt);
            int nCoins = AppConfig.g_pInfo.CoinCnt;
            Assert.True(nReward > 0);
            Assert.Equal("[标题] " + pMail.strTitle, Find(MAIL + "Right/titleLabel").GetComponent<UILabel>().text);

            Assert.Null(Click(MAIL + "Right/btnLingqu"));
            // The top bar's coin label is checked as well as the client's count, so the shown
            // value must also update.
            UILabel coinLabel = Find("UIRoot/UIPopUpWindowRoot/TopBar(Clone)/Coin/Label").GetComponent<UILabel>();
            Assert.True(RunUntil(() => coinLabel.text == (nCoins + nReward).ToString()));
            Assert.Equal(nCoins + nReward, AppConfig.g_pInfo.CoinCnt);
            Assert.True(pMail.IsFetched());
            Assert.Null(Find(MAIL + "Right/btnLingqu"));
            Assert.NotNull(Find(MAIL + "GetedTexture"));
            // The item's unread dot is disabled once the mail is collected.
            Assert.False(Find(ITEM + "/dot").GetComponent<UISprite>().enabled);
            Assert.Null(Find("UIRoot/UIConnectionWaiting(Clone)"));
        }

        // a mail without rewards opens with its text and nothing to collect; the mails read are still read after a restart
        [Fact]
        public void MailWithoutRewardsOpensAndReadMailsStayRead()
        {
            // The last item is addressed by appending the list's count after '#'.
            int nLast = AppConfig.g_pInfo.GetEmailLst().Count;
            EmailData pMail = AppConfig.g_pInfo.GetEmailLst()[nLast - 1];
            // This mail carries a null reward list, not an empty one.
            Assert.Null(pMail.pReWards);

            Assert.Null(Click(ITEM + "#" + nLast + "/bg/BG"));
            RunUntil(() => true);
            Assert.Equal(pMail.strDescription, Find(MAIL + "Right/contentLabel").GetComponent<UILabel>().text);
            Assert.Null(Find(MAIL + "Right/btnLingqu"));
            // The reward grid stays empty, so no reward slots are built for this mail.
            Assert.Equal(0, Find(MAIL + "Right/content/grid").transform.childCount);

            Assert.Null(Click("UIRoot/UIPopUpWindowRoot/TopBar(Clone)/ReturnButton"));
            FreshProcess();
            Host.GameHost.BuildFirstScene();
            Assert.True(RunUntil(MainMenuShown));
            // The read state is looked up by mail id after a fresh process, so it must come back
            // from saved or server state.
            Assert.True(AppConfig.g_pInfo.GetEmailLst().Find(e => e.strID == pMail.strID).IsRead());
        }
    }
}
