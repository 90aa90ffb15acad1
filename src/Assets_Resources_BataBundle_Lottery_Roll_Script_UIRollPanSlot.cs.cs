/*
 * Shows one wheel prize: its name comes from the resource info, and its sprite name is the reward
 * ID as text, so 100002 gives "100002".
 */
using UnityEngine;
using TinyFrameWork;
using APP;

public class UIRollPanSlot : MonoBehaviour {
    private UILabel nameLabel;
    private UISprite rewardSprite;

    private WheelFortuneItem wheelFortuneItem;

    //初始化滚轮奖品
    public void OnSetRollPanSlotData(WheelFortuneItem _wheelFortuneItem)
    {
        wheelFortuneItem = _wheelFortuneItem;
        nameLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "NameLabel");
        rewardSprite = GameUtility.FindDeepChild<UISprite>(gameObject, "RewardSprite");
        nameLabel.text = wheelFortuneItem.FindResInfo().strName;

        //奖金和奖券特别处理
        if (wheelFortuneItem.nRewardID == 100002 || wheelFortuneItem.nRewardID == 100003)
        {
            nameLabel.text = wheelFortuneItem.FindResInfo().strName + "x" + wheelFortuneItem.nDisplayCnt;
        }
        rewardSprite.spriteName = wheelFortuneItem.nRewardID.ToString();
    }
}
