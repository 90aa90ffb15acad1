/*
 * Score row that sets its number sprite from the item's description, which UIEntryScore fills with
 * a rank sprite name, and its label from the AC field; a null item skips both.
 */
using UnityEngine;
using TinyFrameWork;

public class UIEntryScoreListItem : UIListItem
{
    private UISprite numSprite;
    private UILabel itemLabel;

    public override void Awake()
    {
        numSprite = gameObject.FindDeepChild<UISprite>("Num_Sprite");
        itemLabel = gameObject.FindDeepChild<UILabel>("Item_Label");
    }

    public override void InitData(Item data)
    {
        base.InitData(data);
        if (data == null)
        {
            return;
        }
        numSprite.spriteName = data.strDescrption;
        itemLabel.text = data.labelNameAC;
    }
}
