/*
 * Tutorial pop-up that leads to the lottery after a failed game. Its awake setup raises
 * FishGuideFlg.isDoGuide, starts NPC clip 17 and shows the effect arrow. The button clears the
 * flag, hides this window, stops the clip and opens the lottery window. SetContent fills the label
 * found at awake, while the score and button-name setters have empty bodies.
 */
using UnityEngine;
using TinyFrameWork;

public class UITeachGameFailLottery : UIBaseWindow
{
	private Transform btnNext;
	private UILabel lbContent;
    private Transform lotteryTran;
    private Transform freeTran;
    private Transform arrow;

    private bool isClickBtn;
    public override void InitWindowOnAwake()
	{
		// The flag is raised during awake setup; this class has no ShowWindow override that raises
		// it again.
		FishGuideFlg.isDoGuide = true;
		windowID = WindowID.WindowID_TeachGameFail;
		base.InitWindowOnAwake();
		InitWindowData();
        AudioManager.GetInstance.PlayNpcClip(17);
		btnNext = TinyFrameWork.GameUtility.FindDeepChild(gameObject, "btnMain");
		// This window hides before the clip stops. SetBtnCallBack replaces this whole handler,
		// including the flag reset and the clip stop.
		UIEventListener.Get(btnNext.gameObject).onClick = (GameObject a) =>
		{
            FishGuideFlg.isDoGuide = false;
			TinyFrameWork.UIManager.GetInstance().HideWindow(WindowID.WindowID_TeachGameFail);
            AudioManager.GetInstance.StopPlayNpcClip(17);
            TinyFrameWork.UIManager.GetInstance().ShowWindow(WindowID.WindowID_Lottory);
        };
        lotteryTran = TinyFrameWork.GameUtility.FindDeepChild(btnNext.gameObject, "Lottery");
        freeTran = TinyFrameWork.GameUtility.FindDeepChild(btnNext.gameObject, "Free");
        arrow = TinyFrameWork.GameUtility.FindDeepChild(gameObject, "effect");
        arrow.gameObject.SetActive(true);
        lbContent = TinyFrameWork.GameUtility.FindDeepChild<UILabel>(gameObject, "content");
	}
    public override void InitWindowData()
	{
		base.InitWindowData();
		windowData.showMode = UIWindowShowMode.DoNothing;
		windowData.windowType = UIWindowType.PopUp;	//非弹出类型=最大UI深度10，HUD类型=最大UI深度100，弹出类型=最大UI深度1000
		windowData.colliderMode = UIWindowColliderMode.WithBg;	//背景透明阻挡点击
	}
	public void SetScoreLabel(string score)
	{	
	}
	public void SetContent(string content)
	{
		lbContent.text = content;
	}
	public void SetBtnName(string spriteName)
	{
	}
	public void SetBtnCallBack(UIEventListener.VoidDelegate callback)
	{
		UIEventListener.Get(btnNext.gameObject).onClick = callback;
	}
}
