/*
 * Forwards an analytics event to the Java side on Android only. The event name is passed to the
 * current activity's userEvent method.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 调用安卓层：统计事件交给 Java 端的 SDK；其它平台不做事
/// </summary>
public static class JNI
{
    public static void userEvent(string strEventName, Dictionary<string, object> pData)
    {
        if (Application.platform != RuntimePlatform.Android)
            return;

        using (AndroidJavaClass pUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            AndroidJavaObject pActivity = pUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            // If there is no current activity, the event is dropped without error.
            if (pActivity != null)
            {
                pActivity.Call("userEvent", strEventName);
            }
        }
    }
}
