// Stand-in for the game's servers: one client connection on the TCP side.
using System;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace GameServer
{
    /// <summary>
    /// Reads the stream into a FrameReader that passes each message to the server's handlers,
    /// writes framed replies under a stream lock, and unregisters and closes when reading ends.
    /// </summary>
    public class Session
    {
        readonly TcpClient m_pClient;
        readonly NetworkStream m_pStream;
        readonly StandInServer m_pServer;
        readonly FrameReader m_pReader;

        /// <summary>login, match or game: what the first message asked for.</summary>
        public string Role { get; internal set; }
        public StandInServer Server { get { return m_pServer; } }

        internal Session(StandInServer pServer, TcpClient pClient)
        {
            m_pServer = pServer;
            m_pClient = pClient;
            m_pStream = pClient.GetStream();
            m_pReader = new FrameReader((nMsgId, pData) => m_pServer.Handlers.Dispatch(this, nMsgId, pData));
        }

        public void Send(short nMsgId, byte[] pPayload)
        {
            byte[] pFrame = Frame.Build(nMsgId, pPayload);
            try
            {
                lock (m_pStream) m_pStream.Write(pFrame, 0, pFrame.Length);
            }
            catch (Exception e) when (e is System.IO.IOException || e is ObjectDisposedException) { }
        }

        internal async Task RunAsync()
        {
            byte[] pBuffer = new byte[4096];
            try
            {
                while (true)
                {
                    int n = await m_pStream.ReadAsync(pBuffer, 0, pBuffer.Length);
                    if (n <= 0) break;
                    m_pReader.Feed(pBuffer, n);
                }
            }
            catch (Exception e) when (e is System.IO.IOException || e is ObjectDisposedException || e is SocketException) { }
            finally
            {
                m_pServer.Remove(this);
                Close();
            }
        }

        public void Close() { m_pClient.Close(); }
    }
}
