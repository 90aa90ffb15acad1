/*
 * Plays the car upgrade animation after an enhancement. It shows the selected kart's previous and
 * new attribute values, fills the level bar, and then counts each stat label up with its particle
 * effect. ShowWindow loads the attributes through InitCurrentCarInfo(-1) and then starts
 * IncreaseProperty, which reads the currAttr and nextAttr captured there, so that call must come
 * first. When counting ends, the panel is reloaded with offset 0, the window returns to the
 * previous one, and a guide window appears if guide flag 7 is not yet set.
 */
using System.Collections.Generic;
using System.Collections;
using APP;
using TinyFrameWork;
using UnityEngine;

/// <summary>
/// Car upgrade effect window.
/// </summary>
public class UICarupgradeEffct : UIBaseWindow
{
    private UISlider[] sliders;
    private UILabel[] nextPropertyLabels;
    private UILabel carNowLevel;
    private UILabel carNextLevel;
    private UIProgressBar carLevelProgressBar;
    /// <summary>
    /// Selected kart, reloaded on every InitCurrentCarInfo call.
    /// </summary>
    private KartInfo kartInfo;
    private int nCurrentLv;
    /// <summary>
    /// Start and end values of the count-up, taken from offsets current and current + 1.
    /// </summary>
    private APP.KartAttribute currAttr;
    private APP.KartAttribute nextAttr;

    private GameObject effect1;
    private GameObject effect_speed;
    private GameObject effect_acc;
    private GameObject effect_control;
    private GameObject effect_nitro;

    public override void InitWindowOnAwake()
    {
        windowID = WindowID.WindowID_CarupgradeEffect;
        base.InitWindowOnAwake();
        InitWindowData();

        // All sliders in the window, in hierarchy order; the first four are used as speed,
        // acceleration, control and nitro.
        sliders = transform.GetComponentsInChildren<UISlider>();
        // Labels under Blue_Sprite hold the next-level values, in the same four-stat order.
        nextPropertyLabels = GameUtility.FindDeepChild(gameObject, "Blue_Sprite").GetComponentsInChildren<UILabel>();
        carNowLevel = GameUtility.FindDeepChild<UILabel>(gameObject, "Level_Bg_Sprite/Level_Now_Label");
        carNextLevel = GameUtility.FindDeepChild<UILabel>(gameObject, "Level_Bg_Sprite/Level_Next_Label");
        carLevelProgressBar = GameUtility.FindDeepChild<UIProgressBar>(gameObject, "Level_Bg_Sprite/Level_Progress_Bar");
        effect1 = GameUtility.FindDeepChild(gameObject, "CheLiangShengJiEffect").gameObject;
        effect_speed = GameUtility.FindDeepChild(gameObject, "Effect_Speed").gameObject;
        effect_acc = GameUtility.FindDeepChild(gameObject, "Effect_Acc").gameObject;
        effect_control = GameUtility.FindDeepChild(gameObject, "Effect_Control").gameObject;
        effect_nitro = GameUtility.FindDeepChild(gameObject, "Effect_Nitro").gameObject;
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
        InitCurrentCarInfo(-1); // -1 为上一级
        // The level bar starts empty and is filled by the coroutine.
        carLevelProgressBar.value = 0;
        StartCoroutine(IncreaseProperty());
    }

    private void InitCurrentCarInfo(int current)
    {
        kartInfo = APP.AppConfig.g_pInfo.GetSelectedKartInfo();
        nCurrentLv = kartInfo.GetLevel();
        currAttr = kartInfo.GetAttribute(current);
        nextAttr = kartInfo.GetAttribute(current + 1);//-1  为上一级  0  当前
        carNowLevel.text = nCurrentLv.ToString();
        carNextLevel.text = (nCurrentLv + 1).ToString();
        // The next-level label and its child sprite stay black until the bar finishes filling and
        // turns them white.
        carNextLevel.color = Color.black;
        carNextLevel.GetComponentInChildren<UISprite>().color = Color.black;

        // Bar fill always uses the kart's current percentages whatever the offset; only the labels
        // follow currAttr and nextAttr.
        KartAttribute perAttr = kartInfo.GetAttribute_percent();
        sliders[0].value = perAttr.fAttr_mxspeed;
        sliders[1].value = perAttr.fAttr_accspeed;
        sliders[2].value = perAttr.fAttr_control;
        sliders[3].value = perAttr.fAttr_nitro;

        sliders[0].label.text = (int)currAttr.MaxSpeed_Dsp + "km/h";
        sliders[1].label.text = (int)currAttr.AcclSpeed_Dsp + "M/s²";
        sliders[2].label.text = (int)currAttr.TurnSpeed_Dsp + "Nm";
        sliders[3].label.text = (int)currAttr.RushSpeed_Dsp + "Nos";

        // These labels first show the end values; IncreaseProperty then overwrites them counting
        // up from the start values.
        nextPropertyLabels[0].text = (int)nextAttr.MaxSpeed_Dsp + "km/h";
        nextPropertyLabels[1].text = (int)nextAttr.AcclSpeed_Dsp + "M/s²";
        nextPropertyLabels[2].text = (int)nextAttr.TurnSpeed_Dsp + "Nm";
        nextPropertyLabels[3].text = (int)nextAttr.RushSpeed_Dsp + "Nos";
    }


