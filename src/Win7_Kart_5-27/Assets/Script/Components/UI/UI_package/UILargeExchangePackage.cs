/*
 * Fills the large exchange panel used for diamond-priced packages. Its sprites and text come from
 * the diamond price in consumeItem rather than from a money amount. Child widgets are cached on
 * the first call.
 */
using UnityEngine;
using APP;
using TinyFrameWork;


public class UILargeExchangePackage : MonoBehaviour
{
	private UISprite numSprite;

	private UISprite rateSprite;
	
	private UILabel firstNumLabel;
	
	private UILabel freeGiveLabel;

	public void SetLargeExchangeData(ChargeItem largeExchangeChargeItem)
	{
		if (numSprite == null)
		{
			numSprite = GameUtility.FindDeepChild<UISprite>(this.gameObject, "Num");
		}

		if (rateSprite == null)
		{
			rateSprite = GameUtility.FindDeepChild<UISprite>(this.gameObject, "GiveSprite");
		}

		if (firstNumLabel == null)
		{
			firstNumLabel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "PackageItem0/CountLabel");
		}

		if (freeGiveLabel == null)
		{
			freeGiveLabel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "GiveLabel");
		}

		// Both sprite names are built by appending the price, so a price of 60 selects
		// "car_olx_chelibao_jinbishu60" and "car_olx_chelibao_song60"; the atlas needs a sprite
		// for every price that is used.
		numSprite.spriteName = "car_olx_chelibao_jinbishu" + largeExchangeChargeItem.consumeItem.nCnt;
		rateSprite.spriteName = "car_olx_chelibao_song" + largeExchangeChargeItem.consumeItem.nCnt;

		firstNumLabel.text = "x" + largeExchangeChargeItem.produceItem[0].nCnt.ToString();

		freeGiveLabel.text = string.Format("只需[ffb400]{0}[-]钻,机会仅此一次哦！", largeExchangeChargeItem.consumeItem.nCnt);
	}
}
