using UnityEngine;

/// <summary>Small shared UI helpers.</summary>
public static class Core
{
    /// <summary>One day of the seven-day sign-in: its rewards' ids and counts, comma separated.</summary>
    public class Day7Info
    {
        public int dayIndex;
        public string strRewardID;
        public string strRewardCnt;
    }

    /// <summary>Fades the window in from transparent.</summary>
    public static void PlayAlphaAnimation(this GameObject go)
    {
        TweenAlpha tween = go.GetComponent<TweenAlpha>();
        if (tween == null)
            tween = go.AddComponent<TweenAlpha>();
        tween.from = 0f;
        tween.to = 1f;
        tween.duration = 0.3f;
        tween.ResetToBeginning();
        tween.PlayForward();
    }

    /// <summary>"rrggbbaa" to a colour.</summary>
    public static Color hexToColor(string hex)
    {
        Color color;
        Color.TryParseHexString(hex, out color);
        return color;
    }
}
