/*
 * Shows a rule panel's title and text by setting its two labels.
 */
using UnityEngine;

/// <summary>
/// 比赛场的规则面板（UIArena 的 RuleObject）：显示标题和规则文字
/// </summary>
public class ModeRule : MonoBehaviour
{
    public UILabel titleLabel;
    public UILabel contentLabel;

    public void OnSetRuleMessage(string strTitle, string strContent)
    {
        titleLabel.text = strTitle;
        contentLabel.text = strContent;
    }
}
