/*
 * Builds the order data for the payment SDK from a ChargeItem and serializes it with Json.NET. The
 * four public fields become the JSON keys.
 */
using Newtonsoft.Json;

namespace APP
{
    /// <summary>
    /// 交给支付SDK的订单信息
    /// </summary>
    public class PayInfo
    {
        public int ProductId;
        public string ProductName;
        public string ProductType;
        public int Price;               //分

        public static PayInfo CreateInstance(ChargeItem pItem)
        {
            PayInfo pInfo = new PayInfo();
            pInfo.ProductId = pItem.TypeID;
            pInfo.ProductName = pItem.strName;
            pInfo.ProductType = pItem.strPaySDKProductType;
            pInfo.Price = pItem.GetRmb();
            return pInfo;
        }

        public string ToJsonString()
        {
            // Uses default settings, so the field names keep their casing in the JSON.
            return JsonConvert.SerializeObject(this);
        }
    }
}
