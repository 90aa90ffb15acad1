/*
 * Fills the general package panel. It shows one of three background objects chosen by a substring
 * of strPaySDKProductType, writes the price, and fills two count labels matched by item ID rather
 * than by position. Child objects are found on first use and cached.
 */
using System;
using System.Linq;
using UnityEngine;
using APP;
using TinyFrameWork;

public class UIGeneralPackage : MonoBehaviour
{
	private UILabel moneyLabel;
	
	private UILabel firstNumLabel;
	
	private UILabel secondNumLabel;
    
    private GameObject newPlayerPagObj;
    
	private GameObject dreamPagObj;
    
	private GameObject legendPagObj;

	/// <summary>设置4种列表的背景图片</summary>
	public void SetGeneralPackageData(ChargeItem generalChargeItem)
	{   
        if (newPlayerPagObj == null)
        {
            newPlayerPagObj = GameUtility.FindDeepChild(this.gameObject, "NewPlayer").gameObject;
        }
        if (dreamPagObj == null)
        {
            dreamPagObj = GameUtility.FindDeepChild(this.gameObject, "Dream").gameObject;
        }
        if (legendPagObj == null)
        {
            legendPagObj = GameUtility.FindDeepChild(this.gameObject, "Legend").gameObject;
        }

        // All three backgrounds are hidden first, so a product type that matches none of the three
        // strings shows no background at all.
        newPlayerPagObj.SetActive(false);
        dreamPagObj.SetActive(false);
        legendPagObj.SetActive(false);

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

        if (generalChargeItem.strPaySDKProductType.Contains("c5ol_xinshoubao"))
        {
            newPlayerPagObj.SetActive(true);
        }
        else if (generalChargeItem.strPaySDKProductType.Contains("menghuan"))
        {
            dreamPagObj.SetActive(true);
        }
        else if (generalChargeItem.strPaySDKProductType.Contains("chuanqi"))
        {
            legendPagObj.SetActive(true);
        }

		//money
		moneyLabel.text = "¥" + generalChargeItem.GetRmb()/100;

        // Scans every produced item instead of using fixed positions: the entry with ID 100003
        // fills the first count label and the entry with 100027 fills the second. If an ID is
        // absent, its label keeps the text from an earlier call; if an ID appears twice, the later
        // entry wins.
        for (int i = 0; i < generalChargeItem.produceItem.Length; i++)
        {
            if (generalChargeItem.produceItem[i].nID == 100003)
            {
                firstNumLabel.text = "x" + generalChargeItem.produceItem[i].nCnt.ToString();
            }
            else if (generalChargeItem.produceItem[i].nID == 100027)
            {
                secondNumLabel.text = "x" + generalChargeItem.produceItem[i].nCnt.ToString();
            }
        }
	}
}
