/*
 * Shows the player profile window with two tabs, player stats and skills, plus a skill-book item
 * and a rotating tip line. ShowWindow fills everything, starts the tip coroutine and hooks
 * UITopBar's success callback to OnSuccess. It then asks the server for the guide flag and shows
 * the waiting overlay until g_pInstance_onUpdateGuideStep answers. Each tab's toggle rebuilds its
 * own panel, and each update method does nothing unless its toggle is on. Any reply through
 * OnSuccess refreshes all panels and plays the success effects.
 */
using System.Collections;
using System.Collections.Generic;
using APP;
using TinyFrameWork;
using UnityEngine;

public class UIPlayerInfo : UIBaseWindow
{
    private UILabel playerNickName;
    private UILabel playerWinRate;
    private UILabel playerUserID;
    private UILabel playerGameCount;
    private UILabel playerCurrentLevel;
    private UIButton playerIconButton;
    private UIButton playerNickButton;
    private UILabel playerNowLevel;
    private UILabel playerNextLevel;
    private UIProgressBar playerLevelProgressBar;
    private UILabel playerLevel;
    private UIItem printItem;
    private UIList skillList;
    private UILabel skillTipLabel;

    private static UIPlayerInfo instance;
    private UIToggle[] toggles;

    private GameObject playerInfo;
    private GameObject skillInfo;
    private GameObject vipInfo;

    public GameObject effect;

    public static UIPlayerInfo Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Only the first instance becomes Instance; later ones leave it unchanged.
    /// </summary>
    protected override void Awake()
    {
        if (instance == null) instance = this;

        base.Awake();
    }

    void OnEnable()
    {
        // Set back to this window's own ID every time the object is enabled.
        returnWindowID = WindowID.WindowID_PlayerInfo;
    }

