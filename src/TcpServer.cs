using Nova.LCT.GigabitSystem.Common;
using Nova.LCT.GigabitSystem.Common.MessageTransmit;
using Nova.LCT.GigabitSystem.Log;
using Nova.SiteManager;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Text;
using System.Collections.Generic;
using SiteManagerSystem = Nova.SiteManager;
using System.Net.Sockets;
using System.Net;
using System.Threading;
using System.IO;

namespace ImagequalityEngine
{
    public class TcpServer
    {
        /// <summary>
        /// 套接字
        /// </summary>       
        private Socket serverSocket;

        /// <summary>
        /// 监听线程
        /// </summary>
        private Thread listenThread;



        /// <summary>
        /// 接收线程
        /// </summary>
        private Thread threadReceive;

        /// <summary>
        /// 已连接的客户端
        /// </summary>
        private readonly List<Socket> clientSockets = new List<Socket>();

        /// <summary>
        /// 最新收到的请求消息通知事件
        /// </summary>
        public event ReSiveMsgEventHandler ReceiveMsgEvent;

        /// <summary>
        ///  客户端连接事件通知
        /// </summary>
        public event NetConnectedEventHandler NetConnectedEvent;

        #region 方法
        /// <summary>
        /// 建立服务
        /// </summary>
        public void startService()
        {
            serverSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            try
            {
                string[] addresses = ReadAddress();
                int port = int.Parse(addresses[1]);
                bool listening = false;
                // From a file port of 8899 with 8899 and 8900 taken, this loop binds 8901.
                while (!listening)
                {
                    listening = TryListen(port);
                    if (listening == false)
                    {
                        port += 1;
                    }
                }


                // Left a foreground thread, unlike the receive threads, so it keeps the process
                // alive until stopService aborts it.
                listenThread = new Thread(WatchConnecting);
                listenThread.Start();
            }
            catch (Exception ex)
            {
                SystemLogCtrl.Error(string.Format("TCP 启动服务失败 Faild!!!!!except：{0},",
                   ex.Message));
            }
        }


        bool TryListen(int port)
        {
            try
            {
                // The file is rewritten only after Bind and Listen both succeed, so it names the
                // port actually bound; a failure returns false and startService tries the next
                // port.
                serverSocket.Bind(new IPEndPoint(IPAddress.Parse("127.0.0.1"), port));
                serverSocket.Listen(10);
                WriteAddress("127.0.0.1", port.ToString());
                return true;
            }
            catch (Exception ex)
            {
                SystemLogCtrl.Error(string.Format("TCP 监听失败 Faild!!!!!except：{0},",
                  ex.Message));
                return false;
            }
        }

