using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the loaded asset bundles by name and gives out their prefabs.
/// </summary>
public class BundleManager : MonoBehaviour
{
    public static Dictionary<string, AssetBundle> bundleList = new Dictionary<string, AssetBundle>();

    /// <summary>An asset of a loaded bundle, or null.</summary>
    public static Object LoadPrefab(string strAssetName, string strBundleName)
    {
        AssetBundle pBundle;
        if (!bundleList.TryGetValue(strBundleName, out pBundle) || pBundle == null)
        {
            Debug.LogError("BundleManager: bundle " + strBundleName + " is not loaded");
            return null;
        }
        return pBundle.LoadAsset(strAssetName);
    }
}
