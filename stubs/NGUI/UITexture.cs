// Replaces the NGUI plug-in (UITexture): a widget that shows a texture, or the part of it given by uvRect.
using UnityEngine;

public class UITexture : UIWidget
{
    [SerializeField] Texture mTexture;
    [SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);

    public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
    public Rect uvRect { get { return mRect; } set { mRect = value; } }
}
