using TinyFrameWork;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class WindowTests : UiTest
    {
        // J04: a common message box shows its text; its button runs the callback, which closes it
        [Fact]
        public void MessageBoxShowsTextAndItsButtonRunsTheCallback()
        {
            bool bClicked = false;
            UIManager.GetInstance().ShowMessageBox("金币不足", "提示", WindowID.WindowID_UICommonMessageBox, "确定", (go) =>
            {
                bClicked = true;
                UIManager.GetInstance().CloseMessageBox(WindowID.WindowID_UICommonMessageBox);
            });
            Run(0.1f);
            GameObject box = Find("UIPopUpWindowRoot/UICommonMessageBox(Clone)");
            Assert.Equal("金币不足", box.FindDeepChild<UILabel>("content-Label").text);
            Assert.Equal("提示", box.FindDeepChild<UILabel>("TopLabel").text);
            Assert.False(box.FindDeepChild("BtnOK").gameObject.activeSelf);

            Assert.True(UICamera.Click(box.FindDeepChild("BtnService").gameObject));
            Assert.True(bClicked);
            Assert.False(box.activeSelf);
        }

        // a window shown with HideOther hides the one before; ReturnWindow brings it back
        [Fact]
        public void HideOtherWindowIsUndoneByReturnWindow()
        {
            UIManager ui = UIManager.GetInstance();
            ui.ShowWindow(WindowID.WindowID_MainMenu);
            GameObject menu = Find("UINormalWindowRoot/MainMenu(Clone)");
            Assert.True(menu.activeInHierarchy);

            ui.ShowWindow(WindowID.WindowID_ExchangeCode);
            Assert.False(menu.activeSelf);
            Assert.Equal(WindowID.WindowID_ExchangeCode, ui.curWindowID);

            Assert.True(ui.ReturnWindow());
            Assert.True(menu.activeSelf);
            Assert.False(Find("UINormalWindowRoot/ExchangeCode(Clone)").activeSelf);
            Assert.Equal(WindowID.WindowID_MainMenu, ui.curWindowID);
            Assert.False(ui.ReturnWindow());
        }
    }
}
