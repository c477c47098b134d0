// Stand-in for the vendor's receiving-card polling: reads the state register of the cards of a screen
// through the control system.
using System.Collections.Generic;
using System.Linq;
using Nova.Equipment.Protocol.TGProtocol;
using Nova.LCT.GigabitSystem.Common;
using Nova.LCT.Message.Client;
using Nova.Message.Common;
using RSG;

namespace Nova.LCT.GigabitSystem.PollingScannerRegister
{
    public class PollingScannerRegisterAccessor
    {
        private readonly ILCTServerBaseProxy _proxy;

        public PollingScannerRegisterAccessor(ILCTServerBaseProxy proxy)
        {
            _proxy = proxy;
        }

        public class PackInfo
        {
            public string Com { get; set; }

            public byte Sender { get; set; }

            public byte Port { get; set; }

            public ushort Scanner { get; set; }
        }

        /// <summary>
        /// 屏体中第一张应答的接收卡；没有则为 null
        /// </summary>
        public IPromise<PackInfo> GetFirstAliveScan(string commPort, ILEDDisplayInfo screen)
        {
            Promise<PackInfo> promise = new Promise<PackInfo>();
            PackInfo alive = null;
            foreach (ScannerInfo card in Cards(screen))
            {
                if (Poll(commPort, card.SenderIndex, card.PortIndex, card.ScannerIndex))
                {
                    alive = new PackInfo { Com = commPort, Sender = card.SenderIndex, Port = card.PortIndex, Scanner = card.ScannerIndex };
                    break;
                }
            }
            promise.Resolve(alive);
            return promise;
        }

        /// <summary>
        /// 屏体中所有接收卡都应答则为 SCU_ACK
        /// </summary>
        public IPromise<CheckResult> CheckOneScreenScannerState(string commPort, byte mode, int interval, int timeout, ILEDDisplayInfo screen)
        {
            Promise<CheckResult> promise = new Promise<CheckResult>();
            List<ScannerInfo> cards = Cards(screen);
            bool all = cards.Count > 0 && cards.All(c => Poll(commPort, c.SenderIndex, c.PortIndex, c.ScannerIndex));
            promise.Resolve(all ? CheckResult.SCU_ACK : CheckResult.Failed);
            return promise;
        }

        private static List<ScannerInfo> Cards(ILEDDisplayInfo screen)
        {
            LEDDisplayInfo display = screen as LEDDisplayInfo;
            return display == null ? new List<ScannerInfo>() : display.Scanners;
        }

        private bool Poll(string commPort, byte sender, byte port, ushort scanner)
        {
            PackageRequestReadData request = TGProtocolParser.Read(commPort, sender, port, scanner, TGRegister.ScannerState,
                CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT, "PollingScanner", 1, null, null);
            _proxy.SendRequestReadData(request);
            return request.PackResult == PackageResults.Success;
        }
    }
}
