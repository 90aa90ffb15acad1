/// <summary>A price to show: the amount (labelName) and what it is paid in.</summary>
public class Price : Item
{
    public PriceType PriceType;
}
