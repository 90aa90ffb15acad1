/*
 * List row for one Mission. Awake finds the three name labels, the three background sprites, the
 * progress slider and the claim button, and wires the button. InitData stores the Mission, shows
 * the backgrounds and progress marker that match its state, and writes the same
 * "name(current/target)" text to all three labels. The claim button shows the waiting spinner and
 * asks the server for the reward; UIMission.OnSuccess handles the reply.
 */
using TinyFrameWork;
using UnityEngine;
using APP;

public class UIMissionListItem : UIListItem
{
    /// <summary>
    /// 领取状态
    /// </summary>
    private GameObject claimingState;

    /// <summary>
    /// 完成状态下的背景
    /// </summary>
    private UISprite bgCompleteSprite;

    /// <summary>
    /// 已领取状态下的背景
    /// </summary>
    private UISprite bgTakeOverSprite;

    /// <summary>
    /// 领取中状态下的背景
    /// </summary>
    private UISprite bgIngSprite;

    /// <summary>
    /// 完成状态下，条首指标物体
    /// </summary>
    private UISprite completeStatePregressBeginSprite;

    /// <summary>
    /// 奖励图标
    /// </summary>
    private UISprite rewardIconSprite;

    /// <summary>
    /// 任务名与进度，0:领取中,1:完成状态,2:已领取
    /// </summary>
    private UILabel[] name_Label;

    private UIButton claimButton;

    private UISlider claimSlider;

    /// <summary>
    /// Set by InitData and read by SetState and ClaimButton; it keeps the previous mission when
    /// InitData receives null.
    /// </summary>
    private Mission missionData;

    #region UIListItem接口

    public override void Awake()
    {

        base.Awake();
        name_Label = new UILabel[3];
        name_Label[0] = TinyFrameWork.GameUtility.FindDeepChild<UILabel>(gameObject, ("bgIngSprite/Name_Label"));
        name_Label[1] = TinyFrameWork.GameUtility.FindDeepChild<UILabel>(gameObject, ("bgCompleteSprite/Name_Label"));
        name_Label[2] = TinyFrameWork.GameUtility.FindDeepChild<UILabel>(gameObject, ("bgTakeOverSprite/Name_Label"));
        claimingState = TinyFrameWork.GameUtility.FindDeepChild(gameObject, ("bgIngSprite/ClaimingState")).gameObject;
        bgCompleteSprite = TinyFrameWork.GameUtility.FindDeepChild<UISprite>(gameObject, ("Icon_Sprite/bgCompleteSprite"));
        bgTakeOverSprite = TinyFrameWork.GameUtility.FindDeepChild<UISprite>(gameObject, ("Icon_Sprite/bgTakeOverSprite"));
        bgIngSprite = TinyFrameWork.GameUtility.FindDeepChild<UISprite>(gameObject, ("Icon_Sprite/bgIngSprite"));
        completeStatePregressBeginSprite = TinyFrameWork.GameUtility.FindDeepChild<UISprite>(
            gameObject, ("bgIngSprite/ClaimingState/beginSprite"));
        rewardIconSprite = TinyFrameWork.GameUtility.FindDeepChild<UISprite>(
            gameObject, ("rewardIcon_Sprite"));
        claimButton = TinyFrameWork.GameUtility.FindDeepChild<UIButton> (gameObject, "bgCompleteSprite/ClaimState");
        // NGUI's EventDelegate binds by method name, so the private ClaimButton method must keep
        // exactly this name.
        claimButton.onClick.Add(new EventDelegate(this, "ClaimButton"));
        // The slider is on the ClaimingState object itself, which is also what the in-progress
        // state shows or hides.
        claimSlider = claimingState.GetComponent<UISlider>();
    }

    public override void InitData(Item data)
    {
        base.InitData(data);
        if (data == null)
        {
            return;
        }
        missionData = data as Mission;
        SetState();
        UILabel n_Label = name_Label[0];
        // A title T at 3 of a target of 10 gives "T(3/10)".
        string nameStr = string.Format("{0}({1}/{2})", data.labelName, missionData.currentCount, missionData.targetCount);
        //至少有一个位置暂时是影藏的，所以只对说有的进行赋值
        name_Label[2].text = nameStr;
        name_Label[1].text = nameStr;
        n_Label.text = nameStr;
    }

    #endregion UIListItem接口

    /// <summary>
    /// Reads rewards[0] for the icon, so each Mission needs at least one reward. Each state shows
    /// exactly one of the three backgrounds, and only the in-progress state shows the progress bar
    /// and its begin marker. A state outside the three cases changes only the icon.
    /// </summary>
    private void SetState()
    {
        rewardIconSprite.spriteName = missionData.rewards[0].iconName;
        switch (missionData.missionState)
        {
            case (int)(AchievementItem.ACHIEVEMENT_STATE.ACHIEVEMENT_STAT_NONE):
                //领取中
                claimingState.SetActive(true);
                // Casting to float makes the ratio fractional, so 3 of 10 gives 0.3; a targetCount
                // of 0 gives infinity or NaN rather than an exception.
                claimSlider.value = (float)missionData.currentCount / missionData.targetCount;
                bgCompleteSprite.gameObject.SetActive(false);
                bgTakeOverSprite.gameObject.SetActive(false);
                bgIngSprite.gameObject.SetActive(true);

                completeStatePregressBeginSprite.gameObject.SetActive(true);

                // The marker's x runs from -102 at no progress to 105 at full progress; a value of
                // 0.3 gives -102 + 62.1 = -39.9.
                completeStatePregressBeginSprite.transform.localPosition
                    = new Vector3(-102 + 207 * claimSlider.value, 0, 0);

                break;

            case (int)(AchievementItem.ACHIEVEMENT_STATE.ACHIEVEMENT_STAT_CAN_TAKED):
                //已完成
                claimingState.SetActive(false);
                claimSlider.value = (float)missionData.currentCount / missionData.targetCount;
                bgCompleteSprite.gameObject.SetActive(true);
                bgTakeOverSprite.gameObject.SetActive(false);
                bgIngSprite.gameObject.SetActive(false);
                completeStatePregressBeginSprite.gameObject.SetActive(false);
                completeStatePregressBeginSprite.transform.localPosition
                    = new Vector3(-102 + 207 * claimSlider.value, 0, 0);              
                break;

            case (int)(AchievementItem.ACHIEVEMENT_STATE.ACHIEVEMENT_STAT_TAKED):
                //已领取
                claimingState.SetActive(false);
                claimSlider.value = (float)missionData.currentCount / missionData.targetCount;
                bgCompleteSprite.gameObject.SetActive(false);
                bgTakeOverSprite.gameObject.SetActive(true);
                bgIngSprite.gameObject.SetActive(false);
                completeStatePregressBeginSprite.gameObject.SetActive(false);
                completeStatePregressBeginSprite.transform.localPosition
                    = new Vector3(-102 + 207 * claimSlider.value, 0, 0);
                break;
        }
    }

    /// <summary>
    /// Shows the spinner labelled "ClaimButton", which UIMission.OnSuccess hides when a reply
    /// arrives, and sends the stored AchievementItem to the server.
    /// </summary>
    private void ClaimButton()
    {
        UIConnectionWaiting.Instance.Show("ClaimButton");
        NetConnection.g_pInstance.FetchAchievement(missionData.achievementItem);
    }
}
