/*
 * Second car-upgrade tutorial step that shows text, a caption sprite and a score label, all set by
 * the caller. It raises the guide flag and stops NPC clip 15 on creation. It attaches no click
 * handler itself; the button's action comes from SetBtnCallBack.
 */
using Global;
using TinyFrameWork;
using UnityEngine;

public class UITeachUpgradeCar2 : UIBaseWindow
{
    private Transform btnNext;

    private UILabel lbContent;

    private UISprite btnName;

    private UILabel scoreLabel;

    public override void InitWindowOnAwake()
    {
        FishGuideFlg.isDoGuide = true;
        windowID = WindowID.WindowID_TeachUpgradeCar2;
        base.InitWindowOnAwake();
        InitWindowData();
        btnNext = GameUtility.FindDeepChild(base.gameObject, "btnMain");
        AudioManager.GetInstance.StopPlayNpcClip(15);
        lbContent = GameUtility.FindDeepChild<UILabel>(base.gameObject, "content");
        btnName = GameUtility.FindDeepChild<UISprite>(base.gameObject, "name");
        // Every lookup here must succeed before the setters below are called, since they use the
        // cached widgets directly.
        scoreLabel = GameUtility.FindDeepChild<UILabel>(base.gameObject, "Score_Label");
    }

    public override void InitWindowData()
    {
        base.InitWindowData();
        windowData.showMode = UIWindowShowMode.DoNothing;
        windowData.windowType = UIWindowType.PopUp;
        windowData.colliderMode = UIWindowColliderMode.WithBg;
    }

    public void SetScoreLabel(string score)
    {
        // score is already a string, so ToString returns the same text; a null score throws here.
        scoreLabel.text = score.ToString();
    }

    public void SetContent(string content)
    {
        lbContent.text = content;
    }

    public void SetBtnName(string spriteName)
    {
        btnName.spriteName = spriteName;
        btnName.MakePixelPerfect();
    }

    public void SetBtnCallBack(UIEventListener.VoidDelegate callback)
    {
        UIEventListener.Get(btnNext.gameObject).onClick = callback;
    }
}
