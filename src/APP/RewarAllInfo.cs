/*
 * Reads two 32-bit integers from a server packet, each ParseInt call advancing nOffset, so the
 * next record starts where this one ends.
 */
namespace APP
{
    /// <summary>
    /// 所有玩家在一个押注项上的总押注：i32 项id（1起），i32 金额
    /// </summary>
    public class RewarAllInfo
    {
        public int aId;
        public int aMoney;

        public RewarAllInfo(byte[] pData, ref int nOffset)
        {
            aId = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
            aMoney = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
        }
    }
}
