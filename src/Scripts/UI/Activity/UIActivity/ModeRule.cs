using UnityEngine;
using TinyFrameWork;

/// <summary>
/// 比赛场的规则面板：标题和内容
/// </summary>
public class ModeRule : MonoBehaviour
{
    public void OnSetRuleMessage(string strTitle, string strContent)
    {
        GameUtility.FindDeepChild<UILabel>(gameObject, "TitleLabel").text = strTitle;
        GameUtility.FindDeepChild<UILabel>(gameObject, "ContentLabel").text = strContent;
    }
}
