using ImagequalityEngine.Example;
using Nova.Equipment.Protocol.TGProtocol;
using Nova.LCT.GigabitSystem.Common;
using Nova.LCT.Message.Client;
using Nova.Message.Common;
using Xunit;

namespace ImagequalityEngine.Tests
{
    public class SimulatedSystemTests
    {
        [Fact]
        public void WriteReachesOnlyTheAddressedCardAndReadsBack()
        {
            LCTServerProxy proxy = Program.CreateSystem();
            PackageRequestWriteData write = TGProtocolParser.SetGlobalBrightness(Program.CommPort, 0, 0, 1, 500, "", false, 0x40, null, null);
            Assert.True(proxy.SendRequestWriteData(write));
            Assert.Equal(PackageResults.Success, write.PackResult);

            byte[] card1 = Read(proxy, 1);
            byte[] card0 = Read(proxy, 0);
            Assert.Equal(0x40, card1[ScanBoardProperty.BrightnessIndex]);
            Assert.Equal(0xFF, card0[ScanBoardProperty.BrightnessIndex]);
        }

        private static byte[] Read(LCTServerProxy proxy, ushort card)
        {
            byte[] data = null;
            proxy.SendRequestReadData(TGProtocolParser.ReadOnePackageSBParameters(Program.CommPort, 0, 0, card, 500, "", 512, null,
                (s, e) => data = ((PackageRequestReadData)e.Request).Data));
            return data;
        }
    }
}
