/*
 * Fills a sign-in reward list for one of three sign-in kinds and shows the current month and
 * sign-in count above it. Start finds the child widgets by name and then calls OnEnable itself, so
 * every later enable rebuilds the header and list from the current data. Each rebuild turns a
 * reward config array into Sign entries, clears the old list items, resizes the list and hands
 * each item its entry. While enabled, the component owns the shared top bar success callback;
 * OnSuccess opens the reward window after a successful sign-reward reply, and closing that window
 * reopens the activity window.
 */
using UnityEngine;

public class UIActivitySign : MonoBehaviour
{
    /// <summary>
    /// Picks which list builder runs on enable; a value matching none of the three kinds leaves the
    /// list as it was.
    /// </summary>
    public SignType signType;

    UILabel signedDaysLabel;
    UISprite monthLabel1;
    UISprite monthLabel2;
    UIDragScrollView dragSprite;

    UIList signList;

    /// <summary>
    /// Stays false until Start has looked up the widgets; OnEnable returns early while it is false.
    /// </summary>
    bool init = false;

    void Start()
    {
        signedDaysLabel = TinyFrameWork.GameUtility.FindDeepChild<UILabel>(gameObject, "SignedDays_Label");
        monthLabel1 = TinyFrameWork.GameUtility.FindDeepChild<UISprite>(gameObject, "Month_Label1");
        monthLabel2 = TinyFrameWork.GameUtility.FindDeepChild<UISprite>(gameObject, "Month_Label2");
        signList = TinyFrameWork.GameUtility.FindDeepChild<UIList>(gameObject, "Scroll View");
        dragSprite = TinyFrameWork.GameUtility.FindDeepChild<UIDragScrollView>(gameObject, "Drag_Sprite");
        init = true;
        // Unity calls OnEnable before Start, so the first OnEnable returned early on init; this
        // call performs the first build.
        OnEnable();
    }

    void OnEnable()
    {
        if (!init)
            return;
        
        int month;
        int currDayCount;
        // Only the month and the day count are used here; the returned reward array is fetched
        // again in InitDailySignListData.
        APP.AppConfig.g_pInfo.Get30DaySignData(out month, out currDayCount);
        
        if (signedDaysLabel != null)
        {
            signedDaysLabel.text = string.Format("本月已累计签到{0}天", currDayCount);
        }
        
        if (monthLabel1 != null && monthLabel2 != null)
        {
            string monthStr = month.ToString();
            // The month is drawn as digit sprites: month 11 gives "11", so both sprites show and
            // take the suffixes '1' and '1'; month 7 gives "7", so the first sprite is hidden and
            // the second shows '7'.
            if (monthStr.Length >= 2)
            {
                monthLabel1.gameObject.SetActive(true);
                monthLabel2.gameObject.SetActive(true);
                monthLabel1.spriteName = string.Format("car_olx_xinxi_dengjishu{0}", monthStr[0]);
                monthLabel2.spriteName = string.Format("car_olx_xinxi_dengjishu{0}", monthStr[1]);
            }
            else
            {
                monthLabel1.gameObject.SetActive(false);
                monthLabel2.gameObject.SetActive(true);
                monthLabel2.spriteName = string.Format("car_olx_xinxi_dengjishu{0}", monthStr);
            }
        }

        // Plain assignment replaces any callback another screen set on the shared top bar;
        // OnDisable sets it back to null.
        TinyFrameWork.UITopBar.Instance.successCallBack = OnSuccess;

        if (signType == SignType.DailySign) {
            InitDailySignListData();
        }
        else if (signType == SignType.NewerSign) {
            InitNewerSignListData();
        }
        else if (signType == SignType.ContinueSign) {
            InitContinueSignListData();
        }

        // Links the drag area to the list's scroll view so dragging it scrolls the list; this runs
        // whichever sign kind was built.
        dragSprite.scrollView = signList.GetComponent<UIScrollView> ();
    }

