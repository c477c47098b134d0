// Stand-in for the vendor's protocol builders: each builder makes one package for one named register of a
// sending or receiving card; a setter and its getter share one address (TGRegister).
using System;
using Nova.LCT.GigabitSystem.Common;
using Nova.Message.Common;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("ImagequalityEngine.Tests")]

namespace Nova.Equipment.Protocol.TGProtocol
{
    /// <summary>
    /// 寄存器地址：接收卡参数块从 0 开始，其中的字段按下标寻址；其余寄存器各占一个地址
    /// </summary>
    internal static class TGRegister
    {
        public const uint ParamBlock = 0x00000000;
        public const uint Gamma = ParamBlock + ScanBoardProperty.GammaValueIndex;
        public const uint Brightness = ParamBlock + ScanBoardProperty.BrightnessIndex;
        public const uint GammaMode = ParamBlock + ScanBoardProperty.GammaModeIndex;
        public const uint GrayBit = ParamBlock + ScanBoardProperty.GrayDepthIndex;

        public const uint RedGamma = 0x01000000;
        public const uint GreenGamma = 0x01010000;
        public const uint BlueGamma = 0x01020000;
        public const uint ExtendRedGamma = 0x01030000;
        public const uint ExtendGreenGamma = 0x01040000;
        public const uint ExtendBlueGamma = 0x01050000;

        public const uint GrayCoefficientEN = 0x02000000;
        public const uint SelfTestMode = 0x02000010;
        public const uint ScannerRGBColor = 0x02000020;
        public const uint CorrectionOn = 0x02000030;
        public const uint CorrectionROE = 0x02000040;
        public const uint ScanConrectionMode = 0x02000050;

        public const uint GrayScale = 0x03000000;
        public const uint GrayScaleCoef = 0x03100000;
        public const uint GrayScale22bit = 0x03200000;
        public const uint GrayScale18bit = 0x03300000;
        public const uint WhiteGrayScale18bit = 0x03400000;

        /// <summary>
        /// 软件空间：第 n 块在 ColorManageCoef + n * 0x1000，回读哪一块由 ReadColorCoefSelect 选择
        /// </summary>
        public const uint ColorManageCoef = 0x04000000;
        public const uint ReadColorCoefSelect = 0x04100000;

        public const uint Magnitudes = 0x05000000;
        public const uint StoreToFlash = 0x05000100;
        public const uint XBit1d9 = 0x05000300;
        /// <summary>
        /// x-bit 开关字节：0x65 为 22 位，低位 0x05 为 18 位
        /// </summary>
        public const uint XBitEnable = 0x05000400;
        public const uint Scanner18BitEnable = XBitEnable;
        public const uint XBit1d8 = 0x05000500;
        /// <summary>
        /// 色域矩阵字节：0x04 为开启，其余位由 SetColorAdjustMatrixAndDataNew 直接写入
        /// </summary>
        public const uint ColorAdjustMatrixEnable = 0x05000600;
        public const uint ColorAdjustMatrixData = ColorAdjustMatrixEnable;
        public const uint ColorAdjustMatrixType = 0x05000800;
        public const uint LowCoef = 0x05000900;
        public const uint HighCoef = 0x05000A00;
        public const uint MaskOpreation = 0x05000B00;

        public const uint MGCoef = 0x06000000;
        public const uint MGParm = 0x06100000;
        public const uint MGEnParm = 0x06100100;

        public const uint Chip2200Register = 0x07000000;
        public const uint Chip5359Register = 0x07010000;
        public const uint MutiChipRamB = 0x07020000;
        public const uint ScannerState = 0x07200000;
        public const uint ScannerFunctionList = 0x07300000;
        public const uint Gain = 0x07400000;

        /// <summary>
        /// 发送卡亮度参数块：+0 自动亮度参数（4 字节），+4 EDE，+5 画质增强，+6 峰值亮度（3 字节）
        /// </summary>
        public const uint SenderABLParms = 0x10000200;
        public const uint SenderEDEState = SenderABLParms + 4;
        public const uint SenderImageEnState = SenderABLParms + 5;
        public const uint SenderScrenPeakLum = SenderABLParms + 6;
        public const uint SenderConrectionMode = 0x10000020;
        public const uint SenderHWScreenDisplayInfo = 0x10000100;
        public const uint SenderHDEnable = 0x10000400;
        public const uint SenderFunctionList = 0x10000500;
    }

