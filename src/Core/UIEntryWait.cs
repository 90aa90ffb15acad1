/*
 * Shows a countdown popup between elimination rounds, then sends the player back into matchmaking.
 * Init chooses the labels and the countdown length from the round and the end flag, and records
 * analytics. The CountDown coroutine then either opens the matching window (round 0) or reloads
 * the main menu scene (later rounds). Both paths subscribe OnEndMatch to the connection's
 * onEndMatch event. When that event fires, the handler starts the next match, either directly or
 * through MatchRoom and a one-shot Delay handler. Each handler unsubscribes itself, so it runs
 * once per subscription.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using APP;
using UnityEngine;
using TinyFrameWork;

public class UIEntryWait : UIBaseWindow
{
	private UILabel timeLabel;

	private UILabel tipLabel;

	private UILabel infoLabel;

	/// <summary>
	/// Kept from Init because OnEndMatch and Delay run later, as event callbacks, and need the same
	/// room and round.
	/// </summary>
	private string roomId;

	private int round;

	/// <summary>
	/// Held so a repeated Init can stop the previous countdown instead of running two coroutines on
	/// the same label.
	/// </summary>
	private Coroutine countDownRoutine;

	public override void InitWindowOnAwake()
	{
		windowID = WindowID.WindowID_EntryWait;

		base.InitWindowOnAwake();

		InitWindowData();

		timeLabel = gameObject.FindDeepChild<UILabel>("CountDown");

        infoLabel = gameObject.FindDeepChild<UILabel>("LabelWait");
        
		tipLabel = gameObject.FindDeepChild<UILabel>("LabelPeople");
        
    }

	public override void InitWindowData()
	{
		base.InitWindowData();
		windowData.windowType = UIWindowType.PopUp;
		windowData.showMode = UIWindowShowMode.HideOther;
		windowData.colliderMode = UIWindowColliderMode.None;
	}

	public override void ShowWindow()
	{
    }

	public void Init(string roomid, int round, int promotionNum = 0, bool end = false)
	{
        // Must come before any new StartCoroutine below, or the old countdown would keep ticking
        // and fire its own follow-up actions.
        if (countDownRoutine != null) base.StopCoroutine(countDownRoutine);

		this.roomId = roomid;
		this.round = round;

        // Round 0 uses a 5-second countdown. Later rounds use 5 seconds when end is true and 60
        // seconds otherwise. Labels show round + 1, so round 0 displays as the first round.
        if (round == 0)
        {
            // nEnterTime is included in every later analytics string built from GlobalManager,
            // including those in UIEntryWaitFailed.
            GlobalManager.Instance.nEnterTime = TalkData.getNumberAndAddCount(GlobalManager.Instance.strMatchId);

            infoLabel.text = string.Format("获得前 {0}名可晋级下一轮比赛", promotionNum);

            tipLabel.text = string.Format("马上开始第 [FEB600FF]{0}[-]轮比赛", round + 1);

            countDownRoutine = StartCoroutine(CountDown(5, round));
        }
        else
        {
            if (end)
            {
                infoLabel.text = "恭喜您成功晋级";

                tipLabel.text = string.Format("马上开始第 [FEB600FF]{0}[-]轮比赛", round + 1);

                countDownRoutine = StartCoroutine(CountDown(5, round));
            }
            else
            {
                infoLabel.text = "恭喜您成功晋级";

                tipLabel.text = "请等待其他玩家完成比赛";

                countDownRoutine = StartCoroutine(CountDown(60, round));

                Dictionary<string, object> dic = new Dictionary<string, object>();

                string value = string.Format("ID：{0}_轮数：{1}_次数：{2}", GlobalManager.Instance.strMatchId, GlobalManager.Instance.nMatchRound, GlobalManager.Instance.nEnterTime);

                dic.Add("strMatchId_nMatchRound_nEnterTime", value);

                TalkingDataGA.OnEvent("TEliminateRoundWaitPlayerOverNum", dic);
            }

            // Sent for every nonzero round, whether or not end is set.
            Dictionary<string, object> dic1 = new Dictionary<string, object>();

            string value1 = string.Format("ID：{0}_轮数：{1}_次数：{2}", GlobalManager.Instance.strMatchId, GlobalManager.Instance.nMatchRound, GlobalManager.Instance.nEnterTime);

            dic1.Add("strMatchId_nMatchRound_nEnterTime", value1);

            TalkingDataGA.OnEvent("TEliminateRoundPromotionNum", dic1);
        }
        
        // Assigned after the events above are built, so those strings carry the previous
        // nMatchRound, not this one.
        GlobalManager.Instance.nMatchRound = round;
	}

	/// <summary>
	/// Counts down inclusively with a post-decrement. For count = 5 the label shows 5,4,3,2,1,0 at
	/// one-second steps, about six seconds in all, before the follow-up runs.
	/// </summary>
	private IEnumerator CountDown(int count, int round)
	{
		while (count >= 0)
        {
            timeLabel.text = string.Format("{0}", count--);

			yield return new WaitForSeconds(1f);
        }

        if (round == 0)
        {
            // Subscribed only after the countdown ends, so an onEndMatch raised earlier is not
            // handled by this window.
            NetConnection.g_pInstance.onEndMatch += OnEndMatch;

            UIMatching uiMatching = (UIMatching)UIManager.GetInstance().ShowWindow(WindowID.WindowID_Matching, null);

            uiMatching.Init(null);
        }
        else
        {
            NetConnection.g_pInstance.onEndMatch += OnEndMatch;

            ReturnMainMenu();
        }

        Dictionary<string, object> dic = new Dictionary<string, object>();

        // The analytics value combines the round with the number returned here, for example round
        // 2 and 3 giving "第2轮第3次进入匹配".
        int countMatch = TalkData.getNumberAndAddCount("TEnterEliminateRoundMatchNum");

        string value = string.Format("第{0}轮第{1}次进入匹配", round, countMatch);

        dic.Add("TEnterEliminateRoundMatchNum", value);

        TalkingDataGA.OnEvent("TEnterEliminateRoundMatchNum", dic);
    }

    /// <summary>
    /// Round 0 starts the match at once. Other rounds first call MatchRoom and start the match only
    /// when onEndMatchStart fires.
    /// </summary>
    private void OnEndMatch()
    {
        if (round == 0)
        {
            NetConnection.g_pInstance.StartMatch(AppConfig.g_pInfo.UserID, roomId, round);
        }
        else
        {
            ParentTableData msg = null;
            
            NetConnection.g_pInstance.MatchRoom(msg);

            NetConnection.g_pInstance.onEndMatchStart += Delay;
        }
        
        // Unsubscribing here keeps a later onEndMatch from triggering a second start from this
        // window.
        NetConnection.g_pInstance.onEndMatch -= OnEndMatch;
    }

    // 返回主菜单
    private void ReturnMainMenu()
    {
        // Chosen before the scene load so the main menu opens on the matching window, not the
        // default menu.
        GlobalManager.Instance.SetNextWindow(WindowID.WindowID_Matching);

        NetConnection.g_pInstance.ExitRace();

        RoadItemManager.Instance.DestoryALLItem();

        // The Loading prefab is parented to the UI root with unit scale and zero position so it
        // displays in place before it loads the scene.
        GameObject go = UnityEngine.Object.Instantiate(BundleManager.LoadPrefab("Loading", "uiprefab")) as GameObject;

        go.transform.parent = UIManager.GetInstance().UIRoot;

        go.transform.localScale = Vector3.one;

        go.transform.localPosition = Vector3.zero;

        go.GetComponent<Loading>().LoadScene("MainMenu");
    }

    private void Delay()
    {
        NetConnection.g_pInstance.StartMatch(AppConfig.g_pInfo.UserID, roomId, round);

        // Removes itself after one call, pairing with the subscription made in OnEndMatch.
        NetConnection.g_pInstance.onEndMatchStart -= Delay;
    }
}
