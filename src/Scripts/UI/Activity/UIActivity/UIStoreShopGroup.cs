/// <summary>
/// 商店分组，即 AppConfig.GetStoreCfg 的参数
/// </summary>
public static class UIStoreShopGroup
{
    //礼包
    public const int Package = 4;
}
