/*
 * Reads the slot id and then the bet count as 32-bit integers, in packet order, leaving nOffset at
 * the next record.
 */
namespace APP
{
    /// <summary>
    /// 我在一个押注档位上押的注数：i32 档位id（1起），i32 注数
    /// </summary>
    public class RewarMyInfo
    {
        public int sId;
        public int sNum;

        public RewarMyInfo(byte[] pData, ref int nOffset)
        {
            sId = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
            sNum = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
        }
    }
}
