/*
 * Hosts a Windows Forms window that launches an external image-quality adjustment tool for an LED
 * screen and manages the tool's lifetime. The constructor pauses monitor data sending, turns off
 * the proxy's auto-connect and builds a watcher on the config folder. The start button picks one
 * of the tool builds by a receiving-card capability flag, starts the watcher, then launches the
 * tool with the language flag as its only argument. On close the TCP service stops, processes with
 * the tool's name are killed and the watcher is stopped. Localized strings come from a table
 * loaded by UpdateLanguage and read by GetLanguageInfo, which falls back to a built-in default
 * when a key is absent.
 */
using System; 
using System.ComponentModel; 
using System.Drawing; 
using System.Windows.Forms;
using System.Diagnostics;
using Nova.LCT.GigabitSystem.Common;
using Nova.Message.Common;
using Nova.LCT.Message.Client;
using System.Collections;
using Nova.LCT.GigabitSystem.Log;
using System.Runtime.InteropServices;
using Nova.SiteManager;
using Nova.LCT.GigabitSystem.UI;
using Nova.Control.Panel;
using Nova.LCT.GigabitSystem.MonitorClientManager;
using Nova.LCT.GigabitSystem.Equipment.Interface;
using Nova.Resource.Language;
using System.Collections.Generic;
using System.Linq;
using ST = System.Threading;
using Nova.LCT.GigabitSystem.ProtocolConfigModel;
using Nova.LCT.GigabitSystem.Equipment.ConstValueConfig;
using Nova.LCT.Equipment.Protocol;
using Nova.LCT.GigabitSystem.HardwareMode;
using Nova.LCT.GigabitSystem.Correction;
using Nova.Equipment.Protocol.TGProtocol;
using Nova.LCT.GigabitSystem.Equipment.DataClass;
using Nova.LCT.GigabitSystem.Equipment.ConstValueDef;
using Nova.LCT.Equipment.Protocol.Enum;
using Nova.LCT.GigabitSystem.Equipment.Manager;
using Nova.LCT.GigabitSystem.HardwareCaculator;
using Nova.LCT.GigabitSystem.ScanBoardCapability;

namespace ImagequalityEngine
{
    /// <summary>
    /// 画质算法调整软件
    /// </summary>
    public partial class ImagequalityEdit : Form
    {
        #region 成员变量

        /// <summary>
        /// Setting AllCommPortLedDisplayDic stores the map here, but the port list that setter
        /// rebuilds comes from the equipment table, not from this map's keys.
        /// </summary>
        private Dictionary<string, List<ILEDDisplayInfo>> _allCommPortLedDisplayDic;
        private CorrectionManager _coefManger;
        /// <summary>
        /// Working directory for every tool process started by StartProcess, so relative paths the
        /// tool opens resolve under this lib folder rather than next to its own executable.
        /// </summary>
        readonly string strtPath = Application.StartupPath + "\\LCTQuality\\lib";
        /// <summary>
        /// 色域列表
        /// </summary>
        List<ColorGamut> _colorGamuts = new List<ColorGamut>();
        /// <summary>
        /// 色度文件路径
        /// </summary>
        readonly string _colorPath = Application.StartupPath + "\\colorgamut2.cfg";
        /// <summary>
        /// Gamma文件路径
        /// </summary>
        readonly string _gammaPath = Application.StartupPath + "\\Gamma2.8_18bitLC_step8_OFSET16";
        List<ColorGamut> _colorCoordinatesSource = new List<ColorGamut>();
        readonly string _originalName = "Original";
        readonly string _targetName = "Target";
        HDEnableMode hdEable = HDEnableMode.HDE_Disable;
        /// <summary>
        /// Stays -1 until some other code picks a screen; OnConnectChanged passes whatever value it
        /// holds to the smart-brightness switch.
        /// </summary>
        public int _curSelectScreenIndex = -1;
        /// <summary>
        /// Empty until AllCommPortLedDisplayDic is set while a proxy exists and at least one system
        /// controller port is found.
        /// </summary>
        string _selectedPortName = string.Empty;
        private LastStatusdata _lastInfoList = new LastStatusdata();

        #region 灰度测试
        Color _LastGrayColor = Color.White;
        #endregion

        #region 新画质参数代码


