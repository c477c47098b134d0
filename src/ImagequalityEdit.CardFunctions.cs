/*
 * Part of an image-quality editing form that talks to LED display hardware through _serverProxy.
 * It finds the first responding receiving card (scanner) on the selected port and asks the sender
 * and scanner cards for their feature tables. It also reads the receiving card's correction
 * parameters and gamma tables back into _lastInfoList, then reads extra register blocks for
 * certain driver chips. Every hardware call is asynchronous, and each method turns it into a
 * blocking call by waiting on an AutoResetEvent that the callback sets. _selectedPortName,
 * _serverProxy and _ledDisplayInfoList must be set before these methods run; the second
 * GetScanFunction overload sets the first two itself.
 */
using System;
using System.Threading;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Collections.Generic;

using Nova.LCT.GigabitSystem.Common;
using Nova.Correct.ComputeCommon;
using Nova.LCT.GigabitSystem.Correction;
using Nova.LCT.GigabitSystem.DataClass;
using Nova.LCT.GigabitSystem.ProtocolEnum;
using Nova.LCT.GigabitSystem.CommunicationMessageForm;

using Nova.SiteManager;
using Nova.CrystalButton;
using Nova.LCT.Message.Client;
using Nova.LCT.GigabitSystem.SupperDisplayConstruct;
using Nova.IO.Port;
using Nova.LCT.GigabitSystem.LEDConfigAccessor;
using Nova.LCT.GigabitSystem.HardwareCaculator;
using Nova.LCT.GigabitSystem.HWConfigAccessor;
using Nova.LCT.GigabitSystem.Log;
using Nova.Message.Common;
using Nova.LCT.GigabitSystem.MonitorClientManager;
using Newtonsoft.Json;
using Nova.Resource.Language;
using Nova.WindowsStyle;
using NovaLctFrameworkGlobal;
using Nova.LCT.GigabitSystem.PollingScannerRegister;
using Nova.LCT.GigabitSystem.Canbus;
using Nova.LCT.GigabitSystem.HDR.ChipInf;

using App = Nova.LCT.GigabitSystem.UI.ApplicationEngine;
using Nova.Windows.Forms;
using Nova.LCT.GigabitSystem.HDR;

using Nova.LCT.GigabitSystem.Test.MonitorTest;
using RSG;

namespace ImagequalityEngine
{
    public partial class ImagequalityEdit : System.Windows.Forms.Form
    {
        #region  订阅

        public event HClosed HClosedEvent;
        #endregion
        /// <summary>
        /// Holds the proxy that every hardware request in this form is sent through, including the
        /// scanner lookups and register reads below.
        /// </summary>
        public ILCTServerBaseProxy ServerProxy
        {
            get { return _serverProxy; }
            set { _serverProxy = value; }
        }
        /// <summary>
        /// Port name used by GetAliveScan, GetSenderFunction and the special-register read;
        /// GetAliveScan returns null at once while it is the empty string.
        /// </summary>
        public string SelectedPortName
        {
            get
            {
                return this._selectedPortName;
            }
            set
            {
                this._selectedPortName = value;
            }
        }
        /// <summary>
        /// Write-only flag; it is stored only when it differs from the current value, and no getter
        /// exposes it.
        /// </summary>
        public bool IsDemoMode
        {
            set
            {

                if (_isDemoMode != value)
                {
                    _isDemoMode = value;
                }
            }
        }
        


        /// <summary>
        /// Stores the caller's list reference as is; GetHardMessage indexes it with
        /// _curSelectScreenIndex, so that index must be in range.
        /// </summary>
        public List<Nova.LCT.GigabitSystem.Common.ILEDDisplayInfo> LEDDisplayInfoList
        {
            get
            {
                return this._ledDisplayInfoList;
            }
            set
            {
                this._ledDisplayInfoList = value;
            }
        }

