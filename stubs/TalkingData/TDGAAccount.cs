// Stand-in for the TalkingData Game Analytics SDK (TDGAAccount): the account and its name recorded as events, nothing is sent.
using System.Collections.Generic;

public class TDGAAccount
{
    readonly string m_strAccountId;

    TDGAAccount(string accountId) { m_strAccountId = accountId; }

    public static TDGAAccount SetAccount(string accountId)
    {
        TalkingDataGA.OnEvent("TDGAAccount.SetAccount", new Dictionary<string, object> { { "accountId", accountId } });
        return new TDGAAccount(accountId);
    }

    public void SetAccountName(string accountName)
    {
        TalkingDataGA.OnEvent("TDGAAccount.SetAccountName", new Dictionary<string, object> { { "accountId", m_strAccountId }, { "accountName", accountName } });
    }
}