        /// <summary>
        /// Each build has its own folder but the same executable name, so one process name covers
        /// whichever build is running.
        /// </summary>
        string NewImagequalityEnginePath = Application.StartupPath + "\\LCTQuality\\QualityAdjust\\QualityAdjust\\QualityAdjust.exe";
        string NewImagequalityEngine2Path = Application.StartupPath + "\\LCTQuality\\QualityAdjust2\\QualityAdjust\\QualityAdjust.exe";
        string NewImagequalityEngine3Path = Application.StartupPath + "\\LCTQuality\\QualityAdjust3\\QualityAdjust\\QualityAdjust.exe";
        /// <summary>
        /// Process names carry no .exe extension, so this matches the executable of every build
        /// above; it is also the name the config-folder watcher is built with.
        /// </summary>
        string NewImagequalityEngineName = "QualityAdjust";
        string NewImagequalityEngine2Name = "QualityAdjust";

        #endregion 
        private string _testToolsLangFlag = "zh-CN";

        /// <summary>
        /// Both events start unsignaled, so a WaitOne blocks until Set is called; each Set lets one
        /// waiter through and the event then resets itself.
        /// </summary>
        private System.Threading.AutoResetEvent _gammaSent = new System.Threading.AutoResetEvent(false);
        private System.Threading.AutoResetEvent _brightnessSet = new System.Threading.AutoResetEvent(false);
        private ScanBoardGammaBackUpInfo _scanBoardGammaBackUp = new ScanBoardGammaBackUpInfo();
        private SenderProperty _senderProp = new SenderProperty();
        private ColorGamutMode measuredcolorGamut = new ColorGamutMode();
        private readonly string STR_TAG_ISpecialRegister = "ISpecialRegister";
        #endregion

        #region API
        /// <summary>
        /// WM_SYSCOMMAND with SC_MOVE is the Win32 system command for moving a window, and
        /// HTCAPTION is the caption hit-test value; they are plain ints for the SendMessage import
        /// below.
        /// </summary>
        public const int WM_SYSCOMMAND = 0x0112;
        public const int SC_MOVE = 0xF010;
        public const int HTCAPTION = 0x0002;

        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();
        [DllImport("user32.dll")]
        public static extern bool SendMessage(IntPtr hwnd, int wMsg, int wParam, int lParam);
        #endregion API
        /// <summary>
        /// 当前语言环境
        /// </summary>
        System.Globalization.CultureInfo current = null;
        /// <summary>
        /// 构造扫描板是否支撑18bit的开关控制使能标记
        /// </summary>
        bool _isopen22bit2 = false;
        bool _isopenSGrayCoefficient2 = false;
        bool _is18bit = false;
        bool _isSupport18Bit = false;
        string _curOriginalName;
        bool _haveColorGamut;
        bool _haveGary;
        bool _haveMG;
        bool _superGrayState = false;
        bool _ablState = false;
        #region Tcp

        /// <summary>
        /// Tcp服务器
        /// </summary>
        TcpServer server;