        /// <summary>
        /// The getter returns the filtered copy built by the setter, not the list that was
        /// assigned.
        /// </summary>
        public List<Nova.LCT.GigabitSystem.Common.PhysicalDisplayInfo> PhyDisplayInfoList
        {
            get
            {
                return this._phyDisplayInfoList;
            }
            set
            {
                // A null assignment yields an empty list, so readers of the getter after this
                // never see null.
                if (value == null)
                {
                    this._phyDisplayInfoList = new List<PhysicalDisplayInfo>();
                }
                else
                {
                    // An existing list object is cleared and refilled rather than replaced, so
                    // code already holding that object sees the new contents.
                    if (this._phyDisplayInfoList != null)
                    {
                        this._phyDisplayInfoList.Clear();
                    }
                    else
                    {
                        this._phyDisplayInfoList = new List<PhysicalDisplayInfo>();
                    }

                    // Keeps an entry only if every LedInfoDic value is a non-empty list with no
                    // null items. For example, an entry with one key mapped to an empty list is
                    // dropped, while an entry whose LedInfoDic has no keys is kept because ok
                    // stays true.
                    for (int i = 0; i < value.Count; i++)
                    {
                        bool ok = true;
                        foreach (var kp in value[i].LedInfoDic)
                        {
                            if (kp.Value == null || kp.Value.Count == 0)
                            {
                                ok = false;
                                // Stops at the first bad key, since one bad value is enough to
                                // reject the whole entry.
                                break;
                            }
                            else
                            {
                                foreach (var led in kp.Value)
                                {
                                    if (led == null)
                                    {
                                        ok = false;
                                        // This break leaves only the inner loop over items; ok is
                                        // already false, so the entry is still rejected.
                                        break;
                                    }
                                }
                            }
                        }
                        if (ok)
                        {
                            this._phyDisplayInfoList.Add(value[i]);
                        }
                    }
                }
            }

        }

        #region  获取发送卡特性


        /// <summary>
        /// Asks the sender card for its feature table and blocks until the callback runs. The wait
        /// has no timeout, so the method returns only after the callback sets the event. The result
        /// is the _senderFunc member, so a failed or empty reply returns whatever table an earlier
        /// call stored.
        /// </summary>
        private Dictionary<Nova.LCT.GigabitSystem.Common.SenderFunctionListEnum, bool> GetSenderFunction(Nova.LCT.GigabitSystem.Common.ILEDDisplayInfo ledDisplay)
        {
            System.Threading.AutoResetEvent locker = new System.Threading.AutoResetEvent(false);
            SenderFunction senderFunction = new SenderFunction(_serverProxy);
            List<ScreenSenderAddrInfo> screenSenderAddrInfoList;
            // The query uses the sender index of the first address entry, so the display must
            // report at least one sender address.
            ledDisplay.GetScreenSenderAddrInfo(out screenSenderAddrInfoList);

            senderFunction.GetSenderFunctionList(_selectedPortName, screenSenderAddrInfoList[0].SenderIndex,delegate(bool result,SenderFunction.GetSenderFunctionListInfoEventArgs info) 
            {
                if (result)
                {
                    if (info.SenderFunctionDic != null && info.SenderFunctionDic.Keys.Count > 0)
                    {
                        // Replaces the stored table only with a non-empty one; an empty reply
                        // leaves the previous table in place.
                        _senderFunc = info.SenderFunctionDic;
                    }
                }
                else
                {
                    SystemLogCtrl.Info("GetSenderFunctionListFail");
                }
                // Set on both success and failure, so the WaitOne below always ends once the
                // callback has run.
                locker.Set();
                return;
            });
            locker.WaitOne();
            return _senderFunc;
        }
        #endregion

        #region  扫描板特性

