/*
 * Results popup that reads experience and growth-point values for the player's rank from the first
 * bounty row. Closing it hides the window, leaves the race, clears road items and loads the main
 * menu behind a loading screen.
 */
using UnityEngine;
using TinyFrameWork;
using APP;

public class UIEntryFailed : UIBaseWindow
{


    UILabel expLabel;
    UILabel pointLabel;
    GameObject closeButton;


    public UIEntryFailed()
    {

    }

    public override void InitWindowOnAwake()
    {
        this.windowID = WindowID.WindowID_EntryFailed;
        base.InitWindowOnAwake();

        this.InitWindowData();

        this.expLabel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "Exp_Label");
        this.pointLabel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "Point_Label");
        this.closeButton = this.transform.FindChild("BtnClose").gameObject;

        UIEventListener.Get(this.closeButton).onClick = (go) =>
        {
            UIManager.GetInstance().HideWindow(this.windowID);
            ReturnMainMenu();
        };
    }

    public override void InitWindowData()
    {
        base.InitWindowData();
        this.windowData.windowType = UIWindowType.PopUp;
        this.windowData.showMode = UIWindowShowMode.HideOther;
        this.windowData.colliderMode = UIWindowColliderMode.None;
    }


    /// <summary>
    /// Fills the labels only when the first bounty row has MatchType 3. The row set is chosen by
    /// car count minus 2, and the rank picks a comma-separated entry. For example, with 4 cars and
    /// ExpNum[2] = "100,80,60", rank 1 shows 80. A rank past the list's end throws.
    /// </summary>
    public void Init(int rank)
    {
        BountyData bountyItem = AppConfig.g_pInfo.bountyList[0];

        if (bountyItem.MatchType == 3)
        {
            int type = InGameCtrl.Instance.carArray.Length;
            string resultsExp = bountyItem.ExpNum[type - 2].Split(new char[] { ',' })[rank];
            this.expLabel.text = string.Format("经验: {0}", resultsExp);

            string resultsPoint = bountyItem.PointNum[type - 2].Split(new char[] { ',' })[rank];
            this.pointLabel.text = string.Format("成长点: {0}", resultsPoint);
        }
    }

    private void ReturnMainMenu()
    {
        // The next window is set before leaving the race and loading MainMenu.
        GlobalManager.Instance.SetNextWindow(WindowID.WindowID_Carupgrade);
        NetConnection.g_pInstance.ExitRace();
        RoadItemManager.Instance.DestoryALLItem();

        // The loading prefab is parented under the UI root and reset to unit scale at the origin
        // before it loads the scene.
        GameObject loadingObj = GameObject.Instantiate(BundleManager.LoadPrefab("Loading", "uiprefab")) as GameObject;
        loadingObj.transform.parent = UIManager.GetInstance().UIRoot;
        loadingObj.transform.localScale = Vector3.one;
        loadingObj.transform.localPosition = Vector3.zero;
        loadingObj.GetComponent<Loading>().LoadScene("MainMenu");
    }
}
