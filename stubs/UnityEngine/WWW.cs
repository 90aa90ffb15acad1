// Stand-in for the Unity engine: WWW. HTTP to this machine only (host names go through EngineLoop.HostMap), and file://.
// The request runs in the background; a coroutine that yields the WWW resumes when it is done.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
        volatile bool m_bDone;
        byte[] m_pBytes;
        AssetBundle m_pBundle;

        public string url { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return m_bDone; } }
        /// <summary>
        /// Progress jumps from 0 to 1 when the request ends in this stub, unlike Unity, which
        /// reports fractional download progress.
        /// </summary>
        public float progress { get { return m_bDone ? 1f : 0f; } }
        public override bool keepWaiting { get { return !m_bDone; } }
        public byte[] bytes { get { return m_pBytes; } }
        public string text { get { return m_pBytes == null ? "" : TextAsset.DecodeText(m_pBytes); } }
        public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();
        public AssetBundle assetBundle
        {
            get
            {
                if (m_pBundle == null && m_bDone && error == null)
                    m_pBundle = m_strFolder != null ? AssetBundle.LoadFromFile(m_strFolder) : AssetBundle.LoadFromMemory(m_pBytes);
                return m_pBundle;
            }
        }
        string m_strFolder;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            Task.Run(() => Fetch(url, postData, headers));
        }
        /// <summary>
        /// The version is ignored and nothing is cached in this stub, whereas Unity keeps
        /// downloaded bundles in its cache by version.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
        /// <summary>
        /// Dispose does nothing here, whereas Unity's Dispose aborts a running request and frees
        /// its resources.
        /// </summary>
        public void Dispose() { }

        async Task Fetch(string strUrl, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                var uri = new Uri(strUrl);
                if (uri.IsFile)
                {
                    if (Directory.Exists(uri.LocalPath)) m_strFolder = uri.LocalPath;
                    else if (File.Exists(uri.LocalPath)) m_pBytes = File.ReadAllBytes(uri.LocalPath);
                    else error = "Couldn't open file " + uri.LocalPath;
                    return;
                }
                uri = Resolve(uri);
                if (uri == null) { error = "Cannot resolve destination host"; return; }
                var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
                if (postData != null)
                {
                    req.Content = new ByteArrayContent(postData);
                    if (headers != null && headers.TryGetValue("Content-Type", out string ct)) req.Content.Headers.TryAddWithoutValidation("Content-Type", ct);
                }
                if (headers != null)
                    foreach (var h in headers) if (h.Key != "Content-Type") req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                using (HttpResponseMessage rsp = await s_client.SendAsync(req))
                {
                    m_pBytes = await rsp.Content.ReadAsByteArrayAsync();
                    foreach (var h in rsp.Headers) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
                    if (!rsp.IsSuccessStatusCode) error = (int)rsp.StatusCode + " " + rsp.ReasonPhrase;
                }
            }
            catch (Exception e) { error = e.Message; }
            finally { m_bDone = true; }
        }

        /// <summary>Points a host name at this machine through the host map; null for any address not on this machine.</summary>
        internal static Uri Resolve(Uri uri)
        {
            var b = new UriBuilder(uri);
            lock (EngineLoop.HostMap)
            {
                if (EngineLoop.HostMap.TryGetValue(uri.Host + ":" + uri.Port, out string to) || EngineLoop.HostMap.TryGetValue(uri.Host, out to))
                {
                    string[] hp = to.Split(':');
                    b.Host = hp[0];
                    if (hp.Length > 1) b.Port = int.Parse(hp[1]);
                }
            }
            if (b.Host == "localhost" || (IPAddress.TryParse(b.Host.Trim('[', ']'), out IPAddress ip) && IPAddress.IsLoopback(ip))) return b.Uri;
            return null;
        }
    }
}
