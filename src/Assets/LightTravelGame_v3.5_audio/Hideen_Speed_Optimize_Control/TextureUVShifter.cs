/*
 * Scrolls a UITexture by adding SpeedX and SpeedY to its UV offset each frame (per frame, not per
 * second), sampling a rect of the given size.
 */
using UnityEngine;

/// <summary>
/// Displaces a UV map.
/// </summary>
public class TextureUVShifter : MonoBehaviour {
 
    UITexture texture;
    public Vector2 size;
    public float SpeedY = 0.1f;
    public float SpeedX = 0.1f;
    Vector2 offset;
    void Start()
    {
        texture = GetComponent<UITexture>();

    }

    void Update () {
        offset = new Vector2(offset.x + SpeedX,offset.y + SpeedY);
        texture.uvRect = new Rect(offset,size);
	}
}
