/*
 * Plays a short unlock sequence: the top-bar buttons are disabled while the window shows, and the
 * effect object is activated after 1 second. After 1.6 seconds the buttons are re-enabled, the
 * manager returns to the previous window, and this object is destroyed one second later.
 */
using UnityEngine;

public class UIUnlockCar : TinyFrameWork.UIBaseWindow
{
    const string EFFECT_NAME = "jiesuosaiche";

    Transform rewardEffect;
    Transform jiesuoEffect;

    public GameObject effect;

    public UIUnlockCar()
    {

    }

    public override void InitWindowOnAwake()
    {
        windowID = TinyFrameWork.WindowID.WindowID_UIUnlockCar;
        base.InitWindowOnAwake();
        InitWindowData();
    }

    public override void InitWindowData()
    {
        base.InitWindowData();
        windowData.windowType = TinyFrameWork.UIWindowType.Normal;
        windowData.showMode = TinyFrameWork.UIWindowShowMode.HideOther;
        windowData.colliderMode = TinyFrameWork.UIWindowColliderMode.None;
    }

    public override void ShowWindow()
    {
        base.ShowWindow();
        TinyFrameWork.UITopBar.Instance.SwitchAllButtonEvent(false);

        // Invoke looks methods up by name, so renaming ActiveEffect or ReturnWindow silently stops
        // them from running.
        Invoke("ActiveEffect", 1f);
        Invoke("ReturnWindow", 1.6f);
    }

    public void ActiveEffect()
    {
        effect.SetActive(true);
    }

    public void ReturnWindow()
    {
        TinyFrameWork.UITopBar.Instance.SwitchAllButtonEvent(true);
        TinyFrameWork.UIManager.GetInstance().ReturnWindow();
        Destroy(gameObject, 1f);
    }
}
