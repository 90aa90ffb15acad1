/*
 * Shows one player's leaderboard row. Awake finds four labels by child name, and SetData fills
 * them from a TopLstRecord, showing an off-list text in place of rank -1. Setting IsActivite also
 * sets the GameObject's active state.
 */
using UnityEngine;
using TinyFrameWork;
using APP;

public class UILeaderMyItem : UIListItem {

    UILabel Rank_Label;
    UILabel Name_Label;
    UILabel Score_Label;
    UILabel Info_Label;

    bool isActivite;
    APP.TopLstRecord mydata;
    public bool IsActivite 
    {
        get 
        {
            return isActivite;
        }
        set 
        {
            isActivite = value;
            Active(value);
        }
    }

    /// <summary>
    /// 初始UI 获取属性
    /// </summary>
    public override void Awake()
    {
        Rank_Label = GameUtility.FindDeepChild<UILabel>(this.gameObject, "Rank_Label");
        Name_Label = GameUtility.FindDeepChild<UILabel>(this.gameObject, "Name_Label");
        Score_Label = GameUtility.FindDeepChild<UILabel>(this.gameObject, "Score_Label");
        Info_Label = GameUtility.FindDeepChild<UILabel>(this.gameObject, "Info_Label");
    }

    private void Active(bool active)
    {
        isActivite = active;
        this.gameObject.SetActive(isActivite);
    }


	// Use this for initialization
	void Start () 
    {		
	}
	
	// Update is called once per frame
	void Update () 
    {		
	}

    public void SetData(TopLstRecord data)
    {
        mydata = data;
        // Only -1 gets the off-list text; any other value, negative or not, is printed as a
        // number.
        if (data.nRank == -1)
        {
            Rank_Label.text = "榜外";
        }
        else
        {
            Rank_Label.text = data.nRank.ToString();
        }
        // Name, score and title come straight from the record.
        Name_Label.text = data.strNickName;
        Score_Label.text = data.nScore.ToString();
        Info_Label.text = data.strTitleName;
    }
}
