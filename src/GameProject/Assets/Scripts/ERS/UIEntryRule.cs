/*
 * Pop-up that shows a title and a rule text chosen from a name. When it wakes, it loads the
 * Config/MatchRule text asset and splits it on '#' into entries written as a type key, a dash, and
 * the rule text. InitEntryRuleData shows one of three built-in help texts when the name is empty
 * or contains a keyword. Any other name is matched against those entries instead.
 * InitWindowOnAwake must run first, because InitEntryRuleData reads the labels and entries it
 * caches.
 */
using System.Collections.Generic;
using UnityEngine;
using TinyFrameWork;

public class UIEntryRule : UIBaseWindow
{
    private UISprite entryTitleSprite;
    private UILabel entryTitleLabel;
    private UILabel entryRuleLabel;
    private GameObject closeButton;
    /// <summary>
    /// Pieces of the rule asset; each must be shaped as key, '-', text for the lookup in
    /// InitEntryRuleData.
    /// </summary>
    private string[] texts;

    private string ruleStr5 = "1、系统每日会根据在线时长分5次赠送一定数量的金币，等级越高赠送越多；\n2、当金币数量低于3000时，系统会根据等级，自动回复金币，等级越高，回复上限越高；\n3、新手登陆前7天，每天均可领取新手福利，记得及时领取；\n4、每日签到可获得数量不等的金币，连续签到更能获得超值奖励；\n5、提升等级可获得等级提升礼包，等级越高获得的奖励越多，邮件领取；\n6、赏金赛每日有两次免费机会，获胜最多可获得10000金币哦；\n7、参加比赛场的比赛，获胜均能获得奖金，胜率很高哦；\n8、参加赏金赛比赛，获胜可获得大额金币，最多6倍哦；\n9、及时关注金币兑换优惠活动！";
    private string aoBiStr = "1、奥币在【兑奖中心】可兑换话费等各种奖品！\n2、参加话费类赛事均能获得大量奥币！\n3、参加奥币抢夺或挑战赛事，获胜即可获得数量可观的奥币！\n4、每日签到或参加日常活动均能获得数量不等的奥币！\n5、我们会定期开启各种奥币赠送或抢夺活动，详情关注公告！\n6、我们会不定期推出各种奥币兑换活动，详情关注【兑奖中心】！";
    private string growUpPointStr = "1、成长点可用于任意赛车的改装，改装满级后可进阶为高品级赛车！\n2、参加任意赛事的比赛均能获得成长点！\n3、参加话费类赛事，单局即可一次性获得8-20个成长点！\n4、购买任意礼包均可赠送成长点！\n5、购买超值成长礼包，可直接获得大量成长点，成长点不足时，点击改装即可弹出哦！";

    #region 继承函数
    public override void InitWindowOnAwake()
    {
        windowID = WindowID.WindowID_EntryRule;
        base.InitWindowOnAwake();
        InitWindowData();

        entryTitleSprite = gameObject.FindDeepChild<UISprite>("Title");
        entryTitleLabel = entryTitleSprite.gameObject.FindDeepChild<UILabel>("Label");
        entryRuleLabel = gameObject.FindDeepChild<UILabel>("LabelRule");
        closeButton = transform.FindChild("BtnClose").gameObject;

        UIEventListener.Get(closeButton).onClick = a =>
        {
            UIManager.GetInstance().HideWindow(windowID);
        };

        TextAsset text = Resources.Load<TextAsset>("Config/MatchRule");
        // Resources.Load returns null when the asset is absent, and reading text from it would
        // then throw.
        texts = text.text.Split('#');
    }

    public override void InitWindowData()
    {
        base.InitWindowData();
        windowData.windowType = UIWindowType.PopUp;
        windowData.showMode = UIWindowShowMode.DoNothing;
        windowData.colliderMode = UIWindowColliderMode.WithBg;
    }
    #endregion

    #region 内置逻辑
    public void InitEntryRuleData(string entryName)
    {
        // A null or empty name shows the coin help text with no title sprite; the keyword checks
        // below run in order, and the first match wins.
        if (string.IsNullOrEmpty(entryName))
        {
            entryTitleSprite.spriteName = string.Empty;
            entryTitleLabel.text = "如何获取金币？";
            entryRuleLabel.text = ruleStr5;
        }
        else if (entryName.Contains("aobi"))
        {
            entryTitleSprite.spriteName = string.Empty;
            entryTitleLabel.text = "如何获取奥币？";
            entryRuleLabel.text = aoBiStr;
        }
        else if (entryName.Contains("growUp"))
        {
            entryTitleSprite.spriteName = string.Empty;
            entryTitleLabel.text = "如何获得成长点？";
            entryRuleLabel.text = growUpPointStr;
        }
        else
        {
            entryTitleSprite.spriteName = "car_olx_chengshi_jiangbei";
            entryTitleLabel.text = "比赛规则";
            // Every entry is checked and later matches overwrite earlier ones, so the last entry
            // whose key appears in the name wins; with no match, the rule label keeps its previous
            // text. Example: entry "abc-Rules" and name "abc_01" show "Rules".
            for (int i = 0; i < texts.Length; i++)
            {
                // Each entry must contain '-': IndexOf returns -1 otherwise, and Substring(0, -1)
                // throws.
                int index = texts[i].IndexOf("-");
                string type = texts[i].Substring(0, index);
                if (entryName.Contains(type))
                {
                    // Removing index + 1 characters drops the key and the first dash and keeps the
                    // rest as the rule text.
                    entryRuleLabel.text = texts[i].Remove(0, index + 1);
                }
            }
        }
    }
    #endregion
}
