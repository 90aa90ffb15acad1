/*
 * One stake button: it shows a count from the server and, when clicked while betting is open,
 * sends its stake-tier id to the server.
 */
using UnityEngine;
using TinyFrameWork;
using APP;

public class UIStakeButtonSlot : MonoBehaviour {
    public UILabel stakeRateLabel;
    int num;
    int rateNum;
    int coinNum;
    int stakeID;//押注档位的id
    // Use this for initialization
    void Start () {
        // Replaces any label assigned in the inspector with the child named StakeNumLabel.
        stakeRateLabel = GameUtility.FindDeepChild<UILabel> (gameObject, "StakeNumLabel");
    }
    public void ClearStakeButtonMEssage(){
        stakeRateLabel.text = "0";
    }

    public void OnSetStakeID(int id)
    {
        stakeID = id;
    }

    public void OnSetStakeRateData(RewarMyInfo _myStakeInfo)
    {
        num = _myStakeInfo.sNum;

        stakeRateLabel.text = num.ToString();
    }

    public void OnClick()
    {
        // A countdown above 1 allows staking; otherwise the settlement toast is shown. If time
        // allows but isCanStake refuses, the click does nothing.
        if(UIGameCity.instance.s_time>1) {
            if(true == Stake.g_pInfo.isCanStake("Stake"))//就是否超出范围
            {
                AudioManager.GetInstance.Play(AudioManager.GetInstance.gameCityBtn, transform.localPosition, false, 0f);
                             
                //向服务端发送押注信息
                Stake.g_pInfo.isStakeOk = false;
                NetConnection.g_pInstance.putUserStake(stakeID);
            }
        }
        else{
            UIToast.Instance.SetText("正在结算本轮奖励，无法押注！");
        }
        
    }
}
