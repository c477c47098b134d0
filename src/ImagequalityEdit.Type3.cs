/*
 * Implements the image-quality engine page for the selected screen. Switching screens runs a chain
 * of background tasks that reads the receiving-card and sender function maps into the shared
 * `func` and `senderFunc` fields. Those maps decide which panel is shown and which hardware read
 * path runs. The Type3 part loads and restores color-gamut choices, uploads a packaged parameter
 * archive, and toggles super gray and ultra-wide-angle. Each toggle flips a state field
 * (`_superGrayState`, `_ablState`), updates its button image and then writes the matching switches
 * to hardware. Combo-box and scroll handlers are detached around programmatic changes, so that
 * filling the controls from hardware does not run the user-change handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using System.Diagnostics;
using System.Threading;

using System.Threading.Tasks;

using System.Windows.Forms;

using LogService = Nova.LCT.GigabitSystem.Log.SystemLogCtrl;
using Nova.Correct.ComputeCommon;

using Nova.LCT.GigabitSystem.Common;
using Nova.LCT.GigabitSystem.Files;
using Nova.LCT.GigabitSystem.HWConfigAccessor.Accessors;

using Nova.LCT.GigabitSystem.PollingScannerRegister;
using Nova.LCT.MonitorClientManager;
using Nova.LCT.Message.Client;
using RSG;
using Nova.IO.Port;

using batstruct = Nova.LCT.GigabitSystem.ICaculator.CorrectBaseStruct;
using Nova.LCT.GigabitSystem.ICaculator;
using Nova.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using Nova.Control.ColorGamut;
using System.Drawing;

namespace ImagequalityEngine
{
    public partial class ImagequalityEdit
    {
        #region 17/18bit匹配灰度

        /// <summary>
        /// 观达ICN2053驱动芯片视在传输规则新增匹配灰度
        /// </summary>
        /// <param name="index"></param>
        private void Set2053_22bit(int index)
        {
            // Index 0 takes the full path: the 18-bit gamma setup, the switch written as 101, and
            // commits with save codes 1 and then 3. Any other index is cast to a byte and written
            // as the gray first-packet type through the byte overload of SetGrayFist.
            if (index == 0)
            {
                Set18BitGamma2(comboBox_GammaMode.SelectedIndex);
                SetXbitSwitchStatue(101);
                SaveToHardware(1);
                SaveToHardware(3);
            }
            else
            {
                SetGrayFist((byte)index);
            }
        }

        /// <summary>
        /// 没有开启HD功能时的默认X Bit下灰度首包设置为“前低后高”
        /// </summary>
        private void SetGrayFist()
        {
            // Writes gamma mode 2 between two switch writes, 100 before and 101 after, then
            // commits with save code 1. The mode is therefore written while the switch holds 100,
            // and the switch is left at 101 whatever its earlier value was.
            SetXbitSwitchStatue(100);
            SetGammaMode((byte)2);
            SetXbitSwitchStatue(101);
            SaveToHardware(1);
        }

        /// <summary>
        /// 传入灰度头类型设置
        /// </summary>
        /// <param name="gammaMode">灰度首包类型</param>
        private void SetGrayFist(byte gammaMode)
        {
            // Same sequence as the parameterless overload, except that the mode byte comes from
            // the caller. Set2053_22bit passes the combo index here, and Set22bitOpen3 passes 2.
            SetXbitSwitchStatue(100);
            SetGammaMode(gammaMode);
            SetXbitSwitchStatue(101);
            SaveToHardware(1);
        }

        #endregion

        #region 切换屏
        /// <summary>
        /// 切换屏
        /// </summary>
        private void ChangeImageQE()
        {
            //重置X bit开关状态
            _isSupport18Bit = false;
            // The index is stored in the field before the tasks start. Every later step, including
            // the background ones, reads `LEDDisplayInfoList[_curSelectScreenIndex]` through this
            // field.
            _curSelectScreenIndex = comboBox_screenList.SelectedIndex;
            string msg = GetLanguageInfo("strReadingData", "正在读取数据……");
            // Three chained steps: the scanner function map, then the sender function map, then
            // the branch on the result. ContinueWith runs each step on a pool thread after the
            // previous one ends, so every control change in the last step goes through Invoke.
            Task.Factory.StartNew(() =>
            {
                func = GetScanFunction(LEDDisplayInfoList[_curSelectScreenIndex]);
            }).ContinueWith((t) =>
            {
                senderFunc = GetSenderFunction(LEDDisplayInfoList[_curSelectScreenIndex]);
            }).ContinueWith((c) =>
            {
                // A null `func` makes the lifted comparison false, so a missing map and an empty
                // map both take the failure branch below.
                if (func?.Keys.Count > 0)
                {
                    _isSupport18Bit = false;

                    // The coefficient-store flag is checked first, so a card that reports it and
                    // also ImageEEdition or GrayOrderType still gets panel 2 and
                    // ReadHardwareData2.
                    if (func[ScannerFunctionListEnum.Func_CorrectCoefStoreType])
                    {
                        this.Invoke(new Action(() =>
                        {
                            panel_Ver2.Visible = true;
                            panel_Ver3.Visible = false;
                            panel_Ver1.Visible = false;
                            SetUIShow(func);
                        }));
                        // This runs on the continuation's pool thread after Invoke has returned,
                        // so the panel is already visible when the hardware read starts.
                        ReadHardwareData2();
                    }
                    else if (func[ScannerFunctionListEnum.Func_ImageEEdition] || func[ScannerFunctionListEnum.Func_GrayOrderType])
                    {
                        this.Invoke(new Action(() =>
                        {
                            panel_Ver2.Visible = false;
                            panel_Ver3.Visible = false;
                            panel_Ver1.Visible = true;
                        }));
                        readHardwareData();
                    }
                    else
                    {
                        this.Invoke(new Action(() =>
                        {
                            panel_Ver2.Visible = true;
                            panel_Ver1.Visible = false;
                            panel_Ver3.Visible = false;
                        }));
                        // Unsupported card: panel 2 stays visible but disabled. The progress form
                        // is closed here because no hardware read will follow to close it.
                        SetUIEnable(false);
                        //关闭进度条
                        CloseProcessForm();
                        ChangeButtonStatue(false);
                        msg = GetLanguageInfo("NotSurport", "当前屏不支持设置画质引擎");
                        ShowCustomMessage(this.ParentForm, msg, "", MessageBoxButtons.OK, MessageBoxIconType.Warning);
                    }
                }
                else
                {
                    // No function map could be read. Panel 2 is shown, and both the Type2 and
                    // Type3 controls are disabled after the message.
                    this.Invoke(new Action(() =>
                    {
                        panel_Ver2.Visible = true;
                        panel_Ver1.Visible = false;
                        panel_Ver3.Visible = false;
                    }));

                    //关闭进度条
                    CloseProcessForm();
                    ChangeButtonStatue(false);
                    msg = GetLanguageInfo("GetScanerFileFild", "获取接收卡参数文件失败！");
                    ShowCustomMessage(this.ParentForm, msg, "", MessageBoxButtons.OK, MessageBoxIconType.Pass);
                    SetUIEnable(false);
                    SetUI3Enable(false);
                }
            });
            // The progress form is opened on the calling thread after the chain is scheduled. It
            // is closed by whichever branch or hardware read finishes the work.
            ShowProcessForm(msg, false);
        }
        #endregion

        #region 切屏(画质引擎双击)
        /// <summary>
        /// 切屏(画质引擎双击)
        /// </summary>
        public bool NewChangeImageQE(string exePath, List<ILEDDisplayInfo> _ledDisplayInfoList, int _screenIndex, ILCTServerBaseProxy _serverPoxy, string selectedPortName)
        {
            // Used when the page is opened by double-click. Unlike ChangeImageQE it touches no
            // panels, and it reports through its return value whether the card supports the
            // engine.
            _curSelectScreenIndex = _screenIndex;
            // Captured by the last continuation and set to false when the function map is empty or
            // supports neither engine type.
            bool res = true;
            // ContinueWith returns the continuation, so t1 is the final task of the chain, and
            // waiting on it waits for all three steps.
            Task t1 = Task.Factory.StartNew(() =>
            {
                // With a null or empty list both lookups are skipped, and the branch below sees
                // whatever `func` already holds.
                if (_ledDisplayInfoList != null && _ledDisplayInfoList.Count > 0)
                {
                    func = GetScanFunction(_ledDisplayInfoList[_curSelectScreenIndex], _serverPoxy, selectedPortName);
                }
            }).ContinueWith((t) =>
            {
                if (_ledDisplayInfoList != null && _ledDisplayInfoList.Count > 0)
                {
                    senderFunc = GetSenderFunction(_ledDisplayInfoList[_curSelectScreenIndex]);
                }
            }).ContinueWith((c) =>
            {
                if (func?.Keys.Count > 0)
                {
                    if (func[ScannerFunctionListEnum.Func_CorrectCoefStoreType])
                    {
                        //读取支持的功能
                        ReadHardwareData2();
                        // The external process starts only if the executable exists. `res` stays
                        // true even when no process is started.
                        if (File.Exists(exePath))
                        {
                            IsRestartImageQuality(exePath, selectedPortName);
                        }
                    }
                    else if (func[ScannerFunctionListEnum.Func_ImageEEdition] || func[ScannerFunctionListEnum.Func_GrayOrderType])
                    {
                        //读取支持的功能
                        readHardwareData();
                        if (File.Exists(exePath))
                        {
                            IsRestartImageQuality(exePath, selectedPortName);
                        }
                    }
                    else
                    {
                        res = false;
                    }
                }
                else
                {
                    res = false;
                }
            });
            // WaitAny on the single task blocks until the chain completes, so `res` is final when
            // it is returned. Unlike Wait, WaitAny does not rethrow a fault from the task.
            Task.WaitAny(t1);
            return res;
        }

        //画质引擎重启
        private void IsRestartImageQuality(string exePath, string _portName)
        {
            // The lock makes the check of the stored process id and the launch one step, so two
            // concurrent callers cannot both find 0 and both start a process.
            lock (_restartLock)
            {
                // A stored id of 0 means no process has been recorded yet, so a process is started
                // directly. The arguments are "LCT", the current language, the port name and the
                // demo flag, separated by spaces.
                if (Nova.Lct.Framework.Global.Global.ImagequalityEditPID == 0)
                {
                    Process pro = new Process();
                    pro.StartInfo = new ProcessStartInfo()
                    {
                        WorkingDirectory = new System.IO.FileInfo(exePath).Directory.FullName,

                        FileName = exePath,
                        Arguments = "LCT" + " " + Nova.Lct.Framework.Global.Global.CurrentLanguage + " " + _portName + " " + Nova.Lct.Framework.Global.Global.ImagequityIsDemo

                    };
                    pro.Start();
                    Nova.Lct.Framework.Global.Global.ImagequalityEditPID = pro.Id;
                    // Dispose releases only the local Process handle. The started program keeps
                    // running, and its id stays recorded in the global.
                    pro.Dispose();

                }
                else
                {
                    // A process id is recorded, so every running process is scanned for that id.
                    // If it is found, the method returns without starting anything; if not, a new
                    // process is started and its id replaces the old one.
                    var pros = Process.GetProcesses();
                    foreach (var item in pros)
                    {
                        // The listed process objects are only compared by id and released afterwards.
                        if (item.Id == Nova.Lct.Framework.Global.Global.ImagequalityEditPID)
                        {
                            // Before the early return, every object from GetProcesses is released,
                            // including those not yet reached by the loop.
                            Array.ForEach(pros, one => one.Dispose());
                            return;
                        }
                        item.Dispose();
                    }
                    Process pro = new Process();
                    pro.StartInfo = new ProcessStartInfo()
                    {
                        WorkingDirectory = new System.IO.FileInfo(exePath).Directory.FullName,

                        FileName = exePath,
                        Arguments = "LCT" + " " + Nova.Lct.Framework.Global.Global.CurrentLanguage + " " + _portName + " " + Nova.Lct.Framework.Global.Global.ImagequityIsDemo

                    };
                    pro.Start();
                    Nova.Lct.Framework.Global.Global.ImagequalityEditPID = pro.Id;
                    pro.Dispose();
                }

            }
        }
        #endregion

        #region 颜色管理type3

        //加载颜色管理
        private void LoadColorManageType3(List<ColorGamut> colors)
        {
            // The list is cleared before the null check, so null or empty input leaves the combo
            // box empty.
            comboBox_colorManageType3.Items.Clear();

            if (colors == null || colors?.Count < 1)
            {
                return;
            }

            // Entry 0 is always the localized original gamut, and entry i+1 comes from
            // `colors[i]`. Each item's position therefore equals its `index`, which
            // GetCoordBySoftwareSpace3 relies on when it assigns SelectedIndex from `model.index`.
            // Example: colors [A, B] give Original(0), A(1), B(2).
            ColorGamutModel model0 = new ColorGamutModel();

            model0.index = 0;
            model0.name = GetLanguageInfo("OriginalColor", "原始色域");

            comboBox_colorManageType3.Items.Add(model0);

            for (int i = 0; i < colors.Count; i++)
            {
                ColorGamutModel model = new ColorGamutModel();
                model.index = i + 1;
                model.name = colors[i].ColorGamutName;
                comboBox_colorManageType3.Items.Add(model);
            }

            comboBox_colorManageType3.DisplayMember = "name";
            comboBox_colorManageType3.ValueMember = "index";

            // The handler is detached while index 0 is selected programmatically, so the selection
            // does not run the user-change logic. PanelDraw is called directly to redraw instead.
            comboBox_colorManageType3.SelectedIndexChanged -= comboBox_colorManageType3_SelectedIndexChanged;
            comboBox_colorManageType3.SelectedIndex = 0;
            PanelDraw(null, null);
            comboBox_colorManageType3.SelectedIndexChanged += comboBox_colorManageType3_SelectedIndexChanged;
        }



        /// <summary>
        /// The task body immediately marshals all reads and control updates to the UI thread
        /// through Invoke. The pool thread only waits for that and then closes the progress form.
        /// </summary>
        private void ReadHardwareData3()
        {
            Task.Factory.StartNew(() =>
            {
                byte[] RecvCardParam = null;
                string msg = "";

                this.Invoke(new Action(() =>
                {
                    // On a failed read, the controls are disabled and the message is shown.
                    // `return` leaves only the Invoke lambda, so CloseProcessForm after it still
                    // runs.
                    if (GetHardMessage(out RecvCardParam, ref msg) == false)
                    {
                        //关闭进度条
                        CloseProcessForm();
                        ChangeButtonStatue(false);
                        SetUI3Enable(false);
                        CustomMessageBox.ShowCustomMessageBox(this, msg, "", MessageBoxButtons.OK, MessageBoxIconType.Pass);
                        return;
                    }
                    crystalButton_start.Enabled = true;

                    //读取画质引擎空间
                    LogService.Info("开始回读软件空间……");
                    ReadThreeSoftSpace(RecvCardParam[487]);
                    //获取画质引擎当前设置
                    byte grayCoeffSwitch = ReadGrayCoeffSwitchStatue();
                    xbitdata = ReadXbitSwitchStatue();
                    //画质引擎分别是 如果都是 0003 0101 时 图标改变为“开”状态
                    if (grayCoeffSwitch == 0x03 && xbitdata == 101)
                    {
                        button_SuperGray3.Image = Properties.Resources.btnopen;
                        _superGrayState = true;
                    }
                    else
                    {
                        button_SuperGray3.Image = Properties.Resources.btnclose;
                        _superGrayState = false;
                    }

                    //由于需要设置 18Bit 的超灰度，首次需要先判断是否只支持16Bit 的超灰度类型的接收卡
                    ReadSenderHDState(GetFirstSenderIndexByScreen(LEDDisplayInfoList[_curSelectScreenIndex]), out hdEable);
                    // With the sender in SWAP_OPEN, the gamma mode is fixed at index 0 and locked.
                    // Otherwise card byte 402 picks it: 0x51 gives index 1, 0x52 gives index 2,
                    // and anything else gives 0. The combo is then enabled only while super gray
                    // is on.
                    if (hdEable == HDEnableMode.SWAP_OPEN)
                    {
                        gammaModeComboBox.SelectedIndex = 0;
                        GammaModeComboBoxEnable(false);
                    }
                    else
                    {
                        //然后判断 首包类型，也是要在开启 HD模式的情况下才设置首包类型
                        if (RecvCardParam[402] == 0x51)
                        {
                            gammaModeComboBox.SelectedIndex = 1;
                        }
                        else if (RecvCardParam[402] == 0x52)
                        {
                            gammaModeComboBox.SelectedIndex = 2;
                        }
                        else
                        {
                            gammaModeComboBox.SelectedIndex = 0;
                        }

                        if (_superGrayState)
                        {
                            GammaModeComboBoxEnable(true);
                        }
                        else
                        {
                            GammaModeComboBoxEnable(false);
                        }
                    }
                    //获取画质引擎当前设置
                    byte[] data = ReadABLStatue(GetFirstSenderIndexByScreen(LEDDisplayInfoList[_curSelectScreenIndex]));
                    // The same ABL read feeds both the on/off state and the strength value below.
                    _ablState = GetABLState(data);
                    if (_ablState)
                    {
                        button_ImageQualityEn3.Image = Properties.Resources.btnopen;
                    }
                    else
                    {
                        button_ImageQualityEn3.Image = Properties.Resources.btnclose;
                    }
                    SetstrengthEnable(_ablState);
                    // The handlers are detached so that loading the hardware strength into both
                    // controls does not write it back. NumericUpDown.Value throws if the value is
                    // outside its Minimum–Maximum range, so the read value must fit both controls.
                    strengthhScrollBar.Scroll -= strengthhScrollBar_Scroll;
                    strengthUpDown.ValueChanged -= strengthUpDown_ValueChanged;
                    strengthUpDown.Value = GetEDEData(data);
                    strengthhScrollBar.Value = GetEDEData(data);
                    strengthUpDown.ValueChanged += strengthUpDown_ValueChanged;
                    strengthhScrollBar.Scroll += strengthhScrollBar_Scroll;


                    CorrectTypeInfo correctTypeInfo;

                    // The correction-type controls are updated only on a successful read. On
                    // failure they keep their previous contents.
                    if (ReadCorrectType(out correctTypeInfo))
                    {
                        SetCorrectUI(correctTypeInfo);
                    }



                }));
                //关闭进度条
                CloseProcessForm();

            });
        }

        /// <summary>
        /// 读取画质引擎空间
        /// </summary>
        private void ReadThreeSoftSpace(byte colorIndex)
        {
            // Reads 256 bytes of software space. In this block, bytes 0, 1 and 2 act as flags that
            // count as present only when equal to 5; they mark color gamut, gray and MG support in
            // that order.
            int len = 256;
            byte[] data;
            if (ReadColorManageCoefData(out data, len, 1))
            {
                LogService.Info("开始解析软件空间……");
                //解析色彩空间
                if (data[0] == 5)
                {
                    // When the gamut flag is set, the same buffer is parsed for coordinates.
                    // GetCoordBySoftwareSpace3 needs more than 95 bytes, which the 256-byte read
                    // provides.
                    _haveColorGamut = true;
                    groupBox_ColorMar3.Enabled = true;
                    GetCoordBySoftwareSpace3(data, ImageType.TypeThree);
                }
                else
                {
                    groupBox_ColorMar3.Enabled = false;
                }
                //解析灰度
                if (data[1] == 5)
                {
                    // These flags are only ever set to true here. SetSuperGray3State reads them to
                    // decide whether to write the gray coefficient and MG switches.
                    _haveGary = true;
                }
                if (data[2] == 5)
                {
                    _haveMG = true;
                }
                // One copy goes to the log and another to `_lastInfoList.softData`. Array.Copy
                // throws if either buffer is shorter than 256 bytes.
                byte[] copyData = new byte[len];
                Array.Copy(data, 0, copyData, 0, len);
                Array.Copy(data, 0, _lastInfoList.softData, 0, len);
                SetCoefLog(copyData, "软件空间数据：");
            }
            else
            {
                LogService.Info("回读颜色管理256字节失败……");
            }
        }

        /// <summary>  
        /// 下发接收卡参数  
        /// </summary>  
        /// <param name="path">文件路径</param>  
        private bool UploadThreePath(string path)
        {
            // Only a ".vglcx" archive is handled; any other extension returns false without any
            // action. The comparison is exact, so ".VGLCX" is also rejected.
            string result = "";
            if (Path.GetExtension(path) == ".vglcx")
            {
                string tempPath = Nova.LCT.GigabitSystem.Common.ConstValue.TEMP_FOLDER;
                // The fixed temp subfolder is deleted and re-extracted, so files from an earlier
                // upload cannot be picked up. The path is a plain string join, so TEMP_FOLDER has
                // to end with a separator.
                if (System.IO.Directory.Exists(tempPath + "tmpFile"))
                {
                    System.IO.Directory.Delete(tempPath + "tmpFile", true);
                }
                UnZip(path, tempPath + "tmpFile");
                string[] files = Directory.GetFiles(tempPath + "tmpFile");
                string binPath = "";
                string HDBinPath = "";
                string colorPath = "";

                // Each extension keeps the last matching file in enumeration order. A package with
                // two ".bin" files uses whichever comes later.
                foreach (var item in files)
                {
                    if (Path.GetExtension(item) == ".cfg")
                    {
                        colorPath = item;
                    }
                    else if (Path.GetExtension(item) == ".bin")
                    {
                        binPath = item;
                    }
                    else if (Path.GetExtension(item) == ".gray")
                    {
                        HDBinPath = item;
                    }
                }
                // Starts as true, so a package without a ".bin" file still applies its color
                // config and returns true.
                bool ret = true;

                if (File.Exists(binPath))
                {
                    List<Nova.LCT.GigabitSystem.Common.ScreenPortAddrInfo> _screenConnectInfoList;

                    // One target is built per sender/port entry of the screen, with -1 as the
                    // scan-board index, and the whole parameter array goes to all of them.
                    LEDDisplayInfoList[_curSelectScreenIndex].GetScreenPortAddrInfo(out _screenConnectInfoList);
                    List<Nova.LCT.GigabitSystem.Common.ScanBoardPosition> positions = new List<Nova.LCT.GigabitSystem.Common.ScanBoardPosition>();
                    foreach (Nova.LCT.GigabitSystem.Common.ScreenPortAddrInfo item in _screenConnectInfoList)
                    {
                        Nova.LCT.GigabitSystem.Common.ScanBoardPosition _position = new Nova.LCT.GigabitSystem.Common.ScanBoardPosition();
                        _position.SenderIndex = item.SenderIndex;
                        _position.PortIndex = item.PortIndex;
                        _position.ScanBdIndex = -1;
                        positions.Add(_position);
                    }

                    var paramData = ReadBinFormFile(binPath);


                    ret = new ScanBoradParamAccessor(_serverProxy).SendConfigArray(_selectedPortName, positions, paramData, false);


                    if (ret)
                    {
                        //主控芯片更改iom，导致画质引擎写参数较慢，约30秒，做以下更改
                        AutoResetEvent waitForMoudelInfo = new AutoResetEvent(false);
                        // After a successful send, the screen's scanners are polled on a separate
                        // task. The callback sets the event whether the poll succeeded or not; a
                        // failure is only logged.
                        Task.Factory.StartNew(() =>
                        {
                            new PollingScannerRegisterAccessor(_serverProxy).CheckOneScreenScannerState(_selectedPortName, 0, 200, 500, _ledDisplayInfoList[_curSelectScreenIndex]).Then((checkResult) =>
                             {
                                 if (checkResult != CheckResult.Success)
                                 {
                                     LogService.Info("画质引擎重算大表轮询失败！");
                                 }
                                 waitForMoudelInfo.Set();
                             });
                        });
                        // This blocks the calling thread for up to 100000 ms (100 s) until the
                        // polling callback sets the event. If the poll never answers, the upload
                        // continues after the timeout anyway. The handle is released once set;
                        // after a timeout the callback may still set it.
                        if (waitForMoudelInfo.WaitOne(100000, false))
                        {
                            waitForMoudelInfo.Dispose();
                        }
                    }

                    // The wait does not change `ret`, so this branch follows only the send result.
                    // When the package contains a ".gray" file, the switch is set to 101 and the
                    // 18-bit gamma is sent before the save.
                    if (ret)
                    {
                        if (Path.GetExtension(HDBinPath) == ".gray" && File.Exists(HDBinPath))
                        {
                            SetXbitSwitchStatue(101);
                            Set18BitGamma();
                        }

                        SaveToHardware(0);
                        result = GetLanguageInfo("SendScanerFileSuccess", "接收卡参数下发成功");

                        UpdateRecv(string.Format(result));
                    }
                    else
                    {
                        LogService.Info("接收卡参数下发失败");
                        result = GetLanguageInfo("SendScanerFileFild", "接收卡参数下发失败");
                        UpdateRecv(string.Format(result));
                        return false;
                    }
                }
                else
                {
                    LogService.Info("没有bin文件");
                }
                // The existing file at `_colorPath` is deleted first, because File.Copy without
                // the overwrite flag throws when the target exists. The combo box is then rebuilt
                // from the new file, which resets the selection to the original gamut.
                if (Path.GetExtension(colorPath) == ".cfg" && File.Exists(colorPath))
                {
                    if (File.Exists(_colorPath))
                    {
                        File.Delete(_colorPath);
                    }
                    File.Copy(colorPath, _colorPath);

                    this.Invoke(new Action(() =>
                    {
                        LoadColorManageType3(this.GetColorGamutInfo());
                    }));


                }

                return ret;
            }

            return false;
        }

        /// <summary>
        /// TYPE3解析软件空间
        /// </summary>
        /// <param name="data"></param>
        private void GetCoordBySoftwareSpace3(byte[] data, ImageType type)
        {
            // Bytes 88–91 are read below, so shorter buffers are ignored entirely.
            if (data.Length > 95)
            {
                SetColorCoordinatesSource(data);
                // When the adjust matrix reads as enabled, the entry named `_curOriginalName` is
                // selected with its handler detached. The white point comes from bytes 88–89 and
                // 90–91, each pair passed with the higher offset first. If no entry matches,
                // nothing changes.
                if (ReadAdjustMatrixAndEnable())
                {
                    if (type == ImageType.TypeThree)
                    {
                        for (int i = 0; i < comboBox_colorManageType3.Items?.Count; i++)
                        {
                            ColorGamutModel model = (ColorGamutModel)comboBox_colorManageType3.Items[i];
                            if (model.name == _curOriginalName)
                            {
                                SetColorTemperature((float)ColorManageConvert.CovertToDouble(data[89], data[88]), (float)ColorManageConvert.CovertToDouble(data[91], data[90]), type);
                                this.comboBox_colorManageType3.SelectedIndexChanged -= comboBox_colorManageType3_SelectedIndexChanged;
                                this.comboBox_colorManageType3.SelectedIndex = model.index;
                                SetOrinal3Enable(true);
                                DrawPanle(model.index == 0);
                                this.comboBox_colorManageType3.SelectedIndexChanged += comboBox_colorManageType3_SelectedIndexChanged;
                                break;
                            }
                        }
                    }
                    else if (type == ImageType.TypeTwo)
                    {
                        for (int i = 0; i < comboBox_colorManageType2.Items?.Count; i++)
                        {
                            ColorGamutModel model = (ColorGamutModel)comboBox_colorManageType2.Items[i];
                            if (model.name == _curOriginalName)
                            {
                                SetColorTemperature((float)ColorManageConvert.CovertToDouble(data[89], data[88]), (float)ColorManageConvert.CovertToDouble(data[91], data[90]), type);
                                this.comboBox_colorManageType2.SelectedIndexChanged -= comboBox_colorManageType2_SelectedIndexChanged;
                                this.comboBox_colorManageType2.SelectedIndex = model.index;
                                SetOrinalControlEnable(true);
                                DrawPanle(model.index == 0);
                                this.comboBox_colorManageType2.SelectedIndexChanged += comboBox_colorManageType2_SelectedIndexChanged;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // The matrix is not enabled, so the selection is reset to the original gamut
                    // at index 0, the editing controls are locked, and the temperature and gamut
                    // return to their defaults.
                    if (type == ImageType.TypeThree)
                    {
                        comboBox_colorManageType3.SelectedIndexChanged -= comboBox_colorManageType3_SelectedIndexChanged;
                        comboBox_colorManageType3.SelectedIndex = 0;
                        SetOrinal3Enable(false);
                        ResetColorGamut(false);
                        SetOrginalTemp(type);
                        DrawPanle(true);
                        comboBox_colorManageType3.SelectedIndexChanged += comboBox_colorManageType3_SelectedIndexChanged;
                    }
                    else if (type == ImageType.TypeTwo)
                    {
                        comboBox_colorManageType2.SelectedIndexChanged -= comboBox_colorManageType2_SelectedIndexChanged;
                        comboBox_colorManageType2.SelectedIndex = 0;
                        SetOrinalControlEnable(false);
                        ResetColorGamut(false);
                        SetOrginalTemp(type);
                        DrawPanle(true);
                        comboBox_colorManageType2.SelectedIndexChanged += comboBox_colorManageType2_SelectedIndexChanged;
                    }

                }

            }

        }

        /// <summary>
        /// 颜色管理发生变化
        /// </summary>
        private void ColorTypeChangeByUI(ImageType type, bool isChangeTemp = true)
        {
            // A null SelectedItem, or a missing gamut or white LED entry in the Find chain, throws
            // inside the try. The exception is logged and shown through UpdateRecv instead of
            // propagating.
            try
            {
                ColorGamutModel model = null;
                if (type == ImageType.TypeThree)
                {
                    model = (ColorGamutModel)comboBox_colorManageType3.SelectedItem;
                }
                else
                {
                    model = (ColorGamutModel)comboBox_colorManageType2.SelectedItem;
                }

                // Index 0 is the original gamut: the adjust matrix is disabled and the result is
                // committed with save code 1. Any other index applies the named gamut and, unless
                // `isChangeTemp` is false, moves the color temperature to that gamut's white LED
                // coordinates.
                if (model.index < 1)
                {
                    SetColorAdjustMatrixAndEnableNew(false);
                    //禁止修改
                    if (type == ImageType.TypeThree)
                    {
                        SetOrinal3Enable(false);
                    }
                    else
                    {
                        SetOrinalControlEnable(false);
                    }
                    SetOrginalTemp(type);
                    //保存到硬件
                    SaveToHardware(1);
                    ResetColorGamut(false);
                    DrawPanle(true);
                }
                else
                {
                    if (type == ImageType.TypeThree)
                    {
                        SetOrinal3Enable(true);
                    }
                    else
                    {
                        SetOrinalControlEnable(true);
                    }

                    SetColourGamut(model.name, false);
                    //白色按钮xy设置
                    ColorItem itm = _colorCoordinatesSource.Find((c) => { return c.ColorGamutName == _targetName; }).ColorItemList.Find((c) => { return c.ColLedType == LedType.WhiteLed; });
                    if (isChangeTemp)
                    {
                        SetColorTemperature(itm.LedCx, itm.LedCy, type);
                    }
                    DrawPanle(false);
                }
            }
            catch (Exception e)
            {
                Nova.LCT.GigabitSystem.Log.SystemLogCtrl.Error(string.Format("Error:{0}", e.Message));
                UpdateRecv(e.Message);
            }

        }

        #endregion

        #region 超灰度type3

        /// <summary>
        /// 设置超灰度
        /// </summary>
        private void SetSuperGray3()
        {
            // The button image is set to the opposite of the current state before the flip, so it
            // shows the new state.
            if (_superGrayState)
            {
                button_SuperGray3.Image = Properties.Resources.btnclose;
            }
            else
            {
                button_SuperGray3.Image = Properties.Resources.btnopen;
            }
            _superGrayState = !_superGrayState;
            // Turning super gray off while ultra-wide-angle is on also toggles ultra-wide-angle
            // off. Example: both on, one click leaves both off, with both written to hardware.
            if (!_superGrayState)
            {
                if (_ablState)
                {
                    SetImageQualityEn3(); 
                }
            }
            SetSuperGray3State(_superGrayState, gammaModeComboBox.SelectedIndex);
        }



        /// <summary>
        /// 超灰度开关TYPE3
        /// </summary>
        /// <param name="state"></param>
        private void SetSuperGray3State(bool state, int gammaMode)
        {


            // The write order depends on direction. Turning on writes the X-bit switch and gamma
            // mode first, then the gray coefficient switch if `_haveGary`. Turning off writes the
            // gray coefficient switch first, even without `_haveGary`, then the X-bit switch.
            if (state)
            {
                SetXbitState(state, gammaMode);
                if (_haveGary)
                {
                    SetGrayCoeffSwitchStatue(state);
                }
            }
            else
            {
                SetGrayCoeffSwitchStatue(state);
                SetXbitState(state, gammaMode);
            }

            if (_haveMG)
            {
                SetMGStatue(state);
            }

            // Both save codes run after every toggle, whether it turns super gray on or off.
            SaveToHardware(1);
            SaveToHardware(3);

            /* 新增灰度首包类型的选择 */
            GammaModeComboBoxEnable(state);
        }

        /// <summary>
        /// 调节GammaModeComboBox的Enable状态
        /// </summary>
        /// <param name="state"></param>
        private void GammaModeComboBoxEnable(bool state)
        {
            // Even with super gray on, an ICN2053 driver chip keeps the combo disabled. A missing
            // property anywhere in the chain compares unequal, so the combo is enabled.
            if (state)
            {
                /* 新增灰度首包类型的选择 */
                /* 观达ICN2053驱动芯片视在传输规则灰度首包类型固定“后高前低”，且不能修改 */
                if (_lastInfoList?.ScanBdProp?.StandardLedModuleProp?.DriverChipType == ChipType.Chip_ICN2053)
                {
                    gammaModeComboBox.Enabled = false;
                }
                else
                {
                    gammaModeComboBox.Enabled = true;
                }
            }
            else
            {
                gammaModeComboBox.Enabled = false;
            }
        }

        /// <summary>
        /// 判断选择对应的18bit显示还是16bit显示，并将对应的数据发送给接收卡
        /// </summary>
        /// <param name="state"></param>
        private void SetXbitState(bool state, int gammaMode)
        {
            // Turning on writes the gamma mode before the switch value 101. Turning off writes
            // only 100 and leaves the gamma mode as it was.
            byte data;
            if (state)
            {
                data = 101;
                SetGammaMode3(gammaMode);
            }
            else
            {
                data = 100;
            }
            SetXbitSwitchStatue(data);
        }

        /// <summary>
        /// 深灰度开启后，根据上位机记录的屏的灰度头，对屏进行设置
        /// </summary>
        private void Set22bitOpen3()
        {
            // 解决当获取失败的情况下，上位机的接收卡灰度值被更改为0的情况，添加容错机制
            byte grayDepth = ReadGrayBitStatue();
            // A read depth of 0 is treated as a failed read and does not overwrite the recorded
            // depth. A nonzero depth is also not stored when the chip is MBI5359.
            if (grayDepth != 0)
            {
                if (null != _lastInfoList
                    && null != _lastInfoList.ScanBdProp)
                {
                    if (_lastInfoList.ScanBdProp.StandardLedModuleProp.DriverChipType != ChipType.Chip_MBI5359)
                    {
                        _lastInfoList.ScanBdProp.GrayDepth = grayDepth;
                    }
                }
            }

            // ICN2053 uses its own path. Other chips with mode index 2 use the first-packet write.
            // All remaining cases use Set18BitGamma2. Example: a non-2053 chip at index 2 writes
            // switch 100, mode 2, switch 101 and save code 1.
            if (_lastInfoList?.ScanBdProp?.StandardLedModuleProp?.DriverChipType == ChipType.Chip_ICN2053)
            {
                Set2053_22bit(comboBox_GammaMode.SelectedIndex);
                SetComboBox_GammaModeEnable(true);
            }
            else if (comboBox_GammaMode.SelectedIndex == 2)
            {
                SetGrayFist((byte)comboBox_GammaMode.SelectedIndex);
                SetComboBox_GammaModeEnable(true);
            }
            else
            {
                Set18BitGamma2(comboBox_GammaMode.SelectedIndex);
            }
        }


        /// <summary>
        /// 设置XbitSwitchStatue开关状态
        /// </summary>
        /// <param name="state"></param>
        private void SetXbitStateInfo(bool state)
        {
            // Turning on writes gray bit depth 18 before switch value 101. Turning off writes only
            // 100.
            byte data;
            if (state)
            {
                data = 101;
                SetGrayBit((byte)18);
            }
            else
            {
                data = 100;
            }
            SetXbitSwitchStatue(data);
        }


        /// <summary>
        /// 设置时显深度18bit
        /// </summary>
        private void Set18BitGamma3()
        {
            // No gamma is sent when the screen list is missing or no screen is selected.
            if (LEDDisplayInfoList == null || _curSelectScreenIndex < 0)
            {
                return;
            }
            int[] result = null;
            HDEnableMode hdState;
            bool isRead;
            // A successful read that reports SWAP_OPEN leaves `result` null, so the method returns
            // at the empty check below without writing anything.
            isRead = ReadSenderHDState(GetFirstSenderIndexByScreen(LEDDisplayInfoList[_curSelectScreenIndex]), out hdState);
            if (isRead && hdState == HDEnableMode.SWAP_OPEN)//此情况下不需要调用生成gamma表的方法
            {
                result = null;
            }
            else
            {
                // ICN2053 and ICND2076 try their own table generators first. Those, and every
                // other chip, fall back to a curve with exponent 2.8 and depth 18.
                if (_lastInfoList?.ScanBdProp?.StandardLedModuleProp?.DriverChipType == ChipType.Chip_ICN2053)
                {
                    // 观达ICN2053驱动芯片视在传输规则灰度首包类型固定““后高前低”
                    if (!GammaFileCreator.Generate2053GammaTable(_lastInfoList?.ScanBdProp, out result))
                    {
                        // 如果是观达ICN2053驱动芯片但是生成表格不成功，则按照18Bit的规则生成
                        GammaFileCreator.CountGammaCurve(out result, 2.8f, 18);
                    }
                }
                else if (_lastInfoList?.ScanBdProp?.StandardLedModuleProp?.DriverChipType == ChipType.Chip_ICND2076)
                {
                    // 19Bit数据做片段伽马矫正
                    if (!GammaFileCreator.Generate2055GammaTable(_lastInfoList?.ScanBdProp, out result))
                    {
                        GammaFileCreator.CountGammaCurve(out result, 2.8f, 18);
                    }
                }
                else
                {
                    GammaFileCreator.CountGammaCurve(out result, 2.8f, 18);
                }
            }
            if (result == null || result.Length == 0)
                return;

            #region 生成Gamma表


            // The base table and the extended table are both derived from the same curve.
            byte[] gammaTable = GetGammaTable(result);
            byte[] extendGammaTable = GetExtendGammaTable(result);

            #endregion

            string path = ConstValue.TEMP_GAMMA_FILE;
            string pathG = ConstValue.TEMP_GREEN_GAMMA_FILE;
            string pathB = ConstValue.TEMP_BLUE_GAMMA_FILE;

            string pathExtend = ConstValue.TEMP_EXTEND_GAMMA_FILE;
            string pathExtendG = ConstValue.TEMP_EXTEND_GREEN_GAMMA_FILE;
            string pathExtendB = ConstValue.TEMP_EXTEND_BLUE_GAMMA_FILE;

            // The same table is written to the red, green and blue files, so all three channels
            // receive identical gamma.
            GammaFileCreator.WriteGammaTable(path, gammaTable);
            GammaFileCreator.WriteGammaTable(pathG, gammaTable);
            GammaFileCreator.WriteGammaTable(pathB, gammaTable);

            GammaFileCreator.WriteGammaTable(pathExtend, extendGammaTable);
            GammaFileCreator.WriteGammaTable(pathExtendG, extendGammaTable);
            GammaFileCreator.WriteGammaTable(pathExtendB, extendGammaTable);

            List<Nova.LCT.GigabitSystem.Common.ScreenPortAddrInfo> _screenConnectInfoList;
            LEDDisplayInfoList[_curSelectScreenIndex].GetScreenPortAddrInfo(out _screenConnectInfoList);
            bool isComplete = false;
            // `isComplete` is true only for the last port entry. Example: three entries send
            // false, false, true. An empty list sends nothing.
            for (int i = 0; i < _screenConnectInfoList.Count; i++)
            {
                if (i == _screenConnectInfoList.Count - 1)
                {
                    isComplete = true;
                }

                SendGammaToPort(isComplete, _selectedPortName, _screenConnectInfoList[i], true, new object[] { "SetGamma_GammaValue", (byte)28, "SetGamma_GammaTableR", path, pathExtend, pathG, pathExtendG, pathB, pathExtendB });
            }
        }


        #endregion

        #region 超广角type3

        /// <summary>
        /// 超广角按钮点击事件
        /// </summary>
        private void SetImageQualityEn3()
        {
            // Same flip pattern as SetSuperGray3: the image first, then the state, then the
            // hardware write, and finally the strength controls follow the new state.
            if (_ablState)
            {
                button_ImageQualityEn3.Image = Properties.Resources.btnclose;
            }
            else
            {
                button_ImageQualityEn3.Image = Properties.Resources.btnopen;
            }
            _ablState = !_ablState;
            SetImageQualityEn3State(_ablState);
            if (_ablState)
            {
                strengthhScrollBar.Enabled = true;
                strengthUpDown.Enabled = true;
            }
            else
            {
                strengthhScrollBar.Enabled = false;
                strengthUpDown.Enabled = false;
            }
        }

        /// <summary>
        /// 超广角type3
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        private bool SetImageQualityEn3State(bool state)
        {
            // The on state writes 0x00 and the off state writes 0x05 to the selected screen.
            return SetImageEn3Statue(LEDDisplayInfoList[_curSelectScreenIndex], state ? (byte)0x0 : (byte)0x05);
        }

        /// <summary>
        /// 超广角type3
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        private bool SetImageQualityEn3State(byte data)
        {
            // This overload writes the raw byte to the selected screen without mapping it from a
            // bool.
            return SetImageEn3Statue(LEDDisplayInfoList[_curSelectScreenIndex], data);
        }

        #endregion


    }
}
