// Stand-in for the game's servers: the HTTP side. The lobby answer, the files of res/ (a folder is sent as a zip, the
// form AssetBundle.LoadFromMemory reads), and the leaderboard POST computed from the players.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class HttpSide
    {
        readonly StandInServer m_pServer;
        HttpListener m_pListener;

        public int Port { get; private set; }

        public HttpSide(StandInServer pServer) { m_pServer = pServer; }

        public void Start(int nPort)
        {
            for (int nTry = 0; ; nTry++)
            {
                Port = nPort != 0 ? nPort : FreePort();
                m_pListener = new HttpListener();
                m_pListener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
                try { m_pListener.Start(); break; }
                catch (HttpListenerException) when (nPort == 0 && nTry < 5) { m_pListener.Close(); }
            }
            Task.Run(Loop);
        }

        public void Stop() { try { m_pListener.Close(); } catch (ObjectDisposedException) { } }

        static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int n = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return n;
        }

        async Task Loop()
        {
            while (true)
            {
                HttpListenerContext c;
                try { c = await m_pListener.GetContextAsync(); }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException) { return; }
                _ = Task.Run(() => Answer(c));
            }
        }

        void Answer(HttpListenerContext c)
        {
            int nStatus = 200;
            byte[] pBody;
            string strPath = Uri.UnescapeDataString(c.Request.Url.AbsolutePath);
            try
            {
                if (strPath.EndsWith("/c5online/serverc5.jsp"))
                    pBody = Encoding.UTF8.GetBytes(m_pServer.LobbyAnswer);
                else if (c.Request.HttpMethod == "POST")
                {
                    using (var r = new StreamReader(c.Request.InputStream, Encoding.UTF8))
                        pBody = Encoding.UTF8.GetBytes(Leaderboard(r.ReadToEnd()));
                }
                else
                {
                    pBody = ResFile(strPath);
                    if (pBody == null) { nStatus = 404; pBody = Encoding.UTF8.GetBytes("not found: " + strPath); }
                }
            }
            catch (Exception e) { nStatus = 500; pBody = Encoding.UTF8.GetBytes(e.Message); }
            try
            {
                c.Response.StatusCode = nStatus;
                c.Response.ContentLength64 = pBody.Length;
                c.Response.OutputStream.Write(pBody, 0, pBody.Length);
                c.Response.Close();
            }
            catch (Exception e) when (e is HttpListenerException || e is IOException || e is ObjectDisposedException) { }
        }

        /// <summary>A file or folder of res/: the path as asked, or its tail when the client puts a prefix before it.</summary>
        byte[] ResFile(string strPath)
        {
            string strRoot = Path.GetFullPath(m_pServer.ResPath);
            string[] pParts = strPath.Split('/', StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < pParts.Length; i++)
            {
                string strFull = Path.GetFullPath(Path.Combine(strRoot, string.Join("/", pParts.Skip(i))));
                if (!strFull.StartsWith(strRoot)) continue;
                if (File.Exists(strFull)) return File.ReadAllBytes(strFull);
                if (Directory.Exists(strFull)) return Zip(strFull);
            }
            return null;
        }

        static byte[] Zip(string strDir)
        {
            using (var ms = new MemoryStream())
            {
                using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
                    foreach (string f in Directory.GetFiles(strDir, "*", SearchOption.AllDirectories))
                        zip.CreateEntryFromFile(f, Path.GetRelativePath(strDir, f).Replace('\\', '/'));
                return ms.ToArray();
            }
        }

        /// <summary>
        /// The top-list service: {"name": "get_online_range_of_ranks_with_scores" | "get_online_rank_by_userid",
        /// "args": ["{\"Name\":board,...}", from, to] or [.., "[\"userId\"]"]}, answered from the players' scores.
        /// Ranks count from 1, a range holds both ends; a player not on the board has rank -1. My wealth (gold) is my
        /// coins, my grand prix tickets (ticket) are my tickets.
        /// </summary>
        string Leaderboard(string strRequest)
        {
            JObject req = JObject.Parse(strRequest);
            string strName = (string)req["name"];
            JArray args = (JArray)req["args"];
            string strBoard = (string)JObject.Parse((string)args[0])["Name"];

            List<OtherPlayer> pRanked, pAll;
            lock (m_pServer.State)
            {
                PlayerState p = m_pServer.State;
                var me = new OtherPlayer { UserId = p.UserId, Nickname = p.Nickname, Region = p.Region, Level = p.Level, Icon = p.Icon, Scores = new Dictionary<string, int>(p.Scores) };
                me.Scores["gold"] = p.Money.Coins;
                me.Scores["ticket"] = p.Money.Ticks;
                pAll = p.Players.Concat(new[] { me }).ToList();
                pRanked = pAll
                    .Where(o => o.Scores.ContainsKey(strBoard))
                    .OrderByDescending(o => o.Scores[strBoard]).ToList();
            }

            IEnumerable<OtherPlayer> pPlayers;
            if (strName == "get_online_range_of_ranks_with_scores")
            {
                int nFrom = int.Parse((string)args[1]), nTo = int.Parse((string)args[2]);
                pPlayers = pRanked.Where((o, i) => i + 1 >= nFrom && i + 1 <= nTo);
            }
            else if (strName == "get_online_rank_by_userid")
            {
                var ids = JArray.Parse((string)args[1]).Select(t => (string)t).ToList();
                pPlayers = pAll.Where(o => ids.Contains(o.UserId));
            }
            else
                return JsonConvert.SerializeObject(new { errorCode = 1, errorDesc = "unknown request " + strName });

            var items = pPlayers.Select(o => new
            {
                userID = o.UserId,
                score = (o.Scores.TryGetValue(strBoard, out int nScore) ? nScore : 0).ToString(),
                rank = pRanked.Contains(o) ? pRanked.IndexOf(o) + 1 : -1,
                userMetadata = JsonConvert.SerializeObject(new { nickname = o.Nickname, level = o.Level, headIconId = o.Icon, region = o.Region },
                    new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }),
            });
            return JsonConvert.SerializeObject(new { errorCode = 0, response = JsonConvert.SerializeObject(items) });
        }
    }
}
