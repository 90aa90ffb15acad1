using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Starts the game: the stand-in server in this process on free ports (unless --server HOST:PORT names one; --location
    /// LAT,LON turns the location service on at that place; --android runs it as the Android player),
    /// the first scene, then about 30 frames a second, carrying out the commands read from standard input or --script FILE.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string strServer = null, strScript = null;
            string strSaveDir = Path.Combine(Path.GetTempPath(), "c5online");
            bool bAndroid = false;
            for (int i = 0; i < args.Length; i += 2)
            {
                if (args[i] == "--android") { bAndroid = true; i--; }
                else if (i + 1 == args.Length) break;
                else if (args[i] == "--server") strServer = args[i + 1];
                else if (args[i] == "--script") strScript = args[i + 1];
                else if (args[i] == "--location")
                {
                    // the device's place: the location service is on and knows it
                    string[] latLon = args[i + 1].Split(',');
                    Input.location.isEnabledByUser = true;
                    Input.location.lastData = new LocationInfo { latitude = float.Parse(latLon[0], System.Globalization.CultureInfo.InvariantCulture), longitude = float.Parse(latLon[1], System.Globalization.CultureInfo.InvariantCulture) };
                }
            }
            GameServer.StandInServer server = null;
            if (strServer == null)
            {
                server = new GameServer.StandInServer();
                server.Start();
                strServer = "127.0.0.1:" + server.HttpPort;
            }
            GameHost.Configure(strServer, strSaveDir);
            if (bAndroid)
                GameHost.UseAndroid();
            GameHost.BuildFirstScene();

            BlockingCollection<string> commands = new BlockingCollection<string>();
            TextReader input = strScript != null ? File.OpenText(strScript) : Console.In;
            new Thread(() =>
            {
                string strLine;
                while ((strLine = input.ReadLine()) != null)
                    commands.Add(strLine);
                commands.Add("quit");
            }) { IsBackground = true }.Start();

            while (!EngineLoop.QuitRequested)
            {
                GameHost.Run(GameHost.FRAME_TIME);
                string strCommand;
                while (!EngineLoop.QuitRequested && commands.TryTake(out strCommand))
                {
                    string strOut = GameHost.Execute(strCommand);
                    if (strOut != null)
                        Console.WriteLine(strOut);
                }
            }
            if (server != null)
                server.Stop();
            return 0;
        }
    }
}
