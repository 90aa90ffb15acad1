using UnityEngine;

/// <summary>Shows a kart's or part's name, level and class badge.</summary>
public class UILevel : MonoBehaviour
{
    public UILabel nameLabel;
    public UILabel levelLabel;
    public UISprite classSprite;

    public void InitData(Level level)
    {
        nameLabel.text = level.labelName;
        levelLabel.text = level.levelLabel;
        classSprite.spriteName = level.levelType.ToString();
    }
}
