/*
 * First car-upgrade tutorial step. Creating it raises the guide flag and stops NPC clip 13. Its
 * default button handler clears the flag, hides this window and opens the car upgrade window.
 * SetContent and SetBtnName fill in the text and the caption sprite.
 */
using Global;
using TinyFrameWork;
using UnityEngine;

public class UITeachUpgradeCar1 : UIBaseWindow
{
    private Transform btnNext;

    private UILabel lbContent;

    private UISprite btnName;

    public override void InitWindowOnAwake()
    {
        FishGuideFlg.isDoGuide = true;
        windowID = WindowID.WindowID_TeachUpgradeCar1;
        base.InitWindowOnAwake();
        InitWindowData();
        btnNext = GameUtility.FindDeepChild(base.gameObject, "btnMain");
        AudioManager.GetInstance.StopPlayNpcClip(13);
        // SetBtnCallBack replaces this handler, so if a caller uses it, clearing the flag and
        // switching windows depend on the new callback.
        UIEventListener.Get(btnNext.gameObject).onClick = delegate
        {
            FishGuideFlg.isDoGuide = false;
            UIManager.GetInstance().HideWindow(WindowID.WindowID_TeachUpgradeCar1);
            UIManager.GetInstance().ShowWindow(WindowID.WindowID_Carupgrade);
        };
        // These lookups still run inside awake, so SetContent and SetBtnName can be used as soon
        // as the window exists.
        lbContent = GameUtility.FindDeepChild<UILabel>(base.gameObject, "content");
        btnName = GameUtility.FindDeepChild<UISprite>(base.gameObject, "name");
    }

    public override void InitWindowData()
    {
        base.InitWindowData();
        windowData.showMode = UIWindowShowMode.DoNothing;
        windowData.windowType = UIWindowType.PopUp;
        windowData.colliderMode = UIWindowColliderMode.WithBg;
    }

    public void SetContent(string content)
    {
        lbContent.text = content;
    }

    public void SetBtnName(string spriteName)
    {
        btnName.spriteName = spriteName;
        // Resizes the caption sprite to the new image's native size.
        btnName.MakePixelPerfect();
    }

    public void SetBtnCallBack(UIEventListener.VoidDelegate callback)
    {
        UIEventListener.Get(btnNext.gameObject).onClick = callback;
    }
}
