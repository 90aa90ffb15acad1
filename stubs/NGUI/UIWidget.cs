// Replaces the NGUI plug-in (UIWidget): the base of labels, sprites and textures; keeps colour, size, depth and pivot.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
    public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth;
    /// <summary>Which side follows the other when the size changes: height = width / aspectRatio, or width = height * aspectRatio.</summary>
    public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
    public float aspectRatio = 1f;

    public Color color { get { return mColor; } set { mColor = value; } }
    public float alpha { get { return mColor.a; } set { mColor.a = value; } }
    /// <summary>The pivot, set without moving the widget.</summary>
    public Pivot rawPivot { get { return mPivot; } set { mPivot = value; } }
    public int depth { get { return mDepth; } set { mDepth = value; } }

    public int width
    {
        get { return mWidth; }
        set
        {
            mWidth = value;
            if (keepAspectRatio == AspectRatioSource.BasedOnWidth) mHeight = Mathf.RoundToInt(mWidth / aspectRatio);
        }
    }
    public int height
    {
        get { return mHeight; }
        set
        {
            mHeight = value;
            if (keepAspectRatio == AspectRatioSource.BasedOnHeight) mWidth = Mathf.RoundToInt(mHeight * aspectRatio);
        }
    }

    public void SetDimensions(int w, int h)
    {
        if (keepAspectRatio == AspectRatioSource.BasedOnHeight) { height = h; return; }
        if (keepAspectRatio == AspectRatioSource.BasedOnWidth) { width = w; return; }
        mWidth = w; mHeight = h;
    }

    /// <summary>Puts the widget on whole pixels: a rounded position and a scale of one (its sign kept).</summary>
    public virtual void MakePixelPerfect()
    {
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), p.z);
        Vector3 s = transform.localScale;
        transform.localScale = new Vector3(Mathf.Sign(s.x), Mathf.Sign(s.y), 1f);
    }
}
