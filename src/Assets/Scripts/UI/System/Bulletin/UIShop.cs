/*
 * Shows a tabbed shop list of store items priced in cash or in diamonds. A tab toggle turning on
 * sets shopType; two tabs load store data by category, while the other two show a toast and leave
 * the list unchanged. FetchShopData reads the store config for the current type and InitShopData
 * turns each ChargeItem into a ShopItem with ready-made display strings before filling the list.
 * While shown, the window listens for network UI updates and reloads the current tab on each one.
 * When isActivity is set, disabling the window reopens the activity window on its sixth tab.
 */
using UnityEngine;
using TinyFrameWork;

public class UIShop : UIBaseWindow
{
	/// <summary>
	/// Found in InitWindowOnAwake as the first UIList under the window.
	/// </summary>
	UIList shopList;
    /// <summary>
    /// Set only by SwitchShopData; FetchShopData and InitShopData read it to choose data, labels,
    /// icons and prices.
    /// </summary>
    ShopType shopType;
    
    public UIToggle[] toggles;

    /// <summary>
    /// When true, OnDisable returns to the activity window once and then clears the flag.
    /// </summary>
    public bool isActivity = false;

	public override void InitWindowOnAwake()
	{
		windowID = WindowID.WindowID_Shop;
		base.InitWindowOnAwake ();
		
		InitWindowData();

		shopList = transform.GetComponentInChildren<UIList>();
        // Replaces any toggles assigned in the inspector with all toggles under the window, in
        // hierarchy order.
        toggles = transform.GetComponentsInChildren<UIToggle>();
	}
	
	public override void InitWindowData()
	{
		base.InitWindowData ();
		windowData.windowType = UIWindowType.Normal;
		windowData.showMode = UIWindowShowMode.HideOther;
		windowData.colliderMode = UIWindowColliderMode.None;
	}
	
	public override void ShowWindow()
	{
		base.ShowWindow ();
		UITopBar.Instance.SwitchAllButtonEvent (false);
		UITopBar.Instance.SwitchReturnButtonEvent (true);
		// Each time the window opens, the first tab is selected again.
		toggles[0].value = true;
        if (NetConnection.g_pInstance != null)
        {
            // Paired with the removal in HideWindow so the handler is attached only while the
            // window is shown.
            NetConnection.g_pInstance.onNetUpdateUI += g_pInstance_onNetUpdateUI;
        }
	}

    public override void HideWindow(System.Action action = null)
    {
        UITopBar.Instance.SwitchAllButtonEvent(true);
        if (NetConnection.g_pInstance != null)
        {
            NetConnection.g_pInstance.onNetUpdateUI -= g_pInstance_onNetUpdateUI;
        }
        base.HideWindow(action);
    }

    /// <summary>
    /// Any network update, successful or not, reloads the current tab and scrolls the list back to
    /// its start.
    /// </summary>
    void g_pInstance_onNetUpdateUI(object sender, bool bOk, NetUpdateUICmd cmd, int nFlg, object pData)
    {
        FetchShopData();

        shopList.GetComponent<UIScrollView>().ResetPosition();
    }

    public void SwitchShopData(UIToggle toggle)
    {
        // Toggles that are switching off are ignored, so only the newly selected tab causes a
        // reload.
        if (!toggle.value)
            return;

        switch (toggle.name)
        {
            case "Tab1":
                shopType = ShopType.Diamond;
                break;
            case "Tab2":
                shopType = ShopType.Gold;
                break;
            case "Tab3":
                shopType = ShopType.Package;
                UIToast.Instance.SetText(GlobalManager.Instance.TIP);
                // These tabs store their type, show a toast and return before fetching, so the
                // list keeps the previous tab's items.
                return;
            case "Tab4":
                shopType = ShopType.Vip;
                UIToast.Instance.SetText(GlobalManager.Instance.TIP);
                return;
            default:
                break;
        }

        FetchShopData();

        shopList.GetComponent<UIScrollView>().ResetPosition();
    }

    private void FetchShopData()
    {
        // Starts as an empty array, so types with no store category reach InitShopData with no
        // items and only clear the list.
        APP.ChargeItem[] chargeItems = new APP.ChargeItem[0];
            
        switch (shopType)
        {
            case ShopType.Diamond:
                chargeItems = APP.AppConfig.g_pInfo.GetStoreCfg(1);
                break;
            case ShopType.Gold:
                chargeItems = APP.AppConfig.g_pInfo.GetStoreCfg(2);
                break;
            case ShopType.Package:
                UIToast.Instance.SetText(GlobalManager.Instance.TIP);
                break;
            case ShopType.Vip:
                UIToast.Instance.SetText(GlobalManager.Instance.TIP);
                break;
            default:
                break;
        }
        InitShopData(chargeItems);
    }

