/*
 * Runs the form's calibration sessions against receiving cards. Each Ready method puts the
 * hardware into a test pattern and changes its correction, brightness and bit-depth switches; the
 * matching Exit method restores values kept in shared fields such as _lastInfoList,
 * _scanBoardGammaBackUp and xbitdata. UploadToCoef unpacks a .vglc package and sends its
 * receiving-card bin, color-management and fine-grayscale files in that order, returning at the
 * first failed step. Choosing a color-management type decodes the measured gamut from the card's
 * soft data, loads a target gamut from colorgamut.cfg, and redraws the chart and summary panel.
 * The other handlers move UI work onto the UI thread, toggle and save switches, and handle the log
 * and window dragging.
 */
using Nova.Control;
using Nova.LCT.GigabitSystem.Common;
using Nova.LCT.GigabitSystem.Log;
using Nova.LCT.GigabitSystem.Protocol.Esp;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using Nova.LCT.GigabitSystem.Correction;
using Nova.LCT.GigabitSystem.MonitorClientManager;
using Nova.LCT.GigabitSystem.Parameters.Config;
using Nova.LCT.GigabitSystem.PollingScannerRegister;
using ImagequalityEngine.Properties;
using Nova.LCT.GigabitSystem.HWConfigAccessor.Accessors;
using Nova.LCT.GigabitSystem.DataClass;
using System.Linq;
using System.Globalization;
using Newtonsoft.Json;
using Nova.Equipment.ProtocolStruct.TGProtocol;
using Nova.Equipment.Protocol.TGProtocol;

namespace ImagequalityEngine
{
    public partial class ImagequalityEdit : Form
    {
        #region UI display and control
        /// <param name="isshow">true is show</param>
        private void ContronlFormShow(bool isshow)
        {
            // When called from another thread, the method calls itself again through the IsShow
            // delegate with Invoke. The caller waits until Visible has been set on the UI thread.
            if (!this.InvokeRequired)
            {
                this.Visible = isshow;
            }
            else
            {
                IsShow del = new IsShow(ContronlFormShow);
                this.Invoke(del, new object[] { isshow });
            }
        }

        /// <summary>
        /// This uses the same self-invoking pattern as ContronlFormShow. readHardwareData always
        /// runs on the UI thread, and a background caller waits inside Invoke until it returns.
        /// </summary>
        private void ReadHardwareDataOnUiThread()
        {
            if (!this.InvokeRequired)
            {
                this.readHardwareData();
            }
            else
            {
                this.Invoke(new Action(() =>
                {
                    ReadHardwareDataOnUiThread();
                }));
            }
        }
        #endregion
        #region 进入与退出二灰系数
        /// <summary>
        /// 进入二灰校准模式
        /// </summary>
        /// <returns></returns>
        private bool ReadyToGrayCoefficient()
        {
            //0.关闭校正
            SetHWCorrectionSwitchState(false);
            //1.保存当前GrayCoefficientEN值
            GetGrayCoefficientEN();
            //2.设置GrayCoefficientEN为170(关闭精细灰度)
            SetGrayCoefficientEN(0xaa);
            //3.设置为测试码
            SetSelfTestMode(TestMode.RGB_COLOR_CYCLE_GRAY_TEST);
            //5.设置色彩为[0,0,0]
            return SetScannerRGBColor(new byte[3]);
        }

        /// <summary>
        /// 退出二灰校准
        /// </summary>
        /// <returns></returns>
        private bool ExitToGrayCoefficient()
        {
            // 还原取消灰度系数，打开256gamma校正
            var state = new byte[2];
            // The && chain short-circuits, so channels are tried in order 0, 1, 2 and stop at the
            // first write that fails. Later channels then keep their state. All three channels get
            // the same two-byte zero array.
            var isSuccess = SetGrayScaleState(0, state, true) && SetGrayScaleState(1, state, true) && SetGrayScaleState(2, state, true);
            //2.还原原来的GrayCoefficientEN值
            SetGrayCoefficientEN(_lastInfoList.GrayCoefficientEN);
            // Restoring GrayCoefficientEN and normal test mode runs whatever the channel writes
            // returned. These two calls are not part of the returned value.
            SetSelfTestMode(TestMode.NORMAL_TEST);
            return isSuccess;
        }

        #endregion

        #region 进入与退出色彩管理校准
        /// <summary>
        /// The bit-depth switch is set to 0x64, the value the 22-bit button writes when turning it
        /// off, and fine grayscale is turned off before the gamma backup is read. If that read
        /// fails, the method returns false with only these two switches changed.
        /// </summary>
        private bool ReadyToColorManage()
        {
            // flag is never changed, so once the backup read succeeds the method returns true
            // whatever the later calls do.
            bool flag = true;
            SetXbitSwitchStatue(0x64);
            SetGrayCoeffSwitchStatue(false);
            if (!GetGammaBackUpInfo())
            {
                return false;
            }
            // A new info object with overall and R/G/B brightness all at 0xff (255) is sent.
            // ExitToColorManage writes brightness back from _scanBoardGammaBackUp.
            ScanBoardGammaBackUpInfo info = new ScanBoardGammaBackUpInfo();
            info.Brightness = 0xff;
            info.RBrightness = 0xff;
            info.GBrightness = 0xff;
            info.BBrightness = 0xff;
            SetBrightness(info);
            // Entry sends 0xa here and ExitToColorManage sends 0x100, so these two calls are
            // paired across the session.
            SendGamma(0xa);
            SetSelfTestMode(TestMode.RGB_COLOR_CYCLE_GRAY_TEST);
            // Correction is turned on for the session. The exit does not simply turn it off; it
            // sets it back from _lastInfoList.ScanBdProp.IsEnableCalibration.
            SetHWCorrectionSwitchState(true);
            return flag;
        }

