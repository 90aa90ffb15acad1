/*
 * Car-upgrade tutorial popup filled in by its caller. SetContent sets the text and builds a
 * display Item for the blueprint slot. SetBtnName swaps the button caption sprite, and
 * SetBtnCallBack supplies the click action. All three use fields cached in InitWindowOnAwake, so
 * they must be called after the window has awoken.
 */
using Global;
using TinyFrameWork;
using UnityEngine;

public class UITeachUpgradeCar : UIBaseWindow
{
    private Transform btnNext;

    private UILabel lbContent;

    private UISprite btnName;

    private UIItem item;

    public override void InitWindowOnAwake()
    {
        windowID = WindowID.WindowID_TeachUpgradeCar;
        base.InitWindowOnAwake();
        InitWindowData();
        btnNext = GameUtility.FindDeepChild(base.gameObject, "btnMain");
        lbContent = GameUtility.FindDeepChild<UILabel>(base.gameObject, "content");
        btnName = GameUtility.FindDeepChild<UISprite>(base.gameObject, "name");
        item = GameUtility.FindDeepChild<UIItem>(base.gameObject, "Blueprint_Button");
        // NPC clip 14 is stopped and the guide flag raised at creation; nothing in this class
        // lowers the flag again.
        AudioManager.GetInstance.StopPlayNpcClip(14);
        FishGuideFlg.isDoGuide = true;
    }

    public override void InitWindowData()
    {
        base.InitWindowData();
        windowData.showMode = UIWindowShowMode.DoNothing;
        windowData.windowType = UIWindowType.PopUp;
        windowData.colliderMode = UIWindowColliderMode.WithBg;
    }

    public void SetContent(string content, string str)
    {
        // A new Item carries only the given label and a fixed icon name and is passed to the
        // UIItem found under "Blueprint_Button". The local name shadows the field, hence the
        // this.item.
        Item item = new Item();
        item.labelName = str;
        item.iconName = "C5OL_CheliangGaiZhuang_FangDaJing";
        this.item.InitData(item);
        lbContent.text = content;
    }

    public void SetBtnName(string spriteName)
    {
        btnName.spriteName = spriteName;
        // MakePixelPerfect resizes the sprite to the new image's native size, so caption sprites
        // of different sizes are not stretched.
        btnName.MakePixelPerfect();
    }

    public void SetBtnCallBack(UIEventListener.VoidDelegate callback)
    {
        UIEventListener.Get(btnNext.gameObject).onClick = callback;
    }
}
