/*
 * Shows an Item's name and icon, finding unset widgets on the first call and blanking both for a
 * null item.
 */
using UnityEngine;

/// <summary>One item's name and icon on a window (a score, a blueprint...).</summary>
public class UIItem : MonoBehaviour
{
    public UILabel NameLabel;
    public UISprite IconSprite;

    public void InitData(Item data)
    {
        if (NameLabel == null)
            NameLabel = TinyFrameWork.GameUtility.FindDeepChild<UILabel>(gameObject, "Name_Label");
        // The icon is this object's own sprite, not a child's, unlike the name label.
        if (IconSprite == null)
            IconSprite = GetComponent<UISprite>();
        if (NameLabel != null)
            NameLabel.text = data == null ? string.Empty : data.labelName;
        if (IconSprite != null)
            IconSprite.spriteName = data == null ? string.Empty : data.iconName;
    }
}
