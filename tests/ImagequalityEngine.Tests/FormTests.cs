/*
 * Checks the shown window through the shared FormHost fixture. Control state is read through OnUi,
 * named members through Get, and tool commands go through Send, which hands back the parsed JSON
 * reply. Card registers are changed through the host's Proxy while screen 1 is selected, and then
 * screen 0 is selected, so the switch makes the window read the cards again. Every test that
 * changes screens or cards puts them back in finally and ends on screen 0.
 */
using System.Linq;
using System.Windows.Forms;
using ImagequalityEngine.Example;
using Newtonsoft.Json.Linq;
using Nova.Equipment.Protocol.TGProtocol;
using Nova.LCT.GigabitSystem.Common;
using Nova.Message.Common;
using Xunit;

namespace ImagequalityEngine.Tests
{
    /// <summary>
    /// xUnit runs tests of one collection one after another, so these tests and ToolCommandTests
    /// never drive the shared window at the same time.
    /// </summary>
    [Collection("Form")]
    public class FormTests
    {
        private readonly FormHost _host;

        public FormTests(FormHost host)
        {
            _host = host;
        }

        [Fact]
        public void HostOpensWindowWithPortScreensAndToolServer()
        {
            // The port list is expected to hold exactly the one port the program was created with,
            // and the screen list exactly two screens, selected below as indexes 0 and 1.
            Assert.Equal(new object[] { Program.CommPort }, _host.OnUi(() => _host.Get<ComboBox>("comboBox_SerilPort").Items.Cast<object>().ToArray()));
            Assert.Equal(2, _host.OnUi(() => _host.Get<ComboBox>("comboBox_screenList").Items.Count));

            // The reply echoes the cmd, reports error 0 on success and carries the gamut file's
            // path as data.
            JObject reply = _host.Send("{\"cmd\":30}");
            Assert.Equal(30, (int)reply["cmd"]);
            Assert.Equal(0, (int)reply["error"]);
            Assert.EndsWith("colorgamut2.cfg", (string)reply["data"]);
        }

        [Fact]
        public void Gen2ScreenShowsPanelV2WithCardState()
        {
            _host.SelectScreen(1);
            // 22 位打开、gamma 模式 0x52，写到屏 1 的卡上
            _host.Proxy.SendRequestWriteData(TGProtocolParser.SetScannerxBitEnable(Program.CommPort, 0, SystemAddress.PORT_BROADCAST_ADDRESS,
                SystemAddress.SCANBOARD_BROADCAST_ADDRESS, 500, "", false, 0x65, null, null));
            _host.Proxy.SendRequestWriteData(TGProtocolParser.SetXbitGammaMode(Program.CommPort, 0, SystemAddress.PORT_BROADCAST_ADDRESS,
                SystemAddress.SCANBOARD_BROADCAST_ADDRESS, 500, "", false, 0x52, null, null));
            try
            {
                _host.SelectScreen(0);
                Assert.True(_host.OnUi(() => _host.Get<Panel>("panel_Ver2").Visible));
                Assert.False(_host.OnUi(() => _host.Get<Panel>("panel_Ver1").Visible));
                Assert.False(_host.OnUi(() => _host.Get<Panel>("panel_Ver3").Visible));
                // This field is read without OnUi, unlike the control checks around it.
                Assert.True(_host.Get<bool>("_isopen22bit2"));
                // The gamma mode written above is expected to show as the combo's third entry,
                // index 2.
                Assert.Equal(2, _host.OnUi(() => _host.Get<ComboBox>("comboBox_GammaMode").SelectedIndex));
                Assert.True(_host.OnUi(() => _host.Get<ComboBox>("comboBox_GammaMode").Enabled));
            }
            finally
            {
                // Zeros are written back to both registers, then screens 1 and 0 are selected so
                // the window holds the restored card state for the next test.
                _host.Proxy.SendRequestWriteData(TGProtocolParser.SetScannerxBitEnable(Program.CommPort, 0, SystemAddress.PORT_BROADCAST_ADDRESS,
                    SystemAddress.SCANBOARD_BROADCAST_ADDRESS, 500, "", false, 0, null, null));
                _host.Proxy.SendRequestWriteData(TGProtocolParser.SetXbitGammaMode(Program.CommPort, 0, SystemAddress.PORT_BROADCAST_ADDRESS,
                    SystemAddress.SCANBOARD_BROADCAST_ADDRESS, 500, "", false, 0, null, null));
                _host.SelectScreen(1);
                _host.SelectScreen(0);
            }
        }

        [Fact]
        public void GamutPanelKeepsItsLabelsWhenRepainted()
        {
            _host.SelectScreen(1);
            try
            {
                Panel draw = _host.Get<Panel>("panel_draw");
                // Three repaints in a row: if painting added labels each time, the count would
                // pass six.
                for (int i = 0; i < 3; i++)
                {
                    _host.OnUi(() => draw.Refresh());
                }
                // 三个表头标签和三个数值标签
                Assert.Equal(6, _host.OnUi(() => draw.Controls.Count));
            }
            finally
            {
                _host.SelectScreen(0);
            }
        }

        [Fact]
        public void Gen1ScreenShowsPanelV1WithItsGamutList()
        {
            _host.SelectScreen(1);
            try
            {
                Assert.True(_host.OnUi(() => _host.Get<Panel>("panel_Ver1").Visible));
                Assert.False(_host.OnUi(() => _host.Get<Panel>("panel_Ver2").Visible));
                // The Cast throws if any item is not a ColorGamutModel. The names are compared in
                // list order.
                string[] names = _host.OnUi(() => _host.Get<ComboBox>("comboBox_colorManageType").Items.Cast<ColorGamutModel>().Select(m => m.name).ToArray());
                Assert.Equal(new[] { "原始色域", "NSTC", "BT.709", "DCI-P3", "PAL", "BT.2020", "sRGB" }, names);
            }
            finally
            {
                _host.SelectScreen(0);
            }
        }
    }
}