        /// <summary>
        /// Always returns true, because none of the restore calls' results are checked.
        /// </summary>
        private bool ExitToColorManage()
        {
            bool flag = true;
            // Undoes the entry steps and puts back the original brightness and calibration switch,
            // and the bit-depth and fine-grayscale switches as they were read from the card. The
            // card generation, not the shown panel, picks the fine-grayscale flag, as in the reads.
            SetXbitSwitchStatue(xbitdata);
            SetGrayCoeffSwitchStatue(func?[ScannerFunctionListEnum.Func_CorrectCoefStoreType] == true ? _isopenSGrayCoefficient2 : _isopenSGrayCoefficient);
            SetBrightness(_scanBoardGammaBackUp);
            SendGamma(0x100);
            SetSelfTestMode(TestMode.NORMAL_TEST);
            //if close correction,because of amplitude.
            SetHWCorrectionSwitchState(_lastInfoList.ScanBdProp.IsEnableCalibration);
            return flag;
        }
        #endregion

        #region 进入与退出Gamma (页面目前已经去除Gamma功能)
        /// <summary>
        /// Returns true if either _isopen22bit or _isopen22bit2 is set, and false only when both
        /// are clear.
        /// </summary>
        private bool Get22bitState()
        {
            bool flag = false;
            if (_isopen22bit || _isopen22bit2)
            {
                flag = true;
            }
            return flag;
        }
        #endregion

        #region 进入与退出质量管理
        /// <param name="contrast">传入的值貌似是1和2和null</param>
        /// <returns></returns>
        private bool ReadyToQCManage(string contrast)
        {
            bool flag = true;
            // Any contrast other than "1", including null, takes the brightness-and-correction
            // path. "1" skips that path and only switches on the test pattern.
            if (contrast != "1")
            {
                //开启硬件色彩校正
                if (GetGammaBackUpInfo())
                {
                    // As in ReadyToColorManage, every brightness channel is set to 255. If the
                    // gamma backup read fails, the method returns false before the test pattern is
                    // set.
                    ScanBoardGammaBackUpInfo info = new ScanBoardGammaBackUpInfo();
                    info.Brightness = 0xff;
                    info.RBrightness = 0xff;
                    info.GBrightness = 0xff;
                    info.BBrightness = 0xff;
                    SetBrightness(info);
                    SetHWCorrectionSwitchState(true);
                }
                else
                {
                    return false;
                }
            }
            // Reached both for "1" and after a successful backup, so the method returns true in
            // both cases.
            SetSelfTestMode(TestMode.RGB_COLOR_CYCLE_GRAY_TEST);
            return flag;
        }

        /// <summary>
        /// Undoes ReadyToQCManage without knowing how it was entered. Even after entry with "1",
        /// brightness is rewritten from whatever _scanBoardGammaBackUp holds, and correction is
        /// reset from the card's stored calibration flag.
        /// </summary>
        private bool ExitToQCManage()
        {
            bool flag = true;
            SetSelfTestMode(TestMode.NORMAL_TEST);
            SetBrightness(_scanBoardGammaBackUp);
            //if close correction,because of amplitude.
            SetHWCorrectionSwitchState(_lastInfoList.ScanBdProp.IsEnableCalibration);

            return flag;

        }

        #endregion

