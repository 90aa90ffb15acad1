/// <summary>The shop's pages.</summary>
public enum ShopType
{
    Diamond,
    Gold,
    Package,
    Vip,
}
