using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ImagequalityEngine.Example;
using Newtonsoft.Json.Linq;
using Nova.LCT.GigabitSystem.Common;
using Nova.LCT.Message.Client;
using Xunit;

namespace ImagequalityEngine.Tests
{
    /// <summary>
    /// Runs the example host's window on its own UI thread, as the host does, with its TCP server on a
    /// free port, and talks to it as the calibration tool does.
    /// </summary>
    public sealed class FormHost : IDisposable
    {
        private readonly Thread _ui;
        private Socket _tool;

        public LCTServerProxy Proxy { get; private set; }
        public ImagequalityEdit Form { get; private set; }
        public int Port { get; private set; }

        /// <summary>
        /// The window reads its files beside the host's exe (Application.StartupPath), which under the
        /// test runner is the runner's folder: the shipped files are put there for the run.
        /// </summary>
        private static readonly string[] Shipped = { "colorgamut.cfg", "colorgamut2.cfg", "Gamma2.8_18bitLC_step8_OFSET16", "LCTQuality", "ImageHelp" };

        public static void ShipFiles()
        {
            string from = Path.GetDirectoryName(typeof(FormHost).Assembly.Location);
            foreach (string name in Shipped)
            {
                string source = Path.Combine(from, name);
                if (File.Exists(source))
                {
                    File.Copy(source, Path.Combine(Application.StartupPath, name), true);
                    continue;
                }
                foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
                {
                    string target = Path.Combine(Application.StartupPath, file.Substring(from.Length + 1));
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(file, target, true);
                }
                System.Diagnostics.Process.Start("chmod", "-R a+x \"" + Path.Combine(Application.StartupPath, name) + "\"").WaitForExit();
            }
        }

        private static void RemoveFiles()
        {
            foreach (string name in Shipped)
            {
                string path = Path.Combine(Application.StartupPath, name);
                if (Directory.Exists(path))
                {
                    Directory.Delete(path, true);
                }
                File.Delete(path);
            }
        }

        public FormHost()
        {
            ShipFiles();
            Port = TcpServerTests.FreePort();
            File.WriteAllText(ConstValue.CONFIG_FOLDER + "ImageEqualityAddress.ini", "127.0.0.1:" + Port);
            Proxy = Program.CreateSystem();
            ManualResetEvent shown = new ManualResetEvent(false);
            _ui = new Thread(() =>
            {
                Form = Program.CreateForm(Proxy, null);
                Form.Shown += (s, e) => shown.Set();
                Application.Run(Form);
            });
            _ui.SetApartmentState(ApartmentState.STA);
            _ui.IsBackground = true;
            _ui.Start();
            if (!shown.WaitOne(20000))
            {
                throw new TimeoutException("form not shown");
            }
            WaitFor(() => Get<Control>("crystalButton_start").Enabled);
        }

        public T Get<T>(string field)
        {
            return (T)typeof(ImagequalityEdit).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(Form);
        }

        public T OnUi<T>(Func<T> action)
        {
            return (T)Form.Invoke(action);
        }

        public void OnUi(Action action)
        {
            Form.Invoke(action);
        }

        /// <summary>
        /// Runs the action on the UI thread and waits for it, modal dialogs it opens included.
        /// </summary>
        public void Run(Action action, int ms = 30000)
        {
            IAsyncResult result = Form.BeginInvoke(action);
            if (!result.AsyncWaitHandle.WaitOne(ms))
            {
                throw new TimeoutException("UI action did not finish");
            }
            Form.EndInvoke(result);
        }

        /// <summary>
        /// Selects a screen in the window as a user does and waits until its cards are read.
        /// </summary>
        public void SelectScreen(int index)
        {
            ComboBox screens = Get<ComboBox>("comboBox_screenList");
            if (OnUi(() => screens.SelectedIndex) == index && Get<int>("_curSelectScreenIndex") != index)
            {
                Run(() => screens.SelectedIndex = 1 - index);
            }
            Run(() => screens.SelectedIndex = index);
        }

        /// <summary>
        /// Waits until the condition holds on the UI thread.
        /// </summary>
        public void WaitFor(Func<bool> condition, int ms = 20000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (!OnUi(condition))
            {
                if (DateTime.Now > end)
                {
                    throw new TimeoutException("condition not met");
                }
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Sends one framed command and returns the reply.
        /// </summary>
        public JObject Send(string json)
        {
            if (_tool == null)
            {
                _tool = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                _tool.ReceiveTimeout = 30000;
                _tool.Connect(IPAddress.Loopback, Port);
            }
            TcpServerTests.Send(_tool, json);
            return ReadReply(_tool);
        }

        /// <summary>
        /// Reads one reply frame: 4-byte little-endian length in UTF-8 bytes, then the JSON.
        /// </summary>
        public static JObject ReadReply(Socket tool)
        {
            int length = BitConverter.ToInt32(Receive(tool, 4), 0);
            return JObject.Parse(Encoding.UTF8.GetString(Receive(tool, length)));
        }

        public byte[] Card(uint register, int length, byte sender = 0, byte port = 0, ushort card = 0)
        {
            return Proxy.ReadRegister(Program.CommPort, sender, port, card, register, length);
        }

        private static byte[] Receive(Socket tool, int count)
        {
            byte[] data = new byte[count];
            int got = 0;
            while (got < count)
            {
                int n = tool.Receive(data, got, count - got, SocketFlags.None);
                if (n == 0)
                {
                    throw new IOException("connection closed");
                }
                got += n;
            }
            return data;
        }

        public void Dispose()
        {
            _tool?.Close();
            if (!Form.IsDisposed)
            {
                Form.BeginInvoke(new Action(Form.Close));
            }
            _ui.Join(20000);
            RemoveFiles();
        }
    }

    [CollectionDefinition("Form")]
    public class FormCollection : ICollectionFixture<FormHost>
    {
    }
}
