/*
 * Draws one day slot of the seven-day sign panel from a Sign. It shows the first reward's name,
 * count and icon, the day number taken from the slot object's own name, and one of three state
 * overlays. Child lookups are made on the first Init and cached, and at that point the overlays
 * are reset to the normal one.
 */
using UnityEngine;

public class UISignItem : MonoBehaviour
{
    private GameObject stateNormal;

    private GameObject stateSigning;

    private GameObject stateSigned;

    private UILabel nameLabel;

    private UILabel countLabel;

    private UILabel dayLabel;

    private UISprite iconSprite;

    /// <summary>
    /// Set on the first Find so the children are looked up only once per component.
    /// </summary>
    private bool finded;

    private void Find()
    {
        if (this.finded)
        {
            return;
        }
        this.finded = true;
        this.stateNormal = this.transform.FindChild("Sprite").gameObject;
        this.stateNormal.SetActive(true);
        this.stateSigning = this.transform.FindChild("Signing").gameObject;
        this.stateSigning.SetActive(false);
        this.stateSigned = this.transform.FindChild("Signed").gameObject;
        this.stateSigned.SetActive(false);
        this.nameLabel = this.transform.FindChild("NameLabel").GetComponent<UILabel>();
        this.countLabel = this.transform.FindChild("CountLabel").GetComponent<UILabel>();
        this.dayLabel = this.transform.FindChild("DayLabel").GetComponent<UILabel>();
        this.iconSprite = this.transform.FindChild("Icon").GetComponent<UISprite>();
    }

    public void Init(Sign item)
    {
        this.Find();
        // Only the first reward is shown, so rewards must hold at least one entry.
        Reward reward = item.rewards[0];
        this.nameLabel.text = reward.itemName;
        this.countLabel.text = reward.labelName;
        // The slot's GameObject name serves as the day number, e.g. an object named "3" shows day
        // 3.
        this.dayLabel.text = string.Format("第{0}天", this.gameObject.name);
        var spriteName = reward.iconName;
        this.iconSprite.spriteName = spriteName;
        // The slot named "7" gets a fixed 65 by 77 icon. Other slots size the icon to the sprite.
        if (gameObject.name == "7")
        {
            iconSprite.SetDimensions(65,77);
        }
        else
        {
            iconSprite.MakePixelPerfect();
        }
        // A claimable day (state 0) has its day and name wrapped in NGUI color tags so they show
        // highlighted. Other states use the default color.
        if (item.signState == 0)
        {
            dayLabel.text = string.Format("[FFCD2EFF]第{0}天[-]", this.gameObject.name);
            nameLabel.text = string.Format("[FFCD2EFF]{0}[-]", reward.itemName);
        }
        else
        {
            dayLabel.text = string.Format("第{0}天", this.gameObject.name);
            nameLabel.text = string.Format("{0}", reward.itemName);
        }
        this.SetState(item.signState);
    }

    private void SetState(int signState)
    {
        // -1 shows the signed overlay, 0 the signing overlay, and 1 and -2 the normal one. Any
        // other value leaves the overlays as they were.
        switch (signState)
        {
            case -1:
                {
                    this.stateNormal.SetActive(false);
                    this.stateSigning.SetActive(false);
                    this.stateSigned.SetActive(true);
                    break;
                }
            case 0:
                {
                    this.stateNormal.SetActive(false);
                    this.stateSigning.SetActive(true);
                    this.stateSigned.SetActive(false);
                    break;
                }
            case 1:
                {
                    this.stateNormal.SetActive(true);
                    this.stateSigning.SetActive(false);
                    this.stateSigned.SetActive(false);
                    break;
                }
            case -2:
                this.stateNormal.SetActive(true);
                this.stateSigned.SetActive(false);
                this.stateSigning.SetActive(false);
                break;

        }

    }
}
