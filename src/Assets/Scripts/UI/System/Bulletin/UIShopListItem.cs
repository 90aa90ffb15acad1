/*
 * Drives one row of the shop list, showing an item's amount, price, extra rewards and, for certain
 * card products, a remaining-days panel. Awake finds the child widgets by name and wires the buy
 * button, and InitData fills them from a ShopItem and switches between two icon layouts. Buying
 * sends a cash or diamond charge request depending on the item's shop type, plays a sound and
 * shows a success effect for one second. While the row is enabled, every network UI update
 * refreshes the card panel from the shared buyCardMessage data.
 */
using UnityEngine;
using System.Collections;

public class UIShopListItem : UIListItem
{
    UILabel contentLabel;
    UILabel buyLabel;
    UILabel CardMessage_Label;
    UISprite cardNameSprite;
    UISprite haveMessageSprite;
    UILabel haveNumberLabel;
    UIButton buyButton;
    /// <summary>
    /// Set by InitData; BuyButton and updateHaveCardMessage read it, so the row needs data before
    /// either runs.
    /// </summary>
    ShopItem shopData;

    GameObject duihuanEffect;

    UISprite twoSprite;

    UISprite CardMessage_BGSprite;

    GameObject cardMessageGameObject;

    GameObject haveDayMessageGameObject;
    UISprite haveDayNumberNameSprite;
    UISprite haveDayNumberSprite;
    UILabel haveDayNumberLabel;

    UILabel giveRewardLabel;

    public override void Awake()
    {
        base.Awake();
        
        contentLabel = TinyFrameWork.GameUtility.FindDeepChild<UILabel>(gameObject, "Content_Label");
        buyLabel = TinyFrameWork.GameUtility.FindDeepChild<UILabel>(gameObject, "Buy_Label");
        buyButton = TinyFrameWork.GameUtility.FindDeepChild<UIButton>(gameObject, "Buy_Button");

        // The clicked object is ignored; every click goes to BuyButton.
        UIEventListener.Get(buyButton.gameObject).onClick = (GameObject a) =>
        {
            BuyButton();
        };
        duihuanEffect = TinyFrameWork.GameUtility.FindDeepChild(gameObject, "duihuanchenggong").gameObject;

        twoSprite = TinyFrameWork.GameUtility.FindDeepChild<UISprite>(gameObject, "Two_Sprite");

        CardMessage_Label = TinyFrameWork.GameUtility.FindDeepChild<UILabel>(gameObject, "CardMessage_Label");
        CardMessage_BGSprite = TinyFrameWork.GameUtility.FindDeepChild<UISprite>(gameObject, "CardMessage_BGSprite");

        haveDayMessageGameObject = TinyFrameWork.GameUtility.FindDeepChild(gameObject, "CardHaveDayMessage").gameObject;
        haveDayNumberNameSprite = TinyFrameWork.GameUtility.FindDeepChild<UISprite>(gameObject, "CardHaveDayMessage/NameSprite");
        haveDayNumberSprite = TinyFrameWork.GameUtility.FindDeepChild<UISprite>(gameObject, "CardHaveDayMessage/NumberSprite");
        haveDayNumberLabel = TinyFrameWork.GameUtility.FindDeepChild<UILabel>(gameObject, "CardHaveDayMessage/NumberLabel");

        giveRewardLabel = TinyFrameWork.GameUtility.FindDeepChild<UILabel>(gameObject, "GiveRewardLabel");

        // Both start hidden; InitData later shows twoSprite only for items flagged as double give.
        CardMessage_Label.enabled  = false;
        twoSprite.enabled = false;
    }

    void BuyButton()
    {
        // Diamond-tab items use the cash charge and play clip 34; other items use the diamond
        // charge and play clip 35.
        if (shopData.shopType == ShopType.Diamond)
        {
            AudioManager.GetInstance.PlayNpcClip(34);
            NetConnection.g_pInstance.ChargeStore_Cash(shopData.item);
        }
        else
        {
            AudioManager.GetInstance.PlayNpcClip(35);
            NetConnection.g_pInstance.ChargeStore_Diamond(shopData.item);
        }
        // The effect starts right after the request is sent, without waiting for the reply.
        StartCoroutine (ShowEffect());
    }

