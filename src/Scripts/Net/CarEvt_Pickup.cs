
/// <summary>
/// RacingMsg 状态 5：撞到道具
/// </summary>
public struct CarEvt_Pickup
{
    public long itemid;
    public int carid;

    public CarEvt_Pickup(long itemid, int carid)
    {
        this.itemid = itemid;
        this.carid = carid;
    }
}
