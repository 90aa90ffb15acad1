/*
 * Fills one bounty competition row and handles its click. SetBoutnyItemData takes a style index
 * from 0 to 4. The index picks one of five background textures, the low or high layout, the label
 * paths, a button outline colour and index-suffixed sprite names. The method then writes the name,
 * entry cost, remaining tries and top reward. OnClick passes the stored data to
 * UIRewardCoinCompetition and asks the server whether entry is allowed, so SetBoutnyItemData must
 * run before any click.
 */
using UnityEngine;
using TinyFrameWork;
using API;
using APP;
public class UIBountyItem : MonoBehaviour
{
    UILabel nameLabel;
    UILabel rewardLabel;
    UILabel enterConsum;
    UISprite coinSprite;

    UISprite btnBgSprite;
    UILabel remainNumLabel;
    /// <summary>
    /// Data from the last SetBoutnyItemData call; OnClick reads its Id.
    /// </summary>
    BountyData bountyItemData;
    GameObject lowObj;
    GameObject highObj;
    UISprite enterSprite;
    /// <summary>
    /// One slot per style index, refilled on every call.
    /// </summary>
    UITexture[] backTexture = new UITexture[5];
    /// <summary>
    /// Component references found by path are cached in fields on first use, except backTexture and
    /// the button label, which are looked up on every call.
    /// </summary>
    public void SetBoutnyItemData(BountyData bountyData, int index)
    {
        // Hides all five backgrounds before showing the one for index, so a restyled row never
        // shows two.
        for (int i = 0; i < backTexture.Length; i++)
        {
            backTexture[i] = GameUtility.FindDeepChild<UITexture>(this.gameObject, "Texture" + i);
            backTexture[i].gameObject.SetActive(false);
        }
        // An index outside 0 to 4 throws IndexOutOfRangeException here, because backTexture has
        // five entries.
        backTexture[index].gameObject.SetActive(true);
        
       
        if (lowObj == null)
        {
            lowObj = GameUtility.FindDeepChild(this.gameObject, "LowObject").gameObject;
        }
        if (highObj == null)
        {
            highObj = GameUtility.FindDeepChild(this.gameObject, "HighObject").gameObject;
        }
        if (enterSprite == null)
        {
            enterSprite = GameUtility.FindDeepChild<UISprite>(this.gameObject, "EnterSprite");
        }
        if (btnBgSprite == null)
        {
            btnBgSprite = GameUtility.FindDeepChild<UISprite>(this.gameObject, "BtnSprite");
        }
        UILabel tempLabel = GameUtility.FindDeepChild<UILabel>(btnBgSprite.gameObject, "Label");
        Color tempColor = new Color();
        // Indexes 0 to 2 use the low layout; 3 and 4 use the high layout with its OneWObject or
        // FiveWObject child.
        switch (index)
        {
            case 0:
                lowObj.SetActive(true);
                highObj.SetActive(false);
                // Labels are cached only when null, so the labels found on the first call stay in
                // use even if a later call passes an index with another layout.
                if (nameLabel == null)
                {
                    nameLabel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "LowObject/NameLabel");
                }
                if (rewardLabel == null)
                {
                    rewardLabel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "LowObject/RewardLabel");
                }

