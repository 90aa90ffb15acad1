/// <summary>
/// 商城配置的分组（AppConfig.GetStoreCfg 的参数）
/// </summary>
public static class UIStoreShopGroup
{
    //礼包：钻石商城的全部条目（含金币兑换）
    public const int Package = 4;
}
