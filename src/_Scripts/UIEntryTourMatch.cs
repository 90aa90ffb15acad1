/*
 * Drives the tour-match entry window, which has six tour buttons plus buttons for the score and
 * reward windows. On show, it asks the server for the unlock state and fetches the player's
 * leaderboard score into myScore. An onTourMatchUnlock event names a match id, and ShowEffect
 * turns that id into a list index. That index decides which button is highlighted, where the
 * unlock marker sits and which point groups are revealed. Clicking the highlighted button stores
 * its index in tourIndex and sends an entry-condition request. The reply, arriving through
 * onUpdateEnterCondition, either opens the entry window or explains the refusal, and both reply
 * handlers depend on tourIndex having been set first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TinyFrameWork;
using APP;
using UnityEngine;

public class UIEntryTourMatch : UIBaseWindow
{
    GameObject closeButton;
    GameObject scoreButton;
    GameObject rewardButton;
    GameObject tourButton1;
    GameObject tourButton2;
    GameObject tourButton3;
    GameObject tourButton4;
    GameObject tourButton5;
    GameObject tourButton6;
    GameObject unlockSprite;
    UISprite tour1Effect;
    UISprite tour1Effect2;
    UISprite tour1Effect3;
    UISprite tour2Effect;
    UISprite tour2Effect2;
    UISprite tour2Effect3;
    UISprite tour3Effect;
    UISprite tour3Effect2;
    UISprite tour3Effect3;
    UISprite tour4Effect;
    UISprite tour4Effect2;
    UISprite tour4Effect3;
    UISprite tour5Effect;
    UISprite tour5Effect2;
    UISprite tour5Effect3;
    UISprite tour6Effect;
    UISprite tour6Effect2;
    UISprite tour6Effect3;
    GameObject entrySuccessSprite;
    UILabel reward1Label;
    UILabel reward2Label;
    UISprite reward1Sprite;
    UISprite reward2Sprite;
    UILabel tipLabel;
    /// <summary>
    /// Id of the match named by the last unlock event; ShowUnlock looks up its reward data by this
    /// id.
    /// </summary>
    string tourMatchId;
    [HideInInspector]
    public GameObject[] points1;
    [HideInInspector]
    public GameObject[] points2;
    [HideInInspector]
    public GameObject[] points3;
    [HideInInspector]
    public GameObject[] points4;
    [HideInInspector]
    public GameObject[] points5;
    /// <summary>
    /// Index into tourMatchList of the tour last clicked for entry; a tour button sets it before
    /// its request, and both server reply handlers read it.
    /// </summary>
    int tourIndex;
    /// <summary>
    /// Player's leaderboard score, written only by InitSelfData after ShowWindow's request returns;
    /// it is 0 on first show until then.
    /// </summary>
    int myScore;

    public override void InitWindowOnAwake()
    {
        windowID = WindowID.WindowID_TourMatch;
        base.InitWindowOnAwake();
        InitWindowData();

        closeButton = transform.FindChild("BtnClose").gameObject;
        scoreButton = transform.FindChild("BtnScore").gameObject;
        rewardButton = transform.FindChild("BtnReward").gameObject;
        tourButton1 = transform.FindChild("BtnTour1").gameObject;
        tourButton2 = transform.FindChild("BtnTour2").gameObject;
        tourButton3 = transform.FindChild("BtnTour3").gameObject;
        tourButton4 = transform.FindChild("BtnTour4").gameObject;
        tourButton5 = transform.FindChild("BtnTour5").gameObject;
        tourButton6 = transform.FindChild("BtnTour6").gameObject;

        // Each tour button has three effect sprites, which ShowEffect switches between their _1
        // and _2 images.
        unlockSprite = GameUtility.FindDeepChild(gameObject, "SpriteUnlock").gameObject;
        tour1Effect = GameUtility.FindDeepChild<UISprite>(tourButton1, "sanjiao");
        tour1Effect2 = GameUtility.FindDeepChild<UISprite>(tourButton1, "xunh");
        tour1Effect3 = GameUtility.FindDeepChild<UISprite>(tourButton1, "xunh1");
        tour2Effect = GameUtility.FindDeepChild<UISprite>(tourButton2, "sanjiao");
        tour2Effect2 = GameUtility.FindDeepChild<UISprite>(tourButton2, "xunh");
        tour2Effect3 = GameUtility.FindDeepChild<UISprite>(tourButton2, "xunh1");
        tour3Effect = GameUtility.FindDeepChild<UISprite>(tourButton3, "sanjiao");
        tour3Effect2 = GameUtility.FindDeepChild<UISprite>(tourButton3, "xunh");
        tour3Effect3 = GameUtility.FindDeepChild<UISprite>(tourButton3, "xunh1");
        tour4Effect = GameUtility.FindDeepChild<UISprite>(tourButton4, "sanjiao");
        tour4Effect2 = GameUtility.FindDeepChild<UISprite>(tourButton4, "xunh");
        tour4Effect3 = GameUtility.FindDeepChild<UISprite>(tourButton4, "xunh1");
        tour5Effect = GameUtility.FindDeepChild<UISprite>(tourButton5, "sanjiao");
        tour5Effect2 = GameUtility.FindDeepChild<UISprite>(tourButton5, "xunh");
        tour5Effect3 = GameUtility.FindDeepChild<UISprite>(tourButton5, "xunh1");
        tour6Effect = GameUtility.FindDeepChild<UISprite>(tourButton6, "sanjiao");
        tour6Effect2 = GameUtility.FindDeepChild<UISprite>(tourButton6, "xunh");
        tour6Effect3 = GameUtility.FindDeepChild<UISprite>(tourButton6, "xunh1");

        entrySuccessSprite = transform.FindChild("EntrySuccess").gameObject;
        reward1Label = GameUtility.FindDeepChild<UILabel>(entrySuccessSprite, "Num_Label");
        reward2Label = GameUtility.FindDeepChild<UILabel>(entrySuccessSprite, "Num_Label2");
        reward1Sprite = GameUtility.FindDeepChild<UISprite>(entrySuccessSprite, "Icon_Sprite");
        reward2Sprite = GameUtility.FindDeepChild<UISprite>(entrySuccessSprite, "Icon_Sprite2");
        tipLabel = GameUtility.FindDeepChild<UILabel>(entrySuccessSprite, "LabelTip");
        // The unlock reward panel starts hidden; ShowUnlock shows it for one second.
        entrySuccessSprite.SetActive(false);

        UIEventListener.Get(closeButton).onClick = (GameObject a) =>
        {
            UIManager.GetInstance().HideWindow(windowID);
        };
        UIEventListener.Get(scoreButton).onClick = (GameObject a) =>
        {
            UIManager.GetInstance().ShowWindow(WindowID.WindowID_EntryScore);
        };
        UIEventListener.Get(rewardButton).onClick = (GameObject a) =>
        {
            // The reward window is shown first so that InitEntryTourRewardData runs on the
            // instance the manager returns.
            var ui = UIManager.GetInstance().ShowWindow(WindowID.WindowID_EntryReward) as UIEntryReward;
            ui.InitEntryTourRewardData();
        };
        // All six tour handlers follow the same rule. ResetTween gives the highlighted tour a
        // sprite name ending in 0 and the others one ending in 1, so a name containing 0 sends an
        // entry request for that tour. Otherwise a toast either states the tour's required score,
        // when myScore is below it, or says the tour cannot be challenged again.
        UIEventListener.Get(tourButton1).onClick = (GameObject a) =>
        {
            string spriteName = tourButton1.GetComponent<UISprite>().spriteName;
            if (spriteName.Contains("0"))
            {
                // Set before the request so the reply handlers read this tour's data.
                tourIndex = 0;
                NetConnection.g_pInstance.RequestSrvForEnterCondition(AppConfig.g_pInfo.tourMatchList[tourIndex].Id);
            }
            else
            {
                // IntegralConstraint is stored as text, and int.Parse throws FormatException if it
                // is not a plain integer. Example: a constraint of "500" with myScore 320 shows
                // the required-score toast; with myScore 600 it shows the repeat-challenge toast.
                int score = int.Parse(AppConfig.g_pInfo.tourMatchList[0].IntegralConstraint);
                if (myScore < score)
                {
                    string tip = string.Format("需 {0}积分方可进入", score);
                    UIToast.Instance.SetText(tip);
                }
                else
                {
                    UIToast.Instance.SetText("您不能重复挑战！");
                }
            }
        };
        UIEventListener.Get(tourButton2).onClick = (GameObject a) =>
        {
            string spriteName = tourButton2.GetComponent<UIButton>().normalSprite;
            if (spriteName.Contains("0"))
            {
                tourIndex = 1;
                NetConnection.g_pInstance.RequestSrvForEnterCondition(AppConfig.g_pInfo.tourMatchList[tourIndex].Id);
            }
            else
            {
                int score = int.Parse(AppConfig.g_pInfo.tourMatchList[1].IntegralConstraint);
                if (myScore < score)
                {
                    string tip = string.Format("需 {0}积分方可进入", score);
                    UIToast.Instance.SetText(tip);
                }
                else
                {
                    UIToast.Instance.SetText("您不能重复挑战！");
                }
            }
        };
        UIEventListener.Get(tourButton3).onClick = (GameObject a) =>
        {
            string spriteName = tourButton3.GetComponent<UISprite>().spriteName;
            if (spriteName.Contains("0"))
            {
                tourIndex = 2;
                NetConnection.g_pInstance.RequestSrvForEnterCondition(AppConfig.g_pInfo.tourMatchList[tourIndex].Id);
            }
            else
            {
                int score = int.Parse(AppConfig.g_pInfo.tourMatchList[2].IntegralConstraint);
                if (myScore < score)
                {
                    string tip = string.Format("需 {0}积分方可进入", score);
                    UIToast.Instance.SetText(tip);
                }
                else
                {
                    UIToast.Instance.SetText("您不能重复挑战！");
                }
            }
        };
        UIEventListener.Get(tourButton4).onClick = (GameObject a) =>
        {
            string spriteName = tourButton4.GetComponent<UISprite>().spriteName;
            if (spriteName.Contains("0"))
            {
                tourIndex = 3;
                NetConnection.g_pInstance.RequestSrvForEnterCondition(AppConfig.g_pInfo.tourMatchList[tourIndex].Id);
            }
            else
            {
                int score = int.Parse(AppConfig.g_pInfo.tourMatchList[3].IntegralConstraint);
                if (myScore < score)
                {
                    string tip = string.Format("需 {0}积分方可进入", score);
                    UIToast.Instance.SetText(tip);
                }
                else
                {
                    UIToast.Instance.SetText("您不能重复挑战！");
                }
            }
        };
        UIEventListener.Get(tourButton5).onClick = (GameObject a) =>
        {
            string spriteName = tourButton5.GetComponent<UISprite>().spriteName;
            if (spriteName.Contains("0"))
            {
                tourIndex = 4;
                NetConnection.g_pInstance.RequestSrvForEnterCondition(AppConfig.g_pInfo.tourMatchList[tourIndex].Id);
            }
            else
            {
                int score = int.Parse(AppConfig.g_pInfo.tourMatchList[4].IntegralConstraint);
                if (myScore < score)
                {
                    string tip = string.Format("需 {0}积分方可进入", score);
                    UIToast.Instance.SetText(tip);
                }
                else
                {
                    UIToast.Instance.SetText("您不能重复挑战！");
                }
            }
        };
        UIEventListener.Get(tourButton6).onClick = (GameObject a) =>
        {
            string spriteName = tourButton6.GetComponent<UISprite>().spriteName;
            if (spriteName.Contains("0"))
            {
                tourIndex = 5; ;
                NetConnection.g_pInstance.RequestSrvForEnterCondition(AppConfig.g_pInfo.tourMatchList[tourIndex].Id);
            }
            else
            {
                int score = int.Parse(AppConfig.g_pInfo.tourMatchList[5].IntegralConstraint);
                if (myScore < score)
                {
                    string tip = string.Format("需 {0}积分方可进入", score);
                    UIToast.Instance.SetText(tip);
                }
                else
                {
                    UIToast.Instance.SetText("您不能重复挑战！");
                }
            }
        };

        // Subscribed once for the window's lifetime and removed in OnDestroy, unlike
        // onUpdateEnterCondition, which follows OnEnable and OnDisable.
        NetConnection.g_pInstance.onTourMatchUnlock += G_pInstance_onTourMatchUnlock;
    }

    void OnEnable()
    {
        // Each enable replaces the top bar's single success callback with OnSuccess and subscribes
        // to entry replies. OnDisable undoes both, so handlers do not stack up across repeated
        // shows.
        UITopBar.Instance.successCallBack = OnSuccess;
        NetConnection.g_pInstance.onUpdateEnterCondition += g_pInstance_onUpdateEnterCondition;
    }

    void OnDisable()
    {
        UITopBar.Instance.successCallBack = null;
        // Guards against NetConnection.g_pInstance being null when this runs.
        if (NetConnection.g_pInstance != null)
        {
            NetConnection.g_pInstance.onUpdateEnterCondition -= g_pInstance_onUpdateEnterCondition;
        }
    }

    /// <summary>
    /// Receives top-bar results and always closes the waiting indicator first. A successful kart
    /// unlock or purchase shows a toast. Any failure runs the coin check against the entry fee of
    /// the tour at tourIndex, whichever command failed.
    /// </summary>
    void OnSuccess(object sender, bool bOk, NetUpdateUICmd cmd, int nFlg, object pData)
    {
        UIConnectionWaiting.hideConnectionWaiting();
        if (bOk)
        {
            if (cmd == NetUpdateUICmd.Cmd_UnlockKart_Kart || cmd == NetUpdateUICmd.Cmd_BuyKart_Kart)
            {
                UIToast.Instance.SetText("购买成功！");
            }
        }
        else
        {
            NetConnection.g_pInstance.IsMoneyEnough(new IDCntPair(IKartMaterial.PrefabTypeID_Coin, int.Parse(AppConfig.g_pInfo.tourMatchList[tourIndex].EntryConsumption)), "金币不足", "", 0);
        }
    }

    /// <summary>
    /// Handles the entry-condition reply for the tour at tourIndex. On entry, it opens the entry
    /// window with that tour's data. Otherwise the code picks the response: 1003 runs the coin
    /// check against the entry fee, 1004 shows the level requirement in a message box, 1005 lists
    /// the allowed karts with a buy button, and any other code toasts the server's message.
    /// </summary>
    void g_pInstance_onUpdateEnterCondition(bool isEnter, string errorMsg, int code)
    {
        UIConnectionWaiting.hideConnectionWaiting();
        // Indexed by tourIndex, so this reply is matched to the last tour button clicked.
        TourMatchData rewardData = AppConfig.g_pInfo.tourMatchList[tourIndex];
        if (isEnter)
        {
            if (rewardData != null)
            {
                var ui = UIManager.GetInstance().ShowWindow(WindowID.WindowID_Entry) as UIEntry;
                ui.InitEntryData(rewardData);
            }
        }
        else if (code == 1003)
        {
            NetConnection.g_pInstance.IsMoneyEnough(new IDCntPair(IKartMaterial.PrefabTypeID_Coin, int.Parse(rewardData.EntryConsumption)), "金币不足", "", 0);
        }
        else if (code == 1004)
        {
            string showInfo = string.Format("需要等级达到{0}级方可进入哦！", rewardData.LevelLimits);
            string leftBtnText = "确定";
            UIManager.GetInstance().ShowMessageBox(showInfo, "等级限制", WindowID.WindowID_UICommonMessageBox, leftBtnText, (GameObject obj) =>
            {
                UIManager.GetInstance().HideWindow(WindowID.WindowID_UICommonMessageBox);
            });
        }
        else if (code == 1005)
        {
            // Joins the kart names with 、 between them and nothing after the last one; for
            // example, restrictions ["101","102"] give name(101)、name(102).
            System.Text.StringBuilder pKartNames = new System.Text.StringBuilder(256);
            for (int i = 0; i < rewardData.VehicleRestriction.Length; i++)
            {
                if (i < rewardData.VehicleRestriction.Length - 1)
                {
                    pKartNames.Append(AppConfig.g_pInfo.GetCarName(int.Parse(rewardData.VehicleRestriction[i])));
                    pKartNames.Append("、");
                }
                else
                {
                    pKartNames.Append(AppConfig.g_pInfo.GetCarName(int.Parse(rewardData.VehicleRestriction[i])));
                }
            }
            string showInfo = string.Format("仅限{0}进入哦！", pKartNames);
            string leftBtnText = "立即购买";
            // The dialog's button closes it and buys only the first listed kart, and only if that
            // kart is still locked.
            UIManager.GetInstance().ShowMessageBox(showInfo, "进入限制", WindowID.WindowID_UICommonMessageBox, leftBtnText, (GameObject obj) =>
            {
                UIManager.GetInstance().HideWindow(WindowID.WindowID_UICommonMessageBox);
                KartInfo kart = AppConfig.g_pInfo.FindKartById(int.Parse(rewardData.VehicleRestriction[0]));
                if (kart.IsLocked())
                {
                    NetConnection.g_pInstance.BuyKart(kart);
                }
            });
        }
        else
        {
            UIToast.Instance.SetText(errorMsg);
        }
    }

    /// <summary>
    /// Clears the top-bar callback and removes both event handlers, so the connection keeps no
    /// references to this window after it is destroyed.
    /// </summary>
    void OnDestroy()
    {
        UITopBar.Instance.successCallBack = null;
        if (NetConnection.g_pInstance != null)
        {
            NetConnection.g_pInstance.onTourMatchUnlock -= G_pInstance_onTourMatchUnlock;
            NetConnection.g_pInstance.onUpdateEnterCondition -= g_pInstance_onUpdateEnterCondition;
        }
    }

    /// <summary>
    /// Records the match id, shows the unlock reward panel when unlock is true, and highlights the
    /// tour with that id. If no tour has the id, Find returns null and IndexOf gives -1. ShowEffect
    /// then leaves every button unhighlighted and puts the unlock marker over the first button.
    /// </summary>
    void G_pInstance_onTourMatchUnlock(int score, string matchId, bool unlock)
    {
        // Must be stored before ShowUnlock starts, because that coroutine runs up to its first
        // wait immediately and looks the match up by this field.
        tourMatchId = matchId;
        if (unlock)
        {
            StartCoroutine(ShowUnlock());
        }
        var data = AppConfig.g_pInfo.tourMatchList.Find((TourMatchData match) =>
        {
            return match.Id == tourMatchId;
        });
        int index = AppConfig.g_pInfo.tourMatchList.IndexOf(data);
        ShowEffect(index);
    }

    /// <summary>
    /// Opens as a popup that leaves other windows as they are and adds no collider.
    /// </summary>
    public override void InitWindowData()
    {
        base.InitWindowData();
        windowData.windowType = UIWindowType.PopUp;
        windowData.showMode = UIWindowShowMode.DoNothing;
        windowData.colliderMode = UIWindowColliderMode.None;
    }

    public override void ShowWindow()
    {
        base.ShowWindow();
        Core.PlayAlphaAnimation(transform.gameObject);

        // Both calls start server work; myScore changes only when InitSelfData is called back.
        NetConnection.g_pInstance.RequestSrvForUnlockXunhuisai();
        AppConfig.g_pInfo.GetTopLstPlayer_Score(InitSelfData);
    }

    void InitSelfData(TopLstRecord self, string error)
    {
        // Only the score is used; the error argument is ignored.
        myScore = self.nScore;
    }

    /// <summary>
    /// Activates the points in order, waiting 0.25 s before each, so four points appear at 0.25,
    /// 0.5, 0.75 and 1.0 s. Nothing is hidden here, so points that are already active stay on.
    /// </summary>
    IEnumerator DelayShowPoint(GameObject[] points)
    {
        for (int i = 0; i < points.Length; i++)
        {
            yield return new WaitForSeconds(0.25f);
            points[i].SetActive(true);
        }
    }

    /// <summary>
    /// Makes the tour at index the highlighted one. It starts that tour's point group, moves the
    /// unlock marker above its button and enables only its button's tweens and active sprites. Its
    /// three effect sprites get the _2 images and every other button's get _1. Any index outside 0
    /// to 5 highlights nothing.
    /// </summary>
    void ShowEffect(int index)
    {
        if (index == 0)
        {
        }
        else if (index == 1)
        {
            StartCoroutine(DelayShowPoint(points1));
        }
        else if (index == 2)
        {
            StartCoroutine(DelayShowPoint(points2));
        }
        else if (index == 3)
        {
            StartCoroutine(DelayShowPoint(points3));
        }
        else if (index == 4)
        {
            StartCoroutine(DelayShowPoint(points4));
        }
        else if (index == 5)
        {
            StartCoroutine(DelayShowPoint(points5));
        }

        GameObject[] tourButtons = { tourButton1, tourButton2, tourButton3, tourButton4, tourButton5, tourButton6 };
        // Out-of-range indices fall back to the first button, so the marker always has a position.
        GameObject unlockButton = index >= 0 && index < tourButtons.Length ? tourButtons[index] : tourButton1;
        // The marker sits 58 units above the button in local space; a button at (100, -20, 0) puts
        // it at (100, 38, 0).
        unlockSprite.transform.localPosition = unlockButton.transform.localPosition + Vector3.up * 58f;

        ResetTween(tourButton1, index == 0);
        ResetTween(tourButton2, index == 1);
        ResetTween(tourButton3, index == 2);
        ResetTween(tourButton4, index == 3);
        ResetTween(tourButton5, index == 4);
        ResetTween(tourButton6, index == 5);

        // Suffix 2 marks the active tour's effect images, 1 the rest.
        tour1Effect.spriteName = string.Format("car_olx_chengshi_quan1_{0}", index == 0 ? 2 : 1);
        tour1Effect2.spriteName = string.Format("car_olx_chengshi_quan3_{0}", index == 0 ? 2 : 1);
        tour1Effect3.spriteName = string.Format("car_olx_chengshi_quan2_{0}", index == 0 ? 2 : 1);

        tour2Effect.spriteName = string.Format("car_olx_chengshi_quan1_{0}", index == 1 ? 2 : 1);
        tour2Effect2.spriteName = string.Format("car_olx_chengshi_quan3_{0}", index == 1 ? 2 : 1);
        tour2Effect3.spriteName = string.Format("car_olx_chengshi_quan2_{0}", index == 1 ? 2 : 1);

        tour3Effect.spriteName = string.Format("car_olx_chengshi_quan1_{0}", index == 2 ? 2 : 1);
        tour3Effect2.spriteName = string.Format("car_olx_chengshi_quan3_{0}", index == 2 ? 2 : 1);
        tour3Effect3.spriteName = string.Format("car_olx_chengshi_quan2_{0}", index == 2 ? 2 : 1);

        tour4Effect.spriteName = string.Format("car_olx_chengshi_quan1_{0}", index == 3 ? 2 : 1);
        tour4Effect2.spriteName = string.Format("car_olx_chengshi_quan3_{0}", index == 3 ? 2 : 1);
        tour4Effect3.spriteName = string.Format("car_olx_chengshi_quan2_{0}", index == 3 ? 2 : 1);

        tour5Effect.spriteName = string.Format("car_olx_chengshi_quan1_{0}", index == 4 ? 2 : 1);
        tour5Effect2.spriteName = string.Format("car_olx_chengshi_quan3_{0}", index == 4 ? 2 : 1);
        tour5Effect3.spriteName = string.Format("car_olx_chengshi_quan2_{0}", index == 4 ? 2 : 1);

        tour6Effect.spriteName = string.Format("car_olx_chengshi_quan1_{0}", index == 5 ? 2 : 1);
        tour6Effect2.spriteName = string.Format("car_olx_chengshi_quan3_{0}", index == 5 ? 2 : 1);
        tour6Effect3.spriteName = string.Format("car_olx_chengshi_quan2_{0}", index == 5 ? 2 : 1);
    }

    /// <summary>
    /// Switches one tour button between its active and inactive looks. It enables or disables every
    /// tween under the button and replaces the last character of its normal and hover sprite names
    /// with 0 or 1. It also adds or strips the _1 ending on the Icon sprite. The 0 written here is
    /// what the click handlers test for.
    /// </summary>
    void ResetTween(GameObject obj, bool enabled)
    {
        var tweens = obj.GetComponentsInChildren<UITweener>();
        for (int i = 0; i < tweens.Length; i++)
        {
            tweens[i].enabled = enabled;
        }
        var button = obj.GetComponent<UIButton>();
        string spriteName = button.normalSprite;
        // Takes the last character as the state digit; for example, "tour_btn1" becomes
        // "tour_btn0" when enabled.
        spriteName = spriteName.Substring(0, spriteName.Length - 1);
        if (enabled)
        {
            spriteName += 0;
        }
        else
        {
            spriteName += 1;
        }
        button.normalSprite = spriteName;
        button.hoverSprite = spriteName;

        var icon = GameUtility.FindDeepChild<UISprite>(obj, "Icon");
        spriteName = icon.spriteName;
        // Icon names switch between a plain name and the same name plus _1, such as "icon_a" when
        // active and "icon_a_1" when not. The checks keep repeated calls from adding or removing
        // the suffix twice.
        if (!enabled)
        {
            if (!spriteName.Contains("_1"))
            {
                spriteName += "_1";
            }
        }
        else
        {
            if (spriteName.Contains("_1"))
            {
                spriteName = spriteName.Remove(spriteName.Length - 2, 2);
            }
        }
        icon.spriteName = spriteName;
    }

    /// <summary>
    /// Fills the reward panel for the match in tourMatchId, shows it for one second, then hides it.
    /// The match needs at least two StageReward and two StageRewardId entries. The ids are parsed
    /// as integers and mapped to sprite names through FindResInfo.
    /// </summary>
    IEnumerator ShowUnlock()
    {
        var rewardData = AppConfig.g_pInfo.tourMatchList.Find((TourMatchData data) =>
        {
            return data.Id == tourMatchId;
        });
        reward1Label.text = rewardData.StageReward[0];
        reward2Label.text = rewardData.StageReward[1];
        reward1Sprite.spriteName = AppConfig.g_pInfo.FindResInfo(int.Parse(rewardData.StageRewardId[0])).strResID;
        reward2Sprite.spriteName = AppConfig.g_pInfo.FindResInfo(int.Parse(rewardData.StageRewardId[1])).strResID;
        // The room name is wrapped in NGUI colour markup so it shows in that colour.
        tipLabel.text = string.Format("恭喜您获得[F9D801FF]{0}[-]挑战资格，您离大奖又近了一步了", rewardData.RoomName);
        entrySuccessSprite.SetActive(true);
        yield return new WaitForSeconds(1.0f);
        entrySuccessSprite.SetActive(false);
    }
}
