/*
 * Mission window with three tabs. A tab toggle calls SwitchMissionData, which maps the toggle's
 * name to a MissionType, loads the matching list from AppConfig.g_pInfo, converts each
 * AchievementItem into a Mission, and pushes the missions into the UIList rows. Rows start claims,
 * and the server replies reach OnSuccess, which is registered on UITopBar when the window is
 * shown. OnSuccess reloads the current tab after a list reset or opens the reward window after a
 * claim. currentToggle links these steps, so reloads use the tab chosen most recently.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TinyFrameWork;
using APP;

public class UIMission : UIBaseWindow
{
    private UIList missionList;

    private MissionType missionType;

    /// <summary>
    /// Filled in Awake from every UIToggle under the window. UpdateRedDot uses indexes 0 and 1, so
    /// hierarchy order decides which toggles get the task and achievement dots.
    /// </summary>
    public UIToggle[] toggles;

    /// <summary>
    /// The toggle switched on most recently; OnSuccess and RewardWindowHideAction reuse it to
    /// reload or reselect the tab.
    /// </summary>
    private UIToggle currentToggle;

    public override void InitWindowOnAwake()
    {
        //window ID
        this.windowID = WindowID.WindowID_Mission;

        //front window ID
        this.preWindowID = WindowID.WindowID_MainMenu;

        base.InitWindowOnAwake();
        InitWindowData();

        missionList = transform.GetComponentInChildren<UIList>();
        toggles = transform.GetComponentsInChildren<UIToggle>();
    }

    public override void InitWindowData()
    {
        base.InitWindowData();
        windowData.windowType = UIWindowType.Normal;
        windowData.showMode = UIWindowShowMode.HideOther;
        windowData.colliderMode = UIWindowColliderMode.None;
    }

    public override void ShowWindow()
    {
        base.ShowWindow();
        //解锁Npc 36
        if (PlayerPrefs.GetInt("NpcClip36", 0) == 0)
        {
            // The "NpcClip36" PlayerPrefs flag makes clip 36 play only on the first show on a
            // device, because the flag is stored right after the clip plays.
            AudioManager.GetInstance.PlayNpcClip(36);
            PlayerPrefs.SetInt("NpcClip36", 1);
        }
        Core.PlayAlphaAnimation(transform.gameObject);    
        // The callback is assigned rather than added, so it replaces any earlier one, and replies
        // come here only while this window is the last to register.
        UITopBar.Instance.successCallBack = OnSuccess;

        UpdateRedDot();
    }

    public override void HideWindow(Action action = null)
    {
        // Every toggle is turned off on hide, which is why RewardWindowHideAction must switch
        // currentToggle back on. SwitchMissionData ignores the resulting off notifications.
        for (int i = 0; i < toggles.Length; i++)
        {
            toggles[i].value = false;
        }
        base.HideWindow(action);
    }

    /// <summary>
    /// Returns on an off notification, so a tab switch loads data only for the toggle turned on. A
    /// name other than Tab1 to Tab3 keeps the previous missionType but still reloads that type.
    /// </summary>
    public void SwitchMissionData(UIToggle toggle)
    {
        if (!toggle.value)
        {
            return;
        }
        currentToggle = toggle;
        string name = toggle.name;
        switch (name)
        {
            case "Tab1":
                InitMissionType(MissionType.Daily);
                break;

            case "Tab2":
                InitMissionType(MissionType.Achievement);
                break;

            case "Tab3":
                InitMissionType(MissionType.Activity);
                break;
        }
        FetchMissionData();
        // Needs a UIScrollView on the UIList's own object; it moves the freshly filled list back
        // to its starting position.
        missionList.GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// 读取红点状态
    /// </summary>
    private void UpdateRedDot()
    {
        // Only the first two toggles get a red dot; the third tab has none.
        toggles[0].GetComponent<UIReddot>().RedDot.enabled = AppConfig.g_pInfo.TipTaskLst();
        toggles[1].GetComponent<UIReddot>().RedDot.enabled = AppConfig.g_pInfo.TipAchievementLst();
    }

    #region 根据服务器内容显示任务

    /// <summary>
    /// 点击切换toggle的时候，设置下当前任务列表的任务种类
    /// </summary>
    /// <param name="type"></param>
    private void InitMissionType(MissionType type)
    {
        missionType = type;
    }

    /// <summary>
    /// 根据当前类型，获取后台发送的数据
    /// </summary>
    private void FetchMissionData()
    {
        // The list starts empty, so Activity, which has no source, reaches InitMissonData with
        // zero items and only shows the tip toast.
        List<AchievementItem> list = new List<AchievementItem>();
        switch (missionType)
        {
            case MissionType.Achievement:
                list = AppConfig.g_pInfo.GetAchievementList();
                break;

            case MissionType.Activity:
                break;

            case MissionType.Daily:
                list = AppConfig.g_pInfo.GetTaskList();
                break;
        }
        InitMissonData(list);
    }

    /// <summary>
    /// 把List<AchievementItem>转为游戏内显示的数据,并初始化任务列表
    /// </summary>
    /// <param name="list"></param>
    private void InitMissonData(List<AchievementItem> list)
    {
        //设置List中所有Item的数据为null
        ClearData();
        // Rows are cleared before this check, so a null or empty list leaves every row cleared and
        // only shows GlobalManager's TIP text.
        if (list == null || list.Count == 0)
        {
            UIToast.Instance.SetText(GlobalManager.Instance.TIP);
            return;
        }

        Mission[] missions = new Mission[list.Count];
        for (int i = 0; i < missions.Length; i++)
        {
            missions[i] = new Mission();

            missions[i].labelName = list[i].m_strTitle;
            //每个任务的icon不一样，暂时使用固定的
            missions[i].iconName = "c5OL_TY_DiKuang";
            missions[i].missionState = list[i].GetState();
            missions[i].currentCount = list[i].GetCurrentCnt();
            missions[i].targetCount = list[i].m_nTargetCnt;
            // Each AchievementItem has one m_reward, wrapped in a one-element array for
            // ParseReward. That makes rewards[0] present in every Mission, which
            // UIMissionListItem.SetState reads.
            SignConfig.Reward[] reward = { new SignConfig.Reward { reward = list[i].m_reward } };
            missions[i].rewards = ParseReward(reward);
            missions[i].achievementItem = list[i];
        }

        // InitData reads missionList.List at indexes 0 to missions.Length - 1, so the list must
        // hold at least that many rows once Count is set.
        missionList.Count = missions.Length;
        InitData(missionList, missions);
        missionList.Reposition();
    }

    /// <summary>
    /// 设置List中所有Item的数据为null
    /// </summary>
    private void ClearData()
    {
        if (missionList.List == null)
        {
            return;
        }
        for (int i = 0; i < missionList.List.Count; i++)
        {
            // Clears every existing row, including rows beyond the new mission count, before new
            // data is assigned.
            UIMissionListItem listItem = missionList.List[i] as UIMissionListItem;
            listItem.InitData(null);
        }
    }

    /// <summary>
    /// 把RewardConfig中的Reward转为UIMission中用于显示的Reward
    /// </summary>
    /// <param name="pRewards"></param>
    /// <returns></returns>
    private Reward[] ParseReward(SignConfig.Reward[] pRewards)
    {
        // Builds one display Reward per input. The number and the "X{n}" text come from the count,
        // so 5 gives "X5". The icon and name come from GetResInfo. The frame colour is
        // backColorSpr indexed by the last out value of GetIntFlg, so that value must be a valid
        // index into it.
        Reward[] rewards = new Reward[pRewards.Length];
        for (int i = 0; i < rewards.Length; i++)
        {
            SignConfig.Reward reward = pRewards[i];

            rewards[i] = new Reward();
            rewards[i].number = reward.reward.nCnt;

            ResInfo resInfo = reward.GetResInfo();
            rewards[i].itemName = string.Format("X{0}", reward.reward.nCnt);
            rewards[i].iconName = resInfo.strResID;
            rewards[i].labelName = resInfo.strName;
            IKartMaterial kartMaterial = reward.CreateTemplate();
            int nTempMor, nIndex, nTempBelong, nQualitsLv,nEnumItemModelType;
            kartMaterial.GetIntFlg(out nTempMor, out  nIndex, out nTempBelong, out nQualitsLv,out nEnumItemModelType);
            rewards[i].iconColor = GlobalManager.Instance.backColorSpr[nEnumItemModelType];

        }
        return rewards;
    }

    /// <summary>
    /// 初始化任务列表
    /// </summary>
    /// <param name="list"></param>
    /// <param name="missions"></param>
    private void InitData(UIList list, Mission[] missions)
    {
        for (int i = 0; i < missions.Length; i++)
        {
            // A row that is not a UIMissionListItem is skipped, and its mission is simply not
            // shown.
            UIMissionListItem item = list.List[i] as UIMissionListItem;
            if (item == null)
            {
                continue;
            }
            item.InitData(missions[i]);
        }
    }

    /// <summary>
    /// A task-list reset reloads the tab in currentToggle. A task-reward reply shows a toast on
    /// failure, and on success opens the reward window filled with the claimed item's m_reward. Any
    /// other command only hides the waiting spinner.
    /// </summary>
    private void OnSuccess(System.Object sender, bool bOk, NetUpdateUICmd cmd, int nFlg, System.Object pData)
    {
        //不管是领取成功还是失败，都关闭转圈
        UIConnectionWaiting.Instance.Hide("UIMission OnSuccess");

        if (cmd == NetUpdateUICmd.Cmd_ResetTaskArchivementLst_null)
        {
            SwitchMissionData(currentToggle);
        }
        else if (cmd == NetUpdateUICmd.Cmd_FetchTaskReward_Obj)
        {
            if (!bOk)
            {
                UIToast.Instance.SetText("领取失败");
                return;
            }
            //成功后，弹出领取成功的提示框
            UIReward reward = UIManager.GetInstance().ShowWindow(WindowID.WindowID_Reward, null) as UIReward;
            //因为背包窗口消失后，设备窗口会打开，所以需要在领取窗口消失时，也把领取窗口打开
            reward.RegisterHideAction(RewardWindowHideAction);
            // pData is read as the AchievementItem the reward belongs to.
            AchievementItem achievementItem = pData as AchievementItem;
            SignConfig.Reward[] rewards = { new SignConfig.Reward { reward = achievementItem.m_reward } };
            reward.InitRewardData(rewards);
        }
    } 

    /// <summary>
    /// Runs when the reward window hides. It reopens this window through UIManager, then switches
    /// currentToggle back on, because HideWindow had turned every toggle off.
    /// </summary>
    private void RewardWindowHideAction()
    {
        UIMission ui = (UIMission)UIManager.GetInstance().ShowWindow(WindowID.WindowID_Mission, null);
        currentToggle.value = true;
    }

    #endregion 根据服务器内容显示任务

}

/// <summary>
/// 用于显示的任务数据
/// </summary>
class Mission : Item
{
    /// <summary>
    /// 当前任务的状态
    /// </summary>
    public int missionState;

    /// <summary>
    /// 当前数量
    /// </summary>
    public int currentCount;

    /// <summary>
    /// 目标数量
    /// </summary>
    public int targetCount;

    /// <summary>
    /// 任务奖励
    /// </summary>
    public Reward[] rewards;

    /// <summary>
    /// The source item, kept so a row's claim button can send it back to the server.
    /// </summary>
    public AchievementItem achievementItem;
}
