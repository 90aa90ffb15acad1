/*
 * Shows a queue of announcements one at a time in a popup, then opens one follow-up window or, by
 * chance, a pushed package offer. ShowWindow takes the announcement list from the shared player
 * info, resets index to zero and calls ShowNext. Each close or acknowledge click also calls
 * ShowNext, which fills the title and body, shows one of three markers by announcement type and
 * advances index. When index passes the end, the window hides itself and picks at most one
 * follow-up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TinyFrameWork;

public class UIAnnounce : UIBaseWindow
{
    UILabel title;
    UILabel label;
    GameObject closeBtn;
    GameObject knowBtn;

    GameObject item1;
    GameObject item2;
    GameObject item3;
    /// <summary>
    /// Position of the next announcement to show. After ShowNext it is one past the entry on
    /// screen.
    /// </summary>
    int index = 0;
    List<Announce> announceDis;
    public UIAnnounce()
        : base()
    { }


    public override void InitWindowOnAwake()
    {
        windowID = WindowID.WindowID_Announce;
        base.InitWindowOnAwake();

        InitWindowData();

        title = GameUtility.FindDeepChild<UILabel>(gameObject, "Title");
        label = GameUtility.FindDeepChild<UILabel>(gameObject, "Label");

        closeBtn = GameUtility.FindDeepChild(gameObject, "BtnClose").gameObject;
        knowBtn = GameUtility.FindDeepChild(gameObject, "BtnKnow").gameObject;

        item1 = GameUtility.FindDeepChild(gameObject, "Item1").gameObject;
        item1.SetActive(false);
        item2 = GameUtility.FindDeepChild(gameObject, "Item2").gameObject;
        item2.SetActive(false);
        item3 = GameUtility.FindDeepChild(gameObject, "Item3").gameObject;
        item3.SetActive(false);

        // Both buttons only advance the queue. The window closes once ShowNext runs out of
        // entries.
        UIEventListener.Get(closeBtn).onClick = (GameObject a) =>
        {
            ShowNext();
        };
        UIEventListener.Get(knowBtn).onClick = (GameObject a) =>
        {
            ShowNext();
        };
    }


    private void EnterCompetition()
    {
        Announce announce = announceDis[index-1];
        if (announce.type== 0)
        {
            UIManager.GetInstance().ShowWindow(WindowID.WindowID_ActivityCompetition);

        }
        else if (announce.type == 1)
        {
            UIManager.GetInstance().ShowWindow(WindowID.WindowID_ActivityCompetition);
        }
        else
        {
            UIManager.GetInstance().ShowWindow(WindowID.WindowID_ActivityCompetition);
        }
    }

    public override void InitWindowData()
    {
        base.InitWindowData();
        windowData.windowType = UIWindowType.PopUp;
        windowData.showMode = UIWindowShowMode.DoNothing;
        windowData.colliderMode = UIWindowColliderMode.WithBg;
    }


    public override void ShowWindow()
    {
        base.ShowWindow();
        announceDis = APP.AppConfig.g_pInfo.AnnouncesList;
        // Reset on every show so the queue starts again from the first entry. An empty list closes
        // the window at once and goes straight to the follow-up.
        index = 0;
        ShowNext();
    }


    public override void HideWindow(Action action = null)
    {
        base.HideWindow(action);
    }


    void ShowNext()
    {
        if (index < announceDis.Count)
        {
            // All three markers are cleared first so only the one for the current type stays
            // visible. Type 0 shows Item1, type 1 shows Item2, and any other value shows Item3.
            item1.SetActive(false);
            item2.SetActive(false);
            item3.SetActive(false);

            Announce announce = announceDis[index];
            title.text = announce.title;
            label.text = announce.content;

            if (announce.type == 0)
            {
                item1.SetActive(true);
            }
            else if (announce.type == 1)
            {
                item2.SetActive(true);
            }
            else
            {
                item3.SetActive(true);
            }

            index++;
        }
        else{
            UIManager.GetInstance().HideWindow(windowID);
            
            //显示签到界面
            if (APP.AppConfig.g_pInfo.isOpenSign && APP.AppConfig.g_pInfo.isCanSign && !APP.AppConfig.g_pInfo.isShowSign)
            {
                // Set before opening, so while the flag stays set the sign-in window is opened
                // from here only once.
                APP.AppConfig.g_pInfo.isShowSign = true;
                UIManager.GetInstance().ShowWindow(WindowID.WindowID_UISign);
            }
            else if (!APP.AppConfig.g_pInfo.isPackage && APP.AppConfig.g_pInfo.ActivityPackageIsOpen)
            {
                // Random.Range on ints excludes the upper bound, so num1 is 20 to 29 and num2 is 1
                // to 99. With num1 = 25 the offer passes for 25 of the 99 values, about one in
                // four.
                int num1 = UnityEngine.Random.Range(20, 30);
                int num2 = UnityEngine.Random.Range(1, 100);
                if (num2 <= num1)
                {
                    APP.ChargeItem mbox1 = APP.AppConfig.g_pInfo.GetPushPackage(19);
                    if (mbox1 != null)
                    {
                        // Setting isPackage keeps later passes through this branch from pushing
                        // another package.
                        APP.AppConfig.g_pInfo.isPackage = true;
                        UIActivityPackage uIActivityPackage = UIManager.GetInstance().ShowWindow(WindowID.WindowID_ActivityPackage) as UIActivityPackage;
                        uIActivityPackage.ShowPackage(mbox1);
                    }
                }

            }
        }
                


    }


}
