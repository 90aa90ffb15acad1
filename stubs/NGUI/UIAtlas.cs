// Replaces the NGUI plug-in (UIAtlas): the sprite sheet a UISprite names its sprite in. It holds no art here.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}
