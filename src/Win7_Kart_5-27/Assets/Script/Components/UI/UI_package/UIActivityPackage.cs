/*
 * Pop-up window that shows one purchasable package and starts its purchase. InitWindowOnAwake
 * finds five child panels and wires the ensure and close buttons. ShowPackage must then be given a
 * ChargeItem: it stores the item, hides every panel, and turns on one panel chosen from the
 * consume item's ID and its product-type string. The ensure button reads the stored item to choose
 * a cash or diamond purchase. While the window is shown it listens to NetConnection's UI-update
 * event and closes on any successful update; HideWindow removes that listener.
 */
using System;
using System.Linq;
using UnityEngine;
using TinyFrameWork;
using APP;


public class UIActivityPackage : UIBaseWindow
{
    private UIButton closeBtn;

    private UIButton ensureBtn;

    /// <summary>
    /// Set only by ShowPackage and read by OnClickEnsureBtn, so the ensure button depends on
    /// ShowPackage having stored a non-null item first.
    /// </summary>
    private ChargeItem chargeItemData;

    /// <summary>
    /// These five panels are mutually exclusive, one per package kind; ShowPackage turns all of
    /// them off before turning one on.
    /// </summary>
    private GameObject largeGiftObj;
    private GameObject largeExchangeObj;
    private GameObject growUpObj;
    private GameObject generalPackageObj;
    private GameObject firstChargeObj;

    public override void InitWindowOnAwake()
    {
        // The ID is assigned before base.InitWindowOnAwake runs, so it is already set during the
        // base initialization and is what the close handler below hides.
        this.windowID = WindowID.WindowID_ActivityPackage;
        base.InitWindowOnAwake();

        largeGiftObj = GameUtility.FindDeepChild(gameObject, "LargeGiftObj").gameObject;
		largeExchangeObj = GameUtility.FindDeepChild(gameObject, "LargeExchangeObj").gameObject;
		growUpObj = GameUtility.FindDeepChild(gameObject, "GrowUpGiftObj").gameObject;
		generalPackageObj = GameUtility.FindDeepChild(gameObject, "GeneralGiftObj").gameObject;
		firstChargeObj = GameUtility.FindDeepChild(gameObject, "FirstChargeGiftObj").gameObject;

        ensureBtn = GameUtility.FindDeepChild<UIButton>(this.transform.gameObject, "EnsureBtn");
        UIEventListener.Get(ensureBtn.gameObject).onClick = delegate(GameObject gameObj)
        {
            OnClickEnsureBtn();

        };

        closeBtn = GameUtility.FindDeepChild<UIButton>(this.transform.gameObject, "BtnClose");
        UIEventListener.Get(closeBtn.gameObject).onClick = delegate(GameObject gameObj)
        {
            UIManager.GetInstance().HideWindow(this.windowID);

        };
        InitWindowData();
    }

    public override void ShowWindow()
    {
        base.ShowWindow();
        // Without a connection no handler is added; HideWindow makes the same null check before
        // removing it.
        if (NetConnection.g_pInstance != null)
        {
            // Each show adds the handler once and each hide removes one copy, so shows and hides
            // need to stay paired or the handler runs more than once per update.
            NetConnection.g_pInstance.onNetUpdateUI += g_pInstance_onNetUpdateUI;
        }
    }

    /// <summary>
    /// Ignores cmd, nFlg and pData, so any successful update of any kind closes the window while it
    /// is subscribed.
    /// </summary>
    void g_pInstance_onNetUpdateUI(object sender, bool bOk, NetUpdateUICmd cmd, int nFlg, object pData)
    {
        //订单生成，关闭界面
        if (bOk)
        {
            UIManager.GetInstance().HideWindow(this.windowID);
        }
    }

    public override void HideWindow(Action action = null)
    {
        if (NetConnection.g_pInstance != null)
        {
            NetConnection.g_pInstance.onNetUpdateUI -= g_pInstance_onNetUpdateUI;
        }
        base.HideWindow(action);
    }

