/*
 * One row in the leaderboard lists. Awake looks up labels, the icon and three top-rank sprites by
 * child name, and InitData fills them from a Leaderboard. Any label that is not found stays null
 * and is skipped. Whether a Level_Label exists picks one of two positions for the rank label.
 * Ranks 1 to 3 hide the rank number and show a sprite instead.
 */
using APP;
using TinyFrameWork;
using UnityEngine;

/// <summary>
/// 排行榜一列的数据
/// </summary>
public class UILeaderboardListItem : UIListItem
{
	#region FIELDS

	private UILabel rankLabel;
	private UILabel scoreLabel;
	private UILabel infoLabel;
	private UILabel levelLabel;
	private UILabel countLabel;
	private UILabel winLabel;
	private UILabel friendLabel;
	private UILabel onlineLabel;
	private Leaderboard leaderboardData;
    private UISprite iconSprite;
    public UIFont bmFont;
    public UIFont dyFont;
    /// <summary>
    /// Index 0 to 2 holds the sprite for ranks 1 to 3, found as children RankSprite0 to
    /// RankSprite2.
    /// </summary>
    private UISprite[] highRankSprites = new UISprite[3];
    #endregion FIELDS

    #region METHODS
    /// <summary>
    /// 初始UI
    /// </summary>
    public override void Awake()
    {
        rankLabel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "Rank_Label");
        scoreLabel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "Score_Label");
        infoLabel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "Info_Label");
        iconSprite = GameUtility.FindDeepChild<UISprite>(this.gameObject, "Icon_Sprite");
        levelLabel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "Level_Label");
        countLabel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "Count_Label");
        winLabel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "Win_Label");
        friendLabel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "Friend_Label");
        onlineLabel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "OnLine_Label");

        for(int i = 0; i < highRankSprites.Length; ++i)
        {
            highRankSprites[i] = GameUtility.FindDeepChild<UISprite>(this.gameObject, "RankSprite" + i);
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public override void InitData(Item data)
    {
        base.InitData(data);
        // Null is passed to the base only; fields and labels keep their previous values.
        if (data == null){
            return;
        }

        leaderboardData = data as Leaderboard;
        iconSprite.spriteName = leaderboardData.iconName;
        // rankName must be a numeric string, or int.Parse throws. Rank 2 activates
        // highRankSprites[1].
        int rank = int.Parse(leaderboardData.rankName);
        if (rank <= 3)
        {
            highRankSprites[rank - 1].gameObject.SetActive(true);
            rankLabel.gameObject.SetActive(false);
        }

        // Rows without a Level_Label use the first position; rows with one use the second.
        if (levelLabel == null)
        {
            rankLabel.transform.localPosition = new Vector3(-433.6f, 66.7f, 0);
        }
        else
        {
            rankLabel.transform.localPosition = new Vector3(-519.04f, 0.0f, 0);

        }
        
        // The rank text is still set even when its label was hidden for a top-3 rank.
        rankLabel.text = leaderboardData.rankName;
        scoreLabel.text = leaderboardData.scoreName;
        infoLabel.text = leaderboardData.infoName;
        // Each optional label is written only if Awake found it.
        if (levelLabel != null)
        {
            levelLabel.text = leaderboardData.level;
        }
        
        if (countLabel != null)
        {
            countLabel.text = leaderboardData.count;
        }
        
        if (winLabel != null)
        {
            winLabel.text = leaderboardData.win;
        }
        
        if (friendLabel != null)
        {
            friendLabel.text = leaderboardData.friend;
        }
        
        if (onlineLabel != null)
        {
            onlineLabel.text = leaderboardData.online;
        }
    }

	#endregion METHODS
}
