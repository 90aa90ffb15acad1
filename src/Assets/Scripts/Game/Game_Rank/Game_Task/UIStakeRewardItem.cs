/*
 * Shows one stake-win broadcast line, inserting the nickname and the winnings between NGUI color
 * tags.
 */
using UnityEngine;
using APP;

public class UIStakeRewardItem : MonoBehaviour {

    public UILabel descriptLabel;//描述文本

    //显示押注中奖广播
    public void OnSetStakeRewardBroadCast(RewarInfo _rewardInfo)
    {
        //绿色字体16进制格式:【00FF01FF】
        string str = string.Format("玩家[00FF01FF]{0}[-]赢取奖金[00FF01FF]{1}[-]", _rewardInfo.nickName, _rewardInfo.rewarMoney);
        descriptLabel.text = str;
    }
	
}
