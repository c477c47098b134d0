// Stand-in for the vendor's screen topology: a screen (ILEDDisplayInfo) made of sending cards, their output
// ports and the receiving cards on each port, as the host configures it.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Nova.LCT.GigabitSystem.Common
{
    public interface ILEDDisplayInfo
    {
        void GetScreenPortAddrInfo(out List<ScreenPortAddrInfo> ports);

        void GetScreenSenderAddrInfo(out List<ScreenSenderAddrInfo> senders);

        void GetSenderAreaInfo(out List<SenderAreaInformation> areas);

        Size GetScreenSize();

        Size GetScreenSizeNoBlank();
    }

    public class ScreenSenderAddrInfo
    {
        public byte SenderIndex { get; set; }
    }

    public class ScreenPortAddrInfo
    {
        public byte SenderIndex { get; set; }

        public byte PortIndex { get; set; }
    }

    public class SenderAreaInformation
    {
        public byte SenderIndex { get; set; }

        public Rectangle SenderArea { get; set; }
    }

    public struct ScanBoardPosition
    {
        public byte SenderIndex { get; set; }

        public byte PortIndex { get; set; }

        /// <summary>
        /// -1 表示该网口的所有接收卡
        /// </summary>
        public int ScanBdIndex { get; set; }
    }

    /// <summary>
    /// 一张接收卡：位置、区域与初始参数
    /// </summary>
    public class ScannerInfo
    {
        public ScannerInfo(byte senderIndex, byte portIndex, ushort scannerIndex, Rectangle area, ScanBoardProperty property)
        {
            SenderIndex = senderIndex;
            PortIndex = portIndex;
            ScannerIndex = scannerIndex;
            Area = area;
            Property = property;
        }

        public byte SenderIndex { get; private set; }

        public byte PortIndex { get; private set; }

        public ushort ScannerIndex { get; private set; }

        public Rectangle Area { get; private set; }

        /// <summary>
        /// 接收卡的初始配置（参数块、功能列表）
        /// </summary>
        public ScanBoardProperty Property { get; private set; }

        /// <summary>
        /// 接收卡两块软件空间的初始内容（各 256 字节，null 为全 0）
        /// </summary>
        public byte[][] SoftSpaces { get; } = new byte[2][];
    }

    /// <summary>
    /// 一个屏体：由其接收卡组成
    /// </summary>
    public class LEDDisplayInfo : ILEDDisplayInfo
    {
        public LEDDisplayInfo(IEnumerable<ScannerInfo> scanners)
        {
            Scanners = scanners.ToList();
        }

        public List<ScannerInfo> Scanners { get; private set; }

        public void GetScreenPortAddrInfo(out List<ScreenPortAddrInfo> ports)
        {
            ports = Scanners.Select(s => new { s.SenderIndex, s.PortIndex }).Distinct()
                .Select(p => new ScreenPortAddrInfo { SenderIndex = p.SenderIndex, PortIndex = p.PortIndex }).ToList();
        }

        public void GetScreenSenderAddrInfo(out List<ScreenSenderAddrInfo> senders)
        {
            senders = Scanners.Select(s => s.SenderIndex).Distinct()
                .Select(s => new ScreenSenderAddrInfo { SenderIndex = s }).ToList();
        }

        public void GetSenderAreaInfo(out List<SenderAreaInformation> areas)
        {
            areas = Scanners.GroupBy(s => s.SenderIndex)
                .Select(g => new SenderAreaInformation { SenderIndex = g.Key, SenderArea = g.Select(s => s.Area).Aggregate(Rectangle.Union) }).ToList();
        }

        public Size GetScreenSize()
        {
            Rectangle all = Scanners.Select(s => s.Area).Aggregate(Rectangle.Union);
            return new Size(all.Right, all.Bottom);
        }

        public Size GetScreenSizeNoBlank()
        {
            return Scanners.Select(s => s.Area).Aggregate(Rectangle.Union).Size;
        }
    }

    /// <summary>
    /// 物理屏：每种灯的接收卡列表
    /// </summary>
    public class PhysicalDisplayInfo
    {
        public IDictionary<int, List<ScannerInfo>> LedInfoDic { get; set; } = new Dictionary<int, List<ScannerInfo>>();
    }

    public class SenderProperty
    {
        /// <summary>
        /// 帧频
        /// </summary>
        public float FieldRate { get; set; } = 60f;
    }
}
