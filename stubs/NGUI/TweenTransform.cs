// Replaces the NGUI plug-in (TweenTransform): moves, turns and scales the object from the transform 'from' (or from
// where it was at the first step) to the transform 'to'.
using UnityEngine;

public class TweenTransform : UITweener
{
    public Transform from;
    public Transform to;
    bool mStartKept;
    Vector3 mPos, mScale;
    Quaternion mRot;

    /// <summary>
    /// Unlike NGUI, this never parents the object to 'to' on finishing.
    /// </summary>
    protected override void OnUpdate(float factor, bool isFinished)
    {
        if (to == null) return;
        if (!mStartKept)
        {
            mStartKept = true;
            mPos = transform.position; mRot = transform.rotation; mScale = transform.localScale;
        }
        Vector3 pos = from != null ? from.position : mPos;
        Quaternion rot = from != null ? from.rotation : mRot;
        Vector3 scale = from != null ? from.localScale : mScale;
        transform.position = pos * (1f - factor) + to.position * factor;
        transform.rotation = Quaternion.Slerp(rot, to.rotation, factor);
        transform.localScale = scale * (1f - factor) + to.localScale * factor;
    }
}
