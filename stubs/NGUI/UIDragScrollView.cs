// Replaces the NGUI plug-in (UIDragScrollView): on an item of a scroll view, names the view that a drag on it scrolls.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
    /// <summary>
    /// Drags are not passed on to this view here, unlike NGUI.
    /// </summary>
    public UIScrollView scrollView;
}