    public static class TGProtocolParser
    {
        #region 包构造

        internal static PackageRequestWriteData Write(string com, byte sender, byte port, ushort scanner, uint register,
            int timeout, string tag, bool broadcast, byte[] data, BeginPackageRequestEventHandler begin,
            CompletePackageRequestEventHandler complete)
        {
            return new PackageRequestWriteData(com, 0xFE, sender, 1, port, scanner, (ushort)(register >> 16), (ushort)register, 0,
                timeout, tag, broadcast, data, data.Length, begin, complete);
        }

        internal static PackageRequestReadData Read(string com, byte sender, byte port, ushort scanner, uint register,
            int timeout, string tag, int length, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return new PackageRequestReadData(com, 0xFE, sender, 1, port, scanner, (ushort)(register >> 16), (ushort)register, 0,
                timeout, tag, length, begin, complete);
        }

        private static PackageRequestWriteData WriteSender(string com, byte sender, uint register, int timeout, string tag,
            bool broadcast, byte[] data, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return new PackageRequestWriteData(com, 0xFE, sender, 0, 0, 0, (ushort)(register >> 16), (ushort)register, 0,
                timeout, tag, broadcast, data, data.Length, begin, complete);
        }

        internal static PackageRequestReadData ReadSender(string com, byte sender, uint register, int timeout, string tag, int length,
            BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return new PackageRequestReadData(com, 0xFE, sender, 0, 0, 0, (ushort)(register >> 16), (ushort)register, 0,
                timeout, tag, length, begin, complete);
        }

        private static PackageRequestWriteFile WriteFile(string com, byte sender, byte port, ushort scanner, uint register,
            int timeout, string tag, string filePath, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return new PackageRequestWriteFile(com, sender, port, scanner, register, timeout, tag, filePath, begin, complete);
        }

        private static byte[] Bool(bool value)
        {
            return new byte[] { (byte)(value ? 1 : 0) };
        }

        #endregion

        #region 接收卡参数与 gamma

        public static PackageRequestWriteData SetGamma(string com, byte sender, byte port, ushort scanner, int timeout, string tag,
            bool broadcast, int gammaValue, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return Write(com, sender, port, scanner, TGRegister.Gamma, timeout, tag, broadcast, new byte[] { (byte)gammaValue }, begin, complete);
        }

        public static PackageRequestWriteData SetGlobalBrightness(string com, byte sender, byte port, ushort scanner, int timeout, string tag,
            bool broadcast, byte value, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return Write(com, sender, port, scanner, TGRegister.Brightness, timeout, tag, broadcast, new byte[] { value }, begin, complete);
        }

        public static PackageRequestWriteData SetRedBrightness(string com, byte sender, byte port, ushort scanner, int timeout, string tag,
            bool broadcast, byte value, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return Write(com, sender, port, scanner, TGRegister.Brightness + 1, timeout, tag, broadcast, new byte[] { value }, begin, complete);
        }

        public static PackageRequestWriteData SetGreenBrightness(string com, byte sender, byte port, ushort scanner, int timeout, string tag,
            bool broadcast, byte value, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return Write(com, sender, port, scanner, TGRegister.Brightness + 2, timeout, tag, broadcast, new byte[] { value }, begin, complete);
        }

        public static PackageRequestWriteData SetBlueBrightness(string com, byte sender, byte port, ushort scanner, int timeout, string tag,
            bool broadcast, byte value, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return Write(com, sender, port, scanner, TGRegister.Brightness + 3, timeout, tag, broadcast, new byte[] { value }, begin, complete);
        }

        public static PackageRequestWriteData SetXbitGammaMode(string com, byte sender, byte port, ushort scanner, int timeout, string tag,
            bool broadcast, byte mode, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return Write(com, sender, port, scanner, TGRegister.GammaMode, timeout, tag, broadcast, new byte[] { mode }, begin, complete);
        }