    /// <summary>
    /// Shows the effect for one second; updateHaveCardMessage also hides it, so a network update
    /// that arrives sooner ends it early.
    /// </summary>
    IEnumerator ShowEffect()
    {
        duihuanEffect.SetActive(true);
        yield return new WaitForSeconds(1f);
        duihuanEffect.SetActive(false);
    }

    /// <summary>
    /// Fires for every network UI update while the row is enabled and refreshes the card panel.
    /// </summary>
    void g_pInstance_onNetUpdateUI(object sender, bool bOk, NetUpdateUICmd cmd, int nFlg, object pData)
    {
        updateHaveCardMessage();
    }

    /// <summary>
    /// Resets the effect and the day panel to hidden, then checks the item's product type string;
    /// the first type only enables the card background, the next two show the day panel, and any
    /// other type leaves it hidden.
    /// </summary>
    void updateHaveCardMessage()
    {
        duihuanEffect.SetActive(false);
        haveDayMessageGameObject.SetActive(false);
        haveDayNumberLabel.gameObject.SetActive(false);
        haveDayNumberSprite.gameObject.SetActive(false);

        if (shopData.item.strPaySDKProductType != null && shopData.item.strPaySDKProductType.Equals("c5ol_zhongshenka"))
        {
            CardMessage_BGSprite.enabled = true;
        }
        else if (shopData.item.strPaySDKProductType != null && shopData.item.strPaySDKProductType.Equals("c5ol_yueka"))
        {
            haveDayMessageGameObject.SetActive(true);
            
            {
                CardMessage_BGSprite.enabled = true;

                haveDayNumberNameSprite.spriteName = "sc_czyk_wz";

                // With days left, the name sprite moves left and the number sprite and label
                // appear at fixed offsets; with zero or fewer, all three are centred at x 0 and
                // the number stays hidden.
                if (APP.AppConfig.g_pInfo.buyCardMessage.mothCardDaysNumber > 0)
                {
                    haveDayNumberNameSprite.transform.localPosition = new Vector3(-49.86f, haveDayNumberNameSprite.transform.localPosition.y, haveDayNumberNameSprite.transform.localPosition.z);
                    haveDayNumberSprite.transform.localPosition = new Vector3(52.2f, haveDayNumberSprite.transform.localPosition.y, haveDayNumberSprite.transform.localPosition.z);
                    haveDayNumberLabel.transform.localPosition = new Vector3(61.3f, haveDayNumberLabel.transform.localPosition.y, haveDayNumberLabel.transform.localPosition.z);

                    haveDayNumberLabel.gameObject.SetActive(true);
                    haveDayNumberSprite.gameObject.SetActive(true);
                }
                else
                {
                    haveDayNumberNameSprite.transform.localPosition = new Vector3(0, haveDayNumberNameSprite.transform.localPosition.y, haveDayNumberNameSprite.transform.localPosition.z);
                    haveDayNumberSprite.transform.localPosition = new Vector3(0, haveDayNumberSprite.transform.localPosition.y, haveDayNumberSprite.transform.localPosition.z);
                    haveDayNumberLabel.transform.localPosition = new Vector3(0, haveDayNumberLabel.transform.localPosition.y, haveDayNumberLabel.transform.localPosition.z);
                    haveDayNumberLabel.gameObject.SetActive(false);
                    haveDayNumberSprite.gameObject.SetActive(false);
                }
                // The ",000" is a zero-width alignment, so the zero padding comes from PadLeft: 7
                // gives "007", 25 gives "025", and 1234 stays "1234".
                haveDayNumberLabel.text = string.Format("{0,000}", APP.AppConfig.g_pInfo.buyCardMessage.mothCardDaysNumber).PadLeft(3, '0');
            }
        }
        else if (shopData.item.strPaySDKProductType != null && shopData.item.strPaySDKProductType.Equals("c5ol_zhizunyueka"))
        {
            haveDayMessageGameObject.SetActive(true);
            {
                CardMessage_BGSprite.enabled = true;
                haveDayNumberNameSprite.spriteName = "sc_zzyk_wz";
                
                // Same layout rule as the other card type, but with wider offsets and
                // superMonthCarDaysNumber as the count.
                if (APP.AppConfig.g_pInfo.buyCardMessage.superMonthCarDaysNumber > 0)
                {
                    haveDayNumberNameSprite.transform.localPosition = new Vector3(-54, haveDayNumberNameSprite.transform.localPosition.y, haveDayNumberNameSprite.transform.localPosition.z);
                    haveDayNumberSprite.transform.localPosition = new Vector3(65.5f, haveDayNumberSprite.transform.localPosition.y, haveDayNumberSprite.transform.localPosition.z);
                    haveDayNumberLabel.transform.localPosition = new Vector3(73.62f, haveDayNumberLabel.transform.localPosition.y, haveDayNumberLabel.transform.localPosition.z);

                    haveDayNumberLabel.gameObject.SetActive(true);
                    haveDayNumberSprite.gameObject.SetActive(true);
                }
                else
                {
                    haveDayNumberNameSprite.transform.localPosition = new Vector3(0, haveDayNumberNameSprite.transform.localPosition.y, haveDayNumberNameSprite.transform.localPosition.z);
                    haveDayNumberSprite.transform.localPosition = new Vector3(0, haveDayNumberSprite.transform.localPosition.y, haveDayNumberSprite.transform.localPosition.z);
                    haveDayNumberLabel.transform.localPosition = new Vector3(0, haveDayNumberLabel.transform.localPosition.y, haveDayNumberLabel.transform.localPosition.z);
                    haveDayNumberLabel.gameObject.SetActive(false);
                    haveDayNumberSprite.gameObject.SetActive(false);
                }
                haveDayNumberLabel.text = string.Format("{0,000}", APP.AppConfig.g_pInfo.buyCardMessage.superMonthCarDaysNumber).PadLeft(3, '0');
            }
        }
    }

