using TinyFrameWork;
using UnityEngine;

/// <summary>An item of a UIList: shows an Item's name, item text (a count...) and icon; a tap selects it in its list.</summary>
public class UIListItem : MonoBehaviour
{
    public UILabel NameLabel;
    public UILabel ItemNameLabel;
    public UISprite IconSprite;
    [HideInInspector]
    public UIList list;

    public virtual void Awake()
    {
        FindWidgets();
    }

    void FindWidgets()
    {
        if (NameLabel == null)
            NameLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "Name_Label");
        if (ItemNameLabel == null)
            ItemNameLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "ItemName_Label");
        if (IconSprite == null)
            IconSprite = GameUtility.FindDeepChild<UISprite>(gameObject, "Icon_Sprite");
    }

    /// <summary>Shows the item; null clears and hides it (its list's rows are cleared before new data comes, or none).</summary>
    public virtual void InitData(Item data)
    {
        FindWidgets();
        gameObject.SetActive(data != null);
        if (NameLabel != null)
            NameLabel.text = data == null ? string.Empty : data.labelName;
        if (ItemNameLabel != null)
            ItemNameLabel.text = data == null ? string.Empty : data.itemName;
        if (IconSprite != null)
            IconSprite.spriteName = data == null ? string.Empty : data.iconName;
    }

    public virtual void OnClick()
    {
        if (list != null)
            list.CurrIndex = list.List.IndexOf(this);
    }
}
