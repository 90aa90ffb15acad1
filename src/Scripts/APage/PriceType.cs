/// <summary>What a price is paid in: its token id less 100002 (coins 100002, diamonds 100003).</summary>
public enum PriceType
{
    Gold = 0,
    Diamond = 1,
}