    void InitShopData(APP.ChargeItem[] list)
    {
        ClearData();

        if (list == null || list.Length == 0)
            return;

        ShopItem[] shopsData = new ShopItem[list.Length];
        for (int i = 0; i < shopsData.Length; i++)
        {
            shopsData[i] = new ShopItem();
            // The double-give marker is shown only while the global m_ExtBonus flag is on.
            if (APP.AppConfig.g_pInfo.m_ExtBonus)
            {
                shopsData[i].isDoubleGive = list[i].isDoubleGive;
            }
            else
            {
                shopsData[i].isDoubleGive = false;
            }

            if (shopType == ShopType.Diamond)
            {
                shopsData[i].labelName = list[i].strName;
            }
            else
            {
                // Non-diamond rows show a bonus text only when the extra bonus count is non-zero;
                // otherwise the label is empty.
                shopsData[i].labelName = list[i].GetExtBonusItem().nCnt == 0 ? string.Empty : string.Format("多送{0}{1}", list[i].GetExtBonusItem().nCnt, shopType == ShopType.Diamond ? "钻石" : "金币");
            }
            shopsData[i].typeId = list[i].TypeID;
            // The shown amount is the main product count plus the bonus count; for example, 60
            // produced with 6 bonus gives "x66".
            shopsData[i].content = string.Format("x{0}", list[i].produceItem[0].nCnt + list[i].GetExtBonusItem().nCnt);
            // The icon suffix is TypeID - 1, so TypeID 1 uses suffix 0.
            shopsData[i].iconName = string.Format("{0}{1}", shopType == ShopType.Diamond ? "C5OL_SC_ZS_" : "C5OL_SC_JB_", list[i].TypeID - 1);
            // Diamond rows show a currency sign and consumeItem.nCnt / 100 (600 gives "￥6", 650
            // gives "￥6.5"); other rows show the raw count followed by a suffix word.
            shopsData[i].price = string.Format("{0}{1}{2}", shopType == ShopType.Diamond ? "￥" : string.Empty, shopType == ShopType.Diamond ? list[i].consumeItem.nCnt / 100.0f : list[i].consumeItem.nCnt, shopType == ShopType.Diamond ? string.Empty : "钻石" );
			shopsData[i].shopType = shopType;
			shopsData[i].item = list[i];
			// produceItem[0] is the main product; with more than two products, entries 1 and 2
			// become "name x count" lines, and with two or fewer no extra lines appear.
			if (list[i].produceItem.Length > 2) {
			    shopsData[i].giveRewards = new string[2];
                for (int j = 0; j < shopsData[i].giveRewards.Length; j++)
                {
                    shopsData[i].giveRewards[j] = string.Format("{0}x{1}", APP.AppConfig.g_pInfo.FindResInfo(list[i].produceItem[j + 1].nID).strName, list[i].produceItem[j + 1].nCnt);
                }
			}
			else {
				shopsData[i].giveRewards = new string[0];
			}
		}

		shopList.Count = list.Length;
		InitData(shopList, shopsData);
		shopList.Reposition ();
	}
    
    /// <summary>
    /// Blanks every current list item before a rebuild; a null List means nothing has been built
    /// yet.
    /// </summary>
    void ClearData()
    {
        if (shopList.List == null)
            return;

        for (int i = 0; i < shopList.List.Count; i++)
        {
            UIShopListItem item = shopList.List[i] as UIShopListItem;
            item.InitData(null);
        }
    }

	void InitData(UIList list, ShopItem[] shops)
    {
		for (int i = 0; i < shops.Length; i++)
        {
			UIShopListItem item = list.List[i] as UIShopListItem;
			if (item == null)
				continue;

			item.InitData(shops[i]);
		}
	}


    void OnDisable()
    {
        // The flag is cleared first so the return to the activity window happens only once per
        // activity visit.
        if (isActivity)
        {
            isActivity = false;
            UIActivity window = TinyFrameWork.UIManager.GetInstance().ShowWindow(WindowID.WindowID_Activity) as UIActivity;
            if (!window.Toggles[5].value)
            {
                window.Toggles[5].value = true;
            }
        }
    }
}

/// <summary>
/// Display data for one shop row; item holds the ChargeItem that the row's buy button sends, and
/// giveRewards holds the extra reward lines.
/// </summary>
class ShopItem : Item
{
    public int typeId;
    public string content;
    public string price;
    public bool isDoubleGive;

    public ShopType shopType;
	
	public APP.ChargeItem item;
	
	public string[] giveRewards;
}
