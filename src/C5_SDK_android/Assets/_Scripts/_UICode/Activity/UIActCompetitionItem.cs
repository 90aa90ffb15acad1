/*
 * Fills one activity match row from an ActivityMatchData and handles its sign-up button. The first
 * call finds the row's labels and button, with nameLabel serving as the marker, and wires the
 * click once; later calls only refresh the texts. Online count and open time come from the global
 * player info by match id. Sign-up on an open match records it as the selection on
 * UIActivityCompetition, requests its enter condition and shows the waiting spinner.
 */
using UnityEngine;
using TinyFrameWork;
using APP;

/// <summary>
/// 活动赛事的一项：名称、在线人数、开放时间、开赛条件、报名费；点报名向服务器请求进入条件
/// </summary>
public class UIActCompetitionItem : MonoBehaviour
{
    private ActivityMatchData actItemData;
    private UILabel nameLabel;
    private UILabel onLineLabel;
    private UILabel timeLabel;
    private UILabel startConditionLabel;
    private UILabel enterLabel;
    private UIButton signUpBtn;

    public void SetActCompetitionData(ActivityMatchData data)
    {
        actItemData = data;
        if (nameLabel == null)
        {
            nameLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "NameLabel");
            onLineLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "OnLineLabel");
            timeLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "TimeLabel");
            startConditionLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "PeopleStartGame");
            enterLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "EnterLabel");
            signUpBtn = GameUtility.FindDeepChild<UIButton>(gameObject, "SignUpButton");
            UIEventListener.Get(signUpBtn.gameObject).onClick = a => { OnClickSignUpBtn(); };
        }
        nameLabel.text = actItemData.RoomName;
        onLineLabel.text = "在线人数：" + AppConfig.g_pInfo.compotetionOnLineNum(actItemData.Id);
        timeLabel.text = AppConfig.g_pInfo.compotetionOpenTime(actItemData.Id);
        // A maximum of zero or less shows the no-limit text; otherwise the count goes into the
        // "full at N" text, so 8 gives 满8人.
        if (actItemData.MaxPlayerNum <= 0)
        {
            startConditionLabel.text = "不限";
        }
        else
        {
            startConditionLabel.text = string.Format("满{0}人", actItemData.MaxPlayerNum);
        }
        // EntryConsumption must parse as an integer. Zero shows the free-entry text; any other
        // value is shown as the string stands.
        if (int.Parse(actItemData.EntryConsumption) == 0)
        {
            enterLabel.text = "免费进入";
        }
        else
        {
            enterLabel.text = actItemData.EntryConsumption;
        }
    }

    /// <summary>
    /// 点击报名：开放时请求进入条件，结果由UIActivityCompetition处理
    /// </summary>
    private void OnClickSignUpBtn()
    {
        if (AppConfig.g_pInfo.compotetionIsOpen(actItemData.Id))
        {
            UIActivityCompetition.instance.UpdateSelectActData(actItemData);
            NetConnection.g_pInstance.RequestSrvForEnterCondition(actItemData.Id);
            UIConnectionWaiting.showConnectionWaiting();
        }
        else
        {
            // A closed match only shows the toast, so no request is sent and the spinner stays
            // hidden.
            UIToast.Instance.SetText("暂未开启，请关注开启时间！");
        }
    }
}
