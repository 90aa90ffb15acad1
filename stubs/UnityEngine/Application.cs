// Stand-in for the Unity engine: Application (paths, platform, scenes, Quit), Screen and SystemInfo.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        static string s_strPersistent = Path.Combine(Path.GetTempPath(), "c5online");

        /// <summary>Where saves go; the host or a test sets it.</summary>
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(s_strPersistent); return s_strPersistent; }
            set { s_strPersistent = value; }
        }
        public static string dataPath { get { return EngineLoop.ResPath; } }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;
        public static string loadedLevelName { get; internal set; } = "";

        /// <summary>Ends the host's loop after OnApplicationQuit has been sent.</summary>
        public static void Quit()
        {
            if (EngineLoop.QuitRequested) return;
            EngineLoop.QuitRequested = true;
            foreach (GameObject go in EngineLoop.SceneObjects())
                foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>()) EngineLoop.Call(b, "OnApplicationQuit");
        }

        /// <summary>Loads the scene at the end of this frame: roots not kept by DontDestroyOnLoad go, the scene's builder runs.</summary>
        public static void LoadLevel(string name) { EngineLoop.RequestScene(name, null); }
        public static AsyncOperation LoadLevelAsync(string name)
        {
            var op = new AsyncOperation();
            EngineLoop.RequestScene(name, op);
            return op;
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get; set; } = Environment.MachineName.ToLowerInvariant() + "-c5";
    }

}
