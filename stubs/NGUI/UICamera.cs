// Replaces the NGUI plug-in (UICamera): delivers touches to UI objects as messages (OnPress, OnClick) to every script
// on the touched object. Only an active object with an enabled collider can be touched, as with NGUI's raycast.
// Press/Click are the entry points for whoever plays the touches (the host's click/press/release, tests).
using UnityEngine;

public class UICamera : MonoBehaviour
{
    /// <summary>The object under the finger (or the mouse): the last one touched.</summary>
    public static GameObject hoveredObject;

    /// <summary>Sends a message to each script on the object, if it is active.</summary>
    static void Notify(GameObject go, string funcName, object obj)
    {
        if (go != null && go.activeInHierarchy) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>True when a touch can reach the object: it is active and has an enabled collider.</summary>
    static bool IsTouchable(GameObject go)
    {
        if (go == null || !go.activeInHierarchy) return false;
        Collider c = go.GetComponent<Collider>();
        return c != null && c.enabled;
    }

    /// <summary>A finger going down on the object (pressed) or up from it; false when the touch can't reach it.</summary>
    public static bool Press(GameObject go, bool pressed)
    {
        if (pressed && !IsTouchable(go)) return false;
        // on a phone the finger stays on the screen while pressed (Unity's mouse follows it)
        if (Application.platform == RuntimePlatform.Android && pressed) Input.MouseButtons.Add(0);
        else if (Application.platform == RuntimePlatform.Android) Input.MouseButtons.Remove(0);
        if (!pressed && (go == null || !go.activeInHierarchy)) return false;
        hoveredObject = go;
        Notify(go, "OnPress", pressed);
        return true;
    }

    /// <summary>A tap: OnPress(true), OnPress(false), then OnClick; false when the touch can't reach the object.</summary>
    public static bool Click(GameObject go)
    {
        if (!Press(go, true)) return false;
        Press(go, false);
        Notify(go, "OnClick", null);
        return true;
    }
}