        public static PackageRequestWriteData SetGrayBit(string com, byte sender, byte port, ushort scanner, int timeout, string tag,
            bool broadcast, int grayBit, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return Write(com, sender, port, scanner, TGRegister.GrayBit, timeout, tag, broadcast, new byte[] { (byte)grayBit }, begin, complete);
        }

        public static PackageRequestReadData ReadGrayBit(string com, byte sender, byte port, ushort scanner, int timeout, string tag,
            BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return Read(com, sender, port, scanner, TGRegister.GrayBit, timeout, tag, 1, begin, complete);
        }

        public static PackageRequestReadData ReadOnePackageSBParameters(string com, byte sender, byte port, ushort scanner, int timeout,
            string tag, int length, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return Read(com, sender, port, scanner, TGRegister.ParamBlock, timeout, tag, length, begin, complete);
        }

        public static PackageRequestWriteFile SetRedGammaTable(string com, byte sender, byte port, ushort scanner, int timeout, string tag,
            bool broadcast, string filePath, int offset, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete,
            bool is22bit = false)
        {
            return WriteFile(com, sender, port, scanner, TGRegister.RedGamma, timeout, tag, filePath, begin, complete);
        }

        public static PackageRequestWriteFile SetGreenGammaTable(string com, byte sender, byte port, ushort scanner, int timeout, string tag,
            bool broadcast, string filePath, int offset, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete,
            bool is22bit = false)
        {
            return WriteFile(com, sender, port, scanner, TGRegister.GreenGamma, timeout, tag, filePath, begin, complete);
        }

        public static PackageRequestWriteFile SetBlueGammaTable(string com, byte sender, byte port, ushort scanner, int timeout, string tag,
            bool broadcast, string filePath, int offset, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete,
            bool is22bit = false)
        {
            return WriteFile(com, sender, port, scanner, TGRegister.BlueGamma, timeout, tag, filePath, begin, complete);
        }

        public static PackageRequestWriteFile SetExtendRedGammaTable(string com, byte sender, byte port, ushort scanner, int timeout, string tag,
            bool broadcast, string filePath, int offset, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete,
            bool is22bit = false)
        {
            return WriteFile(com, sender, port, scanner, TGRegister.ExtendRedGamma, timeout, tag, filePath, begin, complete);
        }

        public static PackageRequestWriteFile SetExtendGreenGammaTable(string com, byte sender, byte port, ushort scanner, int timeout, string tag,
            bool broadcast, string filePath, int offset, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete,
            bool is22bit = false)
        {
            return WriteFile(com, sender, port, scanner, TGRegister.ExtendGreenGamma, timeout, tag, filePath, begin, complete);
        }

        public static PackageRequestWriteFile SetExtendBlueGammaTable(string com, byte sender, byte port, ushort scanner, int timeout, string tag,
            bool broadcast, string filePath, int offset, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete,
            bool is22bit = false)
        {
            return WriteFile(com, sender, port, scanner, TGRegister.ExtendBlueGamma, timeout, tag, filePath, begin, complete);
        }

        public static PackageRequestWriteData SetRedGammaTableData(string com, byte sender, byte port, ushort scanner, int timeout, string tag,
            bool broadcast, byte[] data, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete, bool is22bit)
        {
            return Write(com, sender, port, scanner, TGRegister.RedGamma, timeout, tag, broadcast, data, begin, complete);
        }

        #endregion

        #region 接收卡开关与测试画面

        public static PackageRequestWriteData SetGrayCoefficientEN(string com, byte sender, byte port, ushort scanner, int timeout, string tag,
            byte value, bool broadcast, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return Write(com, sender, port, scanner, TGRegister.GrayCoefficientEN, timeout, tag, broadcast, new byte[] { value }, begin, complete);
        }

        public static PackageRequestReadData GetGrayCoefficientEN(string com, byte senderType, byte sender, byte port, ushort scanner,
            int timeout, string tag, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return Read(com, sender, port, scanner, TGRegister.GrayCoefficientEN, timeout, tag, 1, begin, complete);
        }