    /// <summary>
    /// Fills the row from a ShopItem; null data is passed to the base class and then stops before
    /// any widget is touched.
    /// </summary>
    public override void InitData(Item data)
    {
        base.InitData(data); 
        if (data == null)
            return;

        this.shopData = data as ShopItem;
        // The buy button's caption is looked up on every call and reads one text for Diamond rows
        // and another for all others.
        UILabel desLabel = TinyFrameWork.GameUtility.FindDeepChild<UILabel>(buyButton.gameObject, "Label");
        if (shopData.shopType == ShopType.Diamond)
        {
            desLabel.text = "购买";
        }
        else
        {
            desLabel.text = "兑换";
        }

        contentLabel.text = shopData.content;
		buyLabel.text = shopData.price;
		twoSprite.enabled = shopData.isDoubleGive;
		NameLabel.text = shopData.labelName;
		// Both card widgets are turned off first, so updateHaveCardMessage can turn the background
		// back on only for card products.
		CardMessage_BGSprite.enabled = CardMessage_Label.enabled = false;
		updateHaveCardMessage();

		giveRewardLabel.text = string.Empty;
		// Joins the extra reward lines with newlines and no trailing newline.
		for (int i = 0; i < shopData.giveRewards.Length; i++) {
		    giveRewardLabel.text += shopData.giveRewards[i];
		    if (i < shopData.giveRewards.Length - 1) {
		        giveRewardLabel.text += "\n";
		    }
		}

		// Rows with a non-zero billing point type hide the amount and name and centre the icon at
		// its pixel-perfect size; other rows lift the icon to y 30 and fix it at 236x180, scaling
		// by height.
		if (this.shopData.item.nBillingPointType != 0) {
			contentLabel.gameObject.SetActive(false);
			NameLabel.gameObject.SetActive(false);
			IconSprite.transform.localPosition = Vector3.zero;
			IconSprite.keepAspectRatio = UIWidget.AspectRatioSource.Free;
			IconSprite.MakePixelPerfect();

		}
		else {
			IconSprite.transform.localPosition = new Vector3(IconSprite.transform.localPosition.x, 30, IconSprite.transform.localPosition.z);
			contentLabel.gameObject.SetActive(true);
			NameLabel.gameObject.SetActive(true);
			IconSprite.SetDimensions(236, 180);
			IconSprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
		}
	}

    public void OnEnable()
    {
        if (NetConnection.g_pInstance != null)
        {
            // Paired with the removal in OnDisable, so only enabled rows react to updates.
            NetConnection.g_pInstance.onNetUpdateUI += g_pInstance_onNetUpdateUI;
        }
    }


    public void OnDisable()
    {
        if (NetConnection.g_pInstance != null)
        {
            NetConnection.g_pInstance.onNetUpdateUI -= g_pInstance_onNetUpdateUI;
        }
    }
}
