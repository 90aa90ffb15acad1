/*
 * Reads the server's version table and compares each row with the table saved under
 * persistentDataPath and with the bundle file on disk, collecting the missing or changed bundles
 * and their total size. If any are needed, it has UICover ask the player. It then waits until
 * isStartDown is set and downloads the bundles one by one, writing each to disk and advancing
 * UICover's progress. Finally it loads every bundle the server lists from disk into bundleList and
 * starts the login. A failed request stops the coroutine and sets UICover's error fields.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using TinyFrameWork;
using UnityEngine;

/// <summary>
/// Keeps the asset bundles current: compares the server's bundle versions with the ones saved under
/// persistentDataPath, lets the cover ask the player before downloading what is new, downloads it with progress,
/// loads every bundle and then starts the login. Gives out the loaded bundles' prefabs.
/// </summary>
public class BundleManager : MonoBehaviour
{
    /// <summary>One bundle to fetch: its name, version and size, and whether it has arrived.</summary>
    public class DownStat
    {
        public string strName;
        public int nVersion;
        public int nSize;
        public bool bDone;
    }

    private static BundleManager m_pInstance;
    public static Dictionary<string, AssetBundle> bundleList = new Dictionary<string, AssetBundle>();
    public static GameObject bundleDown;
    public static string downAndroid = string.Empty;
    public static bool isNewApk;
    public static bool isStartDown;
    public static bool upDataState;
    public static long upDataSize;

    public int processingNum;
    public bool startDownState;
    public List<DownStat> downPoolList = new List<DownStat>();
    /// <summary>
    /// Kept across runs: while it is not null, a repeated check reuses it and leaves upDataSize as
    /// it was. It is cleared only after every download succeeds.
    /// </summary>
    public List<DownStat> bundlesToDownload;

    public static BundleManager instance
    {
        get
        {
            if (m_pInstance == null)
            {
                // The first access creates an object that persists across scene loads, so the
                // update coroutine is not cut off by a scene change.
                m_pInstance = new GameObject("BundleManager").AddComponent<BundleManager>();
                DontDestroyOnLoad(m_pInstance.gameObject);
            }
            return m_pInstance;
        }
    }

    static string LocalDir
    {
        get { return Path.Combine(Application.persistentDataPath, "bundles"); }
    }

    static string LocalFile(string strName)
    {
        // Slashes become underscores, so a nested bundle name maps to a single file; for example,
        // "ui/main" is saved as "ui_main.zip".
        return Path.Combine(LocalDir, strName.Replace('/', '_') + ".zip");
    }

    /// <summary>Checks the bundles against the server at strHost ("host:port"), then updates and loads them.</summary>
    public void startUp(string strHost)
    {
        CommonConfig.UPDATE_URL = "http://" + strHost + "/";
        CommonConfig.UPDATE_URL_DOWN = CommonConfig.UPDATE_URL;
        // A second call restarts the check instead of running a second one alongside it.
        StopAllCoroutines();
        StartCoroutine(CheckAndLoad());
    }

    IEnumerator CheckAndLoad()
    {
        WWW w = new WWW(CommonConfig.UPDATE_URL_DOWN + downAndroid + "bundles/version.txt");
        yield return w;
        if (w.error != null)
        {
            UICover.downErrStr = "资源检查失败:" + w.error;
            UICover.downErr = true;
            yield break;
        }
        List<DownStat> pServer = ParseVersions(w.bytes);
        string strLocalVersions = Path.Combine(LocalDir, "version.txt");
        Dictionary<string, int> pLocal = new Dictionary<string, int>();
        if (File.Exists(strLocalVersions))
        {
            foreach (DownStat d in ParseVersions(File.ReadAllBytes(strLocalVersions)))
                pLocal[d.strName] = d.nVersion;
        }
        if (bundlesToDownload == null)
        {
            bundlesToDownload = new List<DownStat>();
            upDataSize = 0;
            foreach (DownStat d in pServer)
            {
                int nHave;
                // A bundle is fetched when the local table lacks it, lists a different version, or
                // its file is gone. For example, server "ui" at version 5 against local version 4
                // adds "ui" and its size to upDataSize.
                if (!pLocal.TryGetValue(d.strName, out nHave) || nHave != d.nVersion || !File.Exists(LocalFile(d.strName)))
                {
                    bundlesToDownload.Add(d);
                    upDataSize += d.nSize;
                }
            }
        }
        upDataState = bundlesToDownload.Count > 0;
        if (upDataState && !isStartDown)
            UICover.eventCheckUpdate(isNewApk);
        else if (!upDataState)
            UICover.isNeedUp = UICover.needUp.NO;
        // Polls once per frame until isStartDown is true, and this holds even when nothing needs
        // downloading.
        while (!isStartDown)
            yield return null;

        startDownState = true;
        downPoolList = new List<DownStat>(bundlesToDownload);
        processingNum = 0;
        Directory.CreateDirectory(LocalDir);
        foreach (DownStat d in downPoolList)
        {
            WWW dw = new WWW(CommonConfig.UPDATE_URL_DOWN + downAndroid + "bundles/" + d.strName);
            yield return dw;
            if (dw.error != null)
            {
                UICover.downErrStr = "资源下载失败:" + d.strName + " " + dw.error;
                UICover.downErr = true;
                yield break;
            }
            File.WriteAllBytes(LocalFile(d.strName), dw.bytes);
            pLocal[d.strName] = d.nVersion;
            d.bDone = true;
            processingNum++;
            // For example, the third of four bundles sets the progress to 0.75.
            UICover.progressBar_pos = (float)processingNum / downPoolList.Count;
        }
        startDownState = false;
        // The server's table is saved only after every download has succeeded. After a failure the
        // old table stays, so the next check again counts every bundle of this run as needed,
        // including those already written.
        if (downPoolList.Count > 0)
            File.WriteAllBytes(strLocalVersions, w.bytes);
        bundlesToDownload = null;
        UICover.progressBar_pos = 1f;

        foreach (DownStat d in pServer)
        {
            AssetBundle pBundle;
            // Unload(false) frees the old bundle but leaves assets already loaded from it in use.
            if (bundleList.TryGetValue(d.strName, out pBundle) && pBundle != null)
                pBundle.Unload(false);
            bundleList[d.strName] = AssetBundle.LoadFromFile(LocalFile(d.strName));
        }
        UICover.Instance.login();
    }

    // the version list: a table with the columns name, version and size
    static List<DownStat> ParseVersions(byte[] pData)
    {
        List<DownStat> pList = new List<DownStat>();
        int nRows, nCols;
        using (GameDataTableParser p = new GameDataTableParser())
        {
            // An unreadable table gives an empty list. For the server's table, that means nothing
            // is downloaded and nothing is loaded before login.
            if (!p.ReadTableFromBytes(pData, out nRows, out nCols, false))
                return pList;
            for (int i = 0; i < nRows; i++)
            {
                DownStat d = new DownStat();
                d.strName = p.getItem("name", i);
                // A version or size that is not a whole number makes int.Parse throw, which ends
                // the coroutine.
                d.nVersion = int.Parse(p.getItem("version", i));
                d.nSize = int.Parse(p.getItem("size", i));
                pList.Add(d);
            }
        }
        return pList;
    }

    /// <summary>An asset of a loaded bundle, or null.</summary>
    public static Object LoadPrefab(string strAssetName, string strBundleName)
    {
        AssetBundle pBundle;
        if (!bundleList.TryGetValue(strBundleName, out pBundle) || pBundle == null)
        {
            Debug.LogError("BundleManager: bundle " + strBundleName + " is not loaded");
            return null;
        }
        // LoadAsset gives null when the bundle holds no asset by that name.
        return pBundle.LoadAsset(strAssetName);
    }
}