        #region 上传文件
        /// <summary>
        /// Returns false at once for any path whose extension is not exactly ".vglc"; the
        /// comparison is case-sensitive. A package is unpacked into a scratch folder and up to
        /// three parts are sent: the extensionless bin, then the .nicc file, then the .gray file. A
        /// failed part returns false and skips the rest; a missing part is simply skipped.
        /// </summary>
        private bool UploadToCoef(string path)
        {
            // Created only after a successful bin write; otherwise it stays null.
            AutoResetEvent waitForMoudelInfo = null;

            var showMsg = "";
            if (Path.GetExtension(path) == ".vglc")
            {
                //init TempFile
                string dirPath = ConstValue.TEMP_FOLDER;//path temp file
                // A previous extraction is deleted first, so files from an older package cannot be
                // picked up by the scan below.
                if (Directory.Exists(dirPath + "tmpFile"))
                {
                    Directory.Delete(dirPath + "tmpFile", true);
                }
                UnZip(path, dirPath + "tmpFile");
                // Only top-level files are listed. If several files share an extension, the last
                // one in the enumeration is used, because each match overwrites the path.
                string[] files = Directory.GetFiles(dirPath + "tmpFile");
                string binPath = "";
                string niccPath = "";
                string grayPath = "";

                foreach (string file in files)
                {
                    if (Path.GetExtension(file) == ".nicc")
                    {
                        niccPath = file;
                    }
                    else if (Path.GetExtension(file) == ".gray")
                    {
                        grayPath = file;
                    }
                    else if (Path.GetExtension(file) == "")
                    {
                        binPath = file;
                    }
                }
                //1.下发接收卡的bin文件
                bool flag = true;

                // If no extensionless file was found, binPath is empty and File.Exists returns
                // false, so the bin step is only logged and skipped.
                if (File.Exists(binPath))
                {
                    List<ScreenPortAddrInfo> scanportList;
                    // The selected screen's port list gives one position per sender and port. The
                    // whole-screen index below means each port gets the same bin.
                    LEDDisplayInfoList[_curSelectScreenIndex].GetScreenPortAddrInfo(out scanportList);
                    var scanboardpos = new List<ScanBoardPosition>();
                    foreach (Nova.LCT.GigabitSystem.Common.ScreenPortAddrInfo item in scanportList)
                    {
                        Nova.LCT.GigabitSystem.Common.ScanBoardPosition spos = new Nova.LCT.GigabitSystem.Common.ScanBoardPosition();
                        spos.SenderIndex = item.SenderIndex;
                        spos.PortIndex = item.PortIndex;
                        //spos.ScanBdIndex=-1 下发的时候是全屏下发
                        spos.ScanBdIndex = -1;

                        scanboardpos.Add(spos);
                    }
                    var bytes = ReadBinFormFile(binPath);
                    // The bytes go to every listed position through the selected port name. On
                    // success, the card state is polled in the background while this thread waits
                    // on the event.
                    var writeFlag = new ScanBoradParamAccessor(_serverProxy).SendConfigArray(_selectedPortName, scanboardpos, bytes,false);
                    if (writeFlag)
                    {
                        waitForMoudelInfo = new AutoResetEvent(false);
                        Task.Factory.StartNew(() =>
                        {
                            // Polls the screen's scanner state with the arguments 0, 200 and 500
                            // as given. A result other than PassCheck is only logged, and the
                            // event is set either way so the waiting thread resumes.
                            new PollingScannerRegisterAccessor(_serverProxy).CheckOneScreenScannerState(_selectedPortName, (byte)0, 200, 500, _ledDisplayInfoList[_curSelectScreenIndex])
                            .Then(result =>
                            {
                                if (result != CheckResult.PassCheck)
                                {
                                    SystemLogCtrl.Info("画质引擎重算大表轮询失败！");
                                }
                                waitForMoudelInfo.Set();

                            });

                        });
                        // Blocks for up to 100 seconds waiting for the polling to finish. If it
                        // times out, the code goes on as if the polling had succeeded. The handle
                        // is released once set; after a timeout the callback may still set it.
                        if (waitForMoudelInfo.WaitOne(100000, false))
                        {
                            waitForMoudelInfo.Dispose();
                        }
                    }
                    // writeFlag is tested a second time, so the polling wait has finished before
                    // the gray switch and the hardware save run.
                    if (writeFlag)
                    {
                        // When the package has a .gray file, the bit-depth switch is set to 0x65,
                        // as the 22-bit button does, and the 18-bit gamma is sent before the save.
                        if (Path.GetExtension(grayPath) == ".gray" && File.Exists(grayPath))
                        {
                            SetXbitSwitchStatue(0x65);
                            Set18BitGamma();
                        }
                        // SaveToHardware takes a numeric selector. This file passes 0 after the
                        // bin, 7 after color-management data, 5 after gray data, and 1 after
                        // switch changes.
                        SaveToHardware(0);
                        showMsg = this.GetLanguageInfo("SendScanerFileSuccess", "接收卡参数下发成功");//接收卡参数下发成功
                        UpdateRecv(string.Format(showMsg));
                    }
                    else
                    {
                        SystemLogCtrl.Info("接收卡参数下发失败");
                        showMsg = this.GetLanguageInfo("SendScanerFileFild", "接收卡参数下发失败");//接收卡参数下发失败
                        UpdateRecv(string.Format(showMsg));
                        return false;
                    }
                }
                else
                {
                    SystemLogCtrl.Info("没有bin文件");
                }
                //2.下发nicc文字
                if (Path.GetExtension(niccPath) == ".nicc")
                {

                    // flag is overwritten by each part, so the return value is the result of the
                    // last part that ran. With neither .nicc nor .gray present, flag keeps its
                    // initial true, and the method returns true even when no bin was found.
                    flag = this.UploadColorManageCoef(niccPath);
                    if (flag)
                    {
                        showMsg = this.GetLanguageInfo("ColorManageCoefSucess", "色彩管理系数上传成功");
                        UpdateRecv(showMsg);//色彩管理系数上传成功
                        SaveToHardware(7); //色彩管理系数,立即生效
                    }
                    else
                    {
                        SystemLogCtrl.Info("色彩管理系数上传失败");
                        showMsg = this.GetLanguageInfo("ColorManageCoefFild", "色彩管理系数上传失败");
                        UpdateRecv(showMsg);//色彩管理系数上传失败
                        return false;
                    }
                }
                //3.下发gray文件
                if (Path.GetExtension(grayPath) == ".gray")
                {
                    flag = this.UploadGrayCoef(grayPath);
                    if (flag)
                    {
                        SaveToHardware(5); // Gamma存储
                        showMsg = this.GetLanguageInfo("GrayCoefSendSuccess", "精细灰度系数上传成功");
                        this.UpdateRecv(showMsg);
                        // Byte 193 of the cached soft-data buffer is set to 1 and the whole buffer
                        // is written back, so the card's copy and _lastInfoList.softData match.
                        _lastInfoList.softData[193]=1;
                        SetColorManageCoefData(_lastInfoList.softData);
                        SaveToHardware(7);//色彩管理系数,立即生效
                        // After the gray save, a one-byte zero is written and the bit-depth switch
                        // is set back to 0x64. This way the 0x65 set in the bin step does not stay
                        // on.
                        SetScannerxBit1d8(new byte[1]);
                        SetXbitSwitchStatue(0x64);
                    }
                    else
                    {
                        showMsg = this.GetLanguageInfo("GrayCoefSendFild", "精细灰度系数上传失败");
                        this.UpdateRecv(showMsg);
                        return false;
                    }
                }
                return flag;
            }
            // Reached only for paths without the .vglc extension.
            return false;
        }

        #endregion

        /// <summary>
        /// Packs each int into two bytes, low byte first, taking bits 0 to 15 and dropping the
        /// rest. Example: 0x1234 gives 0x34 then 0x12, and n entries give 2n bytes.
        /// </summary>
        public static byte[] GetGammaTable(int[] gammaArray)
        {
            byte[] gamma = new byte[gammaArray.Length * 2];
            int index = 0;
            for (int i = 0; i < gammaArray.Length; i++)
            {
                gamma[index] = (byte)(gammaArray[i] & 0xFF);
                index++;
                gamma[index] = (byte)(gammaArray[i] >> 8 & 0xFF);
                index++;
            }
            return gamma;
        }

