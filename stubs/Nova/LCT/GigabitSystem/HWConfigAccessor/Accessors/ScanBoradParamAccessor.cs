// Stand-in for the vendor's receiving-card parameter writer: sends the parameter block to the given cards
// through the control system.
using System.Collections.Generic;
using Nova.Equipment.Protocol.TGProtocol;
using Nova.LCT.GigabitSystem.Common;
using Nova.LCT.Message.Client;
using Nova.Message.Common;

namespace Nova.LCT.GigabitSystem.HWConfigAccessor.Accessors
{
    public class ScanBoradParamAccessor
    {
        private readonly ILCTServerBaseProxy _proxy;

        public ScanBoradParamAccessor(ILCTServerBaseProxy proxy)
        {
            _proxy = proxy;
        }

        /// <summary>
        /// ScanBdIndex 为 -1 时写该网口的所有接收卡
        /// </summary>
        public bool SendConfigArray(string commPort, List<ScanBoardPosition> positions, byte[] data, bool isSaveToFlash)
        {
            bool ok = positions.Count > 0;
            foreach (ScanBoardPosition position in positions)
            {
                ushort scanner = position.ScanBdIndex < 0 ? SystemAddress.SCANBOARD_BROADCAST_ADDRESS : (ushort)position.ScanBdIndex;
                PackageRequestWriteData request = TGProtocolParser.Write(commPort, position.SenderIndex, position.PortIndex, scanner,
                    TGRegister.ParamBlock, CommandTimeOut.SENDER_SIMPLYFILE_TIMEOUT, "SendConfigArray", false, data, null, null);
                ok &= _proxy.SendRequestWriteData(request);
            }
            return ok;
        }
    }
}
