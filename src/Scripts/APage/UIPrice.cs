using UnityEngine;

/// <summary>Shows a price: its amount and the coin or diamond icon.</summary>
public class UIPrice : MonoBehaviour
{
    public UILabel priceLabel;
    public UISprite typeSprite;

    public void InitData(Price price)
    {
        priceLabel.text = price.labelName;
        typeSprite.spriteName = price.PriceType == PriceType.Diamond ? "diamond" : "coin";
    }
}
