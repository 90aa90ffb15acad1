// Replaces the NGUI plug-in (TweenAlpha): fades the object's widget (or its panel, or else the first widget below it)
// from 'from' to 'to'.
using UnityEngine;

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        float a = Mathf.Lerp(from, to, factor);
        UIWidget w = GetComponent<UIWidget>();
        UIPanel p = GetComponent<UIPanel>();
        if (w == null && p == null) w = GetComponentInChildren<UIWidget>(true);
        if (w != null) w.alpha = a;
        else if (p != null) p.alpha = a;
    }
}
