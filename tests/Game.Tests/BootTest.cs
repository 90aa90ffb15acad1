using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using GameServer;
using Host;
using TinyFrameWork;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// The program as the host starts it: the stand-in server in this process, the settings and the first scene.
    /// Each test starts as a new process would: the game's static state is set back first.
    /// </summary>
    public abstract class BootTest : GameTest
    {
        protected readonly StandInServer m_pServer = new StandInServer();

        protected BootTest()
        {
            // Statics are reset before the server starts and the host is pointed at it, so nothing
            // an earlier test left survives into this setup.
            FreshProcess();
            m_pServer.Start();
            // The port is known only once the server has started.
            GameHost.Configure("127.0.0.1:" + m_pServer.HttpPort, m_strSaveDir);
        }

        /// <summary>What a new process starts with: no scene objects, and the game's statics as they are at start.</summary>
        protected static void FreshProcess()
        {
            EngineLoop.Reset();
            APP.AppConfig.g_pInfo = null;
            UIBaseWindow.returnWindowID = WindowID.WindowID_Invaild;
            UICover.upNum = 0;
            UICover.isNeedUp = UICover.needUp.NONE;
            UICover.progressBar_pos = 0f;
            UICover.downErr = false;
            BundleManager.isStartDown = false;
            BundleManager.bundleList.Clear();
            PathologicalGames.PoolManager.Pools.Clear();
            // the Windows player; the cover keeps the Android activity it found in statics of its own
            Application.platform = RuntimePlatform.WindowsPlayer;
            // The names must match UICover's private fields; an unknown name gives null from
            // GetField and SetValue then throws NullReferenceException.
            foreach (string strField in new[] { "unityAndroidJavaClass", "unityAndroidActivity" })
                typeof(UICover).GetField(strField, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        /// <summary>Runs a frame, then more until the condition holds (the server answers in real time); false after the timeout.</summary>
        protected static bool RunUntil(Func<bool> condition, float fSeconds = 15f)
        {
            Stopwatch watch = Stopwatch.StartNew();
            do
            {
                // Wall-clock time, not game time, because the server answers in real time.
                if (watch.Elapsed.TotalSeconds > fSeconds)
                    return false;
                EngineLoop.Step(GameHost.FRAME_TIME);
                // Gives the in-process server time to answer between frames.
                Thread.Sleep(2);
            }
            while (!condition());
            return true;
        }

        protected static GameObject Find(string path)
        {
            return GameObject.Find(path);
        }

        protected static string Click(string path)
        {
            return GameHost.Execute("click " + path);
        }

        /// <summary>From the first scene (built here unless the test built it) through the download and the login to the main menu.</summary>
        protected void BootToMainMenu()
        {
            // A test may have built the scene itself after changing the platform.
            if (Find("UIRoot") == null)
                GameHost.BuildFirstScene();
            if (!RunUntil(() => Find("UIRoot/UICover/downDialog/Button") != null || MainMenuShown()))
                throw new Exception("no resource check: " + string.Join("; ", UnityEngine.Debug.Errors));
            // The download dialog may not appear; it is clicked only when the main menu is not yet
            // up.
            if (!MainMenuShown())
                Click("UIRoot/UICover/downDialog/Button");
            if (!RunUntil(MainMenuShown))
                throw new Exception("no main menu: " + string.Join("; ", UnityEngine.Debug.Errors) + "\n" + GameHost.Execute("screen"));
        }

        protected static bool MainMenuShown()
        {
            return Find("UIRoot/UINormalWindowRoot/MainMenu(Clone)") != null;
        }

        public override void Dispose()
        {
            base.Dispose();
            // The server stops only after the base class has disposed.
            m_pServer.Stop();
        }
    }
}
