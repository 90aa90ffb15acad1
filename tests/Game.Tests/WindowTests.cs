/*
 * Each test starts from the booted main menu. It then calls UIManager directly or opens a window
 * through the host, and checks the objects under UIRoot and the manager's current window.
 */
using TinyFrameWork;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class WindowTests : BootTest
    {
        public WindowTests()
        {
            BootToMainMenu();
        }

        // a common message box shows its text; its button runs the callback, which closes it
        [Fact]
        public void MessageBoxShowsTextAndItsButtonRunsTheCallback()
        {
            bool bClicked = false;
            UIManager.GetInstance().ShowMessageBox("金币不足", "提示", WindowID.WindowID_UICommonMessageBox, "确定", (go) =>
            {
                bClicked = true;
                UIManager.GetInstance().CloseMessageBox(WindowID.WindowID_UICommonMessageBox);
            });
            // Lets the engine loop run before the box is looked up.
            RunUntil(() => true);
            GameObject box = Find("UIRoot/UIPopUpWindowRoot/UICommonMessageBox(Clone)");
            Assert.Equal("金币不足", box.FindDeepChild<UILabel>("content-Label").text);
            Assert.Equal("提示", box.FindDeepChild<UILabel>("TopLabel").text);
            // This call shows BtnService, not BtnOK, so the click below goes to BtnService.
            Assert.False(box.FindDeepChild("BtnOK").gameObject.activeSelf);

            Assert.Null(Click("UIRoot/UIPopUpWindowRoot/UICommonMessageBox(Clone)/BtnService"));
            Assert.True(bClicked);
            // The reference taken before the click still works: the box is inactive after the
            // callback closes it.
            Assert.False(box.activeSelf);
        }

        // a window shown with HideOther hides the one before; ReturnWindow brings it back
        [Fact]
        public void HideOtherWindowIsUndoneByReturnWindow()
        {
            UIManager ui = UIManager.GetInstance();
            // The menu is found while still visible and kept, so its activeSelf can be read after
            // it is hidden.
            GameObject menu = Find("UIRoot/UINormalWindowRoot/MainMenu(Clone)");
            Assert.Null(Host.GameHost.Execute("open WindowID_ExchangeCode"));
            Assert.False(menu.activeSelf);
            Assert.Equal(WindowID.WindowID_ExchangeCode, ui.curWindowID);

            Assert.Null(Click("UIRoot/UIPopUpWindowRoot/TopBar(Clone)/ReturnButton"));
            Assert.True(menu.activeSelf);
            Assert.Null(Find("UIRoot/UINormalWindowRoot/ExchangeCode(Clone)"));
            Assert.Equal(WindowID.WindowID_MainMenu, ui.curWindowID);
            // With the menu back there is nothing left to return to, so ReturnWindow gives false.
            Assert.False(ui.ReturnWindow());
        }
    }
}
