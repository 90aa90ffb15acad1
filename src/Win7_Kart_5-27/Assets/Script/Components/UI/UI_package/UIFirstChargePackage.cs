/*
 * Fills the first-charge package panel from a ChargeItem with the price label and the counts of
 * the first three produced items. Child labels are looked up on the first call and cached for
 * later calls.
 */
using UnityEngine;
using APP;
using TinyFrameWork;

public class UIFirstChargePackage : MonoBehaviour
{
	private UILabel moneyLabel;
	
	private UILabel firstNumLabel;
	
	private UILabel secondNumLabel;
	
	private UILabel thirdNumLabel;
	
	/// <summary>
	/// produceItem must hold at least three entries; indexes 0, 1 and 2 go to the CountLabel under
	/// PackageItem0, PackageItem1 and PackageItem2. The price is GetRmb() divided by 100, written
	/// after the ¥ sign.
	/// </summary>
	public void SetFirstChargeData(ChargeItem firstChargeItem)
	{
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
		
		if (thirdNumLabel == null)
		{
			thirdNumLabel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "PackageItem2/CountLabel");
		}
		
		//money
		moneyLabel.text = "¥" + firstChargeItem.GetRmb()/100;
		
		//first num
		firstNumLabel.text = "x" + firstChargeItem.produceItem[0].nCnt.ToString();
		
		//second num
		secondNumLabel.text = "x" + firstChargeItem.produceItem[1].nCnt.ToString();
		
		//third num
		thirdNumLabel.text = "x" + firstChargeItem.produceItem[2].nCnt.ToString();
	}
}
