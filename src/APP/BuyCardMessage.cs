/*
 * Plain counters for the three kinds of card purchase, with no behaviour of their own.
 */
namespace APP
{
    /// <summary>
    /// 终身卡、月卡、至尊月卡的购买信息
    /// </summary>
    public class BuyCardMessage
    {
        public int lifeCardHaveNumber;
        public int mothCardDaysNumber;
        public int superMonthCarDaysNumber;
    }
}
