/*
 * Drives the image-quality window through a shared FormHost fixture, clicking buttons and setting
 * controls on the UI thread, then checking private fields and the values the host reads back from
 * card registers. Tests that switch screens return to screen 0 afterwards so the next test finds
 * the default. Other tests feed the window JSON commands, a language file and a tool path, and the
 * last builds its own form to check what closing it undoes.
 */
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using ImagequalityEngine.Example;
using Nova.Equipment.Protocol.TGProtocol;
using Nova.LCT.GigabitSystem.MonitorClientManager;
using Xunit;

namespace ImagequalityEngine.Tests
{
    /// <summary>
    /// The window's own jobs and the host's calls.
    /// </summary>
    [Collection("Form")]
    public class WindowJobTests
    {
        /// <summary>
        /// Shared through the "Form" collection, so window state carries from one test to the next.
        /// </summary>
        private readonly FormHost _host;

        public WindowJobTests(FormHost host)
        {
            _host = host;
        }

        /// <summary>
        /// WinForms controls must be touched on the thread that created them, so the click goes
        /// through Run.
        /// </summary>
        private void Click(string button)
        {
            _host.Run(() => _host.Get<Button>(button).PerformClick());
        }

        [Fact]
        public void Gen1FineGreyAnd22bitAreWrittenAndSaved()
        {
            // The finally block restores screen 0 even when an assertion fails.
            _host.SelectScreen(1);
            try
            {
                Assert.False(_host.Get<bool>("_isopenSGrayCoefficient"));
                Click("button_SGrayCoefficient");
                Assert.True(_host.Get<bool>("_isopenSGrayCoefficient"));
                // Enabling fine grey writes 3 to GrayCoefficientEN and also stores to flash; the
                // second click writes 0.
                Assert.Equal(3, _host.Card(TGRegister.GrayCoefficientEN, 1, 1)[0]);
                Assert.Equal(1, _host.Card(TGRegister.StoreToFlash, 1, 1)[0]);
                Click("button_SGrayCoefficient");
                Assert.Equal(0, _host.Card(TGRegister.GrayCoefficientEN, 1, 1)[0]);

                Click("button_22bit");
                Assert.True(_host.Get<bool>("_isopen22bit"));
                // The 22-bit switch differs only in the lowest bit: on is 0x65, off is 0x64.
                Assert.Equal(0x65, _host.Card(TGRegister.XBitEnable, 1, 1)[0]);
                Click("button_22bit");
                Assert.Equal(0x64, _host.Card(TGRegister.XBitEnable, 1, 1)[0]);
            }
            finally
            {
                _host.SelectScreen(0);
            }
        }

        [Fact]
        public void Gen2SwitchesAndGammaModesReachTheCards()
        {
            _host.SelectScreen(0);
            Assert.False(_host.Get<bool>("_isopen22bit2"));
            Click("button_22bit2");
            Assert.True(_host.Get<bool>("_isopen22bit2"));
            Assert.Equal(0x65, _host.Card(TGRegister.XBitEnable, 1)[0]);
            // The gamma mode list is only expected to be usable once 22-bit is on.
            Assert.True(_host.OnUi(() => _host.Get<ComboBox>("comboBox_GammaMode").Enabled));
            foreach (int mode in new[] { 1, 2, 0 })
            {
                _host.Run(() => _host.Get<ComboBox>("comboBox_GammaMode").SelectedIndex = mode);
                // The mode sits in the low bits under a fixed 0x50, so mode 2 reads back as 0x52;
                // ending on 0 leaves the default mode set.
                Assert.Equal(0x50 | mode, _host.Card(TGRegister.GammaMode, 1, 0, 1, 1)[0]);
            }
            Click("button_SGrayCoefficient2");
            Assert.Equal(3, _host.Card(TGRegister.GrayCoefficientEN, 1)[0]);
            // Turning 22-bit off also clears fine grey, both its flag and its register.
            Click("button_22bit2");
            Assert.False(_host.Get<bool>("_isopenSGrayCoefficient2"));
            Assert.Equal(0, _host.Card(TGRegister.GrayCoefficientEN, 1)[0]);
            Assert.Equal(0x64, _host.Card(TGRegister.XBitEnable, 1)[0]);
        }

