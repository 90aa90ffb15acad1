/*
 * Displays one upgrade material (name, description, collected/target count, icon) and a scrolling
 * list of the places it can be obtained. SetTypeCompent fills the header and stores the access
 * path IDs. ShowWindow then rebuilds the list in FillItem, creating one UIGetFromItem per ID. Each
 * item reaches back through the static Instance: pressing an item shows a floating info panel near
 * the pointer, releasing hides it, and clicking jumps to the screen its access ID maps to.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TinyFrameWork;
using APP;

public class FindCompent : UIBaseWindow
{
	private Transform itemsGrid;
    
    private UIScrollView scrollView;

	/// <summary>
	/// Set in InitWindowOnAwake, so Instance is null until this window has been created once.
	/// </summary>
	private static FindCompent instance;

	private UILabel BlueprintName;

	private UILabel BlueprintNowNum;

	private UILabel BlueprintMaxNum;

	private UILabel BlueprintIntro;

	private UISprite BluePrintType;

	private UIButton Left_Button;

	private UIButton Right_Button;

	private UILabel title_Label;

	private UILabel intro_Label;

	private Transform infoPanel;

	private ItemUpgradeObj PItem;

	/// <summary>
	/// Access path IDs read by FillItem. Null leaves the list empty after clearing.
	/// </summary>
	private int[] GetRes;

	private List<UIGetFromItem> GetResItemList = new List<UIGetFromItem>();

	public GameObject itemPre;

	public static FindCompent Instance
	{
		get
		{
			return instance;
		}
	}

	private void OnEnable()
	{
	}

	/// <summary>
	/// Can be called in the same frame just after ShowWindow, because FillItem reads GetRes only
	/// after its end-of-frame wait.
	/// </summary>
	public void SetTypeCompent(ItemUpgradeObj pItem)
	{
		PItem = pItem;

        GetRes = PItem.pMaterial.AccessPath();

        ResInfo pRes = PItem.pMaterial.GetResInfo();

        BlueprintName.text = pRes.strName;
        
        BlueprintIntro.text = pRes.strDescription;

        // Shows the collected count in green via an NGUI color tag, then "/target". For example, 3
        // collected of 10 renders "数量：[00FF00]3[-]/10".
        BlueprintNowNum.text = string.Format("数量：[00FF00]{0}[-]{1}", PItem.nCollectedCnt, "/" + PItem.nTargetCnt);

        KMType kMType = IKartMaterial.GetIdTye(PItem.pMaterial.TypeID);

        string SpriteName = pRes.strResID;
        BluePrintType.spriteName = SpriteName;
    }

	/// <summary>
	/// Clears the tracked list and destroys old rows, then waits until the end of the frame.
	/// Unity's deferred Destroy has run by then, so Reposition lays out only the new rows.
	/// </summary>
	private IEnumerator FillItem()
	{
        int count = GetResItemList.Count;

        // Removing element 0 once per original entry empties the list.
        for (int i = 0; i < count; i++)
        {
            GetResItemList.Remove(GetResItemList[0]);
        }

        if (itemsGrid.childCount != 0)
        {
            count = itemsGrid.childCount;

            // Destroy is deferred, so childCount and GetChild indices stay stable during this
            // loop.
            for (int i = 0; i < count; i++)
            {
                Destroy(itemsGrid.GetChild(i).gameObject);
            }
        }

        yield return new WaitForEndOfFrame();

        if (GetRes != null)
        {
            for (int i = 0; i < GetRes.Length; i++)
            {
                GameObject go = UnityEngine.Object.Instantiate(BundleManager.LoadPrefab("NewGetFromItem", "anewuiprefab")) as GameObject;

                // Each row is parented to the grid with unit scale so the UIGrid reposition places
                // it correctly.
                go.transform.parent = itemsGrid;

                go.transform.localScale = Vector3.one;

                UIGetFromItem script = go.GetComponent<UIGetFromItem>();

                GetResItemList.Add(script);
                
                // Linking the scroll view lets a drag that starts on a row scroll the list.
                script.SetScrollView(scrollView);

                script.InitItem(GetRes[i]);
            }

            // Called once after every row is added, not per row.
            itemsGrid.GetComponent<UIGrid>().Reposition();
        }
    }

	public override void InitWindowOnAwake()
	{
        instance = this;

        windowID = WindowID.WindowID_FindCompent;

        base.InitWindowOnAwake();

        InitWindowData();

        BluePrintType = gameObject.FindDeepChild<UISprite>("CarInfo/IconCar_Sprite");

        BlueprintName = gameObject.FindDeepChild<UILabel>("CompentIntro/CarName_Label");

        BlueprintNowNum = gameObject.FindDeepChild<UILabel>("CompentIntro/NowNumTuzhi_Label");

        BlueprintMaxNum = gameObject.FindDeepChild<UILabel>("CompentIntro/MaxNumTuzhi_Label");

        BlueprintIntro = gameObject.FindDeepChild<UILabel>("CarInfo/BluePrintIntro_Label");

        itemsGrid = gameObject.FindDeepChild("Item/GetFrom_ScrollView/Grid");

        scrollView = gameObject.FindDeepChild<UIScrollView>("Item/GetFrom_ScrollView");
        
        infoPanel = gameObject.FindDeepChild("intropanel");

        // The info panel starts hidden and appears only while an item is pressed.
        infoPanel.gameObject.SetActive(false);

        title_Label = gameObject.FindDeepChild<UILabel>("intropanel/title_Label");

        intro_Label = gameObject.FindDeepChild<UILabel>("intropanel/intro_Label");

        GameObject btnClose = gameObject.FindDeepChild("Close_RU_Button").gameObject;

        UIEventListener.Get(btnClose).onClick = ((GameObject sender) =>
        {
            UIManager.GetInstance().HideWindow(this.windowID, null);
        });
    }

	public override void ShowWindow()
	{
        base.ShowWindow();

        StartCoroutine(FillItem());

        UITopBar.Instance.SwitchReturnButtonEvent(true);

        Core.PlayAlphaAnimation(transform.gameObject);
    }

	public override void InitWindowData()
	{
        base.InitWindowData();

        windowData.showMode = UIWindowShowMode.HideOther;

        windowData.windowType = UIWindowType.Normal;

        // Unlike the other windows here, this one uses the Normal collider mode.
        windowData.colliderMode = UIWindowColliderMode.Normal;
    }

	/// <summary>
	/// Converts the pointer's screen x to an offset from the screen center, moving the panel left
	/// by 150 when it is 320 or more to the right. For example, width 1280 and pointer x 1000 gives
	/// 360, then 210. y is fixed at -50, and depth 155 draws the panel above the list.
	/// </summary>
	public void ShowInfoPanel(GameObject FromObj, string Title, string Desd)
	{
        title_Label.text = Title;

        intro_Label.text = Desd;

		int x;

        // Android reads the first touch; every other platform reads the mouse position.
        if (Application.platform == RuntimePlatform.Android)
        {
            x = (int)(Input.GetTouch(0).position.x - Mathf.Round((Screen.width / 2)));
        }
        else
        {
            x = (int)(Input.mousePosition.x - Mathf.Round((Screen.width / 2)));
        }

        if (x >= 320)
        {
            x = x - 150;
        }
        int y = -50;
        infoPanel.localPosition = new Vector3(x, y, 0);
        infoPanel.gameObject.SetActive(true);
        infoPanel.GetComponent<UIPanel>().depth = 155;
    }

	public void HideInfoPanel()
	{
        infoPanel.gameObject.SetActive(false);
    }

	public override void HideWindow(System.Action action = null)
	{
        base.HideWindow(action);
    }
}

namespace TinyFrameWork
{
    /// <summary>
    /// One row in the obtain-from list. InitItem sets its icon and its info text from the access
    /// path config. Press and release drive FindCompent's info panel, and a click routes to the
    /// screen for its access ID.
    /// </summary>
    public class UIGetFromItem : MonoBehaviour
    {
        private Transform bg;
        private UISprite GetBg;
        private GameObject GetBgObj;

        string Title = string.Empty;

        string Desd = string.Empty;

        private int TypeId;

        void Awake()
        {
            bg = gameObject.FindDeepChild("bg_Sprite");

            GetBg = gameObject.FindDeepChild<UISprite>("bg_Sprite");
            
            GetBgObj = gameObject.FindDeepChild("bg_Sprite").gameObject;
            
            // Press is added with +=, while click is assigned with =, which replaces any earlier
            // click handler on bg_Sprite.
            UIEventListener.Get(GetBgObj).onPress += (ClickItem);

            UIEventListener.Get(GetBgObj).onClick = (delegate(GameObject sender)
            {
                OnClickEnterSearch();
            });
        }

        void Start()
        {
        }

        void Update()
        {
        }

        public void SetScrollView(UIScrollView s)
        {
            bg.gameObject.GetComponent<UIDragScrollView>().scrollView = s;
        }

        /// <summary>
        /// Linear search for the first config entry whose nAccessID matches. With no match, the
        /// sprite name becomes empty and Title and Desd keep their earlier values, empty on a fresh
        /// row.
        /// </summary>
        public void InitItem(int TypeId)
        {
            this.TypeId = TypeId;

            string SpriteName = string.Empty;
            
            for (int i = 0; i < IKartMaterial.g_pAccPathCfg.Length; i++)
            {
                if (TypeId == IKartMaterial.g_pAccPathCfg[i].nAccessID)
                {
                    SpriteName = IKartMaterial.g_pAccPathCfg[i].strResID;
                    Title = IKartMaterial.g_pAccPathCfg[i].strTitle;
                    Desd = IKartMaterial.g_pAccPathCfg[i].strDescription;
                    break;
                }
            }
            
            GetBg.spriteName = SpriteName;
        }

        /// <summary>
        /// Relies on FindCompent.Instance being set, which holds once that window has awakened.
        /// </summary>
        private void ClickItem(GameObject o, bool ispress)
        {
            if (ispress)
            {
                FindCompent.Instance.ShowInfoPanel(gameObject, Title, Desd);
            }
            else
            {
                FindCompent.Instance.HideInfoPanel();
            }
        }

        /// <summary>
        /// IDs 111001 to 111004 open the arena with chosen index 0 to 3, but first require the
        /// selected kart to be unlocked, showing a toast and stopping otherwise. ID 111008 opens
        /// the lottery window and triggers its lottery button. Any other ID does nothing.
        /// </summary>
        void OnClickEnterSearch()
        {
            switch (TypeId)
            {
                case 111001:
                    if (AppConfig.g_pInfo.GetSelectedKartInfo().IsLocked())
                    {
                        UIToast.Instance.SetText("此赛车尚未解锁，请先解锁赛车！");
                        return;
                    }
                    UIArena ui_xiaoche = UIManager.GetInstance().ShowWindow(WindowID.WindowID_Arena) as UIArena;
                    ui_xiaoche.UpdateChosen(0);
                    // The window's chosen index and UIClickMoveManager are updated with the same
                    // index so both stay in step.
                    UIClickMoveManager.UpdateChoosen(0);
                    break;
                case 111002:
                    if (AppConfig.g_pInfo.GetSelectedKartInfo().IsLocked())
                    {
                        UIToast.Instance.SetText("此赛车尚未解锁，请先解锁赛车！");
                        return;
                    }
                    UIArena ui_jiache = UIManager.GetInstance().ShowWindow(WindowID.WindowID_Arena) as UIArena;
                    ui_jiache.UpdateChosen(1);
                    UIClickMoveManager.UpdateChoosen(1);
                    break;
                case 111003:
                    if (AppConfig.g_pInfo.GetSelectedKartInfo().IsLocked())
                    {
                        UIToast.Instance.SetText("此赛车尚未解锁，请先解锁赛车！");
                        return;
                    }
                    UIArena ui_zhuanjia = UIManager.GetInstance().ShowWindow(WindowID.WindowID_Arena) as UIArena;
                    ui_zhuanjia.UpdateChosen(2);
                    UIClickMoveManager.UpdateChoosen(2);
                    break;
                case 111004:
                    if (AppConfig.g_pInfo.GetSelectedKartInfo().IsLocked())
                    {
                        UIToast.Instance.SetText("此赛车尚未解锁，请先解锁赛车！");
                        return;
                    }
                    UIArena ui_dakache = UIManager.GetInstance().ShowWindow(WindowID.WindowID_Arena) as UIArena;
                    ui_dakache.UpdateChosen(3);
                    UIClickMoveManager.UpdateChoosen(3);
                    break;
                case 111008:
                    UILottery ui_lottry = UIManager.GetInstance().ShowWindow(WindowID.WindowID_Lottory) as UILottery;
                    ui_lottry.OnClickLotteryButton();
                    break;
                default:
                    break;
            }
        }
    }
}
