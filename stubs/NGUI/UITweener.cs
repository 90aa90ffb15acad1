// Replaces the NGUI plug-in (UITweener): the base of the tweens. While enabled it moves its factor from 0 to 1 (or
// back) over duration seconds after delay, once, looping or ping-ponging, and runs onFinished when a single play ends.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }

    public Style style = Style.Once;
    public float delay;
    public float duration = 1f;
    public bool ignoreTimeScale = true;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    float mFactor;
    float mAmountPerDelta = 1f;
    float mStartTime;
    bool mStarted;

    float amountPerDelta
    {
        get
        {
            if (duration <= 0f) return 1000f * Mathf.Sign(mAmountPerDelta);
            return Mathf.Abs(1f / duration) * Mathf.Sign(mAmountPerDelta);
        }
    }

    void Start() { Update(); }

    void Update()
    {
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        float time = ignoreTimeScale ? Time.unscaledTime : Time.time;
        if (!mStarted)
        {
            delta = 0f;
            mStarted = true;
            mStartTime = time + delay;
        }
        if (time < mStartTime) return;

        mFactor += amountPerDelta * delta;
        if (style == Style.Loop)
        {
            if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f)
            {
                mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
                mAmountPerDelta = -mAmountPerDelta;
            }
            else if (mFactor < 0f)
            {
                mFactor = -mFactor;
                mFactor -= Mathf.Floor(mFactor);
                mAmountPerDelta = -mAmountPerDelta;
            }
        }

        if (style == Style.Once && (mFactor > 1f || mFactor < 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            OnUpdate(mFactor, true);
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
        else OnUpdate(mFactor, false);
    }

    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }

    /// <summary>Plays towards 'to' (forward) or back towards 'from', from where the tween is now.</summary>
    public void Play(bool forward)
    {
        mAmountPerDelta = Mathf.Abs(mAmountPerDelta);
        if (!forward) mAmountPerDelta = -mAmountPerDelta;
        if (!enabled) { enabled = true; mStarted = false; }
        Update();
    }

    /// <summary>Goes back to the start of the current direction; the delay counts again on the next play.</summary>
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mAmountPerDelta < 0f ? 1f : 0f;
        OnUpdate(mFactor, false);
    }

    /// <summary>Applies the tween's value at this factor.</summary>
    protected abstract void OnUpdate(float factor, bool isFinished);
}
