/// <summary>
/// 商城配置的分组，AppConfig.GetStoreCfg的参数
/// </summary>
public static class UIStoreShopGroup
{
    public const int Package = 4;       //钻石商城的全部配置（金币礼包）
}
