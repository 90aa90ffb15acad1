namespace APP
{
    /// <summary>
    /// 充值商城条目的计费点类型（C5Chargenew表的BillingPointType列；3为推送礼包）
    /// </summary>
    public enum BillingPointType
    {
        CashCoin = 0,   //普通的钻石充值
    }
}
