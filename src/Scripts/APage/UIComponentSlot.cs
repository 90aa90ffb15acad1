using UnityEngine;

/// <summary>A slot for one of a kart's parts on the garage windows: the part's name, icon, level and quality colour.</summary>
public class UIComponentSlot : UIListItem
{
    public UILabel levelLabel;

    public void InitData(CarComponent data)
    {
        base.InitData(data);
        NameLabel.color = data.labelColor;
        IconSprite.color = data.iconColor;
        if (levelLabel != null)
            levelLabel.text = data.levelLabel;
    }
}
