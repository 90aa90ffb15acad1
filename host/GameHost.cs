using System;
using System.IO;
using System.Linq;
using TinyFrameWork;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Plays Unity's part: the settings, the first scene's roots, the scenes the game loads, the frames and the
    /// input a person gives. The program and the tests boot the game through it.
    /// </summary>
    public static class GameHost
    {
        /// <summary>
        /// One frame at 30 frames a second; Run steps the game by this and sleeps so game time
        /// keeps pace with real time.
        /// </summary>
        public const float FRAME_TIME = 1f / 30f;

        /// <summary>Points the names the game calls at the server's HTTP side, and the saves at a folder.</summary>
        public static void Configure(string strHttpHostPort, string strSaveDir)
        {
            lock (EngineLoop.HostMap)
            {
                EngineLoop.HostMap["lobby.example"] = strHttpHostPort;
                EngineLoop.HostMap["res.example"] = strHttpHostPort;
            }
            Application.persistentDataPath = strSaveDir;
            EngineLoop.SceneBuilders["MainMenu"] = BuildMainMenu;
            // a race scene for each track that has its road data
            foreach (string strRoad in Directory.GetFiles(Path.Combine(EngineLoop.ResPath, "Resources", "res_c", "car_data_base"), "road_data_*.txt"))
            {
                // "road_data_12.txt" gives "12" and so the scene "Map12"; files whose rest is not
                // a whole number get no scene.
                string strMap = Path.GetFileNameWithoutExtension(strRoad).Substring("road_data_".Length);
                int nMap;
                if (int.TryParse(strMap, out nMap))
                    EngineLoop.SceneBuilders["Map" + nMap] = BuildRace;
            }
        }

        /// <summary>Runs the game as the Android player, with the stand-in of its Java activity.</summary>
        public static Android.GameActivity UseAndroid()
        {
            Application.platform = RuntimePlatform.Android;
            Android.GameActivity activity = new Android.GameActivity();
            // Code that asks the player for its current activity gets this object.
            com.unity3d.player.UnityPlayer.currentActivity = activity;
            return activity;
        }

        /// <summary>The roots the start scene holds: the connection, the global manager, the UI root and the cover.</summary>
        public static void BuildFirstScene()
        {
            new GameObject("NetConnection").AddComponent<NetConnection>();
            new GameObject("GlobalManager").AddComponent<GlobalManager>();
            GameObject ui = new GameObject("UIRoot");
            ui.AddComponent<UIRoot>();
            GameObject cam = new GameObject("Camera");
            // With false the camera keeps its local position, so it sits at the UI root's origin.
            cam.transform.SetParent(ui.transform, false);
            cam.AddComponent<Camera>().orthographic = true;
            cam.AddComponent<UICamera>();
            cam.AddComponent<UICameraAdjust>();
            ui.AddComponent<UIManager>();
            // Needs a GameObject prefab named UICover under Resources. Anything else leaves cover
            // null, and the next line throws.
            GameObject cover = UnityEngine.Object.Instantiate(Resources.Load("UICover"), ui.transform) as GameObject;
            cover.name = "UICover";
        }

        // the lobby scene: its camera, which is the garage's, on a rig it turns round the kart on show; the windows
        // live under the kept UI root
        static void BuildMainMenu()
        {
            GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" };
            cam.transform.SetParent(new GameObject("CameraRig").transform, false);
            cam.AddComponent<Camera>();
            cam.AddComponent<GarageCotroller>();
        }

        // a race scene: the track's start and finish planes, the race controller, the camera rig that follows the
        // player's kart, the road items' and the delayed events' managers (the karts come from their prefabs)
        static void BuildRace()
        {
            // The start plane is kept only by its name; nothing here holds a reference to it.
            new GameObject("Plane_start");
            GameObject end = new GameObject("Plane_end");
            GameObject rig = new GameObject("CarCameraRig");
            GameObject cam = new GameObject("MainCamera") { tag = "MainCamera" };
            cam.transform.SetParent(rig.transform, false);
            cam.AddComponent<Camera>();
            cam.AddComponent<CameraCtrl>();
            rig.AddComponent<UnityStandardAssets.Cameras.AutoCam>();
            new GameObject("RoadItemManager").AddComponent<RoadItemManager>();
            new GameObject("DelayManager").AddComponent<DelayManager>();
            new GameObject("InGameCtrl").AddComponent<InGameCtrl>().tEndPlane = end.transform;
        }

        /// <summary>Runs frames for that long, in real time (the server answers in real time).</summary>
        public static void Run(float fSeconds)
        {
            System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
            // The 1e-4 margin stops float drift from adding a frame. Run(1f) runs 30 frames and
            // Run(FRAME_TIME) runs one. The loop ends early once a quit is requested.
            for (float t = 0f; t < fSeconds - 1e-4f && !EngineLoop.QuitRequested; t += FRAME_TIME)
            {
                EngineLoop.Step(FRAME_TIME);
                // Game time after this frame minus real time spent. After the third frame that is
                // 100 ms; if 80 ms have passed it sleeps 20. When the game runs behind, it does
                // not sleep and frames run back to back.
                int nAhead = (int)((t + FRAME_TIME) * 1000f - watch.ElapsedMilliseconds);
                if (nAhead > 0)
                    System.Threading.Thread.Sleep(nAhead);
            }
        }

        /// <summary>The shown object at a path as the screen prints it: "Name#N" is the N-th child of that name.</summary>
        public static GameObject Find(string strPath)
        {
            // A path without '#' goes straight to GameObject.Find. With '#', the first part must
            // name an active root, and each later part looks only at direct children.
            if (!strPath.Contains('#'))
                return GameObject.Find(strPath);
            string[] parts = strPath.Split('/');
            GameObject root = GameObject.Find(parts[0]);
            Transform t = root != null ? root.transform : null;
            for (int i = 1; i < parts.Length && t != null; i++)
            {
                string[] name = parts[i].Split('#');
                // N counts from 1, so "Item#2" is the second child named Item and a bare name is
                // the first. A non-number after '#' throws.
                int n = name.Length > 1 ? int.Parse(name[1]) : 1;
                // Skip with zero or a negative count skips nothing, so "#0" finds the same child
                // as "#1".
                t = t.Cast<Transform>().Where(c => c.name == name[0]).Skip(n - 1).FirstOrDefault();
            }
            // An object that is found but not active in the hierarchy counts as not found.
            return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
        }

        /// <summary>A QR code of the text, as a phone held up to the camera shows it.</summary>
        static Texture2D QRPicture(string strText)
        {
            ZXing.Common.BitMatrix bits = new ZXing.MultiFormatWriter().encode(strText, ZXing.BarcodeFormat.QR_CODE, 200, 200);
            Texture2D picture = new Texture2D(bits.Width, bits.Height);
            for (int y = 0; y < bits.Height; y++)
                for (int x = 0; x < bits.Width; x++)
                    picture.SetPixel(x, bits.Height - 1 - y, bits[x, y] ? Color.black : Color.white);
            return picture;
        }

        // a number as float.Parse reads it (invariant culture), false when it is none
        static bool ParseFloat(string str, out float f)
        {
            // The invariant culture always reads "0.5" with a point on any machine, and
            // AllowThousands reads "1,000" as 1000.
            return float.TryParse(str, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out f);
        }

        /// <summary>Carries out one command line; what it prints, or null.</summary>
        public static string Execute(string strLine)
        {
            // The split gives at most three words, so for "type" the third keeps the rest of the
            // line with its spaces.
            string[] parts = strLine.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with '#' do nothing, so scripts can hold comments.
            if (parts.Length == 0 || parts[0].StartsWith("#"))
                return null;
            // Everything after the command, with inner spaces kept, so paths for click, press,
            // open and camera may contain spaces.
            string strArg = parts.Length > 1 ? strLine.Trim().Substring(parts[0].Length).Trim() : "";
            switch (parts[0])
            {
                case "screen":
                    return ScreenPrinter.Print();
                case "click":
                    return UICamera.Click(Find(strArg)) ? null : "cannot click " + strArg;
                case "press":
                case "release":
                    return UICamera.Press(Find(strArg), parts[0] == "press") ? null : "cannot press " + strArg;
                case "type":
                    {
                        if (parts.Length < 2)
                            return "usage: type PATH [TEXT]";
                        // Here the path is a single word; a path with spaces would run into the
                        // text.
                        GameObject go = Find(parts[1]);
                        UIInput input = go != null ? go.GetComponent<UIInput>() : null;
                        if (input == null)
                            return "no input at " + parts[1];
                        UICamera.Click(go);
                        // The value is emptied first, so the typed text replaces what was there
                        // rather than adding to it.
                        input.value = "";
                        input.Insert(parts.Length > 2 ? parts[2] : "");
                        input.Submit();
                        return null;
                    }
                case "open":
                    {
                        WindowID id;
                        // Enum.TryParse also accepts a number, so "3" gives the value 3 even when
                        // no window has it.
                        if (!Enum.TryParse(strArg, out id))
                            return "no window " + strArg;
                        return UIManager.GetInstance().ShowWindow(id) != null ? null : "cannot open " + strArg;
                    }
                case "drag":
                    {
                        // the last two words are the move in pixels; the mouse goes down on the object at the screen's
                        // middle, moves that far over ten frames, and comes up
                        string[] words = strArg.Split(' ');
                        float fDX, fDY;
                        // Only the last two words are numbers, so the path may contain spaces:
                        // "drag Panel/List 0 -120".
                        if (words.Length < 3 || !ParseFloat(words[words.Length - 2], out fDX) || !ParseFloat(words[words.Length - 1], out fDY))
                            return "usage: drag PATH DX DY";
                        string strPath = string.Join(" ", words, 0, words.Length - 2);
                        GameObject go = Find(strPath);
                        if (!UICamera.Press(go, true))
                            return "cannot press " + strPath;
                        // The move always starts at the screen's middle, wherever the pressed
                        // object is.
                        Vector3 from = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
                        Vector3 by = new Vector3(fDX, fDY, 0f);
                        Input.MouseButtons.Add(0);
                        // i runs from 0 to 10, so the first position is the start, the last is
                        // exactly from + by, and each takes one frame.
                        for (int i = 0; i <= 10; i++)
                        {
                            Input.mousePosition = from + by * (i / 10f);
                            Run(FRAME_TIME);
                        }
                        // The mouse button goes up before the press on the object ends.
                        Input.MouseButtons.Remove(0);
                        UICamera.Press(go, false);
                        return null;
                    }
                case "camera":
                    // An empty argument takes the feed away; any text shows its QR code to the
                    // camera.
                    WebCamTexture.Feed = strArg.Length == 0 ? null : QRPicture(strArg);
                    return null;
                case "wait":
                    {
                        float fSeconds;
                        if (!ParseFloat(strArg, out fSeconds))
                            return "usage: wait SECONDS";
                        Run(fSeconds);
                        return null;
                    }
                case "quit":
                    Application.Quit();
                    return null;
                default:
                    // Any unknown command prints this list.
                    return "commands: screen, click PATH, press PATH, release PATH, drag PATH DX DY, type PATH [TEXT], open WindowID_X, camera [TEXT], wait SECONDS, quit";
            }
        }
    }
}
