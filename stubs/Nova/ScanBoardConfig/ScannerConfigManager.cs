// Stand-in for the vendor's receiving-card configuration copier: reads the parameter block of every card
// on the addressed sending card and port through the control system and writes one file a card.
using System;
using System.IO;
using Nova.Equipment.Protocol.TGProtocol;
using Nova.LCT.GigabitSystem.Common;
using Nova.LCT.Message.Client;
using Nova.Message.Common;

namespace ScanBoardConfig
{
    public enum ReasultCallBack
    {
        OK = 0,
        ReadFailed,
        WriteFileFailed,
    }

    public static class ScannerConfigManager
    {
        public const int MaxScannerCount = 256;

        public static void CopyAllScannerParameter(ILCTServerBaseProxy proxy, ScannerAddr addr, string destFolder, Action<ReasultCallBack> done)
        {
            int count = 0;
            try
            {
                Directory.CreateDirectory(destFolder);
                for (int i = addr.ScannerIndex; i < MaxScannerCount; i++)
                {
                    PackageRequestReadData request = TGProtocolParser.Read(addr.CommPort, addr.SenderIndex, addr.PortIndex, (ushort)i,
                        TGRegister.ParamBlock, CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT, "CopyAllScannerParameter",
                        ScanBoardProperty.ParamLength, null, null);
                    proxy.SendRequestReadData(request);
                    if (request.PackResult != PackageResults.Success)
                    {
                        break;
                    }
                    File.WriteAllBytes(Path.Combine(destFolder, string.Format("Scanner_{0}_{1}_{2}.bin", addr.SenderIndex, addr.PortIndex, i)), request.Data);
                    count++;
                }
            }
            catch (IOException)
            {
                done(ReasultCallBack.WriteFileFailed);
                return;
            }
            done(count > 0 ? ReasultCallBack.OK : ReasultCallBack.ReadFailed);
        }
    }
}