    void OnDisable()
    {
        TinyFrameWork.UITopBar.Instance.successCallBack = null;
    }

    /// <summary>
    /// Builds one Sign per daily reward with an "X" count label, the reward's icon and a background
    /// sprite chosen by the template's index flag.
    /// </summary>
    void InitDailySignListData()
    {
        int month;
        int currDayCount;
        APP.SignConfig.SignReward[] rewards = APP.AppConfig.g_pInfo.Get30DaySignData(out month, out currDayCount);
        // With no data a toast is shown and the list keeps whatever it showed before.
        if (rewards == null)
        {
            UIToast.Instance.SetText(GlobalManager.Instance.TIP);
            return;
        }

        Sign[] signs = new Sign[rewards.Length];
        for (int i = 0; i < signs.Length; i++)
        {
            signs[i] = new Sign();

            APP.SignConfig.Reward reward = rewards[i].reward;
            APP.ResInfo info = reward.GetResInfo();

            signs[i].labelName = string.Format("X{0}", reward.reward.nCnt);
            signs[i].iconName = info.strResID;

            APP.IKartMaterial templ = reward.CreateTemplate();
            int modelID, nClsID, nProdCode, nLvl;
            int index = -1;
            // Only the last out value is used; it indexes the background sprite table.
            templ.GetIntFlg(out modelID, out nClsID, out nProdCode, out nLvl, out index);
            signs[i].iconColor = GlobalManager.Instance.backColorSpr[index];
            
            signs[i].signState = rewards[i].GetState();

            // Daily entries show their single reward through the icon fields, so no sub-reward
            // list is attached.
            signs[i].rewards = null;
            
            signs[i].signRwd = rewards[i];
        }

        // Order matters: old items are blanked, Count resizes the list, InitData fills item i with
        // signs[i], then Reposition lays the items out.
        ClearData(signList);
        signList.Count = signs.Length;
        InitData(signList, signs);
        signList.Reposition();
    }

    /// <summary>
    /// Builds one entry per day of the seven-day reward data, each carrying a sub-reward list and
    /// no icon of its own.
    /// </summary>
    void InitNewerSignListData()
    {
        APP.SignConfig.FishReward[] rewards = APP.AppConfig.g_pInfo.GetFish7DaySignData();
        
        if (rewards == null) {
            UIToast.Instance.SetText(GlobalManager.Instance.TIP);
            return;
        }

        Sign[] signs = new Sign[rewards.Length];
        for (int i = 0; i < signs.Length; i++)
        {
            signs[i] = new Sign();

            APP.SignConfig.Reward[] pRewards = rewards[i].pRewards;

            // The day number comes from the array position, so the first entry reads day 1 and the
            // numbering follows the data's order.
            signs[i].labelName = string.Format("登录{0}天，可领取", i + 1);
            signs[i].iconName = string.Empty;
            signs[i].iconColor = string.Empty;

            signs[i].signState = rewards[i].GetState();

            signs[i].rewards = ParseReward(pRewards);
            
            signs[i].signRwd = rewards[i];
        }
        
        ClearData(signList);
        signList.Count = signs.Length;
        InitData(signList, signs);
        signList.Reposition();
    }
    
    /// <summary>
    /// Builds entries for cumulative sign-in rewards; unlike the seven-day list, each label uses
    /// the entry's own nMinAccumulateSign threshold.
    /// </summary>
    void InitContinueSignListData()
    {
        APP.SignConfig.AccmltReward[] rewards = APP.AppConfig.g_pInfo.GetAcclSignReward();
        if (rewards == null) {
            UIToast.Instance.SetText(GlobalManager.Instance.TIP);
            return;
        }

        Sign[] signs = new Sign[rewards.Length];
        for (int i = 0; i < signs.Length; i++)
        {
            signs[i] = new Sign();

            APP.SignConfig.Reward[] pRewards = rewards[i].pRewards;

            signs[i].labelName = string.Format("累计签到{0}天，可领取", rewards[i].nMinAccumulateSign);
            signs[i].iconName = string.Empty;
            signs[i].iconColor = string.Empty;

            signs[i].signState = rewards[i].GetState();

            signs[i].rewards = ParseReward(pRewards);
            
            signs[i].signRwd = rewards[i];
        }
        
        ClearData(signList);
        signList.Count = signs.Length;
        InitData(signList, signs);
        signList.Reposition();
    }
    