    public override void InitWindowData()
    {
        base.InitWindowData();

        //窗口类型
        windowData.windowType = UIWindowType.PopUp;
        //窗口弹出同时，其他窗口的隐藏方式
        windowData.showMode = UIWindowShowMode.DoNothing;
        //窗口背景、窗口碰撞器的关系
        windowData.colliderMode = UIWindowColliderMode.WithBg;
    }

    /// <summary>
    /// Chooses the purchase path from the consume item's ID. Cash goes straight to
    /// ChargeStore_Cash. Diamonds are first compared with AppConfig.g_pInfo.DiamondCnt: for a price
    /// of 50, a balance of 50 buys (the test is &gt;=), while a balance of 49 calls IsMoneyEnough
    /// with a diamond/50 pair instead. Any other ID does nothing.
    /// </summary>
    private void OnClickEnsureBtn()
    {
        if (chargeItemData.consumeItem.nID == IKartMaterial.PrefabTypeID_Cash)
        {
            NetConnection.g_pInstance.ChargeStore_Cash(this.chargeItemData);
        }
        else if(chargeItemData.consumeItem.nID == IKartMaterial.PrefabTypeID_Diamond)
        {
            if (AppConfig.g_pInfo.DiamondCnt >= chargeItemData.consumeItem.nCnt)
            {
                NetConnection.g_pInstance.ChargeStore_Diamond(this.chargeItemData);
            }
            else
            {
                //钻石不足，弹出钻石不足和充值界面选择
                NetConnection.g_pInstance.IsMoneyEnough(new IDCntPair(IKartMaterial.PrefabTypeID_Diamond,chargeItemData.consumeItem.nCnt), "钻石不足", string.Empty, 0);
            }
        }
    }

    /// <summary>
    /// A null item hides the window instead of drawing anything.
    /// </summary>
    public void ShowPackage(ChargeItem packageData)
    {
        Debug.Log("rennovex:libao ==" + (packageData != null ? packageData.strName : "null"));
        if (packageData == null)
        {
            UIManager.GetInstance().HideWindow(windowID);
        }
        else
		{
			// All panels are reset first so a panel left on by an earlier package cannot stay
			// visible.
			largeGiftObj.SetActive(false);
			largeExchangeObj.SetActive(false);
			growUpObj.SetActive(false);
			generalPackageObj.SetActive(false);
			firstChargeObj.SetActive(false);

            this.chargeItemData = packageData;
            // For 100001, strPaySDKProductType is tested by substring in the order "juhuasuan",
            // "chengzhang", "shouchong", and the first match wins; no match falls back to the
            // general panel. The diamond ID gets the exchange panel. Any other ID leaves all five
            // panels hidden.
            switch(chargeItemData.consumeItem.nID)
            {
                //充钱
                case 100001:
                    if (chargeItemData.strPaySDKProductType.Contains("juhuasuan"))
                    {
                        largeGiftObj.SetActive(true);
                        largeGiftObj.GetComponent<UILargeGift>().SetLargeGiftData(chargeItemData);
                    }
                    else if (chargeItemData.strPaySDKProductType.Contains("chengzhang"))
                    {
                        growUpObj.SetActive(true);
                        growUpObj.GetComponent<UIGrowUpPackage>().SetGrowUpData(chargeItemData);
                    }
                    else if (chargeItemData.strPaySDKProductType.Contains("shouchong"))
                    {
                        firstChargeObj.SetActive(true);
                        firstChargeObj.GetComponent<UIFirstChargePackage>().SetFirstChargeData(chargeItemData);
                    }
                    else
                    {
						generalPackageObj.SetActive(true);
						generalPackageObj.GetComponent<UIGeneralPackage>().SetGeneralPackageData(chargeItemData);
                    }
                    break;

                    //钻石
                case IKartMaterial.PrefabTypeID_Diamond:
                    largeExchangeObj.SetActive(true);
                    largeExchangeObj.GetComponent<UILargeExchangePackage>().SetLargeExchangeData(chargeItemData);
                    break;
            }
        }
    }
}
