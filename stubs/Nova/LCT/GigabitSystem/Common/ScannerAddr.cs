// Stand-in for the vendor's receiving-card address: communication port, sending card, output port, card.
namespace Nova.LCT.GigabitSystem.Common
{
    public class ScannerAddr
    {
        public ScannerAddr(string commPort, byte senderIndex, byte portIndex, int scannerIndex)
        {
            CommPort = commPort;
            SenderIndex = senderIndex;
            PortIndex = portIndex;
            ScannerIndex = scannerIndex;
        }

        public string CommPort { get; private set; }

        public byte SenderIndex { get; private set; }

        public byte PortIndex { get; private set; }

        public int ScannerIndex { get; private set; }
    }
}
