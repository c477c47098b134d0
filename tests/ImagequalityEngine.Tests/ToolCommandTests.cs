/*
 * Drives the window with the calibration tool's numbered commands through FormHost.Send. Each test
 * checks the reply's error field and, through Card, the registers that reached the cards behind
 * the host's Proxy. Ok wraps Send for commands expected to succeed. Coefficient packages are zip
 * files that Package builds under a temp folder, with entries from Grey or NiccPackage, and the
 * tool passes them by path. Tests that change shared state put it back in finally. That state is
 * the gamut file at _colorPath, the 256 bytes at ColorManageCoef + 0x1000, and Proxy.ReplyDelay.
 * Setting ReplyDelay makes card replies slow, which drives the error paths.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using ICSharpCode.SharpZipLib.Zip;
using ImagequalityEngine.Example;
using Newtonsoft.Json.Linq;
using Nova.Equipment.Protocol.TGProtocol;
using Nova.LCT.GigabitSystem.Common;
using Nova.LCT.GigabitSystem.MonitorClientManager;
using Xunit;

namespace ImagequalityEngine.Tests
{
    /// <summary>
    /// The calibration tool's commands, framed as the tool sends them to the shown window (screen 1).
    /// </summary>
    [Collection("Form")]
    public class ToolCommandTests
    {
        private readonly FormHost _host;

        public ToolCommandTests(FormHost host)
        {
            _host = host;
            // xUnit builds a new instance for each test, so every test starts with screen 0
            // selected.
            _host.SelectScreen(0);
        }

        /// <summary>
        /// Fails the test unless the reply's error is 0, then returns the whole reply for further
        /// checks.
        /// </summary>
        private JObject Ok(string json)
        {
            JObject reply = _host.Send(json);
            Assert.Equal(0, (int)reply["error"]);
            return reply;
        }

        /// <summary>
        /// Red, green, blue and white points, each with cx, cy and lum, in the shape commands 23
        /// and 25 accept. Callers splice the text inside a JSON object.
        /// </summary>
        private const string Lxy = "\"rLxy\":{\"cx\":0.64,\"cy\":0.33,\"lum\":21},\"gLxy\":{\"cx\":0.3,\"cy\":0.6,\"lum\":72},"
            + "\"bLxy\":{\"cx\":0.15,\"cy\":0.06,\"lum\":7},\"wLxy\":{\"cx\":0.3127,\"cy\":0.329,\"lum\":100}";

        [Fact]
        public void GreyCollectionShowsPatternsAndExitRestoresTestMode()
        {
            Ok("{\"cmd\":1}");
            // Command 1 is expected to leave CorrectionOn at 0.
            Assert.Equal(0, _host.Card(TGRegister.CorrectionOn, 1)[0]);
            Ok("{\"cmd\":8,\"data\":{\"r\":255,\"g\":10,\"b\":0}}");
            // Command 8 is expected to write the colour as three bytes in r, g, b order.
            Assert.Equal(new byte[] { 255, 10, 0 }, _host.Card(TGRegister.ScannerRGBColor, 3));
            Ok("{\"cmd\":7,\"data\":{\"rgbMode\":\"1\",\"gray\":\"128\"}}");
            // Only checks that the 16 bytes are not all zero. Their exact values are not checked.
            Assert.NotEqual(new byte[16], _host.Card(TGRegister.GrayScale + 0x10000, 16));
            Ok("{\"cmd\":2}");
            // Command 2 (exit) is expected to put the cards back in NORMAL_TEST mode.
            Assert.Equal((byte)TestMode.NORMAL_TEST, _host.Card(TGRegister.SelfTestMode, 1)[0]);
        }

        [Fact]
        public void ColourAndQcCollectionExitRestoresBrightness()
        {
            // Brightness is saved before the enter and exit commands, and after them it must be
            // byte for byte the same.
            byte[] before = _host.Card(TGRegister.Brightness, 4);
            Ok("{\"cmd\":3}");
            Ok("{\"cmd\":4}");
            Ok("{\"cmd\":5,\"contrast\":1}");
            Ok("{\"cmd\":6}");
            Ok("{\"cmd\":59}");
            Ok("{\"cmd\":60}");
            Assert.Equal(before, _host.Card(TGRegister.Brightness, 4));
        }

        [Fact]
        public void CoefficientPackageWritesParametersAndGreyCoefficients()
        {
            string dir = Path.Combine(Path.GetTempPath(), "iqe-vglc");
            Directory.CreateDirectory(dir);
            byte[] param = _host.Card(TGRegister.ParamBlock, ScanBoardProperty.ParamLength);
            // Byte 100 is patched so a successful write of the package shows up in the card's
            // parameter block.
            param[100] = 0x5A;
            string package = Path.Combine(dir, "screen.vglc");
            using (ZipOutputStream zip = new ZipOutputStream(File.Create(package)))
            {
                zip.PutNextEntry(new ZipEntry("param"));
                zip.Write(param, 0, param.Length);
                // Coefficient arrays are JSON strings holding arrays, not JSON arrays.
                byte[] gray = System.Text.Encoding.UTF8.GetBytes("{\"rGrayCoeffs\":\"[1,2,3]\",\"gGrayCoeffs\":\"[4,5,6]\",\"bGrayCoeffs\":\"[7,8,9]\",\"magnitudes\":\"[1,2,3,4,5,6,7,8,9]\"}");
                zip.PutNextEntry(new ZipEntry("screen.gray"));
                zip.Write(gray, 0, gray.Length);
            }
            Ok("{\"cmd\":10,\"data\":\"" + package + "\"}");
            Assert.Equal(0x5A, _host.Card(TGRegister.ParamBlock + 100, 1, 0, 1, 1)[0]);
            // The green coefficients are expected at GrayScaleCoef + 0x10000.
            Assert.Equal(new byte[] { 4, 5, 6 }, _host.Card(TGRegister.GrayScaleCoef + 0x10000, 3));
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9 }, _host.Card(TGRegister.Magnitudes, 9));
        }

        /// <summary>
        /// Builds a grey coefficient file with fixed colour coefficients. Only the magnitudes text
        /// differs between callers.
        /// </summary>
        private static byte[] Grey(string magnitudes)
        {
            return Encoding.UTF8.GetBytes("{\"rGrayCoeffs\":\"[1,2,3]\",\"gGrayCoeffs\":\"[4,5,6]\",\"bGrayCoeffs\":\"[7,8,9]\",\"magnitudes\":\"" + magnitudes + "\"}");
        }

        private static string Package(string name, params (string Name, byte[] Data)[] entries)
        {
            // All packages go to one temp folder, and a second call with the same name overwrites
            // the earlier file.
            string package = Path.Combine(Path.GetTempPath(), "iqe-vglc", name);
            Directory.CreateDirectory(Path.GetDirectoryName(package));
            using (ZipOutputStream zip = new ZipOutputStream(File.Create(package)))
            {
                foreach (var entry in entries)
                {
                    zip.PutNextEntry(new ZipEntry(entry.Name));
                    zip.Write(entry.Data, 0, entry.Data.Length);
                }
            }
            return package;
        }

        [Fact]
        public void ThreeInOnePackageSetsXbitForItsGreyFileAndReloadsType3Gamuts()
        {
            // The gamut file is shared with the other tests, so its text is saved here and written
            // back in finally.
            string path = _host.Get<string>("_colorPath");
            string saved = File.ReadAllText(path);
            try
            {
                // X-bit is switched off first so that the package turning it on can be seen.
                Ok("{\"cmd\":33,\"data\":{\"enable\":0,\"type\":0}}");
                string package = Package("three.vglcx", ("param.bin", _host.Card(TGRegister.ParamBlock, ScanBoardProperty.ParamLength)),
                    ("screen.gray", Grey("[1,2,3]")), ("colorgamut2.cfg", Encoding.UTF8.GetBytes(saved.Replace("PAL>", "PkgGamut>"))));
                Ok("{\"cmd\":56,\"data\":\"" + package + "\"}");
                // Polls, because the package's effects may reach the cards and the combo after the
                // reply has been sent.
                _host.WaitFor(() => _host.Card(TGRegister.XBitEnable, 1)[0] == 0x65);
                ComboBox type3 = _host.Get<ComboBox>("comboBox_colorManageType3");
                _host.WaitFor(() => type3.Items.Cast<ColorGamutModel>().Any(m => m.name == "PkgGamut"));
            }
            finally
            {
                File.WriteAllText(path, saved);
            }
        }

        /// <summary>
        /// Puts the cards' second software space back and reads the screen again.
        /// </summary>
        private void RestoreSoftSpace(byte[] soft)
        {
            // Writes the saved bytes to every port and receiving card. Selecting screen 1 and then
            // 0 makes the window read them back.
            _host.Proxy.SendRequestWriteData(TGProtocolParser.SetScanner_ColorManageCoefData(Program.CommPort, 0, SystemAddress.PORT_BROADCAST_ADDRESS,
                SystemAddress.SCANBOARD_BROADCAST_ADDRESS, 0, "", false, soft, null, null));
            _host.SelectScreen(1);
            _host.SelectScreen(0);
        }

        [Fact]
        public void PackageWithAnIncompleteMeasuredGamutShowsNoValuesForTheOriginal()
        {
            string path = _host.Get<string>("_colorPath");
            string saved = File.ReadAllText(path);
            // Snapshot of the software space that RestoreSoftSpace puts back.
            byte[] soft = _host.Card(TGRegister.ColorManageCoef + 0x1000, 256);
            ComboBox combo = _host.Get<ComboBox>("comboBox_colorManageType2");
            try
            {
                _host.Run(() => combo.SelectedIndex = combo.Items.Cast<ColorGamutModel>().ToList().FindIndex(m => m.name == "BT709"));
                string point = "\"redpoint\":{\"lum\":20,\"x\":0.69,\"y\":0.3},\"greenpoint\":{\"lum\":70,\"x\":0.17,\"y\":0.7},\"bluepoint\":{\"lum\":8,\"x\":0.14,\"y\":0.05}";
                // The measured LED gamut has no white point, while the target has all four points.
                byte[] nicc = Encoding.UTF8.GetBytes("{\"IsOpen\":\"true\",\"LEDColorGamnut\":{" + point + "},\"TargetColorGamnut\":{\"name\":\"BT709\"," + point
                    + ",\"whitepoint\":{\"lum\":100,\"x\":0.3127,\"y\":0.329}}}");
                _host.Send("{\"cmd\":29,\"data\":\"" + Package("gamut.vglcx", ("screen.nicc", nicc)) + "\"}");
                // Selects the first entry, the original gamut, and waits for its value labels to
                // show "--" rather than numbers.
                _host.Run(() => combo.SelectedIndex = 0);
                Panel panel = _host.Get<Panel>("panel_draw");
                _host.WaitFor(() => panel.Controls.Cast<Control>().Any(c => c.Text == "--"));

                // a target whose name is no element name cannot be saved, so the upload fails
                point += ",\"whitepoint\":{\"lum\":100,\"x\":0.3127,\"y\":0.329}";
                nicc = Encoding.UTF8.GetBytes("{\"IsOpen\":\"true\",\"LEDColorGamnut\":{" + point + "},\"TargetColorGamnut\":{\"name\":\"my gamut\"," + point + "}}");
                Assert.Equal(1, (int)_host.Send("{\"cmd\":29,\"data\":\"" + Package("bad.vglcx", ("screen.nicc", nicc)) + "\"}")["error"]);
                // Deleting by the unwritable name is expected to succeed, so no such name stays
                // listed for later tests.
                Ok("{\"cmd\":34,\"data\":\"my gamut\"}");
            }
            finally
            {
                File.WriteAllText(path, saved);
                RestoreSoftSpace(soft);
            }
        }

        /// <summary>
        /// A coefficient package holding only a colour-management file with the given number of targets.
        /// </summary>
        private static string NiccPackage(int targets)
        {
            // For two targets this gives "T0" with index 0 and "T1" with index 1, and both carry
            // the same COEF text.
            string gamuts = string.Join(",", Enumerable.Range(0, targets).Select(i =>
                "\"T" + i + "\":{\"index\":" + i + ",\"Standard\":{\"COEF\":\"[4096,0,0,0,4096,0,0,0,4096]\"}}"));
            byte[] nicc = Encoding.UTF8.GetBytes("{\"Screen Info\":{\"RLum\":\"180\",\"GLum\":\"610\",\"BLum\":\"90\"},"
                + "\"TargetColorGamnut\":{" + gamuts + "},\"LEDColorGamnut\":{\"redPoint\":{\"lum\":180,\"x\":0.69,\"y\":0.305}}}");
            return "{\"cmd\":10,\"data\":\"" + Package("nicc-" + targets + ".vglc", ("screen.nicc", nicc)) + "\"}";
        }

        [Fact]
        public void ColourManagementPackageIsRefusedWhenItCannotBeWritten()
        {
            byte[] saved = _host.Card(TGRegister.ColorManageCoef + 0x1000, 256);
            try
            {
                Ok(NiccPackage(2));
                // Byte 192 of the software space is expected to hold the number of targets
                // written.
                Assert.Equal(2, _host.Card(TGRegister.ColorManageCoef + 0x1000, 256, 0, 1, 1)[192]);
                // A package with seven targets is expected to be refused.
                Assert.Equal(1, (int)_host.Send(NiccPackage(7))["error"]);
                // A 2.5 s reply delay makes the card write too slow, so even the two-target
                // package that succeeded above now reports error 1.
                _host.Proxy.ReplyDelay = 2500;
                Assert.Equal(1, (int)_host.Send(NiccPackage(2))["error"]);
            }
            finally
            {
                _host.Proxy.ReplyDelay = 0;
                RestoreSoftSpace(saved);
            }
        }

        [Fact]
        public void GreyPatternTheCardsDoNotAnswerInTimeReportsError()
        {
            _host.Proxy.ReplyDelay = 2500;
            try
            {
                // The grey pattern also fails with error 1 when the cards answer after 2.5 s.
                Assert.Equal(1, (int)_host.Send("{\"cmd\":7,\"data\":{\"rgbMode\":\"3\",\"gray\":\"128\"}}")["error"]);
            }
            finally
            {
                _host.Proxy.ReplyDelay = 0;
            }
        }

        [Fact]
        public void GreyPackageLeavesTheSoftwareSpaceItCouldNotRead()
        {
            byte[] soft = _host.Card(TGRegister.ColorManageCoef + 0x1000, 256);
            string package = Package("grey.vglcx", ("screen.gray", Grey("[9,8,7]")));
            // A 100 ms delay is expected to make the software-space read fail while the grey
            // coefficients still get written.
            _host.Proxy.ReplyDelay = 100;
            try
            {
                Ok("{\"cmd\":29,\"data\":\"" + package + "\"}");
            }
            finally
            {
                _host.Proxy.ReplyDelay = 0;
            }
            // The magnitudes land after the reply, so this polls for them before checking that the
            // software space is unchanged.
            _host.WaitFor(() => _host.Card(TGRegister.Magnitudes, 3).SequenceEqual(new byte[] { 9, 8, 7 }));
            Assert.Equal(soft, _host.Card(TGRegister.ColorManageCoef + 0x1000, 256));
        }

        [Fact]
        public void GreyCoefficientsWrittenAreReadBack()
        {
            Ok("{\"cmd\":55,\"data\":{\"rGrayCoeffs\":\"[11,12]\",\"gGrayCoeffs\":\"[13,14]\",\"bGrayCoeffs\":\"[15,16]\",\"magnitude\":\"[1,1,1,1,1,1,1,1,2]\"}}");
            JObject data = (JObject)Ok("{\"cmd\":28}")["data"];
            // The two values sent per colour are read back at the front of a longer list, with
            // zeros after them.
            Assert.StartsWith("11,12,0", (string)data["rGrayCoeffs"]);
            Assert.StartsWith("15,16,0", (string)data["bGrayCoeffs"]);
            Assert.Equal(1, (int)Ok("{\"cmd\":27}")["data"]["hasGray"]);
        }

        [Fact]
        public void SwitchesReadBackWhatWasSet()
        {
            // Pairs of set and get commands: 12 and 11, 14 and 31, 33 and 32, 38 and 37. Each
            // value is read back right after it is set.
            Ok("{\"cmd\":12,\"data\":\"1\"}");
            Assert.Equal("1", (string)Ok("{\"cmd\":11}")["data"]);
            Ok("{\"cmd\":12,\"data\":\"0\"}");
            Assert.Equal("0", (string)Ok("{\"cmd\":11}")["data"]);
            Ok("{\"cmd\":14,\"data\":\"1\"}");
            Assert.Equal(1, (int)Ok("{\"cmd\":31}")["data"]);
            Ok("{\"cmd\":14,\"data\":\"0\"}");
            Assert.Equal(0, (int)Ok("{\"cmd\":31}")["data"]);
            Ok("{\"cmd\":33,\"data\":{\"enable\":1,\"type\":2}}");
            JToken info = Ok("{\"cmd\":32}")["data"];
            Assert.Equal(1, (int)info["enable"]);
            Assert.Equal(2, (int)info["type"]);
            Ok("{\"cmd\":38,\"data\":\"0\"}");
            Assert.Equal(0, (int)Ok("{\"cmd\":37}")["data"]);
            Ok("{\"cmd\":38,\"data\":\"1\"}");
            Assert.Equal(1, (int)Ok("{\"cmd\":37}")["data"]);
            Ok("{\"cmd\":51,\"data\":\"1\"}");
            // Command 51 is expected to change byte 5 of the six MaskOpreation bytes.
            Assert.Equal(0xE0, _host.Card(TGRegister.MaskOpreation, 6)[5]);
            Ok("{\"cmd\":13,\"data\":\"3\"}");
            Assert.Equal(3, _host.Card(TGRegister.ColorAdjustMatrixType, 1)[0]);
            // Command 16 is checked only for error 0.
            Ok("{\"cmd\":16}");
        }

        [Fact]
        public void InfoReadsReportTheScreenAndCards()
        {
            JToken size = Ok("{\"cmd\":45}")["data"]["size"];
            Assert.Equal(256, (int)size["w"]);
            Assert.Equal(256, (int)size["h"]);
            _host.SelectScreen(1);
            _host.SelectScreen(0);
            // The low seven bits of GrayBit are expected to match both command 17's level and
            // command 19's graybit.
            int grayBit = _host.Card(TGRegister.GrayBit, 1)[0] & 0x7F;
            Assert.Equal(grayBit, (int)Ok("{\"cmd\":17}")["data"]["level"]);
            Ok("{\"cmd\":3}");
            Ok("{\"cmd\":4}");
            Assert.Equal(grayBit, (int)Ok("{\"cmd\":19}")["data"]["graybit"]);
            Assert.Equal(40, (int)Ok("{\"cmd\":22}")["data"]);
            Assert.Equal(255, (int)Ok("{\"cmd\":61}")["data"]["MaxGain"]);
            string folder = (string)Ok("{\"cmd\":9}")["data"];
            // The folder in the reply may use backslashes, which are turned into slashes before
            // listing the card files.
            Assert.Equal(2, Directory.GetFiles(folder.Replace('\\', '/'), "Scanner_0_0_*.bin").Length);
        }

        [Fact]
        public void WindowControlHidesAndShowsTheWindow()
        {
            // Command 20 hides the window and is expected to turn smart brightness off. Command 21
            // shows the window and turns it back on.
            Ok("{\"cmd\":20}");
            Assert.False(_host.OnUi(() => _host.Form.Visible));
            _host.WaitFor(() => !MonitorClient.Instance().IsSmartBrightEnabled(Program.CommPort, 0));
            Ok("{\"cmd\":21}");
            _host.WaitFor(() => _host.Form.Visible);
            _host.WaitFor(() => MonitorClient.Instance().IsSmartBrightEnabled(Program.CommPort, 0));
            Assert.Equal(58, (int)Ok("{\"cmd\":58,\"data\":\"1\"}")["cmd"]);
            Assert.Equal(35, (int)Ok("{\"cmd\":35}")["cmd"]);
            // Waits for the start button, the same state the other tests expect the window in.
            _host.WaitFor(() => _host.Get<Control>("crystalButton_start").Enabled);
        }

        [Fact]
        public void GamutCoordinatesAreAddedReadAndDeleted()
        {
            string path = _host.Get<string>("_colorPath");
            string saved = File.ReadAllText(path);
            byte[] soft = _host.Card(TGRegister.ColorManageCoef + 0x1000, 256);
            try
            {
                // Command 23 adds a named gamut, which is expected to appear as a child element of
                // ColorGamutInfo with the same name.
                Ok("{\"cmd\":23,\"data\":{\"name\":\"我的色域\"," + Lxy + "}}");
                JToken read = Ok("{\"cmd\":24}")["data"];
                Assert.Equal("我的色域", (string)read["name"]);
                Assert.Equal(0.64, (double)read["rLxy"]["cx"], 3);
                XmlDocument doc = new XmlDocument();
                doc.Load(path);
                Assert.NotNull(doc.SelectSingleNode("ColorGamutInfo/我的色域"));

                // Command 25 carries no name. Command 26 reads back what it wrote.
                Ok("{\"cmd\":25,\"data\":{" + Lxy + "}}");
                Assert.Equal(0.06, (double)Ok("{\"cmd\":26}")["data"]["bLxy"]["cy"], 3);

                // while a name that is no element name is listed, neither an add nor a delete is written
                Assert.Equal(1, (int)_host.Send("{\"cmd\":23,\"data\":{\"name\":\"my gamut\"," + Lxy + "}}")["error"]);
                Assert.Equal(1, (int)_host.Send("{\"cmd\":34,\"data\":\"我的色域\"}")["error"]);
                doc.Load(path);
                Assert.NotNull(doc.SelectSingleNode("ColorGamutInfo/我的色域"));
                Ok("{\"cmd\":34,\"data\":\"my gamut\"}");
                doc.Load(path);
                Assert.Null(doc.SelectSingleNode("ColorGamutInfo/我的色域"));

                // the last gamut deleted leaves none in the file
                foreach (XmlNode gamut in doc.DocumentElement.ChildNodes)
                {
                    Ok("{\"cmd\":34,\"data\":\"" + gamut.Name + "\"}");
                }
                doc.Load(path);
                Assert.Empty(doc.DocumentElement.ChildNodes);
            }
            finally
            {
                File.WriteAllText(path, saved);
                // the tool's reload of the gamut lists
                Ok("{\"cmd\":35}");
                // Polls until the reloaded gamut list is filled again.
                _host.WaitFor(() => _host.Get<System.Collections.Generic.List<ColorGamut>>("_colorGamuts").Count > 0);
                RestoreSoftSpace(soft);
            }
        }

        [Fact]
        public void UniformityCoefficientsUploadedAreReadBack()
        {
            Ok("{\"cmd\":40,\"data\":\"0\"}");
            Ok("{\"cmd\":41,\"data\":{\"rGrayPWM\":100,\"gGrayPWM\":100,\"bGrayPWM\":100,\"current\":10,\"type\":\"0\"}}");
            Ok("{\"cmd\":42,\"data\":\"0\"}");
            Ok("{\"cmd\":43,\"data\":{\"compGainLUT\":\"[1,2,3]\",\"comGainLUTOdd\":\"[4,5]\",\"comGainLUTEven\":\"[6,7]\",\"compBase\":3,\"maxDataShiftBase\":2,\"maxBlendRatio\":5}}");
            JToken data = Ok("{\"cmd\":44}")["data"];
            // The read-back lists may be longer than what was sent, so only their first values are
            // compared.
            Assert.Equal(new[] { 1, 2, 3 }, data["compGainLUT"].Take(3).Select(t => (int)t));
            Assert.Equal(new[] { 4, 5 }, data["comGainLUTOdd"].Take(2).Select(t => (int)t));
            Assert.Equal(3, (int)data["compBase"]);
            Assert.Equal(5, (int)data["maxBlendRatio"]);
        }

        [Fact]
        public void PeakAblAndEdeSettingsAreReadBack()
        {
            Ok("{\"cmd\":46}");
            Ok("{\"cmd\":47,\"data\":{\"size\":{\"w\":64,\"h\":32},\"point\":{\"x\":8,\"y\":8},\"r\":255,\"g\":255,\"b\":255}}");
            // Command 47 is expected to write a region to the sender's display info, checked only
            // as not all zero.
            Assert.NotEqual(new byte[8], _host.Proxy.ReadSenderRegister(Program.CommPort, 0, TGRegister.SenderHWScreenDisplayInfo, 8));
            Ok("{\"cmd\":48}");
            Ok("{\"cmd\":49,\"data\":{\"maxLum\":200,\"peakLum\":250}}");
            Ok("{\"cmd\":50,\"data\":\"1000\"}");
            Ok("{\"cmd\":57,\"data\":\"3\"}");
            // Command 39 reads back the values set by commands 46 to 50 and 57 together.
            JToken data = Ok("{\"cmd\":39}")["data"];
            Assert.Equal(1, (int)data["isPeakValid"]);
            Assert.Equal(1000, (int)data["screenPara"]["peakMeasure"]);
            Assert.Equal(200, (int)data["screenPara"]["maxLum"]);
            Assert.Equal(250, (int)data["screenPara"]["peakLum"]);
            Assert.Equal(3, (int)data["edeLevel"]);
        }

        [Fact]
        public void ConfigReadOfAWindowWithNoGammaBackupRepliesWithParsableError()
        {
            int port = TcpServerTests.FreePort();
            // A second window gets its own server on a fresh port, so the tool can talk to it and
            // not to the host's window.
            File.WriteAllText(ConstValue.CONFIG_FOLDER + "ImageEqualityAddress.ini", "127.0.0.1:" + port);
            ImagequalityEdit form = null;
            _host.Run(() =>
            {
                form = Program.CreateForm(Program.CreateSystem(), null);
                form.Show();
            });
            try
            {
                // The window is not the host's, so its start button is read by reflection. The
                // wait ensures the window is ready before the tool connects.
                _host.WaitFor(() => ((Control)typeof(ImagequalityEdit).GetField("crystalButton_start", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form)).Enabled);
                using (Socket tool = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
                {
                    tool.Connect(IPAddress.Loopback, port);
                    TcpServerTests.Send(tool, "{\"cmd\":19}");
                    // Command 19 is expected to get a framed reply that still parses as JSON, with
                    // error 1.
                    Assert.Equal(1, (int)FormHost.ReadReply(tool)["error"]);
                }
            }
            finally
            {
                // The extra window is closed so its server does not outlive the test.
                _host.Run(() => form.Close());
            }
        }

        [Fact]
        public void RequestsThatCannotBeDoneReplyWithError()
        {
            // Command 12 with no data is expected to fail.
            Assert.Equal(1, (int)_host.Send("{\"cmd\":12}")["error"]);
            Assert.Equal(1, (int)_host.Send("{\"cmd\":56,\"data\":\"/nonexistent/file.vglcx\"}")["error"]);
            JObject unknown = _host.Send("{\"cmd\":99}");
            // An unknown command still gets a reply that echoes its number.
            Assert.Equal(99, (int)unknown["cmd"]);
            Assert.Equal(1, (int)unknown["error"]);
            JObject upload = _host.Send("{\"cmd\":29,\"data\":\"/nonexistent/file.vglc\"}");
            Assert.Equal(29, (int)upload["cmd"]);
            Assert.Equal(1, (int)upload["error"]);
            try
            {
                // A slow link: no receiving card answers in time, so the screen has no function list.
                _host.Proxy.ReplyDelay = 1;
                // With every reply delayed, NewChangeImageQE is expected to return false. Commands
                // 18 and 36 then fail because the screen has no function list.
                Assert.False(_host.Form.NewChangeImageQE("", _host.Proxy.Screens[Program.CommPort], 0, _host.Proxy, Program.CommPort));
                Assert.Equal(1, (int)_host.Send("{\"cmd\":18}")["error"]);
                Assert.Equal(1, (int)_host.Send("{\"cmd\":36}")["error"]);
            }
            finally
            {
                _host.Proxy.ReplyDelay = 0;
                // Selecting the screens again after the delay is removed reads the cards afresh,
                // which rebuilds what the slow read left empty.
                _host.SelectScreen(1);
                _host.SelectScreen(0);
            }
        }
    }
}
