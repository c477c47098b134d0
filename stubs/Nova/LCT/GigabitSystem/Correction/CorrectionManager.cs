// Stand-in for the vendor's correction manager: reads a receiving card's parameters and gamma tables
// through the control system.
using Nova.Equipment.Protocol.TGProtocol;
using Nova.LCT.GigabitSystem.Common;
using Nova.LCT.Message.Client;
using Nova.Message.Common;

namespace Nova.LCT.GigabitSystem.Correction
{
    public class ScreenRequestParam
    {
        public int ScreenIndex { get; set; }

        public string ComPort { get; set; }

        public byte SenderIndex { get; set; }

        public byte Port { get; set; }

        public ushort RecvCardIndex { get; set; }
    }

    public class CorrectionEnterParam
    {
        public byte[] RecvCardParam { get; set; }

        public byte[] Red8BitGamma { get; set; }

        public byte[] Green8BitGamma { get; set; }

        public byte[] Blue8BitGamma { get; set; }

        public byte[] ExtendRed8BitGamma { get; set; }

        public byte[] ExtendGreen8BitGamma { get; set; }

        public byte[] ExtendBlue8BitGamma { get; set; }

        public bool IsOpen22bit { get; set; }

        public HDEnableMode HDEnableMode { get; set; }

        public byte GlobalBrightness { get; set; }

        public byte[] LS99XXChipPmData { get; set; }
    }

    /// <summary>
    /// 接收卡 RGB 电流增益
    /// </summary>
    public class GainInfo
    {
        public ushort RedGain { get; set; }

        public ushort GreenGain { get; set; }

        public ushort BlueGain { get; set; }
    }

    public class CorrectionManager
    {
        private readonly ILCTServerBaseProxy _proxy;

        public CorrectionManager(ILCTServerBaseProxy proxy)
        {
            _proxy = proxy;
        }

        public bool GetOnlineParamFromHardware(ScreenRequestParam request, out CorrectionEnterParam param)
        {
            param = new CorrectionEnterParam();
            byte[] block = Read(request, TGRegister.ParamBlock, ScanBoardProperty.ParamLength);
            if (block == null)
            {
                return false;
            }
            param.RecvCardParam = block;
            param.GlobalBrightness = block[ScanBoardProperty.BrightnessIndex];
            param.Red8BitGamma = Read(request, TGRegister.RedGamma, 512);
            param.Green8BitGamma = Read(request, TGRegister.GreenGamma, 512);
            param.Blue8BitGamma = Read(request, TGRegister.BlueGamma, 512);
            param.ExtendRed8BitGamma = Read(request, TGRegister.ExtendRedGamma, 512);
            param.ExtendGreen8BitGamma = Read(request, TGRegister.ExtendGreenGamma, 512);
            param.ExtendBlue8BitGamma = Read(request, TGRegister.ExtendBlueGamma, 512);
            param.IsOpen22bit = Read(request, TGRegister.XBitEnable, 1)[0] != 0;
            param.LS99XXChipPmData = Read(request, TGRegister.Chip2200Register, LS99xxData.PmDataLength);
            return true;
        }

        private byte[] Read(ScreenRequestParam request, uint register, int length)
        {
            PackageRequestReadData read = TGProtocolParser.Read(request.ComPort, request.SenderIndex, request.Port, request.RecvCardIndex,
                register, CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT, "GetOnlineParamFromHardware", length, null, null);
            _proxy.SendRequestReadData(read);
            return read.PackResult == PackageResults.Success ? read.Data : null;
        }
    }
}
