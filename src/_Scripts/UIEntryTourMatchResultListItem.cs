/*
 * Renders one row of the tour match result list. Awake caches the row's labels and two
 * backgrounds. InitData copies a ResultItem's rank sprite, experience, score, point and reward
 * values into them. It shows the self background only when the row's racer ID equals the current
 * user ID, and the other background otherwise.
 */
using TinyFrameWork;
using APP;
using UnityEngine;

public class UIEntryTourMatchResultListItem : UIListItem
{
    UISprite rankSprite;
    UILabel expLabel;
    UILabel scoreLabel;
    UILabel pointLabel;
    UILabel rewardLabel;

    GameObject selfBg;
    GameObject otherBg;
    public override void Awake()
    {
        rankSprite = GameUtility.FindDeepChild<UISprite>(this.gameObject, "Rank_Sprite");
        expLabel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "Exp_Label");
        scoreLabel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "Score_Label");
        pointLabel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "Point_Label");
        rewardLabel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "Reward_Label");

        selfBg = GameUtility.FindDeepChild(this.gameObject, "Self_Sprite").gameObject;
        otherBg = GameUtility.FindDeepChild(this.gameObject, "Other_Sprite").gameObject;
    }

    public override void InitData(Item data)
    {
        base.InitData(data);
        // After the base call, null data leaves the row's earlier contents in place.
        if (data == null)
        {
            return;
        }
        
        // The data is expected to be a ResultItem, as built by the result window.
        ResultItem resultItem = data as ResultItem;
        rankSprite.spriteName = resultItem.rankSpriteName;
        expLabel.text = data.labelNameAC;
        scoreLabel.text = data.strDescrption;

        pointLabel.text = resultItem.point.ToString();

        rewardLabel.text = resultItem.reward.ToString();

        bool IsMyRecord = resultItem.racerid == AppConfig.g_pInfo.UserID;
        selfBg.SetActive(IsMyRecord);
        otherBg.SetActive(!IsMyRecord);
    }
}