        #endregion
        #region Private Variables
        private IContainer components;
        private Nova.Control.CrystalButton crystalButton_start;
        private Label label_serport;
        private ComboBox comboBox_SerilPort;
        private ComboBox comboBox_screenList;
        private Label label_Screenlist;
        private SplitContainer splitContainer1;
        private Label label_Color;
        private ComboBox comboBox_colorManageType;
        private GroupBox groupBox_ComInfo;
        private ListBox listBox_communication;
        private Panel panel1;
        private Nova.Control.CrystalButton crystalButton_saveLog;
        private Nova.Control.CrystalButton crystalButton_clearLog;
        private Nova.Control.ColorGamut.ColorGamut colorGamutColorAdjust;
        private Panel panel2;
        private PictureBox pBox_close;
        private Label label_imagequalityEngine;
        private Label label_22bit;
        private Label label_GrayCoefficient;
        private Button button_SGrayCoefficient;
        private Button button_22bit;
        private SplitContainer splitContainer2;
        private Panel panel_draw;
        private SeperatePanel seperatePanel_correction;
        private SeperatePanel seperatePanel_enabel;
        private SeperatePanel seperatePanel_headText;
        private PictureBox pBox_help;
        private Panel panel_Ver1;
        private Panel panel_Ver2;
        private ComboBox comboBox_GammaMode;
        private Label GammaModeLabel;
        private GroupBox groupBox_ColorMar;
        private Label label2;
        private Label label_Temp;
        private Label label4;
        private ComboBox comboBox_colorManageType2;
        private Button button_22bit2;
        private Button button_SGrayCoefficient2;
        private Label label_Xbit;
        private Label label_gary;
        private NumericUpDown textBox_TargetColorTemp;
        private HScrollBar trackBar_OrignalColorTemp;
        private Label label3;
        private Label label6;
        private Label label1;
        private Panel panel_Ver3;
        private Label correctLabel;
        private GroupBox groupBox_ColorMar3;
        private HScrollBar trackBar_OrignalColorTemp3;
        private NumericUpDown textBox_TargetColorTemp3;
        private Label label7;
        private Label ColorTemperature3label;
        private Label Gamut3label;
        private ComboBox comboBox_colorManageType3;
        private Button button_ImageQualityEn3;
        private Button button_SuperGray3;
        private Label ImageQualityEn3label;
        private Label SuperGrayLable3;
        private RadioButton radiobutton_Close;
        private RadioButton radiobutton_brightness;
        private RadioButton radiobutton_chroma;
        private RadioButton radiobutton_multiLayer;
        private HScrollBar strengthhScrollBar;
        private NumericUpDown strengthUpDown;
        private Label strengthLabel;
        private ComboBox gammaModeComboBox;
        private Label gammaLabel;
        #endregion
        #region 属性
        /// <summary>
        /// Read by the AllCommPortLedDisplayDic setter; when it is null that setter only stores the
        /// map and leaves the port list untouched.
        /// </summary>
        private ILCTServerBaseProxy _serverProxy;
        /// <summary>
        /// 是否是演示版
        /// </summary>
        bool _isDemoMode;
        /// <summary>
        /// 构造扫描板22bit的开关控制使能标记
        /// </summary>
        bool _isopenSGrayCoefficient;
        bool _isopen22bit;
        private List<ILEDDisplayInfo> _ledDisplayInfoList;
        private List<PhysicalDisplayInfo> _phyDisplayInfoList;
        /// <summary>
        /// 所有控制器通信端口的led屏体显示信息放到此缓存
        /// </summary>
        public Dictionary<string, List<ILEDDisplayInfo>> AllCommPortLedDisplayDic
        {
            get { return _allCommPortLedDisplayDic; }
            set
            {
                _allCommPortLedDisplayDic = value;
                if (_serverProxy != null)
                {
                    string[] tableIDs;
                    this.comboBox_SerilPort.Items.Clear();
                    // The array is sized, the keys are copied into it and the module lookups are
                    // done under the equipment lock, so the loop never walks the live table while
                    // another thread changes it.
                    lock (_serverProxy.EquimentObject)
                    {
                        tableIDs = new string[_serverProxy.EquipmentTable.Keys.Count];
                        _serverProxy.EquipmentTable.Keys.CopyTo(tableIDs, 0);
                        for (int i = 0; i < tableIDs.Length; i++)
                        {
                            // Entries whose module is not a system controller are left out, so the
                            // combo box can end up empty even when the table has entries.
                            if (CustomTransform.IsSystemController((int)_serverProxy.EquipmentTable[tableIDs[i]].ModuleID))
                            {
                                this.comboBox_SerilPort.Items.Add(tableIDs[i]);
                            }
                        }
                        // The selected port is the first port listed above. It stays as it was when no
                        // port is a system controller.
                        if (this.comboBox_SerilPort.Items.Count > 0)
                        {
                            _selectedPortName = (string)this.comboBox_SerilPort.Items[0];
                        }
                    }
                }
            }
        }
        #endregion
        #region Dictionary<SenderFunctionListEnum, bool> senderFunc
        /// <summary>
        /// 将接收卡的功能描述、功能与功能是否使能对应
        /// </summary>
        /// <para name="SenderFunctionListEnum key"> 功能编码</para>
        /// <para name="bool value"> 功能是否开启</para>
        public Dictionary<ScannerFunctionListEnum, bool> func;
        public Dictionary<SenderFunctionListEnum, bool> senderFunc;
        #endregion

        #region 多语言
        /// <summary>
        /// 多语言
        /// </summary>
        private System.Collections.Hashtable _hsLangTable = null;
        #endregion

        #region 成员变量
        /// <summary>
        /// XBit数据
        /// </summary>
        private byte xbitdata = 0x00;
        /// <summary>
        /// 进度显示窗体
        /// </summary>
        private Form_ProcessingEx _processForm = null;

        NovaFileSystemWather fileWather;
        /// <summary>
        /// 发送卡
        /// </summary>
        private Dictionary<SenderFunctionListEnum, bool> _senderFunc = null;
        GainInfo _gainInfo;
        #endregion

