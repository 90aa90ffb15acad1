/*
 * Reads a UTF-8 nickname and then a 32-bit prize amount, in packet order, with nOffset advancing
 * after each field.
 */
namespace APP
{
    /// <summary>
    /// 中奖播报的一条：str 昵称，i32 奖金
    /// </summary>
    public class RewarInfo
    {
        public string nickName;
        public int rewarMoney;

        public RewarInfo(byte[] pData, ref int nOffset)
        {
            nickName = CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset);
            rewarMoney = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
        }
    }
}
