// Stand-in for the vendor's hardware packages: one read or write of one register block on a sending or
// receiving card. The simulated control system (LCTServerProxy) executes them.
using System;
using System.IO;
using Nova.IO.Port;

namespace Nova.Message.Common
{
    public delegate void BeginPackageRequestEventHandler(object sender, EventArgs e);

    public delegate void CompletePackageRequestEventHandler(object sender, CompletePackageRequestEventArgs e);

    public class CompletePackageRequestEventArgs : EventArgs
    {
        public CompletePackageRequestEventArgs(PackageBase request)
        {
            Request = request;
        }

        public PackageBase Request { get; private set; }
    }

    /// <summary>
    /// 所有拼写指同一个结果
    /// </summary>
    public enum PackageResults
    {
        Success = 0,
        Succeeded = 0,
        Successful = 0,
        SUCCESS = 0,
        Failed = 1,
        Timeout = 2,
    }

    public enum AckResults
    {
        CMD_SUCCESS = 0,
        CMD_FAILED = 1,
    }

    public enum AckCode
    {
        ACK = 0,
        NACK = 1,
    }

    public abstract class PackageBase
    {
        protected PackageBase(string commPort, bool toSender, byte senderIndex, byte portIndex, ushort scanBoardIndex, uint register,
            int timeout, string tag, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            CommPort = commPort;
            ToSender = toSender;
            SenderIndex = senderIndex;
            PortIndex = portIndex;
            ScanBoardIndex = scanBoardIndex;
            Register = register;
            Timeout = timeout;
            Tag = tag;
            BeginRequest = begin;
            CompleteRequest = complete;
            PackResult = PackageResults.Failed;
            CommResult = CommResults.Failed;
            AckCode = 1;
        }

        public string CommPort { get; private set; }

        /// <summary>
        /// 接收者类型：true 为发送卡自身的寄存器，false 为接收卡
        /// </summary>
        public bool ToSender { get; private set; }

        public byte SenderIndex { get; private set; }

        public byte PortIndex { get; private set; }

        public ushort ScanBoardIndex { get; private set; }

        public uint Register { get; private set; }

        public int Timeout { get; private set; }

        public string Tag { get; set; }

        public PackageResults PackResult { get; set; }

        public CommResults CommResult { get; set; }

        public byte AckCode { get; set; }

        public BeginPackageRequestEventHandler BeginRequest { get; private set; }

        public CompletePackageRequestEventHandler CompleteRequest { get; private set; }

        /// <summary>
        /// 标记结果并回调完成事件（无论成败都回调）
        /// </summary>
        public void Complete(object sender, bool success)
        {
            PackResult = success ? PackageResults.Success : PackageResults.Failed;
            CommResult = success ? CommResults.Success : CommResults.Failed;
            AckCode = (byte)(success ? 0 : 1);
            CompleteRequest?.Invoke(sender, new CompletePackageRequestEventArgs(this));
        }
    }

    public class PackageRequestWriteData : PackageBase
    {
        public PackageRequestWriteData(string commPort, byte senderType, byte senderIndex, int receiverType, byte portIndex,
            ushort scanBoardIndex, ushort registerHigh, ushort registerLow, int reserved, int timeout, string tag,
            bool broadcast, byte[] data, int dataLength, BeginPackageRequestEventHandler begin,
            CompletePackageRequestEventHandler complete)
            : base(commPort, receiverType == 0, senderIndex, portIndex, scanBoardIndex, ((uint)registerHigh << 16) | registerLow, timeout, tag, begin, complete)
        {
            Data = new byte[dataLength];
            Array.Copy(data, Data, Math.Min(dataLength, data.Length));
        }

        public byte[] Data { get; private set; }
    }

    public class PackageRequestWriteFile : PackageBase
    {
        public PackageRequestWriteFile(string commPort, byte senderIndex, byte portIndex, ushort scanBoardIndex, uint register,
            int timeout, string tag, string filePath, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
            : base(commPort, false, senderIndex, portIndex, scanBoardIndex, register, timeout, tag, begin, complete)
        {
            FilePath = filePath;
        }

        public string FilePath { get; private set; }

        /// <summary>
        /// 文件内容即写入的数据
        /// </summary>
        public byte[] ReadFileData()
        {
            return File.ReadAllBytes(FilePath);
        }
    }

    public class PackageRequestReadData : PackageBase
    {
        public PackageRequestReadData(string commPort, byte senderType, byte senderIndex, byte receiverType, byte portIndex,
            ushort scanBoardIndex, ushort registerHigh, ushort registerLow, byte reserved, int timeout, string tag,
            int readLength, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
            : base(commPort, receiverType == 0, senderIndex, portIndex, scanBoardIndex, ((uint)registerHigh << 16) | registerLow, timeout, tag, begin, complete)
        {
            DataLength = readLength;
            Data = new byte[readLength];
        }

        public int DataLength { get; private set; }

        public byte[] Data { get; set; }
    }
}