        /// <summary>
        /// Companion to GetGammaTable that takes bits 16 to 31, again low byte first. Example:
        /// 0x00AB1234 gives 0xAB then 0x00. Used together, the two tables carry all 32 bits of each
        /// value.
        /// </summary>
        public static byte[] GetExtendGammaTable(int[] gammaArray)
        {
            byte[] gamma = new byte[gammaArray.Length * 2];
            int index = 0;
            for (int i = 0; i < gammaArray.Length; i++)
            {
                gamma[index] = (byte)(gammaArray[i] >> 16&0xFF);
                index++;
                gamma[index] = (byte)(gammaArray[i] >> 24& 0xff);
                index++;
            }
            return gamma;
        }

        #region 一些回调函数
        /// <summary>
        /// Adds a time-stamped entry on the UI thread and selects it, which scrolls the list to the
        /// newest line. Each message also goes to the system log.
        /// </summary>
        private void UpdateRecv(string msg)//谁调用了方法，那个线程就是委托执行方法的线程
        {
            if (!this.InvokeRequired)
            {
                this.listBox_communication.Items.Add(System.DateTime.Now.ToLongTimeString() + "  " + msg);
                this.listBox_communication.SelectedIndex = this.listBox_communication.Items.Count - 1;
                SystemLogCtrl.Info(string.Format("MSG:{0}", msg));
            }
            else
            {
                // Exceptions from Invoke, for example after the form's handle is gone, are
                // swallowed. A message sent from a background thread at that point is lost, and it
                // is not logged either.
                try
                {
                    delegateUpdateRecv delUpdateRecv = new delegateUpdateRecv(this.UpdateRecv);
                    this.Invoke(delUpdateRecv, new object[] { msg });
                }
                catch
                {
                }
            }
        }
        #endregion

        #region 改变控件状态
        /// <summary>
        /// Resets the per-port UI before loading the new port's screens: both lists are cleared,
        /// the start and fine-grayscale buttons are disabled, both switch images are shown as off,
        /// and the summary panel is redrawn empty.
        /// </summary>
        private void comboBox_SerilPort_SelectedIndexChanged(object sender, EventArgs e)
        {
            SelectedPortName = this.comboBox_SerilPort.Text;
            this.comboBox_colorManageType.Items.Clear();
            this.comboBox_screenList.Items.Clear();
            this.crystalButton_start.Enabled = false;
            this.button_SGrayCoefficient.Enabled= false;
            this.button_SGrayCoefficient.Image = Resources.btnclose;
            this.button_22bit.Image = Resources.btnclose;
            this.PanelDraw(null, null);

            // A port with no entry in _allCommPortLedDisplayDic, or with an empty list, disables
            // both UI groups and returns. Otherwise each screen is listed as the localized screen
            // name plus a 1-based number.
            if (_allCommPortLedDisplayDic != null && _allCommPortLedDisplayDic.ContainsKey(_selectedPortName))
            {
                LEDDisplayInfoList = _allCommPortLedDisplayDic[_selectedPortName];
                if (LEDDisplayInfoList.Count == 0)
                {
                    SetUIEnable(false);
                    SetUI3Enable(false);
                    return;
                }
                string screenName = this.GetLanguageInfo("Screen", "显示屏");
                for (int i = 0; i < LEDDisplayInfoList.Count; i++)
                {
                    this.comboBox_screenList.Items.Add(screenName + " " + (i + 1).ToString());
                }
                if (this.comboBox_screenList.Items.Count > 0)
                {
                    // The list was just cleared, so setting index 0 raises
                    // comboBox_screenList_SelectedIndexChanged and loads the first screen.
                    this.comboBox_screenList.SelectedIndex = 0;
                }
            }
            else
            {
                // The new list is always empty, so this branch always disables the UI and returns.
                LEDDisplayInfoList = new List<Nova.LCT.GigabitSystem.Common.ILEDDisplayInfo>();
                if (LEDDisplayInfoList.Count == 0)
                {
                    SetUIEnable(false);
                    SetUI3Enable(false);
                    return;
                }
            }
        }

        /// <summary>
        /// Every screen selection goes through ChangeImageQE, including the automatic selection
        /// after a port change.
        /// </summary>
        private void comboBox_screenList_SelectedIndexChanged(object sender, EventArgs e)
        {
            ChangeImageQE();
        }