        public static PackageRequestWriteData SetSelfTestMode(string com, byte sender, byte port, ushort scanner, int timeout, string tag,
            bool broadcast, TestMode mode, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return Write(com, sender, port, scanner, TGRegister.SelfTestMode, timeout, tag, broadcast, new byte[] { (byte)mode }, begin, complete);
        }

        public static PackageRequestWriteData SetScannerRGBColor(string com, byte sender, byte port, ushort scanner, int timeout, string tag,
            bool broadcast, byte[] rgb, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return Write(com, sender, port, scanner, TGRegister.ScannerRGBColor, timeout, tag, broadcast, rgb, begin, complete);
        }

        public static PackageRequestWriteData SetCorrectionOn(string com, byte sender, byte port, ushort scanner, int timeout, string tag,
            bool broadcast, bool isOpen, CorrectType type, bool isRealTime, BeginPackageRequestEventHandler begin,
            CompletePackageRequestEventHandler complete)
        {
            return Write(com, sender, port, scanner, TGRegister.CorrectionOn, timeout, tag, broadcast,
                new byte[] { (byte)(isOpen ? 1 : 0), (byte)type }, begin, complete);
        }

        public static PackageRequestWriteData SetCorrectionOnROELine(string com, byte sender, byte port, ushort scanner, int timeout,
            string tag, bool broadcast, byte[] data, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return Write(com, sender, port, scanner, TGRegister.CorrectionROE, timeout, tag, broadcast, data, begin, complete);
        }

        public static PackageRequestReadData ReadCorrectionOn(string com, byte sender, byte port, ushort scanner, int timeout, string tag,
            BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return Read(com, sender, port, scanner, TGRegister.CorrectionROE, timeout, tag, 1, begin, complete);
        }

        public static PackageRequestWriteData SetScanConrectionMode(string com, byte sender, byte port, ushort scanner, int timeout,
            string tag, bool open, bool broadcast, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return Write(com, sender, port, scanner, TGRegister.ScanConrectionMode, timeout, tag, broadcast, Bool(open), begin, complete);
        }

        public static PackageRequestWriteData SetParameterStore2SpiFlash(string com, byte sender, byte port, ushort scanner, int timeout,
            string tag, bool broadcast, byte data, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return Write(com, sender, port, scanner, TGRegister.StoreToFlash, timeout, tag, broadcast, new byte[] { data }, begin, complete);
        }

        public static PackageRequestWriteData SetScanner18BitEnable(string com, byte sender, byte port, ushort scanner, int timeout,
            string tag, bool broadcast, bool enable, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return Write(com, sender, port, scanner, TGRegister.Scanner18BitEnable, timeout, tag, broadcast,
                new byte[] { (byte)(enable ? 0x05 : 0x00) }, begin, complete);
        }

        public static PackageRequestReadData ReadScanner18BitEnable(string com, byte sender, byte port, ushort scanner, int timeout,
            string tag, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return Read(com, sender, port, scanner, TGRegister.Scanner18BitEnable, timeout, tag, 1, begin, complete);
        }

        public static PackageRequestWriteData SetScannerxBit1d9(string com, byte sender, byte port, ushort scanner, int timeout,
            string tag, bool broadcast, byte[] data, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return Write(com, sender, port, scanner, TGRegister.XBit1d9, timeout, tag, broadcast, data, begin, complete);
        }

        public static PackageRequestWriteData SetScannerxBitEnable(string com, byte sender, byte port, ushort scanner, int timeout,
            string tag, bool broadcast, byte data, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return Write(com, sender, port, scanner, TGRegister.XBitEnable, timeout, tag, broadcast, new byte[] { data }, begin, complete);
        }

        public static PackageRequestWriteData SetScannerxBit1d8(string com, byte sender, byte port, ushort scanner, int timeout,
            string tag, bool broadcast, byte[] data, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return Write(com, sender, port, scanner, TGRegister.XBit1d8, timeout, tag, broadcast, data, begin, complete);
        }

        public static PackageRequestWriteData SetMaskOpreation(string com, byte sender, byte port, ushort scanner, int timeout,
            string tag, byte[] data, bool broadcast, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return Write(com, sender, port, scanner, TGRegister.MaskOpreation, timeout, tag, broadcast, data, begin, complete);
        }

