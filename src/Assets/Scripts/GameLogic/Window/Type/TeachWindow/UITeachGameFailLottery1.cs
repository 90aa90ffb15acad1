/*
 * Follow-up lottery tutorial pop-up that does not block clicks behind it. Awake setup raises
 * FishGuideFlg.isDoGuide, and the button clears the flag, hides this window and calls
 * OnPlatinumButton on the lottery window's static instance, so that window must already exist.
 * BuyLottory waits the given seconds, then passes lottory and cnt to the server's BuyLottery, and
 * it runs only when started as a coroutine.
 */
using UnityEngine;
using System.Collections;
using APP;
using TinyFrameWork;

public class UITeachGameFailLottery1 : UIBaseWindow
{
    private Transform btnNext;
    private UILabel lbContent;
    private Transform lotteryTran;

    private bool isClickBtn;
    public override void InitWindowOnAwake()
    {
        FishGuideFlg.isDoGuide = true;
        windowID = WindowID.WindowID_TeachGameFail1;
        base.InitWindowOnAwake();
        InitWindowData();
        btnNext = TinyFrameWork.GameUtility.FindDeepChild(gameObject, "btnMain");
        UIEventListener.Get(btnNext.gameObject).onClick = (GameObject a) =>
        {
            FishGuideFlg.isDoGuide = false;
            TinyFrameWork.UIManager.GetInstance().HideWindow(WindowID.WindowID_TeachGameFail1);
            // This runs after the hide, through the static instance, which must not be null at
            // click time.
            UILottery.instance.OnPlatinumButton();
        };
        lotteryTran = TinyFrameWork.GameUtility.FindDeepChild(btnNext.gameObject, "Lottery");
        lbContent = TinyFrameWork.GameUtility.FindDeepChild<UILabel>(gameObject, "content");
    }
    private IEnumerator BuyLottory(ILottery lottory, float time, int cnt)
    {
        // WaitForSeconds counts scaled game time, so a time scale of 0 holds the purchase back.
        yield return new WaitForSeconds(time);
        NetConnection.g_pInstance.BuyLottery(lottory, cnt);
    }

    public override void InitWindowData()
    {
        base.InitWindowData();
        windowData.showMode = UIWindowShowMode.DoNothing;
        windowData.windowType = UIWindowType.PopUp;	//非弹出类型=最大UI深度10，HUD类型=最大UI深度100，弹出类型=最大UI深度1000
        windowData.colliderMode = UIWindowColliderMode.None;	//背景无阻挡点击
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