        #region API
        /// <summary>
        /// API中的ICCMatrixCoef是一个函数，计算了ICC色彩校正矩阵，它可以使数码产品的显色更准确、自然。
        /// </summary>
        /// <param name="pMatTRCCoef">目标色温的TRC系数</param>
        /// <param name="WhiteLumRatio">白点位置</param>
        /// <param name="OrgColorGamut">参考色域</param>
        /// <param name="LEDColorGamut">	基色0xF0寄存器 最大色彩设置（调整前）</param>
        /// <param name="TargetTemp">目标色温</param>
        /// <param name="TestTemp">实际色温</param>
        /// <returns>返回0转换失败； 1为设置校正系数</returns>
        [DllImport("ColorGamutICC.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern double ICCMatrixCoef(short[] pMatTRCCoef, out double WhiteLumRatio, DoubleColorGamutPARM OrgColorGamut, DoubleColorGamutPARM LEDColorGamut, OnePointLxy TargetTemp, OnePointLxy TestTemp);

        /// <summary>
        /// ColorTemper.dll暂时没用到
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="Tc"></param>
        /// <returns></returns>
        [DllImport("ColorTemper.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern double GetColorTemperatureFromXY(double x, double y, out double Tc);

        /// <summary>
        /// ColorTemper.dll暂时没用到
        /// </summary>
        /// <param name="Tc"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        [DllImport("ColorTemper.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern double GetXYFromTemperature(double Tc, out double x, out double y);

        /// <summary>
        /// GammaOutput is a raw pointer, so the caller needs an unsafe context and must pass a
        /// fixed or stack buffer big enough for what the native code writes; nRefreshRate is passed
        /// by value.
        /// </summary>
        [DllImport("IcnGamma.dll", CharSet = CharSet.Ansi, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern unsafe int CalibrationGamma(int* GammaOutput, int nRefreshRate);

        #endregion

        #region constructor
        public ImagequalityEdit(ILCTServerBaseProxy serverProxy, string lang, SenderProperty senderProp)
        {
            InitializeComponent();

            // The caller's instance replaces the empty SenderProperty created at the field.
            _senderProp = senderProp;
            // The watcher is built once, watches the config folder under the tool's process name,
            // is started on every run and stopped on close, and is released with the form.
            fileWather = new NovaFileSystemWather(ConstValue.CONFIG_FOLDER, NewImagequalityEngineName);
            this.Disposed += (s, e) => fileWather.Dispose();
            _testToolsLangFlag = lang;
            // Monitor data sending is paused under the key "ImagequalityEdit" and auto-connect is
            // switched off on the proxy passed in; FormClosed switches neither back.
            MonitorClient.Instance().StopMonitorDataSend("ImagequalityEdit");
            serverProxy.SetAutoConnectSwitch(false);
            colorGamutColorAdjust.IsMouseOper = false;
        }
        #endregion

        #region SendCommandToScanBoard
        private void crystalButton_start_Click(object sender, EventArgs e)
        {
            try
            {
                // A null screen list ends the click before func is read, with the localized
                // message handed to ShowProcessForm and nothing launched.
                if (LEDDisplayInfoList == null)
                {
                    string temp = GetLanguageInfo("ScreenListisNull", "屏体列表为空");
                    ShowProcessForm(temp, false);
                    return;
                }

                // Picks the tool variant by receiving-card capability: cards with ScannerLED9935
                // get the QualityAdjust2 build, all others get the first build. The indexer throws
                // if func is null or lacks this key, and the catch below then shows the error
                // without starting any tool.
                if (func[ScannerFunctionListEnum.ScannerLED9935])
                {
                    RunNewImagequalityEngine(NewImagequalityEngine2Path);
                }
                else
                {
                    RunNewImagequalityEngine(NewImagequalityEnginePath);
                }
            }
            catch (Exception ex)
            {

                // The text is the localized prefix followed directly by ex.Message, so the default
                // prefix's trailing colon sits right before the exception text; a failure inside
                // StartProcess arrives here after RunNewImagequalityEngine has already stopped the
                // watcher.
                ShowCustomMessage(this, GetLanguageInfo("StartToolFailed", "启动校准工具失败：") + ex.Message, "", MessageBoxButtons.OK, Nova.Windows.Forms.MessageBoxIconType.ERROR);
            }
        }

        public void RunNewImagequalityEngine(String path)
        {
            // Started before the process so it is already watching when the tool comes up.
            fileWather.Start();
            // The language flag is the only command-line argument the tool gets, for example
            // "zh-CN". A tool that cannot be started stops the watcher again.
            try
            {
                StartProcess(path, _testToolsLangFlag);
            }
            catch
            {
                // Stopping here keeps the watcher off when no tool is running; the exception is
                // rethrown unchanged so the button handler can show it.
                fileWather.Stop();
                throw;
            }
        }

        /// <summary>
        /// Both names hold the same string, so the second call finds only processes that survived
        /// the first or appeared after it. Killing by name targets every local process of that
        /// name, whichever build or caller started it, as far as Kill is permitted.
        /// </summary>
        public void StopNewImagequalityEngine()
        {
            KillProcess(NewImagequalityEngineName);
            KillProcess(NewImagequalityEngine2Name);
            fileWather.Stop();
        }

        private void KillProcess(string processName)
        {
            // GetProcessesByName returns an empty array when nothing matches, and then the loop
            // body never runs.
            Process[] myproc = Process.GetProcessesByName(processName);
            if (myproc != null && myproc.Length != 0)
            {
                foreach (Process item in myproc)
                {
                    try
                    {
                        // A Kill that throws, for example because the process already exited or
                        // access is denied, is ignored so the remaining processes are still tried.
                        item.Kill();
                    }
                    catch
                    {
                    }
                }
            }
        }

        //调用进程执行调色工具
        private bool StartProcess(string runpath, string args)
        {
            Process p = new Process();
            p.StartInfo.FileName = runpath;
            p.EnableRaisingEvents = true;
            // args is passed as one string, so a language flag like "zh-CN" reaches the tool as a
            // single argument.
            p.StartInfo.Arguments = args;

            p.StartInfo.WorkingDirectory = strtPath;

            // Process.Start returns false when no new process was started. That result is returned
            // but not checked by RunNewImagequalityEngine. The Process object is not needed once
            // the tool is started, so its handle is released.
            bool started = p.Start();
            p.Dispose();
            return started;

        }

        #endregion 画质调整窗体 

        #region 窗体事件
        private void ImagequalityEdit_FormClosed(object sender, FormClosedEventArgs e)
        {
            // server is null when no TCP service was created, and then stopping is skipped.
            if (server != null)
            {
                server.stopService();
            }
            // Close order: the TCP service stops first, then every QualityAdjust process is killed
            // and the config watcher stopped, the thread's culture set on load is restored, and
            // only after that do HClosedEvent listeners run.
            StopNewImagequalityEngine();
            ST.Thread.CurrentThread.CurrentCulture = current;
            if (HClosedEvent != null)
            {
                HClosedEvent();
            }
        }

        private void OnConnectChanged(object sender, SiteStatusChangedEventArgs args)
        {
            // Invoke needs a window handle; without this check a status event arriving before the
            // handle exists or after disposal would throw instead of being dropped.
            if (this.IsDisposed || !this.IsHandleCreated)
            {
                return;
            }
            // The event may come from a non-UI thread, so the work is marshalled onto the UI
            // thread; Invoke blocks the caller until it finishes.
            this.Invoke(new Action(() =>
            {
                // Connected turns smart brightness off for the selected port and screen,
                // disconnected turns it back on; with no port chosen yet the empty name and -1
                // index are sent as they are.
                if (args.bConnect)
                {
                    SystemLogCtrl.Info("网络连接成功！");
                    MonitorClient.Instance().SetIsEnableSmartBright(_selectedPortName, _curSelectScreenIndex, false);
                    return;
                }
                SystemLogCtrl.Info("网络连接断开！");
                MonitorClient.Instance().SetIsEnableSmartBright(_selectedPortName, _curSelectScreenIndex, true);
            }));
        }
        #endregion

        #region 接口
        #region 多语言
        /// <summary>
        /// First the language file is applied to the form's controls, then its
        /// ImagequalityEdit_String section is loaded into the table GetLanguageInfo reads. Returns
        /// true in every case; exceptions from the two calls are not caught here.
        /// </summary>
        public bool UpdateLanguage(string langFileName, string proxyLangName)
        {
            MultiLanguageUtils.UpdateLanguage(langFileName, this);
            MultiLanguageUtils.ReadLanguageResource(langFileName, "ImagequalityEdit_String", ref _hsLangTable);
            return true;
        }
        public string GetLanguageInfo(string mark, string defaultStr)
        {
            // The mark is lowercased before lookup, so "StartToolFailed" is looked up as
            // "starttoolfailed". Before UpdateLanguage has run the table is null and the default
            // text comes back; a stored value that is not a string yields null through the as
            // cast.
            if (_hsLangTable != null && _hsLangTable.Contains(mark.ToLower()) == true)
            {
                return _hsLangTable[mark.ToLower()] as string;
            }
            return defaultStr;
        }
        #endregion
        #endregion

    }
}