                Color.TryParseHexString("005d08ff", out tempColor);
                break;
            case 1:
                lowObj.SetActive(true);
                highObj.SetActive(false);
                if (nameLabel == null)
                {
                    nameLabel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "LowObject/NameLabel");
                }
                if (rewardLabel == null)
                {
                    rewardLabel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "LowObject/RewardLabel");
                }

                Color.TryParseHexString("db9d10ff", out tempColor);
                // The second parse overwrites tempColor, so only this value reaches the outline;
                // case 2 behaves the same way.
                Color.TryParseHexString("794e00ff", out tempColor);
                break;
            case 2:
                lowObj.SetActive(true);
                highObj.SetActive(false);
                if (nameLabel == null)
                {
                    nameLabel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "LowObject/NameLabel");
                }
                if (rewardLabel == null)
                {
                    rewardLabel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "LowObject/RewardLabel");
                }


                Color.TryParseHexString("fbff00ff", out tempColor);
                Color.TryParseHexString("ce4000ff", out tempColor);
                break;
            case 3:
                lowObj.SetActive(false);
                highObj.SetActive(true);
                highObj.transform.FindChild("OneWObject").gameObject.SetActive(true);
                if (nameLabel == null)
                {
                    nameLabel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "HighObject/OneWObject/NameLabel");
                }
                if (rewardLabel == null)
                {
                    rewardLabel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "HighObject/OneWObject/RewardLabel");
                }

                Color.TryParseHexString("cc1500ff", out tempColor);
                break;
            case 4:
                lowObj.SetActive(false);
                highObj.SetActive(true);
                highObj.transform.FindChild("FiveWObject").gameObject.SetActive(true);
                if (nameLabel == null)
                {
                    nameLabel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "HighObject/FiveWObject/NameLabel");
                }
                if (rewardLabel == null)
                {
                    rewardLabel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "HighObject/FiveWObject/RewardLabel");
                }

                Color.TryParseHexString("f94300ff", out tempColor);

                break;
            default: break;
        }
        // Sprite names are built by appending the index, so index 3 gives "C5_OL_shangjinsai_btn3"
        // and "C5_OL_shangjinsai_gold3".
        tempLabel.effectColor = tempColor;
        btnBgSprite.spriteName = "C5_OL_shangjinsai_btn" + index;
        if (enterConsum == null)
        {
            enterConsum = GameUtility.FindDeepChild<UILabel>(this.gameObject, "EnterLabel");
        }
        if (coinSprite == null)
        {
            coinSprite = GameUtility.FindDeepChild<UISprite>(this.gameObject, "CoinSprite");
        }
        if (remainNumLabel == null)
        {
            remainNumLabel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "DownSp/LeaveLabel");
        }
        this.bountyItemData = bountyData;
        nameLabel.text = this.bountyItemData.RoomName;

        // EntryConsumption is text parsed as an int and throws if it is not numeric. Zero or less
        // counts as free: the entry sprite is hidden and the label sits at x 0. Otherwise the
        // sprite shows and the label moves to x 50.
        if (int.Parse(this.bountyItemData.EntryConsumption) <= 0)
        {

            enterConsum.text = "免费入场";
            enterSprite.gameObject.SetActive(false);
            enterConsum.transform.localPosition = new Vector3(0, -92, 0);
        }
        else
        {
            enterConsum.text = this.bountyItemData.EntryConsumption;
            enterSprite.gameObject.SetActive(true);
            enterConsum.transform.localPosition = new Vector3(50, -92, 0);
        }

        remainNumLabel.text = "今日剩余次数:" + bountyItemData.RemainNum.ToString();
        rewardLabel.text = bountyItemData.MaxMoneyReward.ToString();
        coinSprite.spriteName = "C5_OL_shangjinsai_gold" + index;
    }

    /// <summary>
    /// Runs on NGUI's click message. If the competition is open, it registers this row's data as
    /// the selection, requests the enter condition and shows the waiting indicator; otherwise it
    /// shows a toast.
    /// </summary>
    public void OnClick()
    {
        if (AppConfig.g_pInfo.compotetionIsOpen(this.bountyItemData.Id))
        {
            UIRewardCoinCompetition.Instance.UpdateSelectBountyData(this.bountyItemData);
            NetConnection.g_pInstance.RequestSrvForEnterCondition(this.bountyItemData.Id);
            UIConnectionWaiting.showConnectionWaiting(string.Empty);
        }
        else
        {
            UIToast.Instance.SetText("暂未开启，请关注开启时间！");
        }


    }
}
