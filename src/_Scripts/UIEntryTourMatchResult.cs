/*
 * Shows the race result list after a tour match. ShowWindow builds one ResultItem per entry in the
 * current reward data, binds them to the list rows and resets the scroll position. It then asks
 * for the player's leaderboard score to fill in the total line. While building rows it stores this
 * player's race points in myScore, which InitSelfData uses. The close button leaves the race and
 * loads the main menu scene behind a loading screen.
 */
using System;
using System.Collections.Generic;
using TinyFrameWork;
using APP;
using UnityEngine;

public class UIEntryTourMatchResult : UIBaseWindow
{
    UIScrollView scroll;
    UIList entryList;
    UILabel totalLabel;
    UISprite topIconSprite;
    /// <summary>
    /// Points of the result row whose racer ID matches the current user; InitSelfData reads it.
    /// </summary>
    int myScore;
    GameObject closeButton;
    public override void InitWindowOnAwake()
    {
        windowID = WindowID.WindowID_EntryTourMatchResult;
        base.InitWindowOnAwake();
        InitWindowData();

        scroll = GameUtility.FindDeepChild<UIScrollView>(gameObject, "Scroll View");
        entryList = scroll.GetComponent<UIList>();
        totalLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "LabelTotal");
        topIconSprite = GameUtility.FindDeepChild<UISprite>(gameObject, "TopIconSprite");

        closeButton = transform.FindChild("BtnClose").gameObject;
        UIEventListener.Get(closeButton).onClick = (GameObject a) =>
        {
            ReturnMainMenu();
        };

    }

    public override void InitWindowData()
    {
        base.InitWindowData();
        windowData.showMode = UIWindowShowMode.HideOther;
        windowData.windowType = UIWindowType.Normal;
        windowData.colliderMode = UIWindowColliderMode.Normal;
    }

    public override void ShowWindow()
    {
        base.ShowWindow();
        Core.PlayAlphaAnimation(transform.gameObject);

        InitResultData();
    }

    void InitSelfData(TopLstRecord self, string error)
    {
        // Shows the leaderboard score minus this race's points, followed by the race points with a
        // sign. With nScore 1250 and myScore 30 the line reads 1220 and +30; the format prints -15
        // for negatives and 0 for zero.
        totalLabel.text = string.Format("当前积分：  {0}   [FFB600FF]{1}[-]", self.nScore - myScore, myScore.ToString("+#;-#;0"));
    }

    void InitResultData()
    {
        RewardData[] results = AppConfig.g_pInfo.pCurrentReward;
        int resultSize = results.Length;

        // The top icon comes from the first result entry, so the results must not be empty.
        topIconSprite.spriteName = "c5OL_pp_tx" + AppConfig.g_pInfo.GetRoomedRacerIcon(results[0].nRacerIndexInRoom, results[0].strRacerID);

        ResultItem[] resultItems = new ResultItem[resultSize];
        for (int i = 0; i < resultSize; ++i)
        {
            resultItems[i] = new ResultItem();
            resultItems[i].strDescrption = results[i].nPoint.ToString();
            resultItems[i].labelNameAC = results[i].nRewardExp.ToString();
            resultItems[i].labelName = AppConfig.g_pInfo.GetRoomedRacerName(results[i].nRacerIndexInRoom, results[i].strRacerID);
            // Milliseconds become seconds for FormatTime.
            resultItems[i].itemName = FormatTime(results[i].nMillisecond / 1000.0f);
            resultItems[i].iconName = "btn_youxinei_TX" + AppConfig.g_pInfo.GetRoomedRacerIcon(results[i].nRacerIndexInRoom, results[i].strRacerID);
            // Rank sprites are numbered from 0, so the first row uses car_olx_jiesuan_mingci0.
            resultItems[i].rankSpriteName = string.Format("car_olx_jiesuan_mingci{0}", i);
            resultItems[i].racerid = results[i].strRacerID;
            if (results[i].strRacerID == AppConfig.g_pInfo.UserID)
            {
                myScore = results[i].nPoint;
            }
            resultItems[i].point = results[i].nRewardBase;
            resultItems[i].reward = results[i].nRewardType;
        }

        // Count is set before InitData reads list.List by index.
        entryList.Count = resultSize;
        InitData(entryList, resultItems);
        scroll.ResetPosition();

        entryList.Reposition();

        AppConfig.g_pInfo.GetTopLstPlayer_Score(InitSelfData);
    }

    void InitData(UIList list, Item[] results)
    {
        for (int i = 0; i < results.Length; ++i)
        {
            var item = list.List[i] as UIEntryTourMatchResultListItem;
            if (item == null)
            {
                continue;
            }
            item.InitData(results[i]);
        }
    }

    /// <summary>
    /// Splits seconds into whole minutes, seconds and milliseconds, truncating each. For example,
    /// 125.5 s gives 2, 5 and 500, printed as 02:05.500.
    /// </summary>
    String FormatTime(float t)
    {
        int nMinut = (int)(t / 60.0f);
        int nSec = (int)t - nMinut * 60;
        int nMil = (int)((t - (int)t) * 1000);
        String str = string.Format("{0:D2}:{1:D2}.{2:D3}", nMinut, nSec, nMil);
        return str;
    }

    /// <summary>
    /// Sets the main menu as the next window, leaves the race and removes road items. It then
    /// places a Loading prefab under the UI root at unit scale and zero position and has it load
    /// the MainMenu scene.
    /// </summary>
    void ReturnMainMenu()
    {
        GlobalManager.Instance.SetNextWindow(WindowID.WindowID_MainMenu);
        NetConnection.g_pInstance.ExitRace();
        RoadItemManager.Instance.DestoryALLItem();
        GameObject newObj = GameObject.Instantiate(BundleManager.LoadPrefab("Loading", "uiprefab")) as GameObject;
        newObj.transform.parent = UIManager.GetInstance().UIRoot;
        newObj.transform.localScale = Vector3.one;
        newObj.transform.localPosition = Vector3.zero;

        newObj.GetComponent<Loading>().LoadScene("MainMenu");
    }

}

/// <summary>
/// Result row data: the racer ID lets the row recognise the current user, and point and reward hold
/// the entry's nRewardBase and nRewardType.
/// </summary>
public class ResultItem : Item
{
    public String racerid;
    public String rankSpriteName;

    public int point;
    public int reward;
}