    private IEnumerator IncreaseProperty()
    {

        // Counting works on ints truncated from the display values.
        int value = (int)currAttr.MaxSpeed_Dsp;
        int target = (int)nextAttr.MaxSpeed_Dsp;
        float percentage = 0f;

        // A one second pause comes before the burst effect and the level bar fill.
        yield return new WaitForSeconds(1.0f);
        MonoSingleton<EffectManager>.instance.PlayCarUpgradeEffect(effect1.transform, Vector3.zero, 1f);

        // Adds 0.1 per fixed update until the value passes 1, so the bar fills in about ten
        // physics steps.
        while (percentage <= 1f)
        {
            yield return new WaitForFixedUpdate();
            percentage += 0.1f;
            carLevelProgressBar.value = percentage;
        }

        carNextLevel.color = Color.white;
        carNextLevel.GetComponentInChildren<UISprite>().color = Color.white;

        yield return new WaitForSeconds(0.2f);

        effect_speed.SetActive(true);
        effect_speed.GetComponent<ParticleSystem>().Emit(1);
        // Each stat counts up by 5 per fixed update while below its target, e.g. 120 to 130 shows
        // 125 then 130; the loop is skipped if the target is not above the start.
        while (value < target)
        {
            yield return new WaitForFixedUpdate();
            value += 5;
            nextPropertyLabels[0].text = value + "km/h";
        }

        // Each following stat reuses value and target and starts its own particle effect before
        // counting.
        value = (int)currAttr.AcclSpeed_Dsp;
        target = (int)nextAttr.AcclSpeed_Dsp;

        effect_acc.SetActive(true);
        effect_acc.GetComponent<ParticleSystem>().Emit(1);
        while (value < target)
        {
            yield return new WaitForFixedUpdate();
            value += 5;
            nextPropertyLabels[1].text = value + "M/s²";
        }

        value = (int)currAttr.TurnSpeed_Dsp;
        target = (int)nextAttr.TurnSpeed_Dsp;

        effect_control.SetActive(true);
        effect_control.GetComponent<ParticleSystem>().Emit(1);
        while (value < target)
        {
            yield return new WaitForFixedUpdate();
            value += 5;
            nextPropertyLabels[2].text = value + "Nm";
        }

        value = (int)currAttr.RushSpeed_Dsp;
        target = (int)nextAttr.RushSpeed_Dsp;

        effect_nitro.SetActive(true);
        effect_nitro.GetComponent<ParticleSystem>().Emit(1);

        while (value < target)
        {
            yield return new WaitForFixedUpdate();
            value += 5;
            nextPropertyLabels[3].text = value + "Nos";
        }

        // After a one second hold, the panel is reloaded with offset 0 and the window returns to
        // the previous one.
        yield return new WaitForSeconds(1.0f);
        InitCurrentCarInfo(0);
        UIManager.GetInstance().ReturnWindow();

        //因为强化按钮状态发生了改变 检测新手指引标示优先级要高
        if (!AppConfig.g_pInfo.IsFishGuideFlgExist(7))
        {
            UITeachUpgradeCar2 window1 = UIManager.GetInstance().ShowWindow(WindowID.WindowID_TeachUpgradeCar2) as UITeachUpgradeCar2;
            window1.SetScoreLabel(AppConfig.g_pInfo.GetSelectedKartInfo().CalcCompetition().ToString());
            window1.SetContent("车辆【综合评分】提升了！");


            // The flag is sent as soon as the guide opens, not when its button is pressed.
            NetConnection.g_pInstance.SetToSrvGuideFlg(7);
            window1.SetBtnCallBack((go) =>
            {
                UIManager.GetInstance().HideWindow(WindowID.WindowID_TeachUpgradeCar2);

            });
        }


    }

}
