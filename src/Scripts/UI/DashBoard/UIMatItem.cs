using APP;
using UnityEngine;

/// <summary>One material an upgrade needs: its icon, name and how many of the target count the player has.</summary>
public class UIMatItem : MonoBehaviour
{
    public UILabel nameLabel;
    public UILabel countLabel;
    public UISprite iconSprite;
    public UISprite qualitySprite;
    public IKartMaterial material;

    public void Init(string strName, string strIcon, int nCollected, int nTarget, bool bNoneCollected, int nQuality, int nFlag, IKartMaterial pMaterial)
    {
        material = pMaterial;
        nameLabel.text = strName;
        iconSprite.spriteName = strIcon;
        countLabel.text = nCollected + "/" + nTarget;
        qualitySprite.spriteName = GlobalManager.Instance.backColorSpr[nQuality];
    }
}
