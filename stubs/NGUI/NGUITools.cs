// Replaces the NGUI plug-in (NGUITools): helpers the scripts call.
using UnityEngine;

public static class NGUITools
{
    /// <summary>Shows or hides an object. Showing one whose children are all hidden shows them too (and so on down),
    /// as NGUI does for hierarchies made in the older way.</summary>
    public static void SetActive(GameObject go, bool state)
    {
        if (go == null) return;
        if (state) Activate(go.transform);
        else go.SetActive(false);
    }

    static void Activate(Transform t)
    {
        t.gameObject.SetActive(true);
        foreach (Transform c in t) if (c.gameObject.activeSelf) return;
        foreach (Transform c in t) Activate(c);
    }
}
