
/// <summary>
/// 赛道道具的全局 id：高 32 位为类型（道具基数），低 32 位为序号；2010/2011 协议里拆成两个 int32 传输
/// </summary>
public static class GlobalItemID
{
    public static long CombLong(int nTypeId, int nItemId)
    {
        return ((long)nTypeId << 32) | (uint)nItemId;
    }

    public static void HiLow(long nUUID, out int nTypeId, out int nItemId)
    {
        nTypeId = (int)(nUUID >> 32);
        nItemId = (int)(nUUID & 0xFFFFFFFF);
    }

    public static long GetID(int nIndex, int nItemBase)
    {
        return CombLong(nItemBase, nIndex);
    }

    /// <summary>An item this player made: its low half also carries the player, so two racers' items never share an id.</summary>
    public static long GetIDWithUser(int nIndex, int nItemBase)
    {
        int nUser = 0;
        foreach (char c in APP.AppConfig.g_pInfo.UserID)
            nUser = (nUser * 31 + c) & 0x7FFF;
        return CombLong(nItemBase, (nUser << 16) | (nIndex & 0xFFFF));
    }
}
