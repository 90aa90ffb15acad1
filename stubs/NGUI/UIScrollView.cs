// Replaces the NGUI plug-in (UIScrollView): a clipped view whose content is dragged; ResetPosition scrolls it back to
// where it started.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    Vector3 mStartPosition;
    bool mStartKept;

    void Awake() { KeepStart(); }
    void KeepStart()
    {
        if (mStartKept) return;
        mStartKept = true;
        mStartPosition = transform.localPosition;
    }

    public void ResetPosition()
    {
        KeepStart();
        transform.localPosition = mStartPosition;
    }
}
