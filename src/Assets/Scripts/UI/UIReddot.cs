using UnityEngine;

/// <summary>A button's red dot, shown while something waits there.</summary>
public class UIReddot : MonoBehaviour
{
    public UISprite RedDot;
}
