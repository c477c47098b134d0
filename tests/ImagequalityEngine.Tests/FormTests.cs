using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ImagequalityEngine.Tests
{
    [Collection("Tcp")]
    public class FormTests
    {
        [Fact]
        public void HostOpensWindowWithPortScreensAndToolServer()
        {
            using (FormHost host = FormHost.Start())
            {
                host.WaitFor(() => host.Get<ComboBox>("comboBox_screenList").Items.Count == 2);
                Assert.Equal(new object[] { "COM3" }, host.OnUi(() => host.Get<ComboBox>("comboBox_SerilPort").Items.Cast<object>().ToArray()));
                Assert.Equal("COM3", host.OnUi(() => host.Get<ComboBox>("comboBox_SerilPort").Text));

                JObject reply = host.Send("{\"cmd\":30}");
                Assert.Equal(30, (int)reply["cmd"]);
                Assert.Equal(0, (int)reply["error"]);
                Assert.EndsWith("colorgamut2.cfg", (string)reply["data"]);
            }
        }
    }
}
