/*
 * Shows a customer-service window whose qqLabel is hidden or shown by the app ID reported by the
 * native layer, with a fade animation each time it opens. It is set up as a normal window that
 * hides the others and has no collider.
 */
using System;
using UnityEngine;
using Game;
using TinyFrameWork;
using APP;

public class UICustomerService : UIBaseWindow
{
    public UILabel qqLabel;

    public override void InitWindowOnAwake()
    {
        windowID = WindowID.WindowID_CustomService;

        base.InitWindowOnAwake();

        InitWindowData();
    }

    public override void ShowWindow()
    {
        base.ShowWindow();
        int appid = APP.AppConfig.g_pInfo.NativeGetAppId();

        // The label is hidden for these four app IDs and shown for any other, rechecked on every
        // show.
        if (appid == 9602 || appid == 9596 || appid == 9597 || appid == 9598)
        {
            qqLabel.gameObject.SetActive(false);
        }
        else
        {
            qqLabel.gameObject.SetActive(true);
        }

        Core.PlayAlphaAnimation(transform.gameObject);
    }

    public override void InitWindowData()
    {
        base.InitWindowData();

        windowData.windowType = UIWindowType.Normal;
        windowData.showMode = UIWindowShowMode.HideOther;
        windowData.colliderMode = UIWindowColliderMode.None;
    }

    public override void HideWindow(System.Action action = null)
    {
        base.HideWindow(action);
    }
}
