/*
 * Fills the large gift panel with a number sprite, the price, two item-count labels taken from the
 * produced items, and a line of text built from the bonus item's count. Child widgets are found
 * once and cached.
 */
using UnityEngine;
using APP;
using TinyFrameWork;


public class UILargeGift : MonoBehaviour
{
	private UISprite numSprite;
	
	private UILabel moneyLabel;
	
	private UILabel firstNumLabel;
	
	private UILabel secondNumLabel;
	
	private UILabel freeGiveLabel;
	
	public void SetLargeGiftData(ChargeItem largeChargeItem)
	{
		if (numSprite == null)
		{
			numSprite = GameUtility.FindDeepChild<UISprite>(this.gameObject, "Num");
		}
		
		if (moneyLabel == null)
		{
			moneyLabel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "MoneyLabel");
		}
		
		if (firstNumLabel == null)
		{
			firstNumLabel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "PackageItem0/CountLabel");
		}
		
		if (secondNumLabel == null)
		{
			secondNumLabel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "PackageItem1/CountLabel");
		}
		
		if (freeGiveLabel == null)
		{
			freeGiveLabel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "GiveLabel");
		}
		
		// The sprite name is the prefix plus the first produced item's count, so a count of 300
		// gives "car_olx_chelibao_zuanshu300". produceItem needs at least two entries for the
		// labels below.
		numSprite.spriteName = "car_olx_chelibao_zuanshu" + largeChargeItem.produceItem[0].nCnt;
		moneyLabel.text = "¥" + largeChargeItem.GetRmb()/100;
		firstNumLabel.text = "x" + largeChargeItem.produceItem[0].nCnt.ToString();
		secondNumLabel.text = "x" + largeChargeItem.produceItem[1].nCnt.ToString();
		
		//钻石数量
		freeGiveLabel.text = string.Format("多送[ffb400]{0}[-]钻石,机会仅此一次哦！", largeChargeItem.extBonusItem.nCnt);
	}
}
