/*
 * Drives the shared example window through the FormHost fixture, choosing gamuts and a colour
 * temperature as a user would. It then reads the simulated card's registers back through the
 * proxy. Each test restores the gamut, the gamut file or the screen in a finally block, because
 * window and card state carry over to the next test in the collection.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using ImagequalityEngine.Example;
using Nova.Equipment.Protocol.TGProtocol;
using Xunit;

namespace ImagequalityEngine.Tests
{
    /// <summary>
    /// Tests in this xUnit collection share one FormHost instance and do not run in parallel with
    /// each other.
    /// </summary>
    [Collection("Form")]
    public class ColourTests
    {
        private readonly FormHost _host;

        public ColourTests(FormHost host)
        {
            _host = host;
        }

        /// <summary>
        /// Reads a register of the card at sender 0, port 0, card 0 on the host's comm port.
        /// </summary>
        private byte[] Card(uint register, int length)
        {
            return _host.Proxy.ReadRegister(Program.CommPort, 0, 0, 0, register, length);
        }

        private short[] Coefficients()
        {
            byte[] low = Card(TGRegister.LowCoef, 9);
            byte[] high = Card(TGRegister.HighCoef, 9);
            // Joins the two byte registers into nine signed 16-bit values, with the high byte from
            // HighCoef: low 0x00 with high 0x10 gives 4096, and high 0xF0 gives -4096 after the
            // cast to short.
            return Enumerable.Range(0, 9).Select(i => (short)(low[i] | (high[i] << 8))).ToArray();
        }

        private void SelectGamut2(string name)
        {
            _host.Run(() =>
            {
                ComboBox combo = _host.Get<ComboBox>("comboBox_colorManageType2");
                // A name missing from the list makes FindIndex return -1, and that clears the
                // selection instead of throwing.
                combo.SelectedIndex = combo.Items.Cast<ColorGamutModel>().ToList().FindIndex(m => m.name == name);
            });
        }

        [Fact]
        public void Gen2GamutChoiceWritesMatrixAndSoftwareSpace()
        {
            _host.SelectScreen(0);
            try
            {
                SelectGamut2("BT709");
                short[] coef = Coefficients();
                Assert.NotEqual(new short[] { 4096, 0, 0, 0, 4096, 0, 0, 0, 4096 }, coef);
                for (int row = 0; row < 3; row++)
                {
                    Assert.InRange(coef[row * 3] + coef[row * 3 + 1] + coef[row * 3 + 2], 1, 4097);
                }
                Assert.Equal(0x04, Card(TGRegister.ColorAdjustMatrixEnable, 1)[0]);
                byte[] soft = Card(TGRegister.ColorManageCoef + 0x1000, 256);
                Assert.Equal(5, soft[0]);
                Assert.Equal(0.690, ColorManageConvert.CovertToDouble(soft[17], soft[16]), 3);
                Assert.Equal(13, Card(TGRegister.StoreToFlash, 1)[0]);
            }
            finally
            {
                // Selecting this entry must set the matrix enable byte back to 0, which is checked
                // after the finally block.
                SelectGamut2("原始色域");
            }
            Assert.Equal(0, Card(TGRegister.ColorAdjustMatrixEnable, 1)[0]);
        }

        [Fact]
        public void ColourTemperatureMovesWhitePointSavesFileAndSendsCoefficients()
        {
            string path = _host.Get<string>("_colorPath");
            // The file text is kept because choosing a temperature rewrites the white point in
            // that file. The text is written back before the default gamut is chosen again.
            string saved = File.ReadAllText(path);
            _host.SelectScreen(0);
            try
            {
                SelectGamut2("BT709");
                short[] before = Coefficients();
                _host.Run(() => _host.Get<NumericUpDown>("textBox_TargetColorTemp").Value = 9300);

                XmlDocument doc = new XmlDocument();
                doc.Load(path);
                XmlNode white = doc.SelectSingleNode("ColorGamutInfo/BT709/WhiteItem");
                Assert.Equal(0.2848, double.Parse(white["LedCx"].InnerText), 2);
                Assert.Equal(0.2932, double.Parse(white["LedCy"].InnerText), 2);
                Assert.NotEqual(before, Coefficients());
            }
            finally
            {
                File.WriteAllText(path, saved);
                SelectGamut2("原始色域");
            }
        }

        [Fact]
        public void Gen1GamutChoiceWritesMatrixAndDrawsTargetWithCoverage()
        {
            _host.SelectScreen(1);
            try
            {
                _host.Run(() =>
                {
                    ComboBox combo = _host.Get<ComboBox>("comboBox_colorManageType");
                    combo.SelectedIndex = combo.Items.Cast<ColorGamutModel>().ToList().FindIndex(m => m.name == "BT.709");
                });
                // Screen 1's card is addressed at sender 1, port 0, card 1, not at the sender 0
                // card that the helpers read.
                byte[] card = _host.Proxy.ReadRegister(Program.CommPort, 1, 0, 1, TGRegister.ColorAdjustMatrixEnable, 1);
                Assert.Equal(0x04, card[0]);
                Assert.Equal(1, _host.Proxy.ReadRegister(Program.CommPort, 1, 0, 1, TGRegister.ColorAdjustMatrixType, 1)[0]);
                Assert.Equal(2, _host.OnUi(() => _host.Get<Nova.Control.ColorGamut.ColorGamut>("colorGamutColorAdjust").ChromaList.Count));
                string[] texts = _host.OnUi(() => _host.Get<Panel>("panel_draw").Controls.Cast<Control>().Select(c => c.Text).ToArray());
                Assert.Contains(texts, t => t.EndsWith("%") && t != "0.00%");
                Assert.Contains(texts, t => int.TryParse(t, out int k) && Math.Abs(k - 6504) < 60);
            }
            finally
            {
                // Screen 0 is selected again, so the shared window is left on the screen the other
                // tests use.
                _host.SelectScreen(0);
            }
        }
    }
}
