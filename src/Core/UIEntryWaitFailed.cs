/*
 * Shown when the player is knocked out of an elimination match. On display it reports an analytics
 * event with the current match id, round and entry count. It then marks isPackage and, if the
 * activity package feature is open and a push package exists, opens the activity package window on
 * top. The close button runs the same teardown as UIEntryWait but sets the next window to the main
 * menu.
 */
using System;
using System.Collections.Generic;
using APP;
using UnityEngine;
using TinyFrameWork;

public class UIEntryWaitFailed :UIBaseWindow
{
	private GameObject closeButton;

	public override void InitWindowOnAwake()
	{
		windowID = WindowID.WindowID_EntryWaitFailed;

        base.InitWindowOnAwake();

        InitWindowData();

        closeButton = gameObject.FindDeepChild("BtnClose").gameObject;
        
		// Assigning onClick with = replaces any click handler already on the button.
		UIEventListener.Get(closeButton).onClick = (delegate(GameObject sender)
		{
            ReturnMainMenu();
        });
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

        Dictionary<string, object> dic = new Dictionary<string, object>();

        string value = string.Format("ID：{0}_轮数：{1}_次数：{2}", GlobalManager.Instance.strMatchId, GlobalManager.Instance.nMatchRound, GlobalManager.Instance.nEnterTime);

        dic.Add("strMatchId_nMatchRound_nEnterTime", value);

        TalkingDataGA.OnEvent("TEliminateRoundOverNum", dic);
        
        // Set before the package check, so it is true even when no package window ends up being
        // shown.
        AppConfig.g_pInfo.isPackage = true;

        if (AppConfig.g_pInfo.ActivityPackageIsOpen)
        {
            // Only index 0 is requested. A null result skips the package window entirely.
            ChargeItem pItem = AppConfig.g_pInfo.GetPushPackage(0);
            
            if (pItem != null)
            {
                UIActivityPackage uiPackage = UIManager.GetInstance().ShowWindow(WindowID.WindowID_ActivityPackage, null) as UIActivityPackage;

                uiPackage.ShowPackage(pItem);
            }
        }
    }
    
	// 返回主菜单
	private void ReturnMainMenu()
	{
		// Differs from the wait window's version, which targets the matching window before the
		// same MainMenu scene load.
		GlobalManager.Instance.SetNextWindow(WindowID.WindowID_MainMenu);

        NetConnection.g_pInstance.ExitRace();

        RoadItemManager.Instance.DestoryALLItem();

        GameObject go = UnityEngine.Object.Instantiate(BundleManager.LoadPrefab("Loading", "uiprefab")) as GameObject;
        go.transform.parent = UIManager.GetInstance().UIRoot;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.GetComponent<Loading>().LoadScene("MainMenu");
    }
}