        #endregion

        #region 灰度与系数

        public static PackageRequestWriteData SetScannerGrayScale(string com, byte sender, byte port, ushort scanner, int timeout,
            string tag, bool broadcast, byte[] data, int color, BeginPackageRequestEventHandler begin,
            CompletePackageRequestEventHandler complete)
        {
            return Write(com, sender, port, scanner, TGRegister.GrayScale + (uint)color * 0x10000, timeout, tag, broadcast, data, begin, complete);
        }

        public static PackageRequestWriteData SetScannerGrayScaleCoef(string com, byte sender, byte port, ushort scanner, int timeout,
            string tag, bool broadcast, byte[] data, int color, BeginPackageRequestEventHandler begin,
            CompletePackageRequestEventHandler complete)
        {
            return Write(com, sender, port, scanner, TGRegister.GrayScaleCoef + (uint)color * 0x10000, timeout, tag, broadcast, data, begin, complete);
        }

        public static PackageRequestReadData ReadScannerGrayScaleCoef(string com, byte sender, byte port, ushort scanner, int timeout,
            string tag, int color, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return Read(com, sender, port, scanner, TGRegister.GrayScaleCoef + (uint)color * 0x10000, timeout, tag, 2048, begin, complete);
        }

        public static PackageRequestWriteData SetScanner22bitGrayScale(string com, byte sender, byte port, ushort scanner, int timeout,
            string tag, bool broadcast, byte[] data, int color, BeginPackageRequestEventHandler begin,
            CompletePackageRequestEventHandler complete)
        {
            return Write(com, sender, port, scanner, TGRegister.GrayScale22bit + (uint)color * 0x10000, timeout, tag, broadcast, data, begin, complete);
        }

        public static PackageRequestWriteData SetScanner18bitGrayScale(string com, byte sender, byte port, ushort scanner, int timeout,
            string tag, bool broadcast, byte[] data, int color, bool isLow, BeginPackageRequestEventHandler begin,
            CompletePackageRequestEventHandler complete)
        {
            return Write(com, sender, port, scanner, TGRegister.GrayScale18bit + (uint)color * 0x10000 + (isLow ? 0x8000u : 0u),
                timeout, tag, broadcast, data, begin, complete);
        }

        public static PackageRequestWriteData SetScanner18bitWhiteGrayScale(string com, byte sender, byte port, ushort scanner, int timeout,
            string tag, bool broadcast, byte[] data, int color, bool isLow, BeginPackageRequestEventHandler begin,
            CompletePackageRequestEventHandler complete)
        {
            return Write(com, sender, port, scanner, TGRegister.WhiteGrayScale18bit + (uint)color * 0x10000 + (isLow ? 0x8000u : 0u),
                timeout, tag, broadcast, data, begin, complete);
        }

        public static PackageRequestWriteData SetMagnitudes(string com, byte sender, byte port, ushort scanner, int timeout, string tag,
            bool broadcast, byte[] data, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return Write(com, sender, port, scanner, TGRegister.Magnitudes, timeout, tag, broadcast, data, begin, complete);
        }

        public static PackageRequestReadData ReadMagnitudes(string com, byte sender, byte port, ushort scanner, int timeout, string tag,
            BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return Read(com, sender, port, scanner, TGRegister.Magnitudes, timeout, tag, 9, begin, complete);
        }

        public static PackageRequestWriteData SetScanner_ColorManageCoefData(string com, byte sender, byte port, ushort scanner, int timeout,
            string tag, bool broadcast, byte[] data, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return Write(com, sender, port, scanner, TGRegister.ColorManageCoef + 0x1000, timeout, tag, broadcast, data, begin, complete);
        }

        public static PackageRequestWriteData SetReadColorCoef(string com, byte sender, byte port, ushort scanner, int timeout, string tag,
            bool broadcast, byte select, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return Write(com, sender, port, scanner, TGRegister.ReadColorCoefSelect, timeout, tag, broadcast, new byte[] { select }, begin, complete);
        }

