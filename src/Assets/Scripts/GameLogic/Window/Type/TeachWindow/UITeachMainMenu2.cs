/*
 * Second main-menu tutorial pop-up paired with NPC clip 8: showing plays the clip and raises
 * FishGuideFlg.isDoGuide, and the HideWindow override stops the clip before the base hide. The
 * button clears the flag and opens the car upgrade window before hiding this one, the reverse of
 * UITeachMainMenu's order.
 */
using UnityEngine;
using TinyFrameWork;

public class UITeachMainMenu2 : UIBaseWindow
{
	private Transform btnNext;

    public override void ShowWindow()
    {
        base.ShowWindow();
        AudioManager.GetInstance.PlayNpcClip(8);
        FishGuideFlg.isDoGuide = true;
    }
    public override void HideWindow(System.Action action = null)
    {
        AudioManager.GetInstance.StopPlayNpcClip(8);
        base.HideWindow(action);
    }

    public override void InitWindowOnAwake()
	{
		windowID = WindowID.WindowID_TeachMainMneu2;
		base.InitWindowOnAwake();
		InitWindowData();
		btnNext = TinyFrameWork.GameUtility.FindDeepChild(gameObject, "btnMain");
		UIEventListener.Get(btnNext.gameObject).onClick = (GameObject a) =>
		{
            FishGuideFlg.isDoGuide = false;
			// The car upgrade window is opened before this window is hidden.
			TinyFrameWork.UIManager.GetInstance().ShowWindow(WindowID.WindowID_Carupgrade);
			TinyFrameWork.UIManager.GetInstance().HideWindow(windowID);
		};
	}
  
	public override void InitWindowData()
	{
		base.InitWindowData();
		windowData.showMode = UIWindowShowMode.DoNothing;
		windowData.windowType = UIWindowType.PopUp;	//非弹出类型=最大UI深度10，HUD类型=最大UI深度100，弹出类型=最大UI深度1000
		windowData.colliderMode = UIWindowColliderMode.WithBg;	//背景透明阻挡点击
	}
}