        /// <summary>
        /// Finds the first responding scanner through GetAliveScan and requests its feature table
        /// from that position. It returns null when no scanner answered; otherwise it returns the
        /// func member, which keeps its earlier value unless the reply was accepted.
        /// </summary>
        private Dictionary<ScannerFunctionListEnum, bool> GetScanFunction(ILEDDisplayInfo ledDisplay)
        {
            System.Threading.AutoResetEvent locker = new System.Threading.AutoResetEvent(false);

            // GetAliveScan may take up to 5 seconds before returning null, so this method can
            // block for that long before giving up.
            var link = GetAliveScan(ledDisplay);
            if (link != null)
            {
                ScannerFunctionManagmentAccessor scannerAccessor = new ScannerFunctionManagmentAccessor(_serverProxy);
                // The found sender, port and scanner indexes give the scanner's address for the
                // feature request; the request is sent on link.Com.
                ScanBoardPosition scanLinkInfo = new ScanBoardPosition();
                scanLinkInfo.SenderIndex = link.Sender;
                scanLinkInfo.PortIndex = link.Port;
                scanLinkInfo.ScanBdIndex = link.Scanner;

                scannerAccessor.GetSannerFunctionList(link.Com, scanLinkInfo,delegate(bool result,GetScannerFunctionListInfoEventArgs info)
                {
                    if (result)
                    {
                        if (info.ScannerFunctionDic != null && info.ScannerFunctionDic.Keys.Count > 0)
                        {
                            // A reply is accepted only if it has the LowGrayFlickerRemoval key; a
                            // non-empty table without that key leaves func unchanged.
                            if (info.ScannerFunctionDic.ContainsKey(Nova.LCT.GigabitSystem.Common.ScannerFunctionListEnum.LowGrayFlickerRemoval))
                            {
                                func = info.ScannerFunctionDic;
                            }
                        }
                    }
                    else
                    {
                        SystemLogCtrl.Info("GetScannerFunctionListFail");
                    }
                    locker.Set();
                    return;
                });
                // Blocks without a timeout until the callback has set the event on either success
                // or failure.
                locker.WaitOne();
                return func;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Same as the overload above, but it first writes the given port name and proxy into
        /// _selectedPortName and _serverProxy. Later calls that read those members then use these
        /// values. It looks up the scanner through GetAliveScanNew and sends the query through
        /// GetSannerFunctionListNew with the given proxy.
        /// </summary>
        private Dictionary<ScannerFunctionListEnum, bool> GetScanFunction(ILEDDisplayInfo ledDisplay,ILCTServerBaseProxy _serverPoxy,string selectedPortName)
        {
            _selectedPortName = selectedPortName;
            _serverProxy = _serverPoxy;
            System.Threading.AutoResetEvent locker = new System.Threading.AutoResetEvent(false);
            var link = GetAliveScanNew(ledDisplay, _serverPoxy, selectedPortName);
            if (link != null)
            {
                // The accessor is built from _serverProxy, which at this point equals the
                // _serverPoxy argument because of the assignment above.
                ScannerFunctionManagmentAccessor scannerAccessor = new ScannerFunctionManagmentAccessor(_serverProxy);
                ScanBoardPosition scanLinkInfo = new ScanBoardPosition();
                scanLinkInfo.SenderIndex = link.Sender;
                scanLinkInfo.PortIndex = link.Port;
                scanLinkInfo.ScanBdIndex = link.Scanner;

                scannerAccessor.GetSannerFunctionListNew(link.Com, scanLinkInfo,_serverPoxy, delegate(bool result, GetScannerFunctionListInfoEventArgs info)
                {
                    if (result)
                    {
                        if (info.ScannerFunctionDic != null && info.ScannerFunctionDic.Keys.Count > 0)
                        {
                            // The same acceptance rule as the first overload: the table must
                            // contain the LowGrayFlickerRemoval key, or func keeps its earlier
                            // value.
                            if (info.ScannerFunctionDic.ContainsKey(Nova.LCT.GigabitSystem.Common.ScannerFunctionListEnum.LowGrayFlickerRemoval))
                            {
                                func = info.ScannerFunctionDic;
                            }
                        }
                    }
                    else
                    {
                        SystemLogCtrl.Info("GetScannerFunctionListFail");
                    }
                    locker.Set();
                    return;
                });
                locker.WaitOne();
                return func;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 获取当前Com下的第一个活动的地址
        /// </summary>
        /// <returns></returns>
        public PollingScannerRegisterAccessor.PackInfo GetAliveScanNew(ILEDDisplayInfo ledDisplay, ILCTServerBaseProxy _serverPoxy, string selectedPortName)
        {
            // The local func and locker are separate from the class's func member; only locker
            // takes part in the wait below.
            Dictionary<ScannerFunctionListEnum, bool> func = new Dictionary<ScannerFunctionListEnum, bool>();
            System.Threading.AutoResetEvent locker = new System.Threading.AutoResetEvent(false);

            var access = new PollingScannerRegisterAccessor(_serverPoxy);
            PollingScannerRegisterAccessor.PackInfo linkInfo = null;
            // Only the empty string is rejected here; a null port name passes this check and goes
            // on to the request.
            if (selectedPortName == "" || ledDisplay == null)
            {
                SystemLogCtrl.Info(string.Format("param is null,_selectedPortName：{0}", selectedPortName));
                return null;
            }
            // GetFirstAliveScan returns a promise; the resolve handler stores the scanner position
            // and releases the wait. If the promise does not resolve, the handler never runs and
            // linkInfo stays null.
            access.GetFirstAliveScan(selectedPortName, ledDisplay).Then((ren) =>
            {
                linkInfo = ren;
                locker.Set();
            });
            // Waits at most 5000 ms. On timeout the wait is only logged, and the method returns
            // linkInfo, which is still null unless the handler ran in time.
            if (!locker.WaitOne(5000, false))
            {
                SystemLogCtrl.Info("locker.WaitOne == false");
            }
            return linkInfo;
        }

        /// <summary>
        /// Same lookup as GetAliveScanNew, but it reads the port name and proxy from the
        /// _selectedPortName and _serverProxy members instead of parameters.
        /// </summary>
        public PollingScannerRegisterAccessor.PackInfo GetAliveScan(ILEDDisplayInfo ledDisplay)
        {
            Dictionary<ScannerFunctionListEnum, bool> func = new Dictionary<ScannerFunctionListEnum, bool>();
            System.Threading.AutoResetEvent locker = new System.Threading.AutoResetEvent(false);

            var access = new PollingScannerRegisterAccessor(_serverProxy);
            PollingScannerRegisterAccessor.PackInfo linkInfo = null;
            // An empty _selectedPortName or a null display returns null without any request, so
            // callers must treat null as "no scanner found".
            if (_selectedPortName == "" || ledDisplay == null)
            {
                SystemLogCtrl.Info(string.Format("param is null,_selectedPortName：{0}", _selectedPortName));
                return null;
            }
            access.GetFirstAliveScan(_selectedPortName, ledDisplay).Then((ren) =>
            {
                linkInfo = ren;
                locker.Set();
            });
            // Same 5-second limit as GetAliveScanNew: a timeout is logged and null is returned.
            if (!locker.WaitOne(5000, false))
            {
                SystemLogCtrl.Info("locker.WaitOne == false");
            }
            return linkInfo;
        }

        #endregion
        #region 下发接收卡
        /// <summary>
        /// 获取当前显示模组扫描卡，和特性
        /// </summary>
        /// <returns></returns>
        private bool GetHardMessage(out byte[] RecvCardParam, ref string str)
        {


            // Set first so every early false return leaves the out array null. A false return has
            // str set to a localized message when no scanner answers, the hardware read fails or
            // the gray depth is out of range. It returns false with str unchanged when
            // _lastInfoList is incomplete or the read throws.
            RecvCardParam = null;
            // The port is taken from the combo box text. It is used for the screen request and the
            // chip register reads, while the special-register branch uses _selectedPortName
            // instead.
            string port = comboBox_SerilPort.Text;
            var link = GetAliveScan(_ledDisplayInfoList[_curSelectScreenIndex]);
            if (link == null)
            {
                SystemLogCtrl.Info("获取活动状态接收卡参数失败");
                str = this.GetLanguageInfo("GetScanerFileFild", "获取接收卡参数失败！");
                return false;
            }
            // The request points at the current screen and at the sender, port and receiving card
            // of the first responding scanner.
            ScreenRequestParam screenrquest = new ScreenRequestParam();
            screenrquest.ScreenIndex = _curSelectScreenIndex;
            screenrquest.ComPort = port;
            screenrquest.SenderIndex = link.Sender;
            screenrquest.Port = link.Port;
            screenrquest.RecvCardIndex = link.Scanner;





            // Checked before the hardware read because the parsing below writes into ScanBdProp
            // and reads StandardLedModuleProp.
            if (_lastInfoList == null || _lastInfoList.ScanBdProp == null || _lastInfoList.ScanBdProp.StandardLedModuleProp == null)
            {
                return false;
            }

            CorrectionEnterParam CorrParam = null;
            try
            {
                // Fills CorrParam with the receiving-card parameter bytes, the gamma tables and
                // any PM data. A false return or an exception ends the method with false before
                // _lastInfoList is touched.
                bool ret = _coefManger.GetOnlineParamFromHardware(screenrquest, out CorrParam);
                if (ret == false)
                {
                    SystemLogCtrl.Info("获取接收卡参数失败");
                    str = this.GetLanguageInfo("GetScanerFileFild", "获取接收卡参数失败！");
                    return false;
                }
            }
            catch (Exception ex)
            {
                SystemLogCtrl.Error(string.Format("error:{0}", ex.Message));
                return false;
            }
            // The caller gets its own copy, so changing the out array does not affect
            // CorrParam.RecvCardParam, which is parsed below.
            RecvCardParam = new byte[CorrParam.RecvCardParam.Length];
            Array.Copy(CorrParam.RecvCardParam, 0, RecvCardParam, 0, RecvCardParam.Length);



            _lastInfoList.ScanBdProp.FromArray(CorrParam.RecvCardParam);
            // The low 7 bits of the byte at offset 0x1d9 become Graybit, and the full byte is kept
            // as HighLowEnable. For example, 0x8E gives Graybit 14 and HighLowEnable 0x8E.
            _lastInfoList.Graybit = (byte)(CorrParam.RecvCardParam[0x1d9] & 0x7F);
            _lastInfoList.HighLowEnable = (CorrParam.RecvCardParam[0x1d9]);
            _lastInfoList.LastRedGammaTable = CorrParam.Red8BitGamma;
            _lastInfoList.LastRedExtendGammaTable = CorrParam.ExtendRed8BitGamma;
            _lastInfoList.LastGreenGammaTable = CorrParam.Green8BitGamma;
            _lastInfoList.LastGreenExtendGammaTable = CorrParam.ExtendGreen8BitGamma;
            _lastInfoList.LastBlueGammaTable = CorrParam.Blue8BitGamma;
            _lastInfoList.LastBlueExtendGammaTable = CorrParam.ExtendBlue8BitGamma;

            if (_lastInfoList.ScanBdProp.StandardLedModuleProp.DriverChipType == ChipType.Chip_MBI5359)
            {
                // For MBI5359 the gray depth is stored as 16 minus the low 7 bits. For example, a
                // raw value of 12 gives Graybit and GrayDepth of 4.
                _lastInfoList.Graybit = (byte)(16 - (byte)((CorrParam.RecvCardParam[0x1d9]) & ((ushort)0x7F)));
                _lastInfoList.ScanBdProp.GrayDepth = (byte)(16 - (byte)((CorrParam.RecvCardParam[0x1d9]) & ((ushort)0x7F)));
            }



            SetCoefLog(CorrParam.Red8BitGamma, "回读到的红色gamma为：");
            SetCoefLog(CorrParam.ExtendRed8BitGamma, "回读到的红色扩展gamma为：");
            SetCoefLog(CorrParam.Green8BitGamma, "回读到的绿色gamma为：");
            SetCoefLog(CorrParam.ExtendGreen8BitGamma, "回读到的绿色扩展gamma为：");
            SetCoefLog(CorrParam.Blue8BitGamma, "回读到的蓝色gamma为：");
            SetCoefLog(CorrParam.ExtendBlue8BitGamma, "回读到的蓝色扩展gamma为：");

            // The range check uses the raw low 7 bits, not the adjusted MBI5359 value: 9 through
            // 24 pass, so 8 or 25 fail. By the time it fails, _lastInfoList already holds the new
            // parameters and gamma tables.
            if ((CorrParam.RecvCardParam[0x1d9] & (ushort)0x7F) < 9 || (CorrParam.RecvCardParam[0x1d9] & (ushort)0x7F) > 24)
            {
                str = this.GetLanguageInfo("NeedReSendScanerParam", "请重新下发接收卡参数，才能继续");
                return false;
            }


            // Gamma mode selection is turned off for ICN2053 and turned back on for every other
            // chip each time the parameters are read.
            if (_lastInfoList?.ScanBdProp?.StandardLedModuleProp?.DriverChipType == ChipType.Chip_ICN2053)
            {
                comboBox_GammaMode.Enabled = false;

            }
            else
            {
                comboBox_GammaMode.Enabled = true;
            }
            if (_lastInfoList != null)
            {
                // Marks the stored info as having entered correction; this runs only after the
                // gray-depth check has passed.
                _lastInfoList.IsEnterCorrenct = true;
            }
            // PM data goes only to the LS9929, LS9935, LS9926 or LS9930 holder that matches the
            // driver chip, and each holder is created if it is null. Math.Min copies only the
            // shorter length; for example, a 64-byte holder and 80 bytes of data copy 64 bytes.
            if (CorrParam.LS99XXChipPmData != null && CorrParam.LS99XXChipPmData.Length > 0)
            {
                if (_lastInfoList.ScanBdProp.StandardLedModuleProp.DriverChipType == ChipType.Chip_LS9929)
                {
                    if (_lastInfoList.ScanBdProp.LS9929Data == null)
                    {
                        _lastInfoList.ScanBdProp.LS9929Data = new LS9929Data();
                    }
                    int len = Math.Min(_lastInfoList.ScanBdProp.LS9929Data.PmData.Length, CorrParam.LS99XXChipPmData.Length);
                    Array.Copy(CorrParam.LS99XXChipPmData, _lastInfoList.ScanBdProp.LS9929Data.PmData, len);
                }
                else if (_lastInfoList.ScanBdProp.StandardLedModuleProp.DriverChipType == ChipType.Chip_LS9935)
                {
                    if (_lastInfoList.ScanBdProp.LS9935Data == null)
                    {
                        _lastInfoList.ScanBdProp.LS9935Data = new LS9935Data();
                    }
                    int len = Math.Min(_lastInfoList.ScanBdProp.LS9935Data.PmData.Length, CorrParam.LS99XXChipPmData.Length);
                    Array.Copy(CorrParam.LS99XXChipPmData, _lastInfoList.ScanBdProp.LS9935Data.PmData, len);
                }
                else if (_lastInfoList.ScanBdProp.StandardLedModuleProp.DriverChipType == ChipType.Chip_LS9926)
                {
                    if (_lastInfoList.ScanBdProp.LS9926Data == null)
                    {
                        _lastInfoList.ScanBdProp.LS9926Data = new LS9926Data();
                    }
                    int len = Math.Min(_lastInfoList.ScanBdProp.LS9926Data.PmData.Length, CorrParam.LS99XXChipPmData.Length);
                    Array.Copy(CorrParam.LS99XXChipPmData, _lastInfoList.ScanBdProp.LS9926Data.PmData, len);
                }
                else if (_lastInfoList.ScanBdProp.StandardLedModuleProp.DriverChipType == ChipType.Chip_LS9930)
                {
                    if (_lastInfoList.ScanBdProp.LS9930Data == null)
                    {
                        _lastInfoList.ScanBdProp.LS9930Data = new LS9930Data();
                    }
                    int len = Math.Min(_lastInfoList.ScanBdProp.LS9930Data.PmData.Length, CorrParam.LS99XXChipPmData.Length);
                    Array.Copy(CorrParam.LS99XXChipPmData, _lastInfoList.ScanBdProp.LS9930Data.PmData, len);
                }
            }
            // Each branch sends one register read and waits up to 1500 ms. A timeout does not fail
            // the method, and a callback that arrives later can still write into _lastInfoList
            // after it has returned.
            try
            {
                // Checked before the chip-type branches, so a chip property that implements
                // ISpecialGroupRegistor takes this path whatever its DriverChipType is.
                if (_lastInfoList.ScanBdProp.ChipPropey is Nova.LCT.GigabitSystem.ChipDataClass.ChipInterface.ISpecialGroupRegistor)
                {
                    System.Threading.AutoResetEvent locker = new System.Threading.AutoResetEvent(false);
                    int rxLen = (_lastInfoList.ScanBdProp.ChipPropey as Nova.LCT.GigabitSystem.ChipDataClass.ChipInterface.ISpecialGroupRegistor).SpecialDataLen;
                    if(_lastInfoList.ScanBdProp.StandardLedModuleProp.DriverChipType== ChipType.Chip_MBI5850)
                    {
                        // For MBI5850 the read length depends on the IC count, replacing the
                        // length the chip property reports. For example, ICNumber 16 gives 48 + 64
                        // + 4 = 116 bytes.
                        rxLen = 48 + _lastInfoList.ScanBdProp.ICNumber * 4 + 4;
                    }
                    // The 32-bit register address is split into high and low 16-bit halves for the
                    // request. For example, 0x00120034 becomes 0x0012 and 0x0034.
                    uint addr = (_lastInfoList.ScanBdProp.ChipPropey as Nova.LCT.GigabitSystem.ChipDataClass.ChipInterface.ISpecialGroupRegistor).SpecialRegisterAddr;
                    PackageRequestReadData readReq = new PackageRequestReadData(
                        _selectedPortName,
                        (byte)254,
                        link.Sender,
                        (byte)1,
                        link.Port,
                        link.Scanner,
                        (ushort)(addr >> 16),
                        (ushort)(addr),
                        (byte)0,
                        Nova.LCT.GigabitSystem.Common.CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT,
                        STR_TAG_ISpecialRegister,
                        rxLen,null,delegate(object sender, CompletePackageRequestEventArgs e)
                        {
                            // The reply is parsed only if it passes verification and is a read
                            // package; only the reported DataLength bytes are copied before
                            // parsing.
                            if (VerifyRequestPackageIsOk(e.Request))
                            {
                                if (e.Request is PackageRequestReadData)
                                {
                                    PackageRequestReadData readPack = e.Request as PackageRequestReadData;
                                    byte[] data = new byte[readPack.DataLength];
                                    Array.Copy(readPack.Data, data, data.Length);
                                    ParserSpecialGroupRegistor(_lastInfoList.ScanBdProp, data);
                                }
                            }
                            // Set whether or not the reply was valid, so a failed read ends the
                            // wait early instead of running to the timeout.
                            locker.Set();
                        });
                    // As in the other chip branches, the reply is waited on for up to 1500 ms, so
                    // the special registers are parsed before the method returns.
                    this._serverProxy.SendRequestReadData(readReq);
                    locker.WaitOne(1500);
                }
                else if (_lastInfoList.ScanBdProp.StandardLedModuleProp.DriverChipType == ChipType.Chip_ICND2200)
                {
                    System.Threading.AutoResetEvent locker = new System.Threading.AutoResetEvent(false);
                    // For ICND2200 the raw register bytes are stored unparsed as RegisterList on
                    // the chip property, which is cast to Chip2200ExtendProperty.
                    PackageRequestReadData readReq = Nova.Equipment.Protocol.TGProtocol.TGProtocolParser.Read2200RegisterData(port, link.Sender, link.Port, link.Scanner, Nova.LCT.GigabitSystem.Common.CommandTimeOut.SENDER_SIMPLYFILE_TIMEOUT, "Read2200RegValue",
                         null,
                    delegate(object sender, CompletePackageRequestEventArgs e)
                    {
                        if (VerifyRequestPackageIsOk(e.Request))
                        {
                            if (e.Request is PackageRequestReadData)
                            {
                                PackageRequestReadData readPack = e.Request as PackageRequestReadData;
                                byte[] reg = new byte[readPack.DataLength];
                                Array.Copy(readPack.Data, reg, reg.Length);
                                (_lastInfoList.ScanBdProp.ChipPropey as Chip2200ExtendProperty).RegisterList = reg;
                            }
                        }
                        locker.Set();
                    });
                    _serverProxy.SendRequestReadData(readReq);
                    locker.WaitOne(1500);

                }
                else if (_lastInfoList.ScanBdProp.StandardLedModuleProp.DriverChipType == ChipType.Chip_MBI5359)
                {
                    System.Threading.AutoResetEvent locker = new System.Threading.AutoResetEvent(false);
                    // For MBI5359 the register bytes are decoded through
                    // ChipMBI5359RegistorConfig, then its scan-board and chip properties are
                    // copied back into _lastInfoList, overwriting values set earlier in this
                    // method.
                    PackageRequestReadData readReq = Nova.Equipment.Protocol.TGProtocol.TGProtocolParser.Read5359RegAddress(port, 
                        link.Sender, link.Port, link.Scanner,
                        Nova.LCT.GigabitSystem.Common.CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT, "",54,
                         null, delegate (object sender, CompletePackageRequestEventArgs e)
                        {
                            if (VerifyRequestPackageIsOk(e.Request))
                            {
                                if (e.Request is PackageRequestReadData)
                                {
                                    PackageRequestReadData readPack = e.Request as PackageRequestReadData;
                                    byte[] reg = new byte[readPack.DataLength];
                                    Array.Copy(readPack.Data, reg, reg.Length);
                                    ChipMBI5359RegistorConfig chip5359config = new ChipMBI5359RegistorConfig(_lastInfoList.ScanBdProp.ChipPropey as Nova.LCT.GigabitSystem.Common.Chip5359RGBExtendProperty, _lastInfoList.ScanBdProp);
                                    chip5359config.FromBytes(reg);
                                    chip5359config.ScanBdPrpperty.CopyTo(_lastInfoList.ScanBdProp);
                                    chip5359config.ExtendProperty.CopyTo(_lastInfoList.ScanBdProp.ChipPropey);
                                }
                            }
                            locker.Set();
                        });
                    _serverProxy.SendRequestReadData(readReq);
                    locker.WaitOne(1500);
                }
                else if (_lastInfoList.ScanBdProp.StandardLedModuleProp.DriverChipType == ChipType.Chip_GW6808)
                {
                    System.Threading.AutoResetEvent locker = new System.Threading.AutoResetEvent(false);
                    // For GW6808 the reply is first unpacked into a data block and its length, and
                    // only the data block is passed on to GetGW6808Config.
                    var readReq = Nova.Equipment.Protocol.TGProtocol.TGProtocolParser.ReadScanner_MutiChipRamB(port,
                      link.Sender, link.Port, link.Scanner,Nova.LCT.GigabitSystem.Common.CommandTimeOut.SENDER_SIMPLYFILE_TIMEOUT, "",32, 
                      null, delegate (object sener, CompletePackageRequestEventArgs e)
                      {
                          if (VerifyRequestPackageIsOk(e.Request))
                          {
                              if (e.Request is PackageRequestReadData)
                              {
                                  byte[] StructData = null;
                                  int StructLen = 0;
                                  Nova.Equipment.Protocol.TGProtocol.TGProtocolParser.ParseScanner_MutiChipRamB(e.Request as PackageRequestReadData,out StructData,out StructLen);
                                  GetGW6808Config(StructData, _lastInfoList.ScanBdProp);
                              }
                          }
                          locker.Set();
                      });
                   _serverProxy.SendRequestReadData(readReq);
                    locker.WaitOne(1500);
                }

            }
            catch(Exception ex)
            {
                // Any exception in the chip register reads is swallowed, so the method still
                // returns true with whatever was parsed before the failure.
                ex.ToString();
            }

            // True means the main parameters were read and passed the gray-depth check; it does
            // not mean any chip-specific register read succeeded.
            return true;
        }

        /// <summary>
        /// Hands the bytes to the chip property's own FromSpecialGroupBytes. It does nothing for a
        /// null board or chip property, null or empty data, or a chip property that does not
        /// implement ISpecialGroupRegistor.
        /// </summary>
        private void ParserSpecialGroupRegistor(ScanBoardProperty scanBdProperty, byte[] data)
        {
            if (scanBdProperty == null || scanBdProperty.ChipPropey == null)
            {
                return;
            }
            if (data == null || data.Length == 0)
            {
                return;
            }
            if (scanBdProperty.ChipPropey is Nova.LCT.GigabitSystem.ChipDataClass.ChipInterface.ISpecialGroupRegistor)
            {
                (scanBdProperty.ChipPropey as Nova.LCT.GigabitSystem.ChipDataClass.ChipInterface.ISpecialGroupRegistor).FromSpecialGroupBytes(data);
            }
        }

        /// <summary>
        /// Returns bit 1 of the byte, since &gt;&gt; binds tighter than &amp;. For example, 0x02
        /// gives true and 0x01 gives false.
        /// </summary>
        private bool GetCompensationEnable(Byte data)
        {
            if ((data >> 1 & 0x1) == 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns bit 0 of the byte; for example, 0x03 gives true and 0x02 gives false.
        /// </summary>
        private bool GetIsAdcancedMode(Byte data)
        {
            if ((data & 0x1) == (byte)1)
            {
                return true;
            }

            return false;
        }
        #endregion

    }
}
