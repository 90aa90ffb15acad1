/*
 * Tests paint buying for the selected kart in the skin window; OpenSkins boots and waits for the
 * first colour cell. Clicks choose and buy by hierarchy path, and the test checks the client's
 * KartInfo, the labels, the test server's first kart and its money. The last test presets the
 * server's kart before boot to check that login restores the bought colours and the worn indices.
 */
using APP;
using GameServer;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SkinTests : BootTest
    {
        const string SKIN = "UIRoot/UINormalWindowRoot/UICarChangeSkin(Clone)/";

        /// <summary>
        /// Throws when the path is missing, which fails the test.
        /// </summary>
        static string Label(string path)
        {
            return Find(path).GetComponent<UILabel>().text;
        }

        void OpenSkins()
        {
            BootToMainMenu();
            Assert.Null(GameHost.Execute("open WindowID_UICarChangeSkin"));
            Assert.True(RunUntil(() => Find(SKIN + "ColorGroup/lingt0") != null));
        }

        // a locked paint is bought with golden flowers, then the kart wears it; its look goes on the kart
        [Fact]
        public void BuyingAPaintSpendsGoldenFlowersAndTheKartWearsIt()
        {
            OpenSkins();
            KartInfo kart = AppConfig.g_pInfo.GetSelectedKartInfo();
            KartInfo.KartColor paint = kart.GetClrLst_Paint()[1];
            // Cell lingt1 is paint index 1 of the selected kart; its black overlay marks it
            // locked, and choosing it shows its price as "X" followed by nPrice.
            Assert.NotNull(Find(SKIN + "ColorGroup/lingt1/LockbgBlack"));
            Assert.Null(Click(SKIN + "ColorGroup/lingt1"));
            Assert.Equal("X" + paint.nPrice, Label(SKIN + "DuihuanBtn/buy/num"));
            int nFlowers = AppConfig.g_pInfo.GoldenFlowerCnt;

            Assert.Null(Click(SKIN + "DuihuanBtn"));
            Assert.True(RunUntil(() => kart.ClrCurrentIndex_Paint == 1));
            Assert.False(paint.Islocked());
            Assert.Null(Find(SKIN + "DuihuanBtn/buy"));
            Assert.NotNull(Find(SKIN + "DuihuanBtn/change"));
            Assert.Null(Find(SKIN + "ColorGroup/lingt1/LockbgBlack"));
            // The flower label drops by exactly the paint's price, and the server's first kart
            // both owns and wears the paint's type id.
            Assert.Equal("您当前的金花数量:" + (nFlowers - paint.nPrice), Label(SKIN + "GoldRose/num"));
            Kart k = m_pServer.State.Karts[0];
            Assert.Contains(paint.nTypeID, k.Paints);
            Assert.Equal(paint.nTypeID, k.Paint);
            // The colour of the first material on the garage car's first child must equal the
            // chosen cell's sprite colour, so the look reaches the shown kart.
            Color body = GarageCotroller.Instance.carsObj.transform.GetChild(0).GetComponent<Renderer>().materials[0].GetColor("_Color");
            Assert.Equal(Find(SKIN + "ColorGroup/lingt1").GetComponent<UISprite>().color, body);
            Assert.Empty(Debug.Errors);
        }

        // a paint dearer than the golden flowers is refused, and nothing is spent
        [Fact]
        public void APaintDearerThanTheFlowersIsRefused()
        {
            m_pServer.State.Money.GoldenFlowers = 1;
            OpenSkins();
            KartInfo kart = AppConfig.g_pInfo.GetSelectedKartInfo();
            // Guards the precondition that paint 2 costs more than the single flower.
            Assert.True(kart.GetClrLst_Paint()[2].nPrice > AppConfig.g_pInfo.GoldenFlowerCnt);
            Assert.Null(Click(SKIN + "ColorGroup/lingt2"));
            Assert.Null(Click(SKIN + "DuihuanBtn"));
            // Waits until the connection overlay is gone and a toast is shown before checking that
            // the paint stays locked and the flowers are untouched.
            Assert.True(RunUntil(() => Find("UIRoot/UIConnectionWaiting(Clone)") == null && Find("UIRoot/UIToast(Clone)/Label") != null));
            Assert.Equal("金花不足", Label("UIRoot/UIToast(Clone)/Label"));
            Assert.True(kart.GetClrLst_Paint()[2].Islocked());
            Assert.Equal(1, m_pServer.State.Money.GoldenFlowers);
        }

        // the paints and stickers bought before, and the ones the kart wears, come back with the login
        [Fact]
        public void BoughtColoursComeBackAtLogin()
        {
            Kart k = m_pServer.State.Karts[0];
            k.Paints.Add(710103);
            k.Paint = 710103;
            k.Stickers.Add(720102);
            k.Sticker = 720102;
            // Owned and worn colours are set on the server before boot, so the indices and lock
            // states below come from the login.
            BootToMainMenu();
            KartInfo kart = AppConfig.g_pInfo.GetSelectedKartInfo();
            Assert.Equal(2, kart.ClrCurrentIndex_Paint);
            Assert.Equal(1, kart.ClrCurrentIndex_Sticker);
            Assert.False(kart.GetClrLst_Paint()[0].Islocked());
            Assert.True(kart.GetClrLst_Paint()[1].Islocked());
            // Another kart's first paint stays locked, so the colours added to the first kart do
            // not unlock it.
            Assert.True(AppConfig.g_pInfo.FindKartById(100201).GetClrLst_Paint()[0].Islocked());
        }
    }
}
