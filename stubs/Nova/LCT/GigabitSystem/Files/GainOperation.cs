// Stand-in for the vendor's current-gain operations: reads and writes the RGB gain register of the
// receiving cards of a screen through the control system.
using System;
using System.Collections.Generic;
using Nova.Equipment.Protocol.TGProtocol;
using Nova.LCT.GigabitSystem.Common;
using Nova.LCT.GigabitSystem.Correction;
using Nova.LCT.Message.Client;
using Nova.Message.Common;

namespace Nova.LCT.GigabitSystem.Files
{
    /// <summary>
    /// 芯片电流增益的范围
    /// </summary>
    public class ElectricGain
    {
        public int BitInfo { get; set; }

        public int MinGain { get; set; }

        public int MaxGain { get; set; }
    }

    public class GainOperation
    {
        private readonly string _commPort;
        private readonly ILCTServerBaseProxy _proxy;
        private readonly ILEDDisplayInfo _screen;

        public GainOperation(string commPort, ILCTServerBaseProxy proxy, ILEDDisplayInfo screen)
        {
            _commPort = commPort;
            _proxy = proxy;
            _screen = screen;
        }

        /// <summary>
        /// PWM 芯片 8 位增益，其余 6 位
        /// </summary>
        public ElectricGain GetElectricGain(ScanBoardProperty property)
        {
            int bits;
            switch (property.StandardLedModuleProp.DriverChipType)
            {
                case ChipType.Chip_ICN2053:
                case ChipType.Chip_ICN2050:
                case ChipType.Chip_ICND2055:
                case ChipType.Chip_ICN2065:
                case ChipType.Chip_ICND2076:
                    bits = 8;
                    break;
                default:
                    bits = 6;
                    break;
            }
            return new ElectricGain { BitInfo = bits, MinGain = 0, MaxGain = (1 << bits) - 1 };
        }

        public GainInfo GetScanGainInfo(ScanBoardProperty property)
        {
            List<ScreenPortAddrInfo> ports;
            _screen.GetScreenPortAddrInfo(out ports);
            PackageRequestReadData request = TGProtocolParser.Read(_commPort, ports[0].SenderIndex, ports[0].PortIndex, 0, TGRegister.Gain,
                CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT, "GetScanGainInfo", 6, null, null);
            _proxy.SendRequestReadData(request);
            return new GainInfo
            {
                RedGain = BitConverter.ToUInt16(request.Data, 0),
                GreenGain = BitConverter.ToUInt16(request.Data, 2),
                BlueGain = BitConverter.ToUInt16(request.Data, 4)
            };
        }

        public bool SetGain(ScanBoardProperty property, GainInfo gain)
        {
            if (gain == null)
            {
                return false;
            }
            byte[] data = new byte[6];
            BitConverter.GetBytes(gain.RedGain).CopyTo(data, 0);
            BitConverter.GetBytes(gain.GreenGain).CopyTo(data, 2);
            BitConverter.GetBytes(gain.BlueGain).CopyTo(data, 4);
            List<ScreenPortAddrInfo> ports;
            _screen.GetScreenPortAddrInfo(out ports);
            bool ok = ports.Count > 0;
            foreach (ScreenPortAddrInfo port in ports)
            {
                ok &= _proxy.SendRequestWriteData(TGProtocolParser.Write(_commPort, port.SenderIndex, port.PortIndex,
                    SystemAddress.SCANBOARD_BROADCAST_ADDRESS, TGRegister.Gain, CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT, "SetGain",
                    false, data, null, null));
            }
            return ok;
        }

        public bool SetGain(ScanBoardProperty property, int gain)
        {
            return SetGain(property, new GainInfo { RedGain = (ushort)gain, GreenGain = (ushort)gain, BlueGain = (ushort)gain });
        }
    }
}