        /// <summary>
        /// 停止服务
        /// </summary>
        public void stopService()
        {
            // Any exception, for example serverSocket still null because startService never ran,
            // skips the remaining steps without logging.
            try
            {
                // Closing the listener makes a waiting Accept fail, but WatchConnecting logs that
                // and retries, so only the Abort below ends it.
                serverSocket.Close();
                if (listenThread != null)
                {
                    listenThread.Abort();
                }
                if (threadReceive != null)
                {
                    threadReceive.Abort();
                }
                // Closing every client's socket ends each receive loop, not only the latest one.
                lock (clientSockets)
                {
                    // RecMsg removes its socket under this same lock, so a receive thread woken by
                    // these closes waits until the loop ends and the list is not changed during
                    // enumeration.
                    foreach (Socket client in clientSockets)
                    {
                        client.Close();
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// 循环监听客户端连接
        /// </summary>
        void WatchConnecting()
        {
            while (true)
            {
                try
                {
                    Socket socketListen = serverSocket.Accept();
                    lock (clientSockets)
                    {
                        // Locked because receive threads remove entries and stopService enumerates
                        // the list from other threads.
                        clientSockets.Add(socketListen);
                    }

                    SystemLogCtrl.Info(
                        socketListen.RemoteEndPoint.ToString() + "新客户端连接成功！");

                    Thread threadReceive1 = new Thread(RecMsg);
                    threadReceive1.IsBackground = true;
                    // RecMsg owns the socket from here and closes it when its loop ends.
                    threadReceive1.Start(socketListen);
                    // stopService aborts the receive thread of the latest client.
                    threadReceive = threadReceive1;
                }
                catch (Exception ex)
                {
                    SystemLogCtrl.Error(ex.ToString());
                }
            }
        }

        /// <summary>
        /// 接收消息
        /// </summary>
        void RecMsg(object sokConnectionparn)
        {
            if (this.NetConnectedEvent != null)
            {
                string ip = "0.0.0.0";
                int netPort = 8899;
                SiteStatusChangedEventArgs e = new SiteStatusChangedEventArgs(ip, netPort, true);
                this.NetConnectedEvent(null, e);
            }

            Socket sokConnection = sokConnectionparn as Socket;
            // Read once, because stopService may close the socket while a receive waits on it.
            string remoteEndPoint = sokConnection.RemoteEndPoint.ToString();
            while (true)
            {
                // One message of at most 1 MiB, its 4-byte header included.
                byte[] bytesToRecieve = new byte[1024 * 1024];
                //获取发送过来的消息  
                int receiveCount = -1;
                try
                {

                    // Reads exactly one message, however TCP splits or joins them: the 4-byte
                    // little-endian header (the UTF-8 byte count of the JSON), then that many
                    // bytes. 0 means the client closed the connection.
                    receiveCount = ReceiveFull(sokConnection, bytesToRecieve, 0, 4) < 4 ? 0
                        : 4 + ReceiveFull(sokConnection, bytesToRecieve, 4, BitConverter.ToInt32(bytesToRecieve, 0));

                    // A header of 0 or less makes the body read return 0, giving an empty message;
                    // a header above the buffer size minus 4 makes Receive throw and drops the
                    // client; if the client closes mid-body, the partial bytes are still handled
                    // as one message.
                    if (receiveCount > 0)
                    {
                        // The first 4 bytes are the length header and are skipped.
                        byte[] tmp = new byte[receiveCount - 4];
                        Array.Copy(bytesToRecieve, 4, tmp, 0, tmp.Length);
                        // NULs are trimmed before newlines, so a message ending "\n\0" loses both,
                        // while one ending "\0\n" keeps its NUL.
                        string receiveMess = Encoding.UTF8.GetString(tmp).TrimEnd('\0').TrimEnd('\n');

                        if (this.ReceiveMsgEvent != null)
                        {

                            try
                            {

                                // Example: header 11 then {"cmd":"5"} gives receiveCount 15 and
                                // cmd 5; text that is not a JSON object or lacks a numeric cmd
                                // throws and is logged below instead of raised.
                                int cmd = int.Parse(((JObject)JsonConvert.DeserializeObject(receiveMess))["cmd"].ToString());
                                // In the default unchecked context the byte cast keeps the low 8
                                // bits, so cmd 300 goes on as 44.
                                SiteManagerSystem.RequestPackage requestPackage =
                                        new SiteManagerSystem.RequestPackage((byte)GroupID.IMAGEQUALITY, (byte)cmd,
                                         (byte)0, false, receiveMess, 10 * 1000, null);


                                SiteManagerSystem.RecvRequestEventArgs e =
                                    new SiteManagerSystem.RecvRequestEventArgs(
                                        requestPackage,
                                        SiteManagerSystem.PackageIntegralityType.whole);
                                // Handlers run on this receive thread with the client socket as
                                // sender, and this client's next message is not read until they
                                // return.
                                this.ReceiveMsgEvent(sokConnection, e);
                            }
                            catch (Exception ex)
                            {
                                SystemLogCtrl.Error(string.Format("接收到非json的数据：{0}", receiveMess));
                                SystemLogCtrl.Error(string.Format("接收到非json的数据：error{0}", ex.Message));
                            }
                        }

                    }
                    else
                    {
                        SystemLogCtrl.Info(
                            remoteEndPoint + "断开连接\r\n");
                        break;
                    }
                }
                catch (SocketException ex)
                {

                    // This catch and the general one below both end the loop, so a read failure
                    // drops only this client.
                    SystemLogCtrl.Error(
                          remoteEndPoint + "断开" +
                          ",异常消息：" + ex.Message + "\r\n");
                    break;
                }
                catch (Exception ex)
                {
                    SystemLogCtrl.Error(
                        "异常消息：" + ex.Message + "\r\n");
                    break;
                }
            }
            // Every exit from the loop is a break, so removal and Close always run.
            lock (clientSockets)
            {
                clientSockets.Remove(sokConnection);
            }
            sokConnection.Close();
        }

        /// <summary>
        /// Receives until count bytes are in buffer from offset on, or the client closes; returns
        /// the number of bytes received.
        /// </summary>
        int ReceiveFull(Socket socket, byte[] buffer, int offset, int count)
        {
            int received = 0;
            while (received < count)
            {
                int n = socket.Receive(buffer, offset + received, count - received, SocketFlags.None);
                // A return of 0 means the peer closed its side, and the shorter total tells the
                // caller so; socket errors are not caught here and reach RecMsg.
                if (n == 0)
                {
                    break;
                }
                received += n;
            }
            return received;
        }

        string[] ReadAddress()
        {
            string[] addresses = new string[2];
            string filePath = ConstValue.CONFIG_FOLDER + "\\ImageEqualityAddress.ini";
            try
            {
                if (File.Exists(filePath))
                {
                    string addressstr = File.ReadAllLines(filePath)[0];

                    string[] adrs = addressstr.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                    if (adrs.Length > 1)
                    {
                        addresses[0] = adrs[0];
                        addresses[1] = adrs[1];
                    }
                    else
                    {
                        addresses[0] = "127.0.0.1";
                        addresses[1] = "8899";
                    }

                }
                else
                {
                  addresses[0]= "127.0.0.1";
                  addresses[1]= "8899";
                }
            }
            catch(Exception ex)
            {
                 ex.ToString();
                addresses[0] = "127.0.0.1";
                addresses[1] = "8899";
            }
            return addresses;
        }

        void WriteAddress(string ip,string port)
        {
            string address = ip + ":" + port;
            string filePath = ConstValue.CONFIG_FOLDER + "\\ImageEqualityAddress.ini";
            try
            {       
                // FileMode.Create truncates, so the file holds only this ip:port; a write error is
                // only logged and the port stays bound.
                FileStream fs = new FileStream(filePath, FileMode.Create);
                StreamWriter sw = new StreamWriter(fs);
                //开始写入
                sw.Write(address);
                //清空缓冲区
                sw.Flush();
                //关闭流
                sw.Close();
                fs.Close();
            }
            catch (Exception ex)
            {
                SystemLogCtrl.Error("保存ImageEqualityAddress.ini文件失败" + ex.Message);
            }
        }
        #endregion
    }
}
