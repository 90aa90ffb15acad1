using UnityEngine;

/// <summary>The game's log calls, over Unity's Debug.</summary>
public static class Debuger
{
    public static void Log(string strMsg)
    {
        Debug.Log(strMsg);
    }

    public static void LogError(string strMsg)
    {
        Debug.LogError(strMsg);
    }
}
