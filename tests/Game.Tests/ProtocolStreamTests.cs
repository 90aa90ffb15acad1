/*
 * MemoryStream_LittleEndian's writers are checked against CaltefenAsyncSocket's parsers. Values
 * written in turn are read back in the same order, through one shared offset.
 */
using Xunit;

namespace Game.Tests
{
    // log in: what the protocol stream writes is what the client's socket parsers read.
    public class ProtocolStreamTests : GameTest
    {
        [Fact]
        public void StringsAndIntsWrittenByTheStreamReadBackThroughTheSocketParsers()
        {
            byte[] pData;
            using (MemoryStream_LittleEndian pMs = new MemoryStream_LittleEndian())
            {
                pMs.WriteUTF8String("车手一号");
                pMs.WriteInt(-123456);
                // An empty string between two ints checks that a zero-length string keeps the
                // offset aligned.
                pMs.WriteUTF8String(string.Empty);
                pMs.WriteInt(7);
                pData = pMs.ToArray();
            }

            int nOffset = 0;
            Assert.Equal("车手一号", CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset));
            Assert.Equal(-123456, CaltefenAsyncSocket.ParseInt(pData, ref nOffset));
            Assert.Equal(string.Empty, CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset));
            Assert.Equal(7, CaltefenAsyncSocket.ParseInt(pData, ref nOffset));
            // The offset must end at the array's length, so the parsers consumed every byte
            // written and nothing more.
            Assert.Equal(pData.Length, nOffset);
        }
    }
}
