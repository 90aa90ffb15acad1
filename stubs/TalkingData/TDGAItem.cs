// Stand-in for the TalkingData Game Analytics SDK (TDGAItem): item purchases and uses recorded as events, nothing is sent.
using System.Collections.Generic;

public static class TDGAItem
{
    public static void OnPurchase(string item, int itemNumber, double priceInVirtualCurrency)
    {
        TalkingDataGA.OnEvent("TDGAItem.OnPurchase", new Dictionary<string, object> { { "item", item }, { "itemNumber", itemNumber }, { "priceInVirtualCurrency", priceInVirtualCurrency } });
    }

    public static void OnUse(string item, int itemNumber)
    {
        TalkingDataGA.OnEvent("TDGAItem.OnUse", new Dictionary<string, object> { { "item", item }, { "itemNumber", itemNumber } });
    }
}
