// Replaces the NGUI plug-in (UIPlayTween): plays the tweens of a target object (and of its children with
// includeChildren) when its own object is tapped, or when Play is called.
using UnityEngine;

public class UIPlayTween : MonoBehaviour
{
    public GameObject tweenTarget;
    public bool includeChildren;
    /// <summary>Start each tween from its beginning instead of from where it is.</summary>
    public bool resetOnPlay;

    void OnClick() { if (enabled) Play(true); }

    public void Play(bool forward)
    {
        GameObject go = tweenTarget != null ? tweenTarget : gameObject;
        UITweener[] tweens = includeChildren ? go.GetComponentsInChildren<UITweener>(true) : go.GetComponents<UITweener>();
        foreach (UITweener tw in tweens)
        {
            if (resetOnPlay) tw.ResetToBeginning();
            tw.Play(forward);
        }
    }
}
