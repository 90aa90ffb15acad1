/*
 * Runs the kart part screens end to end against the in-process server: each test boots, opens a
 * window by its host command, clicks through paths, and checks both the game's labels and the
 * server's part list. The upgrade and equip tests work on the selected kart's engine slot; the
 * warehouse tests address cells by index. Coin, diamond and cell counts are read from AppConfig
 * before an action and compared after it.
 */
using System.Linq;
using APP;
using GameServer;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ComponentTests : BootTest
    {
        const string UPGRADE = "UIRoot/UINormalWindowRoot/UIUpgrade(Clone)/";
        const string STORE = "UIRoot/UINormalWindowRoot/Repertory(Clone)/";
        const string CELL = STORE + "Item/warehouseItem(Clone)";

        // paths with #N for the warehouse's cells
        static new GameObject Find(string path)
        {
            // Hides the base Find with new, so Label, Open and every lookup in this class go
            // through the host and accept those cell indexes.
            return GameHost.Find(path);
        }

        static string Label(string path)
        {
            // Throws when the path is missing instead of returning null, so a label that never
            // appears fails the test at once.
            return Find(path).GetComponent<UILabel>().text;
        }

        void Open(string strWindow, string strPath)
        {
            // A non-null answer from the host fails the test; the wait then gives the window later
            // frames until strPath exists.
            Assert.Null(GameHost.Execute("open " + strWindow));
            Assert.True(RunUntil(() => Find(strPath) != null));
        }

        // the engine's upgrade spends its cost, shows the result (the speed before and after this upgrade) and comes
        // back to the upgraded engine; the next upgrade lacks a material and sends nothing
        [Fact]
        public void UpgradingTheEngineSpendsItsCostAndShowsTheResult()
        {
            BootToMainMenu();
            Open("WindowID_UIUpgrade", UPGRADE + "downitem/item0/count");
            Assert.Equal("白色引擎", Label(UPGRADE + "btnIcon/intro-Label"));
            Assert.Equal("4/2", Label(UPGRADE + "downitem/item0/count"));
            // Read after boot so the cost is checked as a difference: 5000 coins before must give
            // 4500 after.
            int nCoins = AppConfig.g_pInfo.CoinCnt;

            Assert.Null(Click(UPGRADE + "btnUpgrade"));
            Assert.True(RunUntil(() => Find("UIRoot/UIPopUpWindowRoot/UIUpgradeResult(Clone)/coniniu-Label") != null));
            Assert.Equal("强化成功！", Label("UIRoot/UIPopUpWindowRoot/UIUpgradeResult(Clone)/coniniu-Label"));
            Assert.Equal("3.6", Label("UIRoot/UIPopUpWindowRoot/UIUpgradeResult(Clone)/upitem/item0/speedbefore"));
            Assert.Equal("5.4km/h", Label("UIRoot/UIPopUpWindowRoot/UIUpgradeResult(Clone)/upitem/item0/speedafter"));
            Assert.Equal("白色引擎+1", Label(UPGRADE + "btnIcon/intro-Label"));
            // Material 300001 drops from the 4 shown in "4/2" by the 2 the upgrade needed.
            Assert.Equal(2, AppConfig.g_pInfo.GetMaterialCount(300001));
            Assert.Equal(nCoins - 500, AppConfig.g_pInfo.CoinCnt);
            // The server's record of the equipped engine, cmp-0001, now carries the upgraded type
            // id.
            Assert.Equal(201102, m_pServer.State.Parts.Find(p => p.Uuid == "cmp-0001").Id);
            // The result popup closes by itself; the following labels belong to the upgrade window
            // underneath.
            Assert.True(RunUntil(() => Find("UIRoot/UIPopUpWindowRoot/UIUpgradeResult(Clone)") == null));

            Assert.Equal("0/2", Label(UPGRADE + "downitem/item0/count"));
            Assert.Null(Click(UPGRADE + "btnUpgrade"));
            Assert.Equal("材料不足！！！", Label("UIRoot/UIToast(Clone)/Label"));
            // Gives frames for any request to reach the server, so the unchanged id below shows
            // nothing was sent.
            Run(0.5f);
            Assert.Equal(201102, m_pServer.State.Parts.Find(p => p.Uuid == "cmp-0001").Id);
            Assert.Empty(Debug.Errors);
        }

        // the equip window lists the slot's free components, from the grid's start when opened again; equipping one takes
        // the old one off the kart
        [Fact]
        public void EquippingAComponentSwapsItIntoTheSlot()
        {
            BootToMainMenu();
            Open("WindowID_UIUpgrade", UPGRADE + "downitem/item0/count");
            Assert.Null(Click(UPGRADE + "btnIcon"));
            const string EQUIP = "UIRoot/UINormalWindowRoot/UIEquip(Clone)/";
            Assert.Equal("绿色引擎", Label(EQUIP + "scrollview/Grid/NewUIEquipItem(Clone)/Name_Label"));
            Assert.Null(Click("UIRoot/UIPopUpWindowRoot/TopBar(Clone)/ReturnButton"));
            Assert.Null(Click(UPGRADE + "btnIcon"));
            Run(0.2f);
            // A zero local position means the list starts at the grid's origin, not where it was
            // left.
            Assert.Equal(Vector3.zero, Find(EQUIP + "scrollview/Grid/NewUIEquipItem(Clone)").transform.localPosition);

            Assert.Null(Click(EQUIP + "btnEquip"));
            Assert.True(RunUntil(() => Find(UPGRADE + "btnIcon/intro-Label") != null && Label(UPGRADE + "btnIcon/intro-Label") == "绿色引擎"));
            Assert.Equal(201201, AppConfig.g_pInfo.GetSelectedKartInfo().GetComponentBySlotIndex(0).TypeID);
            // On the server the new part sits on kart 100101 and the old one's kart is 0.
            Assert.Equal(100101, m_pServer.State.Parts.Find(p => p.Uuid == "cmp-0003").Kart);
            Assert.Equal(0, m_pServer.State.Parts.Find(p => p.Uuid == "cmp-0001").Kart);
            Assert.Empty(Debug.Errors);
        }

        // the warehouse: a chosen part is destroyed after the confirmation; a locked cell opens for 5 diamonds
        [Fact]
        public void DestroyingAPartAndOpeningACell()
        {
            BootToMainMenu();
            Open("WindowID_Repertory", CELL + "#2/icon");
            Assert.Null(Click(CELL + "#2/Button"));
            Assert.Null(Click(STORE + "btnDestory"));
            Assert.Null(Click("UIRoot/UIPopUpWindowRoot/UIDestoryItemBox(Clone)/BtnOK"));
            // The server's part list and the client's component list are each waited for, so
            // neither check depends on which updates first.
            Assert.True(RunUntil(() => m_pServer.State.Parts.All(p => p.Uuid != "cmp-0002")));
            Assert.True(RunUntil(() => AppConfig.g_pInfo.GetMaterialLst(KMType.Component).Count == 2));
            Assert.Equal("bj_1_1", Find(CELL + "#2/icon").GetComponent<UISprite>().spriteName);

            int nCells = AppConfig.g_pInfo.GetStoreUnlockCellCnt(), nDiamonds = AppConfig.g_pInfo.DiamondCnt;
            // The second tab holds cell #21, which is locked here; the short run lets the tab
            // switch settle before the click.
            Assert.Null(Click(STORE + "btnWarehouse1"));
            Run(0.1f);
            Assert.Null(Click(CELL + "#21/Button"));
            Assert.Null(Click("UIRoot/UIPopUpWindowRoot/UICommonMessageBox(Clone)/BtnService"));
            Assert.True(RunUntil(() => AppConfig.g_pInfo.GetStoreUnlockCellCnt() == nCells + 1));
            Assert.Equal(nDiamonds - 5, AppConfig.g_pInfo.DiamondCnt);
            Assert.Empty(Debug.Errors);
        }

        // after the second tab, the warehouse opens again on the first: what is chosen there is what gets destroyed
        [Fact]
        public void TheWarehouseReopensOnItsFirstTab()
        {
            // 21 more parts of one type fill extra cells, so the second tab has contents when it
            // is visited.
            for (int i = 0; i < 21; i++)
                m_pServer.State.Parts.Add(new Part { Id = 204101, Uuid = "extra-" + i, Durability = 100 });
            BootToMainMenu();
            Open("WindowID_Repertory", CELL + "#2/icon");
            Assert.Null(Click(STORE + "btnWarehouse1"));
            Run(0.1f);
            Open("WindowID_MainMenu", "UIRoot/UINormalWindowRoot/MainMenu(Clone)");
            Open("WindowID_Repertory", CELL + "#2/icon");

            Assert.Null(Click(CELL + "#2/Button"));
            Assert.Null(Click(STORE + "btnDestory"));
            Assert.Null(Click("UIRoot/UIPopUpWindowRoot/UIDestoryItemBox(Clone)/BtnOK"));
            Assert.True(RunUntil(() => m_pServer.State.Parts.All(p => p.Uuid != "cmp-0002")));
            // extra-19 still on the server shows the destroyed part was the first tab's cell #2,
            // not one of the added parts.
            Assert.Contains(m_pServer.State.Parts, p => p.Uuid == "extra-19");
        }
    }
}
