/*
 * Wraps one TCP socket in the callback-based Begin/End API. A connect call creates the socket and
 * starts an asynchronous connect, and onConnected finishes it and starts the receive loop. Each
 * successful onRecv hands the received bytes to the virtual parseMessage and then posts the next
 * receive. Sends go out through SendMessage and complete in onSend, and m_nNetBlockingCnt holds
 * the number of sends that have not yet finished. Most failure paths close the socket through
 * CloseSocket and report through the virtual onConnectionException, which is also called with code
 * 0 when a connect succeeds. m_pSocket doubles as the closed flag, so callbacks that find it null
 * return at once.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Timers;
using System.Globalization;
using System.IO;
using UnityEngine;

public class CaltefenAsyncSocket
{
    /// <summary>
    /// Pairs a command constant with the buffer of one asynchronous operation; it travels as that
    /// operation's AsyncState so the completion callback can reach the buffer.
    /// </summary>
    public class asyncData
    {
        public asyncData(int nCmd)
        {
            m_nCmd = nCmd;
            // Receives always use this 256-byte buffer, so one onRecv delivers at most 256 bytes.
            m_pBuffer = new byte[256];
        }

        public asyncData(int nCmd, byte[] pBuffer)
        {
            m_nCmd = nCmd;
            m_pBuffer = pBuffer;
        }
        /// <summary>
        /// Called once the operation has completed, so the asyncData stops holding the bytes.
        /// </summary>
        public void DropBuffer() { m_pBuffer = null; }
        // 运行时的类型，和协议处理的类型对应
        // Command
        public const int CMD_Connect = 0;
        public const int CMD_SendData = 2;
        public const int CMD_RecvData = 3;

        // Data
        public int m_nCmd;
        public byte[] m_pBuffer;
    }

    /// <summary>
    /// Unix epoch in UTC, the zero point for the millisecond conversions below.
    /// </summary>
    public static readonly DateTime Epoch =
      new DateTime(1970, 1, 1, 0, 0, 0, 0, new GregorianCalendar(), DateTimeKind.Utc);

    /// <summary>
    /// Logs the bytes in base 16, separated by spaces, between begin and end lines that give the
    /// length; Convert.ToString drops leading zeros, so 0x05 prints as 5 and 0xff as ff. pContent
    /// must not be null.
    /// </summary>
    public static void logByteArrayHex(string pstrTitle, byte[] pContent)
    {
        Debug.Log(string.Empty);
        Debug.LogFormat("------begin {0}&length&{1}----------", pstrTitle, pContent.Length);
        StringBuilder pBuffer = new StringBuilder();
        for (int i = 0; i < pContent.Length; ++i)
        {
            pBuffer.Append(Convert.ToString(pContent[i], 16));
            pBuffer.Append(" ");
        }
        Debug.Log(pBuffer);
        Debug.LogFormat("------end {0}&length&{1}----------", pstrTitle, pContent.Length);
        Debug.Log(string.Empty);
    }
    /// <summary>
    /// Same layout as logByteArrayHex but with decimal byte values, so 0xff prints as 255.
    /// </summary>
    public static void logByteArray(string pstrTitle, byte[] pContent)
    {
        Debug.Log(string.Empty);
        Debug.LogFormat("------begin {0}&length&{1}----------", pstrTitle, pContent.Length);
        StringBuilder pBuffer = new StringBuilder();
        for (int i = 0; i < pContent.Length; ++i)
        {
            pBuffer.Append(pContent[i]);
            pBuffer.Append(" ");
        }
        Debug.Log(pBuffer);
        Debug.LogFormat("------end {0}&length&{1}----------", pstrTitle, pContent.Length);
        Debug.Log(string.Empty);
    }
    /// <summary>
    /// One millisecond is 10,000 ticks, so 1500 ms becomes 15,000,000 ticks, which is 1.5 seconds
    /// after Epoch.
    /// </summary>
    public static DateTime ConvertJavaMiliSecondToDateTimeUtc(long javaMS)
    {
        DateTime epoch = CaltefenAsyncSocket.Epoch;
        DateTime dateTime = epoch.Add(new TimeSpan(javaMS * 10000));
        return dateTime;
    }

    public static long CurrentTimeMillis() 
    {
        // Reverses the conversion above; the integer division drops any partial millisecond.
        return (DateTime.UtcNow.Ticks - Epoch.Ticks) / 10000;
    }


    /// <summary>
    /// 打印堆栈信息
    /// </summary>
    public static string printCallStack()
    {
        // Builds one entry per stack frame with method, file name and line number, starting with
        // printCallStack itself; file and line are filled in only when debug symbols are present.
        StringBuilder sb = new StringBuilder();
        System.Diagnostics.StackTrace trace = new System.Diagnostics.StackTrace(true);
        for (int i = 0; i < trace.FrameCount; ++i)
        {
            System.Diagnostics.StackFrame frame = trace.GetFrame(i);
            sb.AppendLine();
            sb.AppendFormat("High up the call stack, Method: {0}@{1}&ln{2}\r\n", frame.GetMethod(), Path.GetFileName(frame.GetFileName()), frame.GetFileLineNumber());
        }
        return sb.ToString();
    }

    public static int ParseInt(byte[] pData, ref int nIndex)
    {
        // Reads four bytes at nIndex in the machine's byte order and moves nIndex past them, so
        // successive calls walk a packed buffer.
        int nV = System.BitConverter.ToInt32(pData, nIndex);
        nIndex += 4;
        return nV;
    }
    public static string ParseUtf8String(byte[] pData, ref int nIndex)
    {
        // Reads a two-byte length and then that many UTF-8 bytes; on a little-endian machine the
        // bytes 3,0,'a','b','c' give "abc" and advance nIndex by 5.
        ushort nLen = BitConverter.ToUInt16(pData, nIndex);
        nIndex += 2;
        string pV = Encoding.UTF8.GetString(pData, nIndex, nLen);
        nIndex += nLen;
        return pV;
    }

    public int GetBlockMsgCnt()
    {
        // Counts SendMessage calls whose send has not completed successfully; it is reset to 0 by
        // each connect.
        return m_nNetBlockingCnt;
    }

    /// <summary>
    /// Completion of BeginConnect. On success it switches to non-blocking mode with 3-second
    /// timeouts and a 40000-byte send buffer, posts the first receive, and then reports code 0 with
    /// no exception to signal that the connection is up.
    /// </summary>
    void onConnected(IAsyncResult res)
    {
        if (m_pSocket == null)
            return;

        try
        {
            m_pSocket.EndConnect(res);
            m_pSocket.Blocking = false;
            m_pSocket.ReceiveTimeout = 3000;
            m_pSocket.SendTimeout = 3000;
            m_pSocket.SendBufferSize = 40000;
            // The receive is started before the success callback, so data that arrives right after
            // connecting is already being read.
            recvData(512);

            onConnectionException(this, 0, null, null, null);
        }
        catch (SocketException se)
        {
            // The socket is closed first, so IsClosed is already true when the handler runs.
            CloseSocket(0);

            string text;
            // Timeout, refusal and abort each get a fixed text; any other error passes the
            // exception's own text.
            if ((SocketError)se.NativeErrorCode == SocketError.TimedOut)
            {
                text = "10060:连接到对方后一段时间没有得到正确答复或者连接的主机没有反应";
            }
            else if ((SocketError)se.NativeErrorCode == SocketError.ConnectionRefused)
            {
                text = "10060:已经找到对方但是被对方拒绝";
            }
            else if ((SocketError)se.NativeErrorCode == SocketError.ConnectionAborted)
            {
                text = "10060:重新启用已经存在的socket";
            }
            else
            {
                text = se.ToString();
            }
            onConnectionException(this, se.ErrorCode, se, se.Message, text);
        }
        catch (Exception ex)
        {
            CloseSocket(0);

            onConnectionException(this, 1, ex, ex.ToString(), "unknown error");
        }
    }

    /// <summary>
    /// Override point for received bytes; only the first nMsgLen bytes of pBuffer are valid, and
    /// they may hold part of a message or several messages.
    /// </summary>
    protected virtual void parseMessage(byte[] pBuffer, int nMsgLen)
    {
    }

    /// <summary>
    /// Override point for connection events: nErrCode is 0 for a successful connect, the socket
    /// error code for socket failures, ConnectionReset when the peer closes, and 1 for other
    /// exceptions.
    /// </summary>
    protected virtual void onConnectionException(object pSender, int nErrCode, Exception e, string strInnerMsg, object pData)
    {

    }

    protected void onSend(IAsyncResult res)
    {
        if (m_pSocket == null)
            return;

        try
        {
            // The pending-send count drops only after EndSend succeeds, so a failed send stays
            // counted.
            m_pSocket.EndSend(res);
            // 清理缓存 buffer
            asyncData pData = (asyncData)res.AsyncState;
            pData.DropBuffer();
            m_nNetBlockingCnt--;
        }
        catch (SocketException se)
        {
            CloseSocket(0);
            onConnectionException(this, se.ErrorCode, se, se.Message, "on send error");
        }
        catch (Exception ex)
        {
            CloseSocket(0);
            onConnectionException(this, 1, ex, ex.ToString(), "on send error");
        }
    }

    /// <summary>
    /// 收到消息处理
    /// </summary>
    /// <param name="res"></param>
    protected void onRecv(IAsyncResult res)
    {
        // CloseSocket leaves m_pSocket null, so a late completion after a close neither reports an
        // error nor posts another receive.
        if (m_pSocket == null)
            return;
        if (res.AsyncState == null)
            return;

        int nRecvLen = 0;
        asyncData data = null;
        bool bError;
        try
        {
            // EndReceive returns 0 when the peer has shut down the connection.
            nRecvLen = m_pSocket.EndReceive(res);
            data = (asyncData)res.AsyncState;
            bError = false;
        }
        catch (SocketException se)
        {
            bError = true;
            data = null;
            nRecvLen = 0;
            CloseSocket(0);

            onConnectionException(this, se.ErrorCode, se, se.Message, "on recv error");
        }
        catch (Exception)
        {
            bError = true;
            data = null;
            nRecvLen = 0;
            CloseSocket(0);
        }

        if (nRecvLen > 0)
        {
            parseMessage(data.m_pBuffer, nRecvLen);
            data.DropBuffer();
        }
        else if (bError == false)
        {
            // 对方关闭了连接
            bError = true;
            CloseSocket(0);
            onConnectionException(this, (int)SocketError.ConnectionReset, null, "connection closed by peer", "on recv error");
        }

        // 再次接收
        if (bError == false)
        {
            recvData(256);
        }
    }

    /// <summary>
    /// Null before connecting and after closing; the callbacks and SendMessage test it before they
    /// use the socket.
    /// </summary>
    private Socket m_pSocket = null;
    protected int m_nNetBlockingCnt;

    public bool ConnectToSrv3(string strHostName, int nPort)
    {
        // Resolves the host asynchronously and passes every resolved address to ConnectToSrv. The
        // method returns true at once, so failures show up only through onConnectionException or
        // the log.
        Dns.BeginGetHostAddresses(strHostName, result =>
        {
            IPAddress[] IPS;
            try
            {
                IPS = Dns.EndGetHostAddresses(result);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogErrorFormat("caltefen: connect to host[{0}] failed!", strHostName);
                onConnectionException(this, 1, ex, ex.ToString(), "resolve host error");
                return;
            }
            if (IPS != null && IPS.Length > 0)
            {
                ConnectToSrv(IPS, nPort);
            }
            else
            {
                UnityEngine.Debug.LogErrorFormat("caltefen: connect to host[{0}] failed!", strHostName);
            }

        }, null);
        return true;
    }

    public bool ConnectToSrv2(string strIpEndPoint)
    {
        // Expects "ip:port" with exactly one colon, so an IPv6 literal or a missing port returns
        // false, and a non-numeric port makes Convert.ToInt32 throw.
        string[] pArr = strIpEndPoint.Split(new char[] { ':' });
        if (pArr != null && pArr.Length == 2)
        {
            string strIP = pArr[0];
            int nPort = Convert.ToInt32(pArr[1]);
            return ConnectToSrv(strIP, nPort);
        }
        return false;
    }

    public bool ConnectToSrv(string strSrvIP, int nPort)
    {
        IPAddress pAddress;
        // Accepts only a literal IP address after trimming spaces; a host name returns false
        // without connecting.
        if (IPAddress.TryParse(strSrvIP.Trim(), out pAddress))
        {
            ConnectToSrv(new IPAddress[]{ pAddress }, nPort);
            return true;
        }

        return false;
    }

    public void ConnectToSrv(IPAddress[] pAddress, int nPort)
    {
        // Replaces m_pSocket with a new IPv4 TCP socket and starts connecting to the given
        // addresses.
        m_pSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        asyncData pData = new asyncData(asyncData.CMD_Connect);
        m_pSocket.BeginConnect(pAddress, nPort, new AsyncCallback(onConnected), pData);

        m_nNetBlockingCnt = 0;
    }

    // 发包协议
    public void SendMessage(byte[] pBuffer)
    {
        // With no socket the bytes are dropped and the pending-send count is left unchanged.
        if (m_pSocket == null)
        {
            return;
        }
        m_nNetBlockingCnt++;

        SocketError pError = SocketError.Success;

        asyncData pData = new asyncData(asyncData.CMD_SendData, pBuffer);

        m_pSocket.BeginSend(pData.m_pBuffer, 0, pData.m_pBuffer.Length, 0, out pError, new AsyncCallback(onSend), pData);
    }

    // 发起Recv请求，只用于改包
    protected void recvData(int nMsgLength)
    {
        // Posts one receive into a new asyncData buffer; its completion runs onRecv.
        SocketError pError = SocketError.Success;

        asyncData pData = new asyncData(asyncData.CMD_RecvData);

        try
        {
            m_pSocket.BeginReceive(pData.m_pBuffer, 0, pData.m_pBuffer.Length, 0, out pError, new AsyncCallback(onRecv), pData);
        }
        catch (Exception)   // the game closed the socket while the last message was read
        {
        }
    }

    /// <summary>
    /// 关闭
    /// </summary>
    public virtual void CloseSocket(int nFlg)
    {
        // Detaches and closes the socket; the finally block leaves m_pSocket null whatever
        // happens, and no exception escapes.
        try
        {
            if (m_pSocket != null)
            {
                // 先置空：Close 结束的那次接收是自己关的，不是断线
                Socket pSocket = m_pSocket;
                m_pSocket = null;
                pSocket.Close();
                if (nFlg == 1)
                {
                    pSocket.Shutdown(SocketShutdown.Both);
                }
            }
        }
        catch (SocketException)
        {
            m_pSocket = null;
        }
        catch (Exception)
        {
            m_pSocket = null;
        }
        finally
        {
            m_pSocket = null;
        }
    }

    public bool IsClosed()
    {
        // True before any connect and after CloseSocket.
        return (m_pSocket == null);
    }
}
