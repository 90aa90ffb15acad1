using System.IO;
using TinyFrameWork;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>A UI root with its UIManager, and the UI bundle loaded from res/, as the start scene holds them.</summary>
    public abstract class UiTest : GameTest
    {
        protected UiTest()
        {
            BundleManager.bundleList.Clear();
            BundleManager.bundleList[UIManager.UI_BUNDLE] = AssetBundle.LoadFromFile(Path.Combine(EngineLoop.ResPath, "bundles", UIManager.UI_BUNDLE));
            GameObject ui = new GameObject("UIRoot");
            ui.AddComponent<UIRoot>();
            ui.AddComponent<UIManager>();
        }

        protected static GameObject Find(string path)
        {
            return GameObject.Find("UIRoot/" + path);
        }
    }
}