    /// <summary>
    /// Converts config rewards one-to-one into display Reward entries with ID, "X" count label,
    /// icon, name, description and background sprite; an empty array gives an empty result.
    /// </summary>
    Reward[] ParseReward(APP.SignConfig.Reward[] pRewards)
    {
        Reward[] rewards = new Reward[pRewards.Length];
        
        for (int i = 0; i < rewards.Length; i++)
        {
            APP.SignConfig.Reward reward = pRewards[i];
            
            rewards[i] = new Reward();
            rewards[i].nID = reward.reward.nID;
            APP.ResInfo info = reward.GetResInfo();
            rewards[i].labelName = string.Format("X{0}", reward.reward.nCnt);
            rewards[i].iconName = info.strResID;
            rewards[i].itemName = info.strName;
            rewards[i].strDescrption = info.strDescription;
            
            APP.IKartMaterial templ = reward.CreateTemplate();
            int modelID, nClsID, nProdCode, nLvl;
            int index = -1;
            templ.GetIntFlg(out modelID, out nClsID, out nProdCode, out nLvl, out index);
            rewards[i].iconColor = GlobalManager.Instance.backColorSpr[index];
        }
        
        return rewards;
    }
    
    /// <summary>
    /// Hands null to every existing UISignListItem so no old entry survives the rebuild; a null
    /// List means nothing has been built yet, and items of other types are skipped.
    /// </summary>
    void ClearData(UIList list)
    {
        if (list.List == null)
            return;
        
        for (int i = 0; i < list.List.Count; i++)
        {
            UISignListItem item = list.List[i] as UISignListItem;
            if (item != null)
            {
                item.InitData(null);
            }
        }
    }
    
    /// <summary>
    /// Assigns signs[i] to list item i, so list.List needs at least signs.Length entries after
    /// Count was set.
    /// </summary>
    void InitData(UIList list, Sign[] signs)
    {
        for (int i = 0; i < signs.Length; i++)
        {
            UISignListItem item = list.List[i] as UISignListItem;
            if (item == null)
                continue;
            item.InitData(signs[i]);
        }
    }
    
    /// <summary>
    /// The top bar callback fires for many network commands, so only the sign-reward command is
    /// handled here.
    /// </summary>
    void OnSuccess(object sender, bool bOk, NetUpdateUICmd cmd, int nFlg, object pData)
    {
        if (cmd != NetUpdateUICmd.Cmd_SignReward_Obj)
            return;
        
        if (!bOk)
        {
            UIToast.Instance.SetText("领取失败");
            return;
        }

        // The reward window opens on every successful reply, but it is filled only when pData
        // implements ISignRwd; otherwise it shows without reward data.
        UIReward window = TinyFrameWork.UIManager.GetInstance().ShowWindow(WindowID.WindowID_Reward) as UIReward;
        // Registered so that closing the reward window brings the activity window back.
        window.RegisterHideAction(RewardWindowHideAction);
        APP.SignConfig.ISignRwd result = pData as APP.SignConfig.ISignRwd;
        if (result != null)
        {
            APP.SignConfig.Reward[] rewards = result.GetReward ();
            window.InitRewardData (rewards);
        }
    }
    
    void RewardWindowHideAction()
    {
        TinyFrameWork.UIManager.GetInstance().ShowWindow(WindowID.WindowID_Activity);
    }
}
