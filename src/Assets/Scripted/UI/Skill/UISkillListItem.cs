/*
 * Binds one Skill item to a list row and drives its upgrade and equip controls. Awake resolves
 * every child widget by name once and wires the toggle and upgrade button, so InitData relies on
 * those widgets already being found. InitData switches the row between two views. The locked view
 * shows the unlock level. The unlocked view fills the description from a per-skill format string,
 * the current and next level and the book cost. The upgrade button checks the skill's isUpgrad
 * code before sending a request and playing a timed effect, and the toggle sends an equip request
 * only while it is on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UISkillListItem : UIListItem
{
    UISprite skillBgSprite;
    public UISprite skillSelectedSprite;

    /// <summary>
    /// 技能锁定状态
    /// </summary>
    UISprite skillLockedSprite;
    UILabel skillLockedLabel;

    /// <summary>
    /// 解锁状态
    /// </summary>
    GameObject skillUnlocked;
    UIButton skillUpgradeButton;
    UIReddot redDotSprite;
    UIToggle skillUseButton;
    UILabel skillInfoLabel;
    UILabel skillCountLabel;

    UILabel skillNowLevel;
    UILabel skillNextLevel;

    UISprite skillUpgradeEffect;
    UILabel contentLabel;

    /// <summary>
    /// Set only by InitData; OnUpgradeButton and OnSkillUseButton read it, so they depend on
    /// InitData having stored a Skill first.
    /// </summary>
    Skill skillData;
    /// <summary>
    /// Assigned outside this class; when it is null, PlayLevelupSuccessEffect returns without doing
    /// anything.
    /// </summary>
    public GameObject effect;

    public Skill SkillData
    {
        get { return skillData; }
    }
    public override void Awake()
    {
        base.Awake();

        // The background sprite is searched under IconSprite's object, not the row root, so
        // IconSprite must already be non-null when this runs after base.Awake.
        skillBgSprite = TinyFrameWork.GameUtility.FindDeepChild<UISprite>(IconSprite.gameObject, "Sprite");
        skillSelectedSprite = TinyFrameWork.GameUtility.FindDeepChild<UISprite>(gameObject, "Selected_Sprite");
        skillInfoLabel = TinyFrameWork.GameUtility.FindDeepChild<UILabel>(gameObject, "Info_Label");

        skillLockedSprite = TinyFrameWork.GameUtility.FindDeepChild<UISprite>(gameObject, "Locked_Sprite");
        // Searched under the locked sprite only, so the name "Label" just has to be unique beneath
        // it.
        skillLockedLabel = TinyFrameWork.GameUtility.FindDeepChild<UILabel>(skillLockedSprite.gameObject, "Label");

        skillUnlocked = TinyFrameWork.GameUtility.FindDeepChild(gameObject, "Unlocked").gameObject;
        skillUseButton = TinyFrameWork.GameUtility.FindDeepChild<UIToggle>(skillUnlocked, "Skill_Use_Toggle");
        skillUseButton.onChange.Add(new EventDelegate(OnSkillUseButton));

        skillUpgradeButton = TinyFrameWork.GameUtility.FindDeepChild<UIButton>(skillUnlocked, "Upgrade_Button");
        // Clearing first leaves this as the button's only click handler, dropping any set on the
        // prefab.
        skillUpgradeButton.onClick.Clear();
        // NGUI binds this delegate to the private method by its name string, so renaming
        // OnUpgradeButton breaks the click without a compile error.
        skillUpgradeButton.onClick.Add(new EventDelegate(this, "OnUpgradeButton"));

        redDotSprite = skillUpgradeButton.GetComponent<UIReddot>();
        contentLabel = TinyFrameWork.GameUtility.FindDeepChild<UILabel>(skillUnlocked, "Content_Label");

        skillNowLevel = TinyFrameWork.GameUtility.FindDeepChild<UILabel>(gameObject, "Level_Now_Label");
        skillNextLevel = TinyFrameWork.GameUtility.FindDeepChild<UILabel>(gameObject, "Level_Next_Label");

        skillUpgradeEffect = TinyFrameWork.GameUtility.FindDeepChild<UISprite>(gameObject, "Level_Sprite");
        skillCountLabel = TinyFrameWork.GameUtility.FindDeepChild<UILabel>(gameObject, "Skill_Count_Label");
    }

    public override void InitData(Item data)
    {
        base.InitData(data);
        // For null data the base still runs, but every widget keeps the state from the previous
        // bind.
        if (data == null)
            return;

        this.skillData = data as Skill;

        skillInfoLabel.text = skillData.info;

        bool isLocked = skillData.isLocked;
        if (isLocked == false)
        {
            NGUITools.SetActive(skillLockedSprite.gameObject, false);
            NGUITools.SetActive(skillUnlocked, true);

            IconSprite.color = Color.white;
            skillBgSprite.color = Color.yellow;

            // In NGUI, group 0 means no radio group. A nonzero nFlag puts the toggle in group 2,
            // where only one toggle can be on at a time.
            skillUseButton.group = (skillData.nFlag == 0) ? 0 : 2;
            skillUseButton.value = (skillData.nFlag == 0);
            skillUseButton.value = skillData.isUsed;

            int upgradCode = skillData.isUpgrad;
            // Only code -1 lights the red dot and tints the button white; any other code tints it
            // black.
            redDotSprite.RedDot.enabled = (upgradCode == -1 ? true : false);
            skillUpgradeButton.defaultColor = (upgradCode == -1 ? Color.white : Color.black);
            // Hover and pressed copy the default tint, so the button keeps one colour in every
            // state.
            skillUpgradeButton.hover = skillUpgradeButton.pressed = skillUpgradeButton.defaultColor;

            // Skill IDs are 1-based here: ID 1 reads skillInfo[0], ID 5 reads skillInfo[4].
            var info = GlobalManager.Instance.skillInfo[skillData.nSkillID - 1];
            switch (skillData.nSkillID)
            {
                // IDs 1 and 3 fill two placeholders with the current and next attribute as
                // percentages, e.g. 0.05 becomes 5.
                case 1:
                case 3:
                    {
                        contentLabel.text = string.Format(info, skillData.currAttribute * 100, skillData.nextAttribute * 100);
                    }
                    break;
                case 2:
                case 4:
                    {
                        // Worked example at curLevel 50: (50/50)^0.045 × 13 = 13, 50^0.62 ≈ 11.31,
                        // so the text is "1.7". At level 0 both powers are 0, giving "0.0". The
                        // next value repeats this with curLevel + 1.
                        var currCount = (Mathf.Pow(skillData.curLevel / 50f, 0.045f) * 13 - Mathf.Pow(skillData.curLevel, 0.62f)).ToString("F1");
                        var nextCount = (Mathf.Pow((skillData.curLevel + 1) / 50f, 0.045f) * 13 - Mathf.Pow((skillData.curLevel + 1), 0.62f)).ToString("F1");
                        // The attribute times 1000, e.g. 0.002 gives 2, fills placeholders {4} and
                        // {5} after the counts and percentages.
                        var currValue = 1000f * skillData.currAttribute;
                        var nextValue = 1000f * skillData.nextAttribute;
                        contentLabel.text = string.Format(info, currCount, nextCount, skillData.currAttribute * 100, skillData.nextAttribute * 100, currValue, nextValue);
                    }
                    break;
                case 5:
                    {
                        // The same current/next percentage pair is passed four times, so this
                        // skill's format string may use any of {0} to {7}.
                        contentLabel.text = string.Format(info, skillData.currAttribute * 100, skillData.nextAttribute * 100, skillData.currAttribute * 100, skillData.nextAttribute * 100, skillData.currAttribute * 100, skillData.nextAttribute * 100, skillData.currAttribute * 100, skillData.nextAttribute * 100);
                    }
                    break;
                // Any other ID leaves contentLabel holding the text from the previous bind.
                default:
                    break;
            }

            int nowLevel = skillData.curLevel;
            skillNowLevel.text = nowLevel.ToString();
            skillNextLevel.text = (nowLevel + 1).ToString();

            // Reads "skill books consumed: {print}".
            skillCountLabel.text = string.Format("消耗技能书：{0}", skillData.print);
        }
        else
        {
            NGUITools.SetActive(skillLockedSprite.gameObject, true);
            NGUITools.SetActive(skillUnlocked, false);

            // The locked colours are the reverse of the unlocked ones: black icon, white
            // background.
            IconSprite.color = Color.black;
            skillBgSprite.color = Color.white;
            // Reads "unlocks at level {0}"; OnUpgradeButton reuses this text as its toast.
            skillLockedLabel.text = string.Format("{0}级解锁", skillData.unLockLevel);
        }
    }

    /// <summary>
    /// 技能升级
    /// </summary>
    void OnUpgradeButton()
    {
        // The checks run in order: locked first, then isUpgrad codes 0 to 3. Those show "not
        // unlocked", "already max level", "player level too low" and "not enough skill books". Any
        // other code, such as -1, sends the upgrade request.
        if (skillData.isLocked)
        {
            UIToast.Instance.SetText(skillLockedLabel.text);
        }
        else if (skillData.isUpgrad == 0)
        {
            UIToast.Instance.SetText("未解锁！");
        }
        else if (skillData.isUpgrad == 1)
        {
            UIToast.Instance.SetText("已达最大级！");
        }
        else if (skillData.isUpgrad == 2)
        {
            UIToast.Instance.SetText("玩家等级不足！");
        }
        else if (skillData.isUpgrad == 3)
        {
            UIToast.Instance.SetText("技能书不足！");
        }
        else
        {
            NetConnection.g_pInstance.UpgradeSkill(skillData.nSkillID);
            // The effect plays as soon as the request is sent, without waiting for a server reply.
            PlayLevelupSuccessEffect();
        }
    }

    /// <summary>
    /// Lets the effect be triggered from the component's context menu in the editor.
    /// </summary>
    [ContextMenu("ShowEffect")]
    public void PlayLevelupSuccessEffect()
    {
        if (effect == null)
            return;

        effect.SetActive(true);
        // Started by its name string, so the coroutine must keep the name waitClose.
        StartCoroutine("waitClose");
    }

    private IEnumerator waitClose()
    {
        // Each play starts its own 1.5 s timer. A second play within that time is hidden when the
        // first timer ends.
        yield return new WaitForSeconds(1.5f);
        effect.SetActive(false);
    }

    public void OnSkillUseButton()
    {
        if (skillUseButton.value)
        {
            // The waiting overlay is keyed by this name and stays up until other code hides it.
            UIConnectionWaiting.Instance.Show("OnSkillUseButton");
            NetConnection.g_pInstance.EquipSkill(skillData.nSkillID);
        }
    }
}
