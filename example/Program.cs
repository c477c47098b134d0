/*
 * Builds a simulated LED control system in memory and opens the image quality engine window
 * against it, the way a host would. Main gets the proxy from CreateSystem and passes it to
 * CreateForm, along with an optional language file taken from the first command-line argument. It
 * then runs the form on the STA thread. CreateSystem registers one comm port with two screens:
 * four cards that keep their calibration data in their second soft space, and two cards that keep
 * it in their first. Gen2Card, Gen1Card and WriteGamut fill 256-byte soft-space buffers in two
 * different layouts, and Property gives every card the shared chip settings and function flags.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ImagequalityEngine;
using Nova.LCT.GigabitSystem.Common;
using Nova.LCT.Message.Client;

namespace ImagequalityEngine.Example
{
    /// <summary>
    /// 示例宿主：建立模拟的 LED 控制系统，按宿主的方式创建并显示画质引擎窗口
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Two methods use this name: CreateSystem registers the screens under it, and CreateForm
        /// sets it as the selected port, so both point at the same entry.
        /// </summary>
        public const string CommPort = "COM3";

        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            LCTServerProxy proxy = CreateSystem();
            // With no arguments the language file is null, and CreateForm skips UpdateLanguage.
            ImagequalityEdit form = CreateForm(proxy, args.Length > 0 ? args[0] : null);
            form.HClosedEvent += () => Console.WriteLine("HClosedEvent");
            Application.Run(form);
        }

        /// <summary>
        /// 宿主创建窗口的步骤；langFile 不为空时更新语言
        /// </summary>
        public static ImagequalityEdit CreateForm(LCTServerProxy proxy, string langFile)
        {
            // The proxy goes both to the constructor and to ServerProxy, and the screen dictionary
            // comes from the same proxy, so CommPort selects the port that CreateSystem
            // registered.
            ImagequalityEdit form = new ImagequalityEdit(proxy, "zh-CN", new SenderProperty());
            form.ServerProxy = proxy;
            form.AllCommPortLedDisplayDic = proxy.Screens;
            form.SelectedPortName = CommPort;
            if (langFile != null)
            {
                form.UpdateLanguage(langFile, "zh-CN");
            }
            return form;
        }

        /// <summary>
        /// 一个系统控制器端口，两个屏：屏 1 为第二代接收卡，屏 2 为第一代接收卡
        /// </summary>
        public static LCTServerProxy CreateSystem()
        {
            LCTServerProxy proxy = new LCTServerProxy();
            // Four 128×128 cards on sender 0, two on port 0 and two on port 1, tile a 256×256
            // screen.
            LEDDisplayInfo gen2Screen = new LEDDisplayInfo(new[]
            {
                Gen2Card(0, 0, 0, new Rectangle(0, 0, 128, 128)),
                Gen2Card(0, 0, 1, new Rectangle(128, 0, 128, 128)),
                Gen2Card(0, 1, 0, new Rectangle(0, 128, 128, 128)),
                Gen2Card(0, 1, 1, new Rectangle(128, 128, 128, 128)),
            });
            // Two 160×90 cards side by side on sender 1, port 0, make a 320×90 screen.
            LEDDisplayInfo gen1Screen = new LEDDisplayInfo(new[]
            {
                Gen1Card(1, 0, 0, new Rectangle(0, 0, 160, 90)),
                Gen1Card(1, 0, 1, new Rectangle(160, 0, 160, 90)),
            });
            // Both screens are registered under the single port, in this order.
            proxy.AddCommPort(CommPort, CustomTransform.SystemControllerModuleID, gen2Screen, gen1Screen);
            return proxy;
        }

        /// <summary>
        /// 第二代接收卡：第二软件空间记录了校准时实测的源色域与目标色域 BT709
        /// </summary>
        private static ScannerInfo Gen2Card(byte sender, byte port, ushort index, Rectangle area)
        {
            // Besides the three functions Property always sets, these cards get a 16 scan type and
            // three extra function flags.
            ScanBoardProperty property = Property(ScanType.Scan_16, ScannerFunctionListEnum.Func_CorrectCoefStoreType,
                ScannerFunctionListEnum.GammaLinkSupport, ScannerFunctionListEnum.Expand22Support);
            byte[] softSpace = new byte[256];
            softSpace[0] = 0x05;
            softSpace[1] = 0x05;
            // R、G、B、W：x，y，亮度
            double[] measured = { 0.690, 0.305, 180, 0.170, 0.730, 610, 0.135, 0.050, 90, 0.295, 0.310, 880 };
            // Target values use the same R, G, B, W order of x, y and luminance as the measured
            // ones.
            double[] target = { 0.640, 0.330, 187, 0.300, 0.600, 629, 0.150, 0.060, 64, 0.3127, 0.3290, 880 };
            // Each gamut takes 4 LEDs × 8 bytes = 32 bytes, so the measured gamut fills bytes
            // 16–47 and the target fills bytes 64–95.
            WriteGamut(softSpace, 16, measured);
            WriteGamut(softSpace, 64, target);
            // The five ASCII bytes of "BT709" land at 48–52, in the gap between the two gamuts.
            System.Text.Encoding.UTF8.GetBytes("BT709").CopyTo(softSpace, 48);
            ScannerInfo card = new ScannerInfo(sender, port, index, area, property);
            // The buffer is stored as SoftSpaces[1], the second soft space, while Gen1Card uses
            // index 0.
            card.SoftSpaces[1] = softSpace;
            return card;
        }

        /// <summary>
        /// ICN2053 接收卡的参数与功能（低灰闪烁消除、白平衡与色彩管理系数之外的功能由 functions 给出）
        /// </summary>
        private static ScanBoardProperty Property(ScanType scanType, params ScannerFunctionListEnum[] functions)
        {
            ScanBoardProperty property = new ScanBoardProperty();
            property.StandardLedModuleProp.DriverChipType = ChipType.Chip_ICN2053;
            property.StandardLedModuleProp.ScanType = scanType;
            property.Functions[ScannerFunctionListEnum.LowGrayFlickerRemoval] = true;
            property.Functions[ScannerFunctionListEnum.FN_BLC_WhiteBalanceCoef] = true;
            property.Functions[ScannerFunctionListEnum.FN_BLC_ColorManage] = true;
            // Extra functions are set on top of the three fixed flags, and a duplicate simply sets
            // true again.
            foreach (ScannerFunctionListEnum function in functions)
            {
                property.Functions[function] = true;
            }
            return property;
        }

        /// <summary>
        /// 软件空间中的一个色域：每个灯 x、y（16 位小数）、亮度整数与小数部分，各两个字节
        /// </summary>
        private static void WriteGamut(byte[] softSpace, int offset, double[] gamut)
        {
            // LED n starts at offset + n × 8. x sits at +0 and y at +2, each as two bytes low
            // first from CovertDoubleToBtye, and the luminance integer sits at +4 and +5, low byte
            // first.
            for (int led = 0; led < 4; led++)
            {
                int at = offset + led * 8;
                // The cast drops any fraction: 187 is stored as BB 00, and 629 = 0x275 as 75 02.
                int lum = (int)gamut[led * 3 + 2];
                // For example, x = 0.640 becomes round(0.64 × 65536) = 41943 = 0xA3D7, which is
                // written D7 A3.
                ColorManageConvert.CovertDoubleToBtye(gamut[led * 3]).CopyTo(softSpace, at);
                ColorManageConvert.CovertDoubleToBtye(gamut[led * 3 + 1]).CopyTo(softSpace, at + 2);
                softSpace[at + 4] = (byte)lum;
                softSpace[at + 5] = (byte)(lum >> 8);
            }
        }

        /// <summary>
        /// 第一代接收卡：第一软件空间记录了实测色域与可选的目标色域标签
        /// </summary>
        private static ScannerInfo Gen1Card(byte sender, byte port, ushort index, Rectangle area)
        {
            // These cards get an 8 scan type and one extra function flag.
            ScanBoardProperty property = Property(ScanType.Scan_8, ScannerFunctionListEnum.Func_ImageEEdition);

            byte[] softSpace = new byte[256];
            // 实测 R、G、B、W：亮度，x×1000，y×1000（小端）
            int[] measured = { 180, 690, 305, 610, 170, 730, 90, 135, 50, 880, 295, 310 };
            // The twelve values become little-endian 16-bit words at bytes 202–225. For example,
            // 690 = 0x02B2 is written B2 02.
            for (int i = 0; i < measured.Length; i++)
            {
                softSpace[202 + i * 2] = (byte)measured[i];
                softSpace[203 + i * 2] = (byte)(measured[i] >> 8);
            }
            byte[] labels = { 1, 2, 3, 8, 9, 7 };
            // 0xC0 holds the label count (6), and the labels follow at 226, right after the
            // measured block.
            softSpace[0xC0] = (byte)labels.Length;
            softSpace[0xC1] = 1;
            softSpace[0xC2] = 1;
            labels.CopyTo(softSpace, 226);
            ScannerInfo card = new ScannerInfo(sender, port, index, area, property);
            // The buffer is stored in the first soft space, SoftSpaces[0].
            card.SoftSpaces[0] = softSpace;
            return card;
        }
    }
}