    public override void InitWindowOnAwake()
    {
        windowID = WindowID.WindowID_PlayerInfo;
        base.InitWindowOnAwake();
        InitWindowData();

        playerNickName = GameUtility.FindDeepChild<UILabel>(this.gameObject, "PlayerInfo/Left/Player_Nick_Label");
        playerWinRate = GameUtility.FindDeepChild<UILabel>(this.gameObject, "PlayerInfo/Right/WR_Label");
        playerUserID = GameUtility.FindDeepChild<UILabel>(this.gameObject, "PlayerInfo/Right/ID_Label");
        playerGameCount = GameUtility.FindDeepChild<UILabel>(this.gameObject, "PlayerInfo/Right/CN_Label");
        playerCurrentLevel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "PlayerInfo/Right/LV_Label");
        playerIconButton = GameUtility.FindDeepChild<UIButton>(this.gameObject, "PlayerInfo/Left/Player_Icon_Button");
        playerIconButton.onClick.Add(new EventDelegate(this, "OnIconButton"));
        playerNickButton = GameUtility.FindDeepChild<UIButton>(this.gameObject, "PlayerInfo/Left/Player_Nick_Button");
        playerNickButton.onClick.Add(new EventDelegate(this, "OnNickButton"));
        playerNowLevel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "PlayerInfo/Right/Level_Now_Label");
        playerNextLevel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "PlayerInfo/Right/Level_Next_Label");
        playerLevelProgressBar = GameUtility.FindDeepChild<UIProgressBar>(this.gameObject, "PlayerInfo/Right/Level_Progress_Bar");
        playerLevel = GameUtility.FindDeepChild<UILabel>(playerLevelProgressBar.gameObject, "Label");
        printItem = GameUtility.FindDeepChild<UIItem>(this.gameObject, "Blueprint_Button");
        // Clicking the skill-book item opens the find window for the skill print part, wrapped in
        // an ItemUpgradeObj with 0 as its second value.
        UIEventListener.Get(printItem.gameObject).onClick = a =>
        {
            FindCompent window = UIManager.GetInstance().ShowWindow(WindowID.WindowID_FindCompent, null) as FindCompent;
            APP.ItemUpgradeObj obj =new APP.ItemUpgradeObj(AppConfig.g_pInfo.FindSinglePartment(IKartMaterial.PrefabTypeID_SkillPrint), 0);
            window.SetTypeCompent(obj);
        };
        skillList = GameUtility.FindDeepChild<UIList>(this.gameObject, "SkillInfo/Skill_Scroll_View");
        // Selection changes in the skill list move the highlight through UpdateSkillSelected.
        skillList.OnItemChanged += UpdateSkillSelected;
        skillTipLabel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "SkillInfo/Skill_Tip_Label");
        
        // Components come back in hierarchy order; index 0 drives UpdatePlayerInfo and index 1
        // drives UpdateSkillInfo, as wired below.
        toggles = transform.GetComponentsInChildren<UIToggle>();
        playerInfo = GameUtility.FindDeepChild(this.gameObject, "PlayerInfo").gameObject;
        skillInfo = GameUtility.FindDeepChild(this.gameObject, "SkillInfo").gameObject;

        toggles[0].onChange.Add(new EventDelegate(UpdatePlayerInfo));
        toggles[1].onChange.Add(new EventDelegate(UpdateSkillInfo));
    }

    /// <summary>
    /// Hides the overlay shown by ShowWindow; the guide runs only when the server reports it.
    /// </summary>
    void g_pInstance_onUpdateGuideStep(bool isGuideBack)
    {
        UIConnectionWaiting.hideConnectionWaiting();
        if (isGuideBack)
        {
            ShowGuide();
        }
    }

    public override void DestroyWindow()
    {
        
        base.DestroyWindow();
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
        Core.PlayAlphaAnimation(this.transform.gameObject);
        UITopBar.Instance.successCallBack = OnSuccess;
        UpdatePlayerInfo();
        UpdateSkillInfo();
        UpdatePrintInfo();
        StartCoroutine(RefreshTip());
        NetConnection.g_pInstance.onUpdateGuideStep += g_pInstance_onUpdateGuideStep;
        // The reply comes through onUpdateGuideStep, subscribed just above, which hides the
        // overlay shown next.
        NetConnection.g_pInstance.GetFromSrvGuideFlg();
        
        UIConnectionWaiting.showConnectionWaiting();
    }


    public override void HideWindow(System.Action action = null)
    {
        StopCoroutine(RefreshTip());
        UITopBar.Instance.successCallBack = null;
        NetConnection.g_pInstance.onUpdateGuideStep -= g_pInstance_onUpdateGuideStep;
        base.HideWindow(action);
    }

    private void OnIconButton()
    {
        UIManager.GetInstance().ShowWindow(WindowID.WindowID_PlayerAvatar, null);
    }

    private void OnNickButton()
    {
       UICode window = UIManager.GetInstance().ShowWindow(WindowID.WindowID_Code, null) as UICode;
       window.CodeType = CodeType.Nick;
    }

    private void OnBindButton()
    {
        UIToast.Instance.SetText(GlobalManager.Instance.TIP);
    }

    /// <summary>
    /// Resets every existing skill item before the list is resized and refilled.
    /// </summary>
    private void ClearData()
    {
        if (skillList.List == null)
        {
            return;
        }

        for (int i = 0; i < skillList.List.Count; i++)
        {
            var listItem = skillList.List[i] as UISkillListItem;
            listItem.InitData(null);
        }
    }

    private void UpdatePlayerInfo()
    {
        // Does nothing unless the player toggle is on, so the two update calls in ShowWindow
        // rebuild only the visible tab.
        if (toggles != null && toggles[0].value == true)
        {
            playerInfo.SetActive(true);
            skillInfo.SetActive(false);

            playerNickName.text = APP.AppConfig.g_pInfo.NickName;
            playerWinRate.text = APP.AppConfig.g_pInfo.WinRate;
            playerUserID.text = APP.AppConfig.g_pInfo.UserID;
            playerGameCount.text = APP.AppConfig.g_pInfo.EnterGameCount.ToString();
            playerCurrentLevel.text = APP.AppConfig.g_pInfo.PlayerLevel.ToString();
            // The icon ID is appended to the sprite prefix: ID 2 gives "c5OL_pp_tx2".
            playerIconButton.GetComponentInChildren<UISprite>().spriteName = "c5OL_pp_tx" +AppConfig.g_pInfo.nIconID ;
            int nowlevel = APP.AppConfig.g_pInfo.PlayerLevel;
            playerNowLevel.text = nowlevel.ToString();
            playerNextLevel.text = (nowlevel + 1).ToString();
            playerNextLevel.color = Color.black;
            int playerExp = APP.AppConfig.g_pInfo.PlayerExp;
            int upgradeExp = APP.AppConfig.g_pInfo.GetPlayerUpgradeExp();
            playerLevel.text = string.Format("{0}/{1}", playerExp, upgradeExp);
            // The 1.0f factor forces float division: 30 exp of 120 gives the label "30/120" and a
            // bar value of 0.25, where integer division would give 0.
            playerLevelProgressBar.value = 1.0f * playerExp / upgradeExp;
        }
    }

    private void UpdateSkillInfo()
    {
        if (toggles != null && toggles[1].value == true)
        {
            playerInfo.SetActive(false);
            skillInfo.SetActive(true);

            // Copies each player skill into a Skill entry, taking the name, icon and description
            // from its resource info.
            APP.PlayerSkill[] pSkills = APP.AppConfig.g_pInfo.m_pMySkills;
            Skill[] array = new Skill[5];

            for (int i = 0; i < pSkills.Length; i++)
            {
                array[i] = new Skill();
                APP.ResInfo pResInfo = pSkills[i].GetResInfo();
                array[i].labelName = pResInfo.strName;
                array[i].iconName = pResInfo.strResID;
                array[i].nSkillID = pSkills[i].TypeID;
                array[i].curLevel = pSkills[i].GetCurrentLevel();
                array[i].maxLevel = pSkills[i].GetMaxLevel();
                array[i].isLocked = pSkills[i].IsLocked();
                array[i].isUsed = pSkills[i].IsUsing();
                array[i].isUpgrad = pSkills[i].IsUpgradeable();

                array[i].currAttribute = pSkills[i].GetAttribute(0);
                array[i].nextAttribute = pSkills[i].GetAttribute(1);
                array[i].unLockLevel = pSkills[i].GetUnlockMinLevel();
                array[i].nFlag = pSkills[i].GetSkillType();
                array[i].info = pResInfo.strDescription;
                // print holds the target count of the skill's first enhance material.
                array[i].print = pSkills[i].GetEnhanceMaterialLst()[0].nTargetCnt;
            }

            // Old items are cleared before Count changes, then every item that is a skill item
            // receives the entry at its index.
            ClearData();
            skillList.Count = pSkills.Length;
            List<UIListItem> list = skillList.List;
            for (int i = 0; i < list.Count; i++)
            {
                UISkillListItem item = list[i] as UISkillListItem;
                if (item == null)
                {
                    continue;
                }
                item.InitData(array[i]);
            }
            // CurrIndex -1 means nothing is selected, so the first skill becomes the default
            // selection.
            if (skillList.CurrIndex == -1)
                skillList.CurrIndex = 0;
            skillList.Reposition();
        }
    }

    /// <summary>
    /// Shows the owned skill-book count in the print item's label.
    /// </summary>
    private void UpdatePrintInfo()
    {
        int skillPrintCnt = APP.AppConfig.g_pInfo.GetSkillPrintCnt();
        Item tempItem = new Item();
        tempItem.labelName = string.Format("拥有技能书：{0}", skillPrintCnt);
        tempItem.iconName = "car_olx_xinxi_fadajing";
        printItem.InitData(tempItem);
    }

    /// <summary>
    /// Enables the highlight sprite on the selected item and disables it on every other item.
    /// </summary>
    private void UpdateSkillSelected()
    {
        var listItem = skillList.CurrItem as UISkillListItem;
        for (int i = 0; i < skillList.Count; i++)
        {
            var listItem2 = skillList.List[i] as UISkillListItem;
            if (listItem2 == listItem)
            {
                listItem2.skillSelectedSprite.enabled = true;
            }
            else
            {
                listItem2.skillSelectedSprite.enabled = false;
            }
        }
    }

    /// <summary>
    /// Any reply refreshes all three panels. Only a skill-upgrade reply plays the equip effect on
    /// the selected skill, while the level-up effect plays for every reply when effect is assigned.
    /// </summary>
    private void OnSuccess(object sender, bool bOk, NetUpdateUICmd cmd, int nFlg, object pData)
    {
        UIConnectionWaiting.Instance.Hide("UIPlayerInfo OnSuccess");
        UpdatePlayerInfo();
        UpdateSkillInfo();
        UpdatePrintInfo();
        if (cmd == NetUpdateUICmd.Cmd_UpgradeSkill_Obj)
        {
            MonoSingleton<EffectManager>.instance.PlayEquipSuccess(skillList.CurrItem.transform,0,40,2.0f);
            
        }

        PlayLevelupSuccessEffect();
    }

    /// <summary>
    /// ContextMenu lets the effect be triggered from the inspector. The effect is shown, then
    /// waitClose hides it after 1.5 seconds.
    /// </summary>
    [ContextMenu("ShowEffect")]
    public void PlayLevelupSuccessEffect()
    {
        if (effect == null)
        {
            return;
        }
        
        effect.SetActive(true);
        StartCoroutine("waitClose");
    }

    IEnumerator waitClose()
    {
        yield return new WaitForSeconds(1.5f);
        effect.SetActive(false);
    }

    /// <summary>
    /// Cycles through the GlobalManager tips every three seconds, wrapping with the modulo: with
    /// three tips it shows 0, 1, 2, 0 and so on.
    /// </summary>
    IEnumerator RefreshTip()
    {
        int i = 0;
        string[] TIPS = GlobalManager.Instance.TIPS;
        while (true)
        {
            skillTipLabel.text = TIPS[i];
            i++;
            i %= TIPS.Length;
            yield return new WaitForSeconds(3.0f);
        }
    }

    void ShowGuide()
    {
        // If guide flag 8 is not set, the first skill-unlock teaching window opens and the method
        // stops there.
        if (APP.AppConfig.g_pInfo.IsFishGuideFlgExist(8) == false)
        {
            UIManager.GetInstance().ShowWindow(WindowID.WindowID_TeachSkillUnLock1, null);
            return;
        }

        if (APP.AppConfig.g_pInfo.IsFishGuideFlgExist(5) == false && APP.AppConfig.g_pInfo.IsAnySkillUpgradeable())
        {
            return;
        }
    }
    
}
