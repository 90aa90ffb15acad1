using System.IO;
using UnityEngine;

/// <summary>What the game prepares once the player has logged in: the race's pooled road items.</summary>
public class InitGameData
{
    public const string ROAD_ITEM_BUNDLE = "roaditem";
    private static InitGameData instance;

    public static InitGameData Instance
    {
        get
        {
            if (instance == null)
                instance = new InitGameData();
            return instance;
        }
    }

    /// <summary>Puts every prefab of the road-item bundle into MyPoolManager's pool, where RoadItemManager spawns them.</summary>
    public void InitPrefab()
    {
        AssetBundle pBundle;
        // With no road-item bundle loaded, nothing is pooled.
        if (!BundleManager.bundleList.TryGetValue(ROAD_ITEM_BUNDLE, out pBundle) || pBundle == null)
            return;
        // GetAllAssetNames gives full lower-case paths. Only the file name without extension is
        // looked up: "assets/roaditem/propbox.prefab" becomes "propbox".
        foreach (string strAsset in pBundle.GetAllAssetNames())
        {
            GameObject prefab = pBundle.LoadAsset(Path.GetFileNameWithoutExtension(strAsset)) as GameObject;
            // Assets that are not GameObjects are skipped.
            if (prefab != null)
                MonoSingleton<MyPoolManager>.instance.AddToPool(prefab.transform);
        }
    }
}
