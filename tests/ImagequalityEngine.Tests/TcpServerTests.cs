using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using ImagequalityEngine;
using Nova.LCT.GigabitSystem.Common;
using Nova.SiteManager;
using Xunit;

namespace ImagequalityEngine.Tests
{
    public class TcpServerTests
    {
        /// <summary>
        /// Every test overwrites this file before it constructs the server, and the busy-port test
        /// expects the server to write the port it moved to back into it.
        /// </summary>
        private static readonly string IniPath = ConstValue.CONFIG_FOLDER + "ImageEqualityAddress.ini";

        internal static int FreePort()
        {
            // Binding to port 0 makes the OS pick an unused port. The listener is stopped so the
            // test can bind that port again, though another process may take it in between.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>
        /// One request as the tool frames it: 4-byte little-endian UTF-8 byte count, then the JSON.
        /// </summary>
        internal static byte[] Frame(string json)
        {
            // The length is a byte count, not a character count. For example "色" is one character
            // but three UTF-8 bytes.
            byte[] body = Encoding.UTF8.GetBytes(json);
            byte[] frame = new byte[body.Length + 4];
            // BitConverter follows the machine's byte order, which is little-endian on x86 and
            // ARM. For "{\"cmd\":7}" (9 bytes) the frame is 13 bytes: 09 00 00 00 followed by the
            // JSON.
            BitConverter.GetBytes(body.Length).CopyTo(frame, 0);
            Array.Copy(body, 0, frame, 4, body.Length);
            return frame;
        }

        internal static void Send(Socket client, string json)
        {
            client.Send(Frame(json));
        }

        [Fact]
        public void ClientMessageRaisesEventWithCmdDataAndSocket()
        {
            int port = FreePort();
            File.WriteAllText(IniPath, "127.0.0.1:" + port);
            TcpServer server = new TcpServer();
            object sender = null;
            RecvRequestEventArgs args = null;
            ManualResetEvent got = new ManualResetEvent(false);
            // The handler runs on the server's thread. It keeps the sender and args, then signals
            // got so the test thread can check them.
            server.ReceiveMsgEvent += (s, e) => { sender = s; args = e; got.Set(); };
            server.startService();
            try
            {
                using (Socket client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
                {
                    client.Connect(IPAddress.Loopback, port);
                    string json = "{\"cmd\":30,\"data\":\"x\"}";
                    Send(client, json);
                    // Waits at most 5 seconds. A false here means no event was raised.
                    Assert.True(got.WaitOne(5000));
                    Assert.Equal(30, args.Request.Cmd);
                    // Data is expected to hold the whole request text, not only the "data" field.
                    Assert.Equal(json, args.Request.Data);
                    Assert.Equal(PackageIntegralityType.Integrality, args.RecvPackIntegrality);
                    // The sender is the server's socket for this connection, so its remote end is
                    // the client's local endpoint.
                    Assert.Equal(client.LocalEndPoint, ((Socket)sender).RemoteEndPoint);
                }
            }
            finally
            {
                server.stopService();
            }
        }

        [Fact]
        public void MessageInTwoWritesAndTwoMessagesInOneWriteAreEachRaised()
        {
            int port = FreePort();
            File.WriteAllText(IniPath, "127.0.0.1:" + port);
            TcpServer server = new TcpServer();
            // Handlers add commands in the order they are raised. TryTake below then checks them
            // in that order, each with its own timeout.
            BlockingCollection<int> cmds = new BlockingCollection<int>();
            server.ReceiveMsgEvent += (s, e) => cmds.Add(e.Request.Cmd);
            server.startService();
            try
            {
                using (Socket client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
                {
                    // NoDelay turns off Nagle coalescing, so the 2-byte write below goes out as
                    // its own segment.
                    client.NoDelay = true;
                    client.Connect(IPAddress.Loopback, port);
                    byte[] one = Frame("{\"cmd\":30,\"data\":\"色\"}");
                    // Only half of the 4-byte length is sent, and the 300 ms pause lets the server
                    // read it alone, so it must hold a partial header until the rest arrives.
                    client.Send(one, 0, 2, SocketFlags.None);
                    Thread.Sleep(300);
                    client.Send(one, 2, one.Length - 2, SocketFlags.None);
                    // Two complete frames in one write. The server has to split them by their
                    // lengths and raise 31 and then 45.
                    client.Send(Frame("{\"cmd\":31}").Concat(Frame("{\"cmd\":45}")).ToArray());
                    foreach (int expected in new[] { 30, 31, 45 })
                    {
                        Assert.True(cmds.TryTake(out int cmd, 5000));
                        Assert.Equal(expected, cmd);
                    }
                }
            }
            finally
            {
                server.stopService();
            }
        }

        [Fact]
        public void BusyPortMovesToNextAndIsWrittenBack()
        {
            int port = FreePort();
            File.WriteAllText(IniPath, "127.0.0.1:" + port);
            // Holding the configured port makes the server's bind fail there.
            TcpListener busy = new TcpListener(IPAddress.Loopback, port);
            busy.Start();
            TcpServer server = new TcpServer();
            try
            {
                server.startService();
                Assert.Equal("127.0.0.1:" + (port + 1), File.ReadAllText(IniPath));
                using (Socket client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
                {
                    client.Connect(IPAddress.Loopback, port + 1);
                }
            }
            finally
            {
                server.stopService();
                // The blocking listener is released only after the server has stopped.
                busy.Stop();
            }
        }

        [Fact]
        public void NonJsonIsLoggedAndConnectionKeepsWorking()
        {
            int port = FreePort();
            File.WriteAllText(IniPath, "127.0.0.1:" + port);
            TcpServer server = new TcpServer();
            int cmd = -1;
            ManualResetEvent got = new ManualResetEvent(false);
            server.ReceiveMsgEvent += (s, e) => { cmd = e.Request.Cmd; got.Set(); };
            StringWriter log = new StringWriter();
            TextWriter oldError = Console.Error;
            // The server writes its log from its own threads, so the writer is wrapped in
            // TextWriter.Synchronized.
            Console.SetError(TextWriter.Synchronized(log));
            server.startService();
            try
            {
                using (Socket client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
                {
                    client.Connect(IPAddress.Loopback, port);
                    Send(client, "not json");
                    // The pause lets the bad frame be handled and logged before the valid one
                    // arrives on the same connection.
                    Thread.Sleep(300);
                    Send(client, "{\"cmd\":7}");
                    Assert.True(got.WaitOne(5000));
                    Assert.Equal(7, cmd);
                    // The log must contain the rejected text itself.
                    Assert.Contains("not json", log.ToString());
                }
            }
            finally
            {
                Console.SetError(oldError);
                server.stopService();
            }
        }

        [Fact]
        public void ResetByClientIsLoggedAndNextClientIsServed()
        {
            int port = FreePort();
            File.WriteAllText(IniPath, "127.0.0.1:" + port);
            TcpServer server = new TcpServer();
            // AutoResetEvent clears itself after each wait, so the second WaitOne below only
            // passes on a new event from the second client.
            AutoResetEvent got = new AutoResetEvent(false);
            server.ReceiveMsgEvent += (s, e) => got.Set();
            StringWriter log = new StringWriter();
            TextWriter oldError = Console.Error;
            Console.SetError(TextWriter.Synchronized(log));
            server.startService();
            try
            {
                Socket first = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                first.Connect(IPAddress.Loopback, port);
                Send(first, "{\"cmd\":58,\"data\":\"1\"}");
                Assert.True(got.WaitOne(5000));
                // Linger on with a zero timeout makes Close reset the connection instead of
                // closing it gracefully.
                first.LingerState = new LingerOption(true, 0);
                first.Close();
                // Polls the log for the disconnect text "断开" up to 50 times, 100 ms apart, for
                // about 5 seconds in all.
                for (int i = 0; i < 50 && !log.ToString().Contains("断开"); i++)
                {
                    Thread.Sleep(100);
                }
                Assert.Contains("断开", log.ToString());

                using (Socket second = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
                {
                    second.Connect(IPAddress.Loopback, port);
                    Send(second, "{\"cmd\":45}");
                    Assert.True(got.WaitOne(5000));
                }
            }
            finally
            {
                // Console.Error is put back before stopping the server, and it is put back even
                // when an assertion failed.
                Console.SetError(oldError);
                server.stopService();
            }
        }
    }
}
