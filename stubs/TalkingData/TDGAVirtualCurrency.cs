// Stand-in for the TalkingData Game Analytics SDK (TDGAVirtualCurrency): charges and rewards recorded as events, nothing is sent.
using System.Collections.Generic;

public static class TDGAVirtualCurrency
{
    public static void OnChargeRequest(string orderId, string iapId, double currencyAmount, string currencyType, double virtualCurrencyAmount, string paymentType)
    {
        TalkingDataGA.OnEvent("TDGAVirtualCurrency.OnChargeRequest", new Dictionary<string, object>
        {
            { "orderId", orderId }, { "iapId", iapId }, { "currencyAmount", currencyAmount },
            { "currencyType", currencyType }, { "virtualCurrencyAmount", virtualCurrencyAmount }, { "paymentType", paymentType },
        });
    }

    public static void OnChargeSuccess(string orderId)
    {
        TalkingDataGA.OnEvent("TDGAVirtualCurrency.OnChargeSuccess", new Dictionary<string, object> { { "orderId", orderId } });
    }

    public static void OnReward(double virtualCurrencyAmount, string reason)
    {
        TalkingDataGA.OnEvent("TDGAVirtualCurrency.OnReward", new Dictionary<string, object> { { "virtualCurrencyAmount", virtualCurrencyAmount }, { "reason", reason } });
    }
}
