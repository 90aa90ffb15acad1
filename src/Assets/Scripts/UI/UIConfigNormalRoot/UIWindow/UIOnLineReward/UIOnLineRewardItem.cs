/*
 * Shows one online-reward entry: the reward amount as "+N" and a status text chosen by state,
 * looking up both labels once and caching them.
 */
using UnityEngine;
using TinyFrameWork;

public class UIOnLineRewardItem : MonoBehaviour
{
    public int OnLineTimeNum;
    private UILabel getRewardLabel;
    private UILabel rewardLabel;
    public void OnSetOnLineRewardItemData(int state, int rewardNum)
    {
        if (this.getRewardLabel == null)
        {
            getRewardLabel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "State");
        }
        if (this.rewardLabel == null)
        {
            rewardLabel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "RewardLabel");
        }
        
        this.rewardLabel.text = string.Format("+{0}", rewardNum);
        Color tempColor = new Color();
        // State 0 and state 2 also recolor the status label from a hex string. State 1 leaves the
        // color as it was, and any other state changes only the amount.
        if (state == 0)
        {
            this.getRewardLabel.text = "已领取";
            Color.TryParseHexString("FF5B5BFF", out tempColor);
            this.getRewardLabel.color = tempColor;
        }
        else if (state == 1)
        {
            this.getRewardLabel.text = "可领取";
        }
        else if (state == 2)
        {
            this.getRewardLabel.text = "未达成";
            Color.TryParseHexString("FFCD00FF", out tempColor);
            this.getRewardLabel.color = tempColor;
        }
    }
}