        public static PackageRequestReadData ReadColorManageCoefData(string com, byte sender, byte port, ushort scanner, int timeout,
            string tag, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return Read(com, sender, port, scanner, TGRegister.ColorManageCoef, timeout, tag, 256, begin, complete);
        }

        #endregion

        #region 色域矩阵

        public static PackageRequestWriteData SetColorAdjustMatrixAndEnableNew(string com, byte sender, byte port, ushort scanner,
            int timeout, string tag, bool broadcast, bool enable, BeginPackageRequestEventHandler begin,
            CompletePackageRequestEventHandler complete)
        {
            return Write(com, sender, port, scanner, TGRegister.ColorAdjustMatrixEnable, timeout, tag, broadcast,
                new byte[] { (byte)(enable ? 0x04 : 0x00) }, begin, complete);
        }

        public static PackageRequestReadData ReadAdjustMatrixAndEnable(string com, byte sender, byte port, ushort scanner, int timeout,
            string tag, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return Read(com, sender, port, scanner, TGRegister.ColorAdjustMatrixEnable, timeout, tag, 1, begin, complete);
        }

        public static PackageRequestWriteData SetColorAdjustMatrixAndDataNew(string com, byte sender, byte port, ushort scanner,
            int timeout, string tag, bool broadcast, byte data, BeginPackageRequestEventHandler begin,
            CompletePackageRequestEventHandler complete)
        {
            return Write(com, sender, port, scanner, TGRegister.ColorAdjustMatrixData, timeout, tag, broadcast, new byte[] { data }, begin, complete);
        }

        public static PackageRequestWriteData SetColorAdjustMatrixType(string com, byte sender, byte port, ushort scanner, int timeout,
            string tag, bool broadcast, byte[] data, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return Write(com, sender, port, scanner, TGRegister.ColorAdjustMatrixType, timeout, tag, broadcast, data, begin, complete);
        }

        public static PackageRequestWriteData WriteLowCoef(string com, byte sender, byte port, ushort scanner, int timeout, string tag,
            bool broadcast, byte[] data, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return Write(com, sender, port, scanner, TGRegister.LowCoef, timeout, tag, broadcast, data, begin, complete);
        }

        public static PackageRequestWriteData WriteHighCoef(string com, byte sender, byte port, ushort scanner, int timeout, string tag,
            bool broadcast, byte[] data, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return Write(com, sender, port, scanner, TGRegister.HighCoef, timeout, tag, broadcast, data, begin, complete);
        }

        #endregion

        #region 亮色度均匀性

        public static PackageRequestWriteData SetScanner_MGCoefData(string com, byte sender, byte port, ushort scanner, int timeout,
            string tag, bool broadcast, byte[] lut, int lutIndex, BeginPackageRequestEventHandler begin,
            CompletePackageRequestEventHandler complete)
        {
            return Write(com, sender, port, scanner, TGRegister.MGCoef + (uint)lutIndex * 0x10000, timeout, tag, broadcast, lut, begin, complete);
        }

        public static PackageRequestReadData ReadMGCoefData(string com, byte sender, byte port, ushort scanner, int timeout, string tag,
            int lutIndex, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return Read(com, sender, port, scanner, TGRegister.MGCoef + (uint)lutIndex * 0x10000, timeout, tag, 256, begin, complete);
        }

        public static PackageRequestWriteData SetScanner_MGParmData(string com, byte sender, byte port, ushort scanner, int timeout,
            string tag, bool broadcast, byte[] data, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return Write(com, sender, port, scanner, TGRegister.MGParm, timeout, tag, broadcast, data, begin, complete);
        }

        public static PackageRequestReadData ReadMGParmData(string com, byte sender, byte port, ushort scanner, int timeout, string tag,
            BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return Read(com, sender, port, scanner, TGRegister.MGParm, timeout, tag, 2, begin, complete);
        }

        public static PackageRequestWriteData SetScanner_MGEnParmData(string com, byte sender, byte port, ushort scanner, int timeout,
            string tag, bool broadcast, byte data, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return Write(com, sender, port, scanner, TGRegister.MGEnParm, timeout, tag, broadcast, new byte[] { data }, begin, complete);
        }

