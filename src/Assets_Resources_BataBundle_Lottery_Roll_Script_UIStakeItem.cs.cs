/*
 * Shows a stake tier's total bet and its share of all bets as a fill bar; both methods look up
 * their widgets lazily, so either may be called first.
 */
using UnityEngine;
using TinyFrameWork;
using APP;

public class UIStakeItem : MonoBehaviour {
    private UILabel stakedLabel;//已投注文本
    private UISprite ratedSprite;

    public void ClearStakeItem(){
        if (stakedLabel == null) {
            stakedLabel = GameUtility.FindDeepChild<UILabel> (gameObject, "StakedLabel");
        }
        if (ratedSprite == null) {
            ratedSprite = GameUtility.FindDeepChild<UISprite> (gameObject, "RateSprite");
        }
        stakedLabel.text = "已投注 0";
        ratedSprite.gameObject.SetActive(false);
    }

    public void OnSetStakedItemData(RewarAllInfo stakeAllInfo,int allStake)
    {
        if (stakedLabel == null) {
            stakedLabel = GameUtility.FindDeepChild<UILabel> (gameObject, "StakedLabel");
        }
        if (ratedSprite == null) {
            ratedSprite = GameUtility.FindDeepChild<UISprite> (gameObject, "RateSprite");
        }
        ratedSprite.gameObject.SetActive(true);
        stakedLabel.text = "已投注 "+stakeAllInfo.aMoney.ToString();
        // The cast makes this float division: 250 of 1000 fills 0.25, and an allStake of 0 gives
        // infinity or NaN rather than an exception.
        ratedSprite.fillAmount = (float)stakeAllInfo.aMoney / allStake;
    }
	
}
