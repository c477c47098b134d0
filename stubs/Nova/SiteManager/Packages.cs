// Stand-in for the vendor's Nova.SiteManager request types: plain data carriers of one calibration-tool message.
namespace Nova.SiteManager
{
    /// <summary>
    /// 一条请求消息
    /// </summary>
    public class Package
    {
        public byte Group { get; set; }

        public byte Cmd { get; set; }

        public string Data { get; set; }
    }

    public class RequestPackage : Package
    {
        public RequestPackage(byte group, byte cmd, byte index, bool needAck, string data, int timeout, object tag)
        {
            Group = group;
            Cmd = cmd;
            Data = data;
        }
    }

    /// <summary>
    /// whole 与 Integrality 是同一个值：完整的一条消息
    /// </summary>
    public enum PackageIntegralityType
    {
        whole = 0,
        Integrality = 0,
        Part = 1,
    }

    public class RecvRequestEventArgs : System.EventArgs
    {
        public RecvRequestEventArgs(RequestPackage request, PackageIntegralityType integrality)
        {
            Request = request;
            RecvPackIntegrality = integrality;
        }

        public RequestPackage Request { get; private set; }

        public PackageIntegralityType RecvPackIntegrality { get; private set; }
    }

    public class SiteStatusChangedEventArgs : System.EventArgs
    {
        public SiteStatusChangedEventArgs(string ip, int port, bool connect)
        {
            Ip = ip;
            Port = port;
            bConnect = connect;
        }

        public string Ip { get; private set; }

        public int Port { get; private set; }

        public bool bConnect { get; private set; }
    }
}
