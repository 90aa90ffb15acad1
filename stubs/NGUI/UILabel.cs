// Replaces the NGUI plug-in (UILabel): a text widget; keeps its text and font settings.
using UnityEngine;

public class UILabel : UIWidget
{
    [SerializeField] string mText = "";
    [SerializeField] int mFontSize = 16;
    [SerializeField] UIFont mFont;
    [SerializeField] Font mTrueTypeFont;
    [SerializeField] Color mEffectColor = Color.black;
    [SerializeField] int mSpacingY;
    [SerializeField] int mMaxLineCount;

    public string text { get { return mText; } set { mText = value ?? ""; } }
    public int fontSize { get { return mFontSize; } set { mFontSize = value; } }
    public UIFont bitmapFont { get { return mFont; } set { mFont = value; } }
    public Font trueTypeFont { get { return mTrueTypeFont; } set { mTrueTypeFont = value; } }
    public Color effectColor { get { return mEffectColor; } set { mEffectColor = value; } }
    public int spacingY { get { return mSpacingY; } set { mSpacingY = value; } }
    /// <summary>0: as many lines as the text needs.</summary>
    public int maxLineCount { get { return mMaxLineCount; } set { mMaxLineCount = value; } }
}
