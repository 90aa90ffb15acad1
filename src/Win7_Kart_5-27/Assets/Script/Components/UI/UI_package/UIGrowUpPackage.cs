/*
 * Fills the grow-up package panel with the price and the counts of the first two produced items,
 * caching its child labels on the first call.
 */
using UnityEngine;
using APP;
using TinyFrameWork;


public class UIGrowUpPackage : MonoBehaviour
{
	private UILabel moneyLabel;
	
	private UILabel firstNumLabel;
	
	private UILabel secondNumLabel;
	
	/// <summary>
	/// produceItem needs at least two entries; index 0 goes to PackageItem0 and index 1 to
	/// PackageItem1.
	/// </summary>
	public void SetGrowUpData(ChargeItem growUpChargeItem)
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
		
		//money
		moneyLabel.text = "¥" + growUpChargeItem.GetRmb()/100;
		
		//first num
		firstNumLabel.text = "x" + growUpChargeItem.produceItem[0].nCnt.ToString();
		
		//second num
		secondNumLabel.text = "x" + growUpChargeItem.produceItem[1].nCnt.ToString();
	}
}
