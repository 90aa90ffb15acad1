/*
 * Result window shown after a match. It shows a place badge, up to two reward amounts with icons,
 * and experience and growth-point text for the player's place. Init reads the reward row for that
 * place from whichever match data subtype it is given. In a challenge match, first place also
 * shows a reward popup for 2.5 seconds through DelayHide. Showing the window and leaving it each
 * log an analytics event tagged with the current match id. The close button hides the window, and
 * ReturnMainMenu then leaves the race and loads the main menu scene. InitWindowOnAwake must run
 * before Init, since it caches every widget.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TinyFrameWork;
using APP;
using System;

public class UIEntrySuccess : UIBaseWindow
{
    private UISprite rankSpite;
    private UILabel firstRewardLabel;
    private UISprite firstRewardSprite;
    private UILabel secondRewardLabel;
    private UISprite secondRewardSprite;
    private UILabel expLabel;
    private UILabel pointLabel;
    private GameObject closeButton;

    /// <summary>
    /// Popup used only for first place in a challenge match; it is hidden when the window wakes,
    /// and DelayHide shows it and then hides it again.
    /// </summary>
    private GameObject reward;
    private UISprite rewardIcon;
    /// <summary>
    /// Public atlas assigned outside this code; it is applied to reward icons whose resource name
    /// contains "huafei" and to the first-place popup icon.
    /// </summary>
    public UIAtlas atlas;

    #region 继承函数
    public override void InitWindowOnAwake()
    {
        windowID = WindowID.WindowID_EntrySuccess;
        base.InitWindowOnAwake();
        InitWindowData();

        rankSpite = gameObject.FindDeepChild<UISprite>("Rank_Sprite");
        firstRewardLabel = gameObject.FindDeepChild<UILabel>("Num_Label");
        firstRewardSprite = gameObject.FindDeepChild<UISprite>("Icon_Sprite");
        secondRewardLabel = gameObject.FindDeepChild<UILabel>("Num_Label2");
        secondRewardSprite = gameObject.FindDeepChild<UISprite>("Icon_Sprite2");
        expLabel = gameObject.FindDeepChild<UILabel>("Exp_Label");
        pointLabel = gameObject.FindDeepChild<UILabel>("Point_Label");
        closeButton = transform.FindChild("BtnClose").gameObject;

        reward = transform.FindChild("FirstObj").gameObject;
        reward.SetActive(false);

        rewardIcon = reward.FindDeepChild<UISprite>("Icon");


        // Hides this window first, then runs the exit steps that lead back to the main menu.
        UIEventListener.Get(closeButton).onClick = a =>
        {
            UIManager.GetInstance().HideWindow(windowID);
            ReturnMainMenu();
        };
    }

    public override void InitWindowData()
    {
        base.InitWindowData();
        windowData.windowType = UIWindowType.PopUp;
        // Unlike the other pop-ups here, this one uses HideOther and no collider.
        windowData.showMode = UIWindowShowMode.HideOther;
        windowData.colliderMode = UIWindowColliderMode.None;
    }
    #endregion

    #region 内置逻辑

    /// <summary>
    /// Each show logs a result event tagged with the current match id.
    /// </summary>
    public override void ShowWindow()
    {
        base.ShowWindow();

        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("strMatchId", string.Format("ID：{0}", GlobalManager.Instance.strMatchId));
        TalkingDataGA.OnEvent("TEliminateRound4MatchResult", dic);
    }
    /// <summary>
    /// rank is a 0-based place, or -1 for a plain success: -1 shows the generic success sprite and
    /// is then read as place 0 for rewards, experience and points. Example: rank 2 shows
    /// "car_olx_shangjinjiesuan_3".
    /// </summary>
    public void Init(int rank, ParentTableData matchData)
    {
        if (rank == -1)
        {
            rank = 0;
            rankSpite.spriteName = "car_olx_qita_chenggong";
        }
        else
        {
            rankSpite.spriteName = string.Format("car_olx_shangjinjiesuan_{0}", rank + 1);
        }
        rankSpite.MakePixelPerfect();

        // Counts the reward slots whose amount is exactly "0" and are therefore hidden; the
        // centring step after the branches uses it.
        int activeAmount = 0;

        if (matchData is BountyData)
        {
            BountyData data = matchData as BountyData;
            int length = data.Rewards.Length;
            // Only the row whose index equals rank is used; if rank is past the last row, the
            // reward widgets keep whatever an earlier Init set.
            for (int i = 0; i < length; i++)
            {
                if (i != rank)
                {
                    continue;
                }
                for (int j = 0, num = data.Rewards[i].Length; j < num; j++)
                {
                    // Only the first two slots reach widgets; a slot is hidden when its amount
                    // string is exactly "0", so "00" would still show.
                    bool isactive = data.Rewards[i][j] == "0";
                    if (isactive)
                    {
                        activeAmount++;
                    }
                    if (j == 0)
                    {
                        firstRewardLabel.gameObject.SetActive(!isactive);
                        firstRewardSprite.gameObject.SetActive(!isactive);
                        firstRewardLabel.text = data.Rewards[i][j];
                        // The resource's strResID is used as a sprite name in the sprite's current
                        // atlas.
                        firstRewardSprite.spriteName = AppConfig.g_pInfo.FindResInfo(int.Parse(data.RewardsId[i][j])).strResID;
                    }
                    else if (j == 1)
                    {
                        secondRewardLabel.gameObject.SetActive(!isactive);
                        secondRewardSprite.gameObject.SetActive(!isactive);
                        secondRewardLabel.text = data.Rewards[i][j];
                        secondRewardSprite.spriteName = AppConfig.g_pInfo.FindResInfo(int.Parse(data.RewardsId[i][j])).strResID;
                    }
                }
            }
        }
        else if (matchData is ChallengeMatchData)
        {
            ChallengeMatchData data = matchData as ChallengeMatchData;
            int length = data.Rewards.Length;
            for (int i = 0; i < length; i++)
            {
                if (i != rank)
                {
                    continue;
                }
                for (int j = 0, num = data.Rewards[i].Length; j < num; j++)
                {
                    // For first place, one analytics event is sent for each reward slot, hidden
                    // ones included.
                    if (rank == 0)
                    {
                        Dictionary<string, object> dic = new Dictionary<string, object>();
                        dic.Add("strMatchId_nMatchReward", string.Format("ID：{0}_奖品：{1}", GlobalManager.Instance.strMatchId, data.RewardsId[i][j]));
                        TalkingDataGA.OnEvent("TEliminateRound4MatchReward", dic);
                    }

                    bool isactive = data.Rewards[i][j] == "0";
                    if (isactive)
                    {
                        activeAmount++;
                    }
                    if (j == 0)
                    {
                        firstRewardLabel.gameObject.SetActive(!isactive);
                        firstRewardSprite.gameObject.SetActive(!isactive);
                        // An amount of exactly "1" shows the icon with an empty label.
                        firstRewardLabel.text = data.Rewards[i][j] == "1" ? string.Empty : data.Rewards[i][j];
                        string resName = AppConfig.g_pInfo.FindResInfo(int.Parse(data.RewardsId[i][j])).strResID;
                        firstRewardSprite.spriteName = resName;
                        // A resource name containing "huafei" switches the sprite to the public
                        // atlas at a fixed 75 by 89 size; other names keep the current atlas and
                        // take the sprite's native size.
                        if (resName.Contains("huafei"))
                        {
                            firstRewardSprite.atlas = atlas;
                            firstRewardSprite.SetDimensions(75, 89);
                        }
                        else
                        {
                            firstRewardSprite.MakePixelPerfect();
                        }
                    }
                    else if (j == 1)
                    {
                        secondRewardLabel.gameObject.SetActive(!isactive);
                        secondRewardSprite.gameObject.SetActive(!isactive);
                        secondRewardLabel.text = data.Rewards[i][j] == "1" ? string.Empty : data.Rewards[i][j];
                        string resName = AppConfig.g_pInfo.FindResInfo(int.Parse(data.RewardsId[i][j])).strResID;
                        secondRewardSprite.spriteName = resName;
                        if (resName.Contains("huafei"))
                        {
                            secondRewardSprite.atlas = atlas;
                            secondRewardSprite.SetDimensions(75, 89);
                        }
                        else
                        {
                            secondRewardSprite.MakePixelPerfect();
                        }
                    }
                }

                // First place also sets the popup icon from the row's first reward id and starts
                // DelayHide.
                if (rank == 0)
                {
                    string resName = AppConfig.g_pInfo.FindResInfo(int.Parse(data.RewardsId[i][0])).strResID;
                    rewardIcon.spriteName = resName;
                    rewardIcon.atlas = atlas;
                    StartCoroutine(DelayHide(reward));
                }
            }
        }
        else if (matchData is ActivityMatchData)
        {
            // Same slot handling as the challenge branch, plus a warning log for each slot, with
            // no analytics event and no first-place popup.
            ActivityMatchData data = matchData as ActivityMatchData;
            int length = data.Rewards.Length;
            for (int i = 0; i < length; i++)
            {
                if (i != rank)
                {
                    continue;
                }
                for (int j = 0, num = data.Rewards[i].Length; j < num; j++)
                {
                    Debug.LogWarning("ActivityMatchData:" + data.RewardsId[i][j]);

                    bool isactive = data.Rewards[i][j] == "0";
                    if (isactive)
                    {
                        activeAmount++;
                    }
                    if (j == 0)
                    {
                        firstRewardLabel.gameObject.SetActive(!isactive);
                        firstRewardSprite.gameObject.SetActive(!isactive);
                        firstRewardLabel.text = data.Rewards[i][j] == "1" ? string.Empty : data.Rewards[i][j];
                        string resName = AppConfig.g_pInfo.FindResInfo(int.Parse(data.RewardsId[i][j])).strResID;
                        firstRewardSprite.spriteName = resName;
                        if (resName.Contains("huafei"))
                        {
                            firstRewardSprite.atlas = atlas;
                            firstRewardSprite.SetDimensions(75, 89);
                        }
                        else
                        {
                            firstRewardSprite.MakePixelPerfect();
                        }
                    }
                    else if (j == 1)
                    {
                        secondRewardLabel.gameObject.SetActive(!isactive);
                        secondRewardSprite.gameObject.SetActive(!isactive);
                        secondRewardLabel.text = data.Rewards[i][j] == "1" ? string.Empty : data.Rewards[i][j];
                        string resName = AppConfig.g_pInfo.FindResInfo(int.Parse(data.RewardsId[i][j])).strResID;
                        secondRewardSprite.spriteName = resName;
                        if (resName.Contains("huafei"))
                        {
                            secondRewardSprite.atlas = atlas;
                            secondRewardSprite.SetDimensions(75, 89);
                        }
                        else
                        {
                            secondRewardSprite.MakePixelPerfect();
                        }
                    }
                }
            }
        }

        // When exactly one slot is hidden, each icon that is still active is moved to x 0, y -85;
        // other counts leave the positions alone.
        if (activeAmount == 1)
        {
            if (firstRewardSprite.gameObject.activeSelf)
            {
                firstRewardSprite.transform.localPosition = new Vector3(0, -85, 0);
            }
            if (secondRewardSprite.gameObject.activeSelf)
            {
                secondRewardSprite.transform.localPosition = new Vector3(0, -85, 0);
            }
        }

        // MatchType 3 stores experience and points per group size: the row is chosen by the number
        // of cars minus 2, split on commas, and indexed by place. Example: 4 cars and rank 1 read
        // ExpNum[2], and "30,20,10" gives "20".
        if (matchData.MatchType == 3)
        {
            int groupLength = InGameCtrl.Instance.carArray.Length;
            string expnum = matchData.ExpNum[groupLength - 2].Split(',')[rank];
            expLabel.text = string.Format("经验: {0}", expnum);
            string pointnum = matchData.PointNum[groupLength - 2].Split(',')[rank];
            pointLabel.text = string.Format("成长点: {0}", pointnum);
        }
        else
        {
            // Other match types index ExpNum and PointNum directly by place.
            expLabel.text = string.Format("经验: {0}", matchData.ExpNum[rank]);
            pointLabel.text = string.Format("成长点: {0}", matchData.PointNum[rank]);
        }
    }

    /// <summary>
    /// Logs the exit event, marks the main menu as the next window, leaves the race, and removes
    /// the road items. It then creates the loading prefab under the UI root at unit scale and at
    /// the origin, and uses it to load the MainMenu scene.
    /// </summary>
    private void ReturnMainMenu()
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("strMatchId", string.Format("ID：{0}", GlobalManager.Instance.strMatchId));
        TalkingDataGA.OnEvent("TEliminateRound4MatchResultExit", dic);


        GlobalManager.Instance.SetNextWindow(WindowID.WindowID_MainMenu);
        NetConnection.g_pInstance.ExitRace();
        RoadItemManager.Instance.DestoryALLItem();

        GameObject loadPrefab = GameObject.Instantiate(BundleManager.LoadPrefab("Loading", "uiprefab")) as GameObject;
        loadPrefab.transform.parent = UIManager.GetInstance().UIRoot;
        loadPrefab.transform.localScale = Vector3.one;
        loadPrefab.transform.localPosition = Vector3.zero;
        loadPrefab.GetComponent<Loading>().LoadScene("MainMenu");
    }

    /// <summary>
    /// Shows obj, waits 2.5 seconds of scaled game time, then hides it; as a coroutine on this
    /// window, it stops if this object is deactivated before then, and obj stays shown.
    /// </summary>
    IEnumerator DelayHide(GameObject obj)
    {
        obj.SetActive(true);
        yield return new WaitForSeconds(2.5f);
        obj.SetActive(false);
    }
    #endregion
}