        [Fact]
        public void LogIsClearedByItsButton()
        {
            _host.Send("{\"cmd\":1}");
            _host.Send("{\"cmd\":2}");
            ListBox log = _host.Get<ListBox>("listBox_communication");
            // Waits until the log's last entry shows the second command was handled, so the clear
            // cannot race the logging.
            _host.WaitFor(() => log.Items.Count > 0 && ((string)log.Items[log.Items.Count - 1]).EndsWith("已退出精细灰度采集"));
            _host.Run(() => _host.Get<Button>("crystalButton_clearLog").PerformClick());
            Assert.Equal(0, _host.OnUi(() => log.Items.Count));
        }

        [Fact]
        public void LanguageFileChangesTextsAndStrings()
        {
            string file = Path.Combine(Path.GetTempPath(), "iqe-lang.txt");
            // Control texts are keyed by control name under [Controls]; other strings live under
            // [ImagequalityEdit_String].
            File.WriteAllText(file, "[Controls]\ncrystalButton_start=Calibrate\n[ImagequalityEdit_String]\nScreen=Screen\n");
            _host.Run(() => _host.Form.UpdateLanguage(file, "en"));
            Assert.Equal("Calibrate", _host.OnUi(() => _host.Get<Control>("crystalButton_start").Text));
            // The key "screen" finds the entry written as "Screen".
            Assert.Equal("Screen", _host.Form.GetLanguageInfo("screen", "显示屏"));
            // A key absent from the file falls back to the default passed in.
            Assert.Equal("默认", _host.Form.GetLanguageInfo("missing", "默认"));
        }

        [Fact]
        public void NewChangeImageQEReadsTheScreenAndStartsTheTool()
        {
            string tool = _host.Get<string>("NewImagequalityEnginePath");
            // Zeroing the id means the later wait only passes once the started tool's id is
            // stored.
            Nova.Lct.Framework.Global.Global.ImagequalityEditPID = 0;
            // Emptying the list means seven items can only come from a fresh read of the screen.
            _host.OnUi(() => _host.Get<ComboBox>("comboBox_colorManageType").Items.Clear());
            Assert.True(_host.Form.NewChangeImageQE(tool, _host.Proxy.Screens[Program.CommPort], 1, _host.Proxy, Program.CommPort));
            _host.WaitFor(() => _host.Get<ComboBox>("comboBox_colorManageType").Items.Count == 7);
            _host.WaitFor(() => Nova.Lct.Framework.Global.Global.ImagequalityEditPID != 0);
            _host.SelectScreen(0);
        }

        [Fact]
        public void ClosingResumesMonitorRestoresAutoConnectKillsToolFreesPortAndTellsHost()
        {
            int port = TcpServerTests.FreePort();
            // Points the form's address file at a free port so the port can be checked for release
            // after closing.
            File.WriteAllText(Nova.LCT.GigabitSystem.Common.ConstValue.CONFIG_FOLDER + "ImageEqualityAddress.ini", "127.0.0.1:" + port);
            Nova.LCT.Message.Client.LCTServerProxy proxy = Program.CreateSystem();
            ImagequalityEdit form = null;
            bool closed = false;
            _host.Run(() =>
            {
                form = Program.CreateForm(proxy, null);
                form.HClosedEvent += () => closed = true;
                form.Show();
            });
            // This form is not the host's, so its private button is reached by reflection.
            _host.WaitFor(() => ((Control)typeof(ImagequalityEdit).GetField("crystalButton_start", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(form)).Enabled);
            _host.Run(() => ((Button)typeof(ImagequalityEdit).GetField("crystalButton_start", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(form)).PerformClick());
            _host.WaitFor(() => Process.GetProcessesByName("QualityAdjust").Length > 0);
            // While the tool runs, monitoring for this window is paused and the proxy stops
            // auto-connecting.
            Assert.True(MonitorClient.Instance().IsMonitorDataStopped("ImagequalityEdit"));
            Assert.False(proxy.IsAutoConnect);

            _host.Run(() => form.Close());
            Assert.True(closed);
            Assert.False(MonitorClient.Instance().IsMonitorDataStopped("ImagequalityEdit"));
            Assert.True(proxy.IsAutoConnect);
            Assert.Empty(Process.GetProcessesByName("QualityAdjust"));
            // Start throws if the port is still bound, so reaching Stop shows closing released it.
            TcpListener again = new TcpListener(IPAddress.Loopback, port);
            again.Start();
            again.Stop();
        }
    }
}