        /// <summary>
        /// Moves to the UI thread the same way ContronlFormShow does; only the start button's
        /// Enabled state changes.
        /// </summary>
        private void ChangeButtonStatue(bool enabled)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() =>
                {
                    ChangeButtonStatue(enabled);
                }));
            }
            else
            {
                this.crystalButton_start.Enabled = enabled;
            }
        }

        #endregion

        #region ImagequalityEdit_Load

        /// <summary>
        /// The culture is switched to zh-CN before any gamma or gamut data is loaded, so parsing
        /// and formatting below use it. The previous culture is kept in current, and only
        /// pictureBox1_Click puts it back.
        /// </summary>
        private void ImagequalityEdit_Load(object sender, EventArgs e)
        {

            current = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("zh-CN");//防止切换语言后数值改变

            LoadGammaMode();
            LoadGammaMode3();
            List<ColorGamut> list = GetColorGamutInfo();

            LoadColorManageType2(list);
            LoadColorManageType3(list);
            // The connection and message handlers are attached before startService is called.
            server = new TcpServer();
            server.NetConnectedEvent += new NetConnectedEventHandler(OnConnectChanged);
            server.ReceiveMsgEvent += new ReSiveMsgEventHandler(OnRecvRequest);
            server.startService();
            _coefManger = new Nova.LCT.GigabitSystem.Correction.CorrectionManager(_serverProxy);
            // The port is selected through BeginInvoke, so its change handler runs after Load
            // returns. If the stored port is unknown, the UI stays disabled.
            if (!string.IsNullOrEmpty(_selectedPortName) && comboBox_SerilPort.Items.Count > 0 && comboBox_SerilPort.Items.Contains(_selectedPortName))
            {
                int _index = comboBox_SerilPort.Items.IndexOf(_selectedPortName);
                this.BeginInvoke(new Action(() =>
                {
                    comboBox_SerilPort.SelectedIndex = _index < 0 ? 0 : _index;
                }));
            }
            else
            {
                SetUIEnable(false);
                SetUI3Enable(false);
            }
            //二代gamut屏蔽掉线拖动功能
            colorGamutColorAdjust.IsDrawBlackBodyLine = true;

        }
        #endregion

        #region crystalButton_clearLog_Click
        private void crystalButton_clearLog_Click(object sender, EventArgs e)
        {
            listBox_communication.Items.Clear();
        }
        #endregion

        #region crystalButton_saveLog_Click
        /// <summary>
        /// Each list entry is written as one line. A write error is only logged, and the finally
        /// block closes the writer and then the stream in every case.
        /// </summary>
        private void crystalButton_saveLog_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFile = new SaveFileDialog();
            saveFile.Filter = "Log文件(*.log)|*.log";
            saveFile.DefaultExt = ".log";
            if (saveFile.ShowDialog() == DialogResult.OK)
            {
                FileStream fs = null;
                StreamWriter sw = null;
                try
                {
                    fs = new FileStream(saveFile.FileName, FileMode.Create, FileAccess.Write, FileShare.None);
                    sw = new StreamWriter(fs);
                    for (int i = 0; i < listBox_communication.Items.Count; i++)
                    {
                        sw.WriteLine(listBox_communication.Items[i].ToString());
                    }
                }
                catch (Exception ee)
                {
                    SystemLogCtrl.Error(ee.ToString());
                }
                finally
                {

                    if (sw != null)
                    {
                        sw.Close();
                    }
                    if (fs != null)
                    {
                        fs.Close();
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Combines three sources: the measured gamut from the card's soft data, the target gamut
        /// for the chosen item from colorgamut.cfg, and the matrix switch and type written to the
        /// card. It then saves with selector 1 and redraws. Any exception, such as a failed cast or
        /// parse, is logged and ends the handler.
        /// </summary>
        private void comboBox_colorManageType_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                colorGamutColorAdjust.IsDrawBlackBodyLine = true;
                var chiptype_tag = ((ColorGamutModel)this.comboBox_colorManageType.SelectedItem).datatag;
                var index = -1;
                SystemLogCtrl.Info(string.Format("选择的text是:{0}", chiptype_tag));
                index = ((ColorGamutModel)comboBox_colorManageType.SelectedItem).index;
                SystemLogCtrl.Info(string.Format("选择的index是:{0}",index));
                ColorGamutMode targetcolorGamut = new ColorGamutMode();

                // Bytes 202 to 225 of the soft data hold twelve 16-bit little-endian values:
                // luminance, x and y for red, green, blue and white. Coordinates are in
                // thousandths, so bytes 0x2C, 0x01 give 300 and x = 0.3. Luminance is used
                // unscaled.
                byte[] data = new byte[24];
                Array.Copy(_lastInfoList.softData, 202, data, 0, 24);
                measuredcolorGamut.Rlum = Convert.ToDouble((data[1]<<8) + data[0]);
                measuredcolorGamut.rp.X = (float)(Convert.ToDouble((data[3]<<8) + data[2])/ 1000.0);
                measuredcolorGamut.rp.Y = (float)(Convert.ToDouble((data[5]<<8) + data[4]) / 1000.0);
                measuredcolorGamut.Glum = Convert.ToDouble((data[7]<<8) + data[6]);
                measuredcolorGamut.gp.X = (float)(Convert.ToDouble((data[9]<<8) + data[8]) / 1000.0);
                measuredcolorGamut.gp.Y = (float)(Convert.ToDouble((data[11]<<8) + data[10]) / 1000.0);
                measuredcolorGamut.Blum = Convert.ToDouble((data[13]<<8) + data[12]);
                measuredcolorGamut.bp.X = (float)(Convert.ToDouble((data[15]<<8) + data[14]) / 1000.0);
                measuredcolorGamut.bp.Y = (float)(Convert.ToDouble((data[17]<<8) + data[16]) / 1000.0);
                measuredcolorGamut.Wlum = Convert.ToDouble((data[19] <<8)+ data[18]);
                measuredcolorGamut.wp.X = (float)(Convert.ToDouble((data[21]<<8) + data[20]) / 1000.0);
                measuredcolorGamut.wp.Y = (float)(Convert.ToDouble((data[23]<<8) + data[22]) / 1000.0);
                // For index -1 the matrix is switched off and targetcolorGamut keeps its default
                // values.
                if (index != -1)
                {
                    SetColorAdjustMatrixAndEnableNew(true);
                    SetColorAdjustMatrixType(index);
                    var doc = new XmlDocument();
                    var path = Application.StartupPath + "\\colorgamut.cfg";
                    // Without the config file, the handler returns before the chart, the save and
                    // the panel are updated, even though the matrix switch and type have already
                    // been written.
                    if(!File.Exists(path))
                    {
                        SystemLogCtrl.Error("文件不存在");
                        return;
                    }
                    doc.Load(path);
                    // The element under ColorGamutInfo whose name equals datatag is used; a custom
                    // entry in any letter case keeps the default target. In each color item, child
                    // nodes 1, 2 and 3 hold luminance, x and y, and child 0 is not read. Parsing
                    // uses the zh-CN culture set in Load.
                    foreach (XmlNode node in doc.SelectSingleNode("ColorGamutInfo").ChildNodes)
                    {
                        if (((XmlElement)node).Name == chiptype_tag)
                        {
                            if (chiptype_tag.ToLower() == "custom")
                            {
                                break;
                            }
                            foreach (XmlNode cn in ((XmlElement)node).ChildNodes)
                            {
                                if (((XmlElement)cn).Name == "RedItem")
                                {
                                    targetcolorGamut.Rlum = double.Parse(((XmlElement)cn).ChildNodes[1].InnerText);
                                    targetcolorGamut.rp.X = float.Parse(((XmlElement)cn).ChildNodes[2].InnerText);
                                    targetcolorGamut.rp.Y = float.Parse(((XmlElement)cn).ChildNodes[3].InnerText);
                                }
                                if (((XmlElement)cn).Name == "GreenItem")
                                {
                                    targetcolorGamut.Glum = double.Parse(((XmlElement)cn).ChildNodes[1].InnerText);
                                    targetcolorGamut.gp.X = float.Parse(((XmlElement)cn).ChildNodes[2].InnerText);
                                    targetcolorGamut.gp.Y = float.Parse(((XmlElement)cn).ChildNodes[3].InnerText);
                                }
                                if (((XmlElement)cn).Name == "BlueItem")
                                {
                                    targetcolorGamut.Blum = double.Parse(((XmlElement)cn).ChildNodes[1].InnerText);
                                    targetcolorGamut.bp.X = float.Parse(((XmlElement)cn).ChildNodes[2].InnerText);
                                    targetcolorGamut.bp.Y = float.Parse(((XmlElement)cn).ChildNodes[3].InnerText);

                                }
                                if (((XmlElement)cn).Name == "WhiteItem")
                                {
                                    targetcolorGamut.Wlum = double.Parse(((XmlElement)cn).ChildNodes[1].InnerText);
                                    targetcolorGamut.wp.X = float.Parse(((XmlElement)cn).ChildNodes[2].InnerText);
                                    targetcolorGamut.wp.Y = float.Parse(((XmlElement)cn).ChildNodes[3].InnerText);

                                }
                            }
                            break;
                        }

                    }
                }
                else
                {
                    SetColorAdjustMatrixAndEnableNew(false);
                }
                // For the exact tag "CUSTOM", the chart gets the measured triangle in place of a
                // target. Every other tag draws the target read from the file, or the default
                // target.
                if (chiptype_tag != "CUSTOM")
                {
                    ResetColorGamut(targetcolorGamut, measuredcolorGamut, true);
                }
                else
                {
                    ResetColorGamut(targetcolorGamut, measuredcolorGamut, false);
                }
                SaveToHardware(1);
                PanelDraw(targetcolorGamut, measuredcolorGamut);
            }
            catch (Exception ee)
            {
                SystemLogCtrl.Error(string.Format("Error:{0}",ee.Message));
            }
        }

        /// <summary>
        /// Rebuilds the value row: gamut coverage of the measured triangle against the target,
        /// color temperature from the target white point, and a white-point coordinate. With
        /// isClose true, the first two show "--" and the coordinate comes from the measured gamut
        /// instead.
        /// </summary>
        private void PanelDraw(ColorGamutMode targetcolorGamut, ColorGamutMode measuredcolorGamut, bool isClose = false)
        {

            if (this.InvokeRequired)//如果调用控件的线程和创建控件的线程不是一个则InvokeRequired返回true
            {
                this.Invoke(new Action(() =>
                {
                    PanelDraw(targetcolorGamut, measuredcolorGamut, isClose);
                }));
                return;
            }
            var selectitem= ((ColorGamutModel)this.comboBox_colorManageType.SelectedItem);
            // For CUSTOM the panel is only hidden. Otherwise all of its child labels are removed
            // and the value labels are rebuilt.
            if (selectitem?.datatag == "CUSTOM")
            {
                
                this.panel_draw.Visible = false;
            }
            else
            {
                this.panel_draw.Visible = true;
                panel_draw.Controls.Clear();
                // Null gamuts become default ones, which is how the reset on port change draws an
                // empty panel.
                if (targetcolorGamut == null)
                {
                    targetcolorGamut = new ColorGamutMode();
                }
                if (measuredcolorGamut == null)
                {
                    measuredcolorGamut = new ColorGamutMode();
                }
                double Rrcoverager = 0.0;
                double covergeRate = 0.0;
                ColorGamutPARM colorgamutpramM=new ColorGamutPARM(measuredcolorGamut.rp.X,
                    measuredcolorGamut.rp.Y,
                    measuredcolorGamut.gp.X,
                    measuredcolorGamut.gp.Y,
                    measuredcolorGamut.bp.X,
                    measuredcolorGamut.bp.Y);
                ColorGamutPARM colorgamutpramT = new ColorGamutPARM(targetcolorGamut.rp.X,
                    targetcolorGamut.rp.Y,
                    targetcolorGamut.gp.X,
                    targetcolorGamut.gp.Y,
                    targetcolorGamut.bp.X,
                    targetcolorGamut.bp.Y);
                AlgorithmLibrary mylib = new AlgorithmLibrary();
                // ICCGamutCoverge fills both ref values, but only covergeRate is shown, as a
                // percentage with two decimals: 0.9512 becomes "95.12%". Rrcoverager is not
                // displayed.
                mylib.ICCGamutCoverge(ref Rrcoverager, ref covergeRate, colorgamutpramM,colorgamutpramT);
                Label color_coverage = new Label();
                if(isClose)
                {
                    color_coverage.Text = "--";
                }
                else
                {
                    color_coverage.Text = (covergeRate * 100).ToString("0.00") + "%";
                }
                // Value labels sit at two thirds of the inner height, in columns starting at x =
                // 3, 103 and 198 to match the lines drawn at 100 and 195 in panel_draw_Paint. For
                // a 64-pixel panel, (64 - 4) * 4 / 6 = 40.
                color_coverage.Location = new Point(3, (panel_draw.Height - 4) * 4 / 6);
                color_coverage.AutoSize = false;
                color_coverage.ForeColor = Color.White;
                color_coverage.AutoEllipsis = true;
                color_coverage.Width = 80;
                color_coverage.Height = 20;
                panel_draw.Controls.Add(color_coverage);
                int colortemperature = 0;
                double temperatureValue = 0;
                GetColorTemperatureFromXY(targetcolorGamut.wp.X, targetcolorGamut.wp.Y, out temperatureValue);
                // The cast truncates, so a temperature of 6504.8 shows as 6504.
                colortemperature = (int)temperatureValue;
                Label temperature = new Label();
                if (isClose)
                {
                    temperature.Text = "--";
                }
                else
                {
                    temperature.Text = colortemperature.ToString();
                }
                temperature.Location = new Point(100 + 3, (panel_draw.Height - 4) * 4 / 6);
                temperature.AutoSize = false;
                temperature.ForeColor = Color.White;
                temperature.AutoEllipsis = true;
                temperature.Width = 40;
                temperature.Height = 20;
                panel_draw.Controls.Add(temperature);
                Label color_T = new Label();
                if(isClose)
                {
                    color_T.Text = "(" + measuredcolorGamut.wp.X.ToString() + "," + measuredcolorGamut.wp.Y.ToString() + ")";
                }
                else
                {
                    color_T.Text = "(" + targetcolorGamut.wp.X.ToString() + "," + targetcolorGamut.wp.Y.ToString() + ")";
                }
                color_T.Location = new Point(195 + 3, (panel_draw.Height - 4) * 4 / 6);
                color_T.AutoSize = false;
                color_T.ForeColor = Color.White;
                color_T.AutoEllipsis = true;
                color_T.Width = 150;
                color_T.Height = 20;
                panel_draw.Controls.Add(color_T);
            }
        }
        
        /// <summary>
        /// Always gives the chart exactly two triangles. The measured one (white, 3) comes first,
        /// then the target (black, 1); when isVisible is false, a second copy of the measured
        /// triangle takes the target's place.
        /// </summary>
        private void ResetColorGamut(ColorGamutMode target, ColorGamutMode measured, bool isVisible)
        {
            List<ColorTriangleObject> list = new List<ColorTriangleObject>();
           
            ColorTriangleObject coloTriangle1 = new ColorTriangleObject(new TrianglePoint(measured.rp, measured.gp, measured.bp), Color.White,3);
            coloTriangle1.Triangle.Whihte = measured.wp;
            coloTriangle1.Triangle.RedLum = measured.Rlum;
            coloTriangle1.Triangle.GreenLum = measured.Glum;
            coloTriangle1.Triangle.BlueLum = measured.Blum;
            list.Add(coloTriangle1);
            if (isVisible==true)  //二代gamut算法的目标色域,添加白点坐标参数
            {
                ColorTriangleObject colotri2 = new ColorTriangleObject(new TrianglePoint(target.rp, target.gp, target.bp), Color.Black,1);
                colotri2.Triangle.Whihte = target.wp;
                list.Add(colotri2);
                colotri2.Triangle.RedLum = target.Rlum;
                colotri2.Triangle.GreenLum = target.Glum;
                colotri2.Triangle.BlueLum = target.Blum;
            }
            else
            {
                ColorTriangleObject colotri2 = new ColorTriangleObject(new TrianglePoint(measured.rp, measured.gp, measured.bp), Color.White,3);
                colotri2.Triangle.Whihte = measured.wp;
                colotri2.Triangle.RedLum = measured.Rlum;
                colotri2.Triangle.GreenLum = measured.Glum;
                colotri2.Triangle.BlueLum = measured.Blum;
                list.Add(colotri2);
            }
            // Only a target triangle takes the target white x; a measured one keeps its own white.
            if (isVisible == true)
            {
                list[1].Triangle.Whihte = new PointF(target.wp.X, list[1].Triangle.Whihte.Y);
            }
            // Assigning ChromaList and then calling RefreshArea redraws the chart with the new
            // triangles.
            colorGamutColorAdjust.ChromaList = list;
            colorGamutColorAdjust.RefreshArea();
        }

        private void crystalButton_exit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Resumes monitor data sending under this form's name and turns auto-connect back on
        /// however the form closes. The culture is restored only on the pictureBox1_Click path.
        /// </summary>
        private void ImagequalityEdit_FormClosing(object sender, FormClosingEventArgs e)
        {
            MonitorClient.Instance().ResumeMonitorDataSend(nameof(ImagequalityEdit));
            _serverProxy.SetAutoConnectSwitch(true);
        }

        /// <summary>
        /// mouse down in panel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void panel2_MouseDown(object sender, MouseEventArgs e)
        {
            // Releasing mouse capture and sending a system move command with the caption hit-test
            // value lets the user drag the window from this panel.
            ReleaseCapture();
            SendMessage(this.Handle, WM_SYSCOMMAND, SC_MOVE + HTCAPTION, 0);
        }
        /// <summary>
        /// mouse down in label
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void label_imagequalityEngine_MouseDown(object sender, MouseEventArgs e)
        {
            // Gives the title label the same drag behavior as the panel.
            ReleaseCapture();
            SendMessage(this.Handle, WM_SYSCOMMAND, SC_MOVE + HTCAPTION, 0);
        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {
            // Restores the culture saved in Load before closing; crystalButton_exit_Click closes
            // without doing this.
            Thread.CurrentThread.CurrentCulture = current;//测试结束后，恢复系统语言
            this.Close();
        }

        /// <summary>
        /// Flips only _isopenSGrayCoefficient but updates the images on both buttons. Each click
        /// writes the switch to the card and saves with selector 1.
        /// </summary>
        private void button_SGrayCoefficient_Click(object sender, EventArgs e)
        {
            //点击此按钮二灰按钮也同步操作
            //1. 设置校正及精度
            //2. 改变ui  
            if (!_isopenSGrayCoefficient)
            {
                this.button_SGrayCoefficient.Image = Resources.btnopen;
                this.button_SGrayCoefficient2.Image = Resources.btnopen;
                SetGrayCoeffSwitchStatue(true);
                _isopenSGrayCoefficient = true;
            }
            else
            {
                SetGrayCoeffSwitchStatue(false);
                 this.button_SGrayCoefficient.Image = Resources.btnclose;
                 this.button_SGrayCoefficient2.Image = Resources.btnclose;
                _isopenSGrayCoefficient = false;
            }
            SaveToHardware(1);
        }

        /// <summary>
        /// Toggles _isopen22bit and xbitdata: 0x65 plus the 18-bit gamma when turning on, 0x64 when
        /// turning off. ExitToColorManage writes xbitdata back, so this button decides what the
        /// color session restores.
        /// </summary>
        private void button_22bit_Click(object sender, EventArgs e)
        {
            if (!_isopen22bit)
            {
                this.xbitdata = 0x65;
                _isopen22bit =  true;
                this.button_22bit.Image = Resources.btnopen;
                Set18BitGamma();
            }
            else
            {
                this.xbitdata = 0x64;
                _isopen22bit = false;
                this.button_22bit.Image = Resources.btnclose;
                
            }
            // When turning on, the switch is written after the gamma table; in both directions it
            // is saved with selector 1.
            SetXbitSwitchStatue(this.xbitdata);
            SaveToHardware(1);
           
        }

        /// <summary>
        /// Draws a white frame, a horizontal line at half the inner height, and column lines at x =
        /// 100 and 195. This splits the panel into a header row and a value row of three columns.
        /// </summary>
        private void panel_draw_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = panel_draw.CreateGraphics();
            Pen p = new Pen(Color.White, 1);
            g.DrawLine(p, 2, 2, panel_draw.Width - 2, 2);
            g.DrawLine(p, 2, panel_draw.Height - 2, panel_draw.Width - 2, panel_draw.Height - 2);
            g.DrawLine(p, 2, 2, 2, panel_draw.Height - 2);
            g.DrawLine(p, panel_draw.Width - 2, 2, panel_draw.Width - 2, panel_draw.Height - 2);
            g.DrawLine(p, 2, (panel_draw.Height - 4) / 2, panel_draw.Width - 2, (panel_draw.Height - 4) / 2);
            g.DrawLine(p, 100, 2, 100, panel_draw.Height - 2);
            g.DrawLine(p, 195, 2, 195, panel_draw.Height - 2);
            g.Dispose();
            p.Dispose();
            // The header labels are added once; PanelDraw clears them and the next paint adds
            // them again.
            if (panel_draw.Controls.ContainsKey("CoverageRate"))
            {
                return;
            }
            var language = GetLanguageInfo("CoverageRate", "色域覆盖率");
            Label color_coverage = new Label();
            color_coverage.Name = "CoverageRate";
            color_coverage.Text = language;
            // Header labels sit at one sixth of the inner height, for example (64 - 4) / 6 = 10 on
            // a 64-pixel panel. Only this first label gets the name that the check above looks
            // for.
            color_coverage.Location = new Point(3, (panel_draw.Height - 4) / 6);
            color_coverage.AutoSize = false;
            color_coverage.ForeColor = Color.White;
            color_coverage.AutoEllipsis = true;
            color_coverage.Width = 75;
            color_coverage.Height = 20;
            panel_draw.Controls.Add(color_coverage);
            language = GetLanguageInfo("ColorTemperature", "色温");
            Label temperature = new Label();
            temperature.Text = language;
            temperature.Location = new Point(100 + 3, (panel_draw.Height - 4) / 6);
            temperature.AutoSize = false;
            temperature.ForeColor = Color.White;
            temperature.AutoEllipsis = true;
            temperature.Width = 30;
            temperature.Height = 20;
            panel_draw.Controls.Add(temperature);
            language = GetLanguageInfo("WhitePoint", "白点坐标");
            Label color_T = new Label();
            color_T.Text = language;
            color_T.Location = new Point(195 + 3, (panel_draw.Height - 4) / 6);
            color_T.AutoSize = false;
            color_T.ForeColor = Color.White;
            color_T.AutoEllipsis = true;
            color_T.Width = 60;
            color_T.Height = 20;
            panel_draw.Controls.Add(color_T);
        }

        /// <summary>
        /// Hovering paints the close box red (255, 0, 0); leaving restores the dark title-bar color
        /// (32, 30, 36).
        /// </summary>
        private void pBox_close_MouseHover(object sender, EventArgs e)
        {
            this.pBox_close.Image = Resources.tittlebar_icon_close_normal;
            this.pBox_close.BackColor = Color.FromArgb(255, 0, 0);
        }

        private void pBox_close_MouseLeave(object sender, EventArgs e)
        {
            this.pBox_close.Image = Resources.tittlebar_icon_close_hover;
            this.pBox_close.BackColor = Color.FromArgb(32, 30, 36);
        }
    }
}