        public static PackageRequestReadData ReadMGEnParmData(string com, byte sender, byte port, ushort scanner, int timeout, string tag,
            BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return Read(com, sender, port, scanner, TGRegister.MGEnParm, timeout, tag, 1, begin, complete);
        }

        #endregion

        #region 芯片寄存器

        public static PackageRequestReadData Read2200RegisterData(string com, byte sender, byte port, ushort scanner, int timeout,
            string tag, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return Read(com, sender, port, scanner, TGRegister.Chip2200Register, timeout, tag, 64, begin, complete);
        }

        public static PackageRequestReadData Read5359RegAddress(string com, byte sender, byte port, ushort scanner, int timeout,
            string tag, int length, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return Read(com, sender, port, scanner, TGRegister.Chip5359Register, timeout, tag, length, begin, complete);
        }

        /// <summary>
        /// 每颗芯片 4 个字节，前 4 个字节为结构长度
        /// </summary>
        public static PackageRequestReadData ReadScanner_MutiChipRamB(string com, byte sender, byte port, ushort scanner, int timeout,
            string tag, int chipCount, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return Read(com, sender, port, scanner, TGRegister.MutiChipRamB, timeout, tag, 4 + chipCount * 4, begin, complete);
        }

        public static bool ParseScanner_MutiChipRamB(PackageRequestReadData request, out byte[] structData, out int structLen)
        {
            structLen = BitConverter.ToInt32(request.Data, 0);
            structLen = Math.Max(0, Math.Min(structLen, request.Data.Length - 4));
            structData = new byte[structLen];
            Array.Copy(request.Data, 4, structData, 0, structLen);
            return structLen > 0;
        }

        #endregion

        #region 发送卡

        public static PackageRequestWriteData SetSender_ImageEnState(string com, byte sender, int timeout, string tag, bool broadcast,
            byte data, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return WriteSender(com, sender, TGRegister.SenderImageEnState, timeout, tag, broadcast, new byte[] { data }, begin, complete);
        }

        public static PackageRequestWriteData SetSender_EDEState(string com, byte sender, int timeout, string tag, bool broadcast,
            byte data, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return WriteSender(com, sender, TGRegister.SenderEDEState, timeout, tag, broadcast, new byte[] { data }, begin, complete);
        }

        public static PackageRequestWriteData SetSenderConrectionMode(string com, byte sender, int timeout, string tag, bool broadcast,
            bool open, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return WriteSender(com, sender, TGRegister.SenderConrectionMode, timeout, tag, broadcast, Bool(open), begin, complete);
        }

        public static PackageRequestWriteData WriteSender_HWScreenDisplayInfo(string com, byte sender, int timeout, string tag,
            bool broadcast, byte[] data, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return WriteSender(com, sender, TGRegister.SenderHWScreenDisplayInfo, timeout, tag, broadcast, data, begin, complete);
        }

        public static PackageRequestWriteData SetSenderABLParmsState(string com, byte sender, int timeout, string tag, bool broadcast,
            byte[] data, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return WriteSender(com, sender, TGRegister.SenderABLParms, timeout, tag, broadcast, data, begin, complete);
        }

        public static PackageRequestReadData ReadSenderABLInfo(string com, byte sender, int timeout, string tag,
            BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return ReadSender(com, sender, TGRegister.SenderABLParms, timeout, tag, 16, begin, complete);
        }

        public static PackageRequestWriteData SetSenderScrenPeakLum(string com, byte sender, int timeout, string tag, bool broadcast,
            byte[] data, BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return WriteSender(com, sender, TGRegister.SenderScrenPeakLum, timeout, tag, broadcast, data, begin, complete);
        }

        public static PackageRequestReadData ReadHDEnable(string com, byte sender, int timeout, string tag,
            BeginPackageRequestEventHandler begin, CompletePackageRequestEventHandler complete)
        {
            return ReadSender(com, sender, TGRegister.SenderHDEnable, timeout, tag, 1, begin, complete);
        }

        public static bool ParseHDEnable(PackageRequestReadData request, out HDEnableMode mode)
        {
            mode = (HDEnableMode)request.Data[0];
            return true;
        }

        #endregion
    }
}
