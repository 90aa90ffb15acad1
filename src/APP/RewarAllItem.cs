/*
 * Reads one 32-bit item id from a server packet and moves nOffset past it.
 */
namespace APP
{
    /// <summary>
    /// 本轮开出的一项：i32 项id（1起）
    /// </summary>
    public class RewarAllItem
    {
        public int itemId;

        public RewarAllItem(byte[] pData, ref int nOffset)
        {
            itemId = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
        }
    }
}
