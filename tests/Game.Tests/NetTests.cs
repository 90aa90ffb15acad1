/*
 * The game's framing socket tested against a TcpListener on loopback, with the test playing the
 * server side in raw bytes. TestSocket records each dispatched message and the connection result.
 * Frame.Build makes the bytes the peer sends, and FrameReader decodes what the client sends. One
 * test sends a frame with a flipped byte followed by a good frame and expects only the good one.
 * The other test sends a long body and checks that it goes out compressed and smaller, yet decodes
 * to the same bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using GameServer;
using Xunit;

namespace Game.Tests
{
    /// <summary>The game's socket code (CaltefenProtocolSocket and below) against a peer on this machine.</summary>
    public class NetTests : GameTest
    {
        /// <summary>The game's framing socket, keeping what it receives.</summary>
        class TestSocket : CaltefenProtocolSocket
        {
            /// <summary>
            /// Guarded by its own lock both where messages are added and where tests read them.
            /// </summary>
            public readonly List<KeyValuePair<short, byte[]>> Received = new List<KeyValuePair<short, byte[]>>();
            /// <summary>
            /// Stays -1 until onConnectionException reports a code; volatile so that Connect's
            /// polling loop sees the write. The tests take 0 as connected.
            /// </summary>
            public volatile int ConnectCode = -1;

            protected override void dispatchProtocol(short nMsgId, byte[] pData)
            {
                lock (Received) Received.Add(new KeyValuePair<short, byte[]>(nMsgId, pData));
            }

            protected override void onConnectionException(object pSender, int nErrCode, Exception e, string strInnerMsg, object pData)
            {
                ConnectCode = nErrCode;
            }

            /// <summary>
            /// Polls up to 200 times at 25 ms, about 5 seconds, and returns the first body with
            /// that id, or null if none came.
            /// </summary>
            public byte[] WaitFor(short nMsgId)
            {
                for (int i = 0; i < 200; i++)
                {
                    lock (Received) foreach (var m in Received) if (m.Key == nMsgId) return m.Value;
                    Thread.Sleep(25);
                }
                return null;
            }
        }

        public NetTests()
        {
            // Started in the constructor, before any test makes a TestSocket.
            CRC16AndXOR.Instance.Start();
        }

        static TestSocket Connect(int nPort)
        {
            var s = new TestSocket();
            // The address is given as host:port. The outcome is awaited through ConnectCode for up
            // to about 5 seconds.
            Assert.True(s.ConnectToSrv2("127.0.0.1:" + nPort));
            for (int i = 0; i < 200 && s.ConnectCode < 0; i++) Thread.Sleep(25);
            Assert.Equal(0, s.ConnectCode);
            return s;
        }

        [Fact]
        public void FrameWithWrongCrcIsDropped()
        {
            // Port 0 lets the system pick a free port, read back from LocalEndpoint for the
            // client.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            TestSocket client = Connect(((IPEndPoint)listener.LocalEndpoint).Port);
            using (TcpClient peer = listener.AcceptTcpClient())
            {
                byte[] pBad = Frame.Build(3005, new byte[] { 1, 0, (byte)'x' });
                // Flips bits in byte 3 of the first frame only. Both frames go out in one write,
                // so the reader must find where the good frame starts.
                pBad[3] ^= 0x5A;
                byte[] pGood = Frame.Build(3005, new byte[] { 1, 0, (byte)'y' });
                peer.GetStream().Write(pBad.Concat(pGood).ToArray());

                Assert.NotNull(client.WaitFor(3005));
                // Waits a further 100 ms after the good frame, so a late dispatch of the bad one
                // would still be counted.
                Thread.Sleep(100);
                lock (client.Received)
                {
                    Assert.Single(client.Received);
                    Assert.Equal((byte)'y', client.Received[0].Value[2]);
                }
                client.CloseSocket(1);
            }
            listener.Stop();
        }

        [Fact]
        public void LongBodyTravelsCompressedAndArrivesWhole()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            TestSocket client = Connect(((IPEndPoint)listener.LocalEndpoint).Port);
            using (TcpClient peer = listener.AcceptTcpClient())
            {
                // 60 repeats of a 7-character phrase: 6 characters of 3 UTF-8 bytes and a space,
                // 19 bytes each, 1140 bytes in all, repetitive enough to compress.
                byte[] pBody = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("领取邮件奖励 ", 60)));
                client.SendProtocol(11053, pBody);

                var pWire = new MemoryStream();
                var got = new List<KeyValuePair<short, byte[]>>();
                var reader = new FrameReader((id, data) => got.Add(new KeyValuePair<short, byte[]>(id, data)));
                byte[] pBuf = new byte[1024];
                // Makes a stalled read throw instead of hanging the test.
                peer.ReceiveTimeout = 5000;
                // Reads until FrameReader yields a whole message, keeping every raw byte in pWire
                // for the checks on the frame itself.
                while (got.Count == 0)
                {
                    int n = peer.GetStream().Read(pBuf, 0, pBuf.Length);
                    Assert.True(n > 0);
                    pWire.Write(pBuf, 0, n);
                    reader.Feed(pBuf, n);
                }

                byte[] pFrame = pWire.ToArray();
                // The frame's byte 2 must be 1, and the whole frame must be shorter than the
                // 1140-byte body it carries.
                Assert.Equal(1, pFrame[2]);
                Assert.True(pFrame.Length < pBody.Length);
                Assert.Equal(11053, got[0].Key);
                Assert.Equal(pBody, got[0].Value);
                client.CloseSocket(1);
            }
            listener.Stop();
        }
    }
}
