// Stand-in for Unity's Java class com.unity3d.player.UnityPlayer on Android: the game's activity (currentActivity) and
// UnitySendMessage, by which Java code calls a method of a game object, both named, with a string.
using UnityEngine;

namespace com.unity3d.player
{
    public static class UnityPlayer
    {
        /// <summary>The game's Java activity; the host sets it when it runs the game as the Android player.</summary>
        public static AndroidJavaObject currentActivity;

        /// <summary>Calls the method of that name on the game object of that name with the message, as Unity does.</summary>
        public static void UnitySendMessage(string strGameObject, string strMethod, string strMessage)
        {
            GameObject go = string.IsNullOrEmpty(strGameObject) ? null : GameObject.Find(strGameObject);
            if (go == null)
            {
                Debug.LogWarning("UnitySendMessage: no game object " + strGameObject);
                return;
            }
            go.SendMessage(strMethod, strMessage);
        }
    }
}
