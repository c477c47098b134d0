/*
 * Puts an LED screen into an MG collection state, drives gray levels for measurement, writes MG
 * lookup tables and parameters, and reads them back, all through `_serverProxy`.
 * `PrepareMGCollection`, then one or more `MGCollection` calls, then `ExitMGCollectionOp` make up
 * the collection sequence. `UploadMGCoefs` then sends the three LUTs, the parameters and the
 * enable byte, patches colour-management data and saves. Almost every hardware call follows one
 * pattern: a `TGProtocolParser` request, a completion callback that sets a captured `ret` and
 * signals an `AutoResetEvent`, and a caller that blocks on that event with a timeout. The methods
 * share `_curSelectScreenIndex`, `_selectedPortName`, `_lastInfoList` and `_gainInfo`; `_gainInfo`
 * is saved on entry and restored on exit.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Nova.Correct.Computing;
using Nova.Control;
using Nova.IO.Port;
using Nova.LCT.GigabitSystem.Common;
using Nova.LCT.GigabitSystem.Log;
using Nova.LCT.MonitorClient;
using Newtonsoft.Json;
using System.Linq;
using Nova.Windows.Forms;
using Nova.Correct.ComputeCommon;
using System.Threading;
using Nova.Resource.Language;

namespace ImagequalityEngine
{
    using Nova.LCT.Message.Client;

    public partial class ImagequalityEdit : Form
    {
        #region MG采集
        /// <summary>
        /// 准备MG采集信息
        /// </summary>
        /// <returns></returns>
        private bool PrepareMGCollection(ILEDDisplayInfo ledDisplay, bool isRGB)
        {
            // The RGB path saves the scan-board gain, changes MG mode, gray-coefficient and Xbit
            // state, and selects the MG collection self-test mode. The other path only backs up
            // gamma and changes sender state.
            if (isRGB)
            {
                var gain = new Nova.LCT.GigabitSystem.Files.GainOperation(_selectedPortName, _serverProxy,
                    LEDDisplayInfoList[_curSelectScreenIndex]);

                // `_gainInfo` keeps the gain read here so that `ExitMGCollectionOp` can write it
                // back. It is overwritten only on this RGB path.
                this._gainInfo = gain.GetScanGainInfo(_lastInfoList.ScanBdProp);

                // The MG status is switched off before MG mode is switched on. The return values
                // of these setup calls are not checked.
                this.SetMGStatue(false);

                this.SetMGModeStatueOpreation(true);
                this.SetGrayCoeffSwitchStatue(true);

                this.SetXbitState(true, 0);
                this.GetGammaBackUpInfo();
                this.SetSelfTestMode(TestMode.TestMode_MG_COLLECTION);

                // The RGB branch's result comes only from this last call, which sends three zero
                // bytes. A failure in any earlier step does not change the returned value.
                return this.SetScannerRGBColor(new byte[3]);
            }
            else
            {
                // Unlike the RGB branch, this branch selects TestMode_NULL as its self-test mode
                // and returns true whatever the calls before it do.
                this.GetGammaBackUpInfo();
                this.SetSenderConrection(ledDisplay, true);
                this.SetImageQualityEn3State(4);
                this.SetSelfTestMode(TestMode.TestMode_NULL);

                return true;
            }
        }


        /// <summary>
        /// 检测点MG采集
        /// </summary>
        /// <returns></returns>
        private bool MGCollection(int r, int g, int b, int elecCurrent, bool isRGB)
        {
            //设置电流增益
            this.SendChipCurrentGain(_lastInfoList.ScanBdProp, elecCurrent);

            //设置灰阶
            if (isRGB)
            {
                // Each 32-bit level is sent as two 2-byte little-endian halves, low half first.
                // For example, r = 0x00012345 gives {0x45, 0x23} with isLow true, then {0x01,
                // 0x00} with isLow false. Channel indexes 0, 1 and 2 carry r, g and b.
                this.Set18GrayScaleState(0, new byte[2] { (byte)r, (byte)(r >> 8) }, true);
                this.Set18GrayScaleState(0, new byte[2] { (byte)(r >> 16), (byte)(r >> 24) }, false);

                this.Set18GrayScaleState(1, new byte[2] { (byte)g, (byte)(g >> 8) }, true);
                this.Set18GrayScaleState(1, new byte[2] { (byte)(g >> 16), (byte)(g >> 24) }, false);

                this.Set18GrayScaleState(2, new byte[2] { (byte)b, (byte)(b >> 8) }, true);
                this.Set18GrayScaleState(2, new byte[2] { (byte)(b >> 16), (byte)(b >> 24) }, false);
            }
            else
            {
                // This is the same low/high split, sent through the white gray-scale command
                // instead of the per-colour one.
                this.Set18WhiteGrayScaleState(0, new byte[2] { (byte)r, (byte)(r >> 8) }, true);
                this.Set18WhiteGrayScaleState(0, new byte[2] { (byte)(r >> 16), (byte)(r >> 24) }, false);

                this.Set18WhiteGrayScaleState(1, new byte[2] { (byte)g, (byte)(g >> 8) }, true);
                this.Set18WhiteGrayScaleState(1, new byte[2] { (byte)(g >> 16), (byte)(g >> 24) }, false);

                this.Set18WhiteGrayScaleState(2, new byte[2] { (byte)b, (byte)(b >> 8) }, true);
                this.Set18WhiteGrayScaleState(2, new byte[2] { (byte)(b >> 16), (byte)(b >> 24) }, false);
            }

            // True is returned even if the current-gain or gray-scale calls fail, because none of
            // their results are checked.
            return true;
        }

        /// <summary>
        /// 设置18位白色灰阶
        /// </summary>
        /// <param name="colorType"></param>
        /// <param name="data"></param>
        /// <param name="isLow"></param>
        /// <returns></returns>
        private bool Set18WhiteGrayScaleState(int colorType, byte[] data, bool isLow)
        {
            // A null or empty payload is rejected before any request is built. No length upper
            // bound is checked here.
            if (data == null || data.Length < 1)
            {
                return false;
            }

            var strInfo = string.Empty;
            var ret = true;
            List<ScreenPortAddrInfo> screenAddr;
            // The address list comes from the currently selected display. An empty list means
            // there is nothing to send to, and the method reports failure.
            this.LEDDisplayInfoList[_curSelectScreenIndex].GetScreenPortAddrInfo(out screenAddr);
            if (screenAddr.Count < 1)
            {
                return false;
            }

            // One event serves every sender in turn. Each iteration waits for its own reply before
            // the next request is sent, so the event is signalled at most once per pass.
            var waitForMoudelInfo = new System.Threading.AutoResetEvent(false);
            for (int i = 0; i < screenAddr.Count; i++)
            {
                Nova.Message.Common.CompletePackageRequestEventHandler cHandle = null;
                // A new handler is made for each sender, but all of them write the same captured
                // `ret` and signal the same event.
                cHandle = (sender, e) =>
                {
                    if (e.Request.PackResult != Nova.Message.Common.PackageResults.Success ||
                        e.Request.CommResult != Nova.IO.Port.CommResults.Success ||
                        e.Request.AckCode != 0)
                    {
                        ret = false;
                        SystemLogCtrl.Info(String.Format("ImagequalityEdit >> SetWhiteGrayScaleState >> 白色打图或上传系数 Faild!!!!!e.Request.PackResult：{0}, e.Request.CommResult:{1}, e.Request.AckCode:{2}",
                            e.Request.PackResult, e.Request.CommResult, e.Request.AckCode));
                    }
                    else
                    {
                        ret = true;
                    }
                    waitForMoudelInfo.Set();
                };

                Nova.Message.Common.PackageRequestWriteData wData = null;
                // Each request targets one sender index and uses the port and scan-board broadcast
                // addresses, so it reaches every port behind that sender.
                wData = Nova.Equipment.Protocol.TGProtocol.TGProtocolParser.SetScanner18bitWhiteGrayScale(_selectedPortName,
                        screenAddr[i].SenderIndex,
                        SystemAddress.PORT_BROADCAST_ADDRESS,
                        SystemAddress.SCANBOARD_BROADCAST_ADDRESS,
                        CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT,
                        string.Empty,
                        false,
                        data,
                        colorType,
                        isLow,
                        null, cHandle
                    );

                // Senders are handled one at a time: send, then block until the reply or the 2 s
                // timeout.
                _serverProxy.SendRequestWriteData(wData);
                // A 2 s timeout is logged and returns false, so a reply that arrives late cannot
                // release the next sender's wait. The event is then left open for that reply.
                if (!waitForMoudelInfo.WaitOne(2000, false))
                {
                    SystemLogCtrl.Info("超时！");
                    return false;
                }
                else if (!ret)
                {
                    // The loop stops at the first sender whose reply reports a failure, so later
                    // senders receive nothing. Earlier senders keep the data already written.
                    return false;
                }
            }

            // The event is closed only when every sender has answered successfully. At that point
            // `ret` is still true from the last reply.
            waitForMoudelInfo.Close();
            return ret;
        }

        /// <summary>
        /// 退出MG设置模式
        /// </summary>
        /// <returns></returns>
        private bool ExitMGCollectionOp(ILEDDisplayInfo ledDisplay, bool isRgb)
        {
            // Gamma is sent first, whichever path is taken.
            this.SendGamma(256, true);
            if (isRgb)
            {
                var gain = new Nova.LCT.GigabitSystem.Files.GainOperation(_selectedPortName, _serverProxy,
                    LEDDisplayInfoList[_curSelectScreenIndex]);
                // This writes back the gain that the RGB branch of `PrepareMGCollection` stored.
                // If that branch never ran, `_gainInfo` holds whatever it held before.
                gain.SetGain(_lastInfoList.ScanBdProp, _gainInfo);

                this.SetMGModeStatueOpreation(false);
                this.SetSelfTestMode(TestMode.TestMode_NULL);
            }
            else
            {
                // The non-RGB path selects TestMode_MG_COLLECTION as its self-test mode, while the
                // RGB path selects TestMode_NULL. This is the reverse of what
                // `PrepareMGCollection` sets for each path.
                this.SetSenderHWScreen(ledDisplay, new byte[] { 0XA8, 0X00 });
                this.SetSenderConrection(ledDisplay, false);
                this.SetSelfTestMode(TestMode.TestMode_MG_COLLECTION);
            }


            // The result of every exit step is ignored, so the method reports success
            // unconditionally.
            return true;
        }
#endregion

#region MG上传

        /// <summary>
        /// 根据驱动芯片类型调整LUT0数据
        /// </summary>
        /// <param name="LUT0"></param>
        private byte[] GetLUT0(byte[] LUT0)
        {
            // A null table passes through unchanged and is returned as null.
            if (LUT0 != null)
            {
                // The null-conditional chain makes the comparison false if any link is null, so
                // the table is left as it is. Only the two listed chip types get the offset.
                if (_lastInfoList?.ScanBdProp?.StandardLedModuleProp?.DriverChipType == Nova.LCT.GigabitSystem.Common.ChipType.Chip_ICN2065
                 || _lastInfoList?.ScanBdProp?.StandardLedModuleProp?.DriverChipType == Nova.LCT.GigabitSystem.Common.ChipType.Chip_ICND2055)
                {
                    for (int i = 0; i < LUT0.Length; i++)
                    {
                        // The table is changed in place with byte wraparound: 200 + 128 = 328,
                        // which becomes 72. Applying this twice adds 256, which restores the
                        // original values.
                        LUT0[i] = (byte)(LUT0[i] + 128);
                    }
                }
            }

            // The returned reference is the caller's own array, now modified, not a copy.
            return LUT0;
        }

        /// <summary>
        /// 上传MG系数
        /// </summary>
        private bool UploadMGCoefs(byte[] LUT0, byte[] LUT1, byte[] LUT2, int compBase, int maxDataShiftBase, int maxBlendRatio)
        {
            // The `||` chain runs the tables, then the parameters, then the enable byte, and stops
            // at the first failure. Both parameters are cut to one byte (300 becomes 44). The
            // enable byte is 0xE0 + compBase, so compBase 3 gives 0xE3, and anything above 31
            // wraps (0xE0 + 0x30 = 0x110 becomes 0x10).
            if (!this.UploadLUTCoefs(LUT0, LUT1, LUT2) ||
                !this.UploadMGParms(new byte[2] { (byte)maxDataShiftBase, (byte)maxBlendRatio }) ||
                !this.UploadMGEnParms((byte)(0xE0 + compBase)))

            {
                return false;
            }
            byte[] colorInfo;
            // Colour-management data is read back and only byte 2 is replaced with 0x5. The other
            // bytes are written back unchanged; if the read fails, nothing is written back.
            if (!this.ReadColorManageCoefData(out colorInfo, 256, 1))
            {
                return false;
            }
            // `_haveMG` is set once the read-back succeeds, before the write and the saves are
            // done.
            _haveMG = true;
            colorInfo[2] = 0x5;
            this.SetColorManageCoefData(colorInfo);
            // The two saves run in this order. Their results, and the result of the
            // colour-management write, are not checked, so true follows any successful read.
            this.SaveToHardware(0x0D);
            this.SaveToHardware(0xA);
            return true;
        }


        /// <summary>
        /// 上传MG组合系数
        /// </summary>
        /// <param name="LUT0"></param>
        /// <param name="LUT1"></param>
        /// <param name="LUT2"></param>
        /// <returns></returns>
        private bool UploadLUTCoefs(byte[] LUT0, byte[] LUT1, byte[] LUT2)
        {
            var strInfo = string.Empty;
            var ret = true;
            List<ScreenPortAddrInfo> screenAddr;
            // The address list from the selected display drives the loop. An empty list returns
            // false before anything is sent.
            this.LEDDisplayInfoList[_curSelectScreenIndex].GetScreenPortAddrInfo(out screenAddr);
            if (screenAddr.Count < 1)
            {
                return false;
            }

            // Only the final request of the whole loop signals this event, so a single wait covers
            // the entire upload.
            var waitForMoudelInfo = new System.Threading.AutoResetEvent(false);
            for (int i = 0; i < screenAddr.Count; i++)
            {
                Nova.Message.Common.CompletePackageRequestEventHandler cHandle = null;
                // A handler is attached only for the last address. Replies to all earlier requests
                // are not observed.
                if (i == (screenAddr.Count - 1))
                {
                    cHandle = (sender, e) =>
                    {
                        if (e.Request.PackResult != Nova.Message.Common.PackageResults.Success ||
                            e.Request.CommResult != Nova.IO.Port.CommResults.Success ||
                            e.Request.AckCode != 0)
                        {
                            ret = false;
                            SystemLogCtrl.Info(String.Format("ImagequalityEdit >> UploadLUTCoefs >> MG系数下发失败 Faild!!!!!e.Request.PackResult：{0}, e.Request.CommResult:{1}, e.Request.AckCode:{2}",
                                e.Request.PackResult, e.Request.CommResult, e.Request.AckCode));
                        }
                        else
                        {
                            ret = true;
                        }

                        waitForMoudelInfo.Set();
                    };
                }

                // Each address receives three writes with no wait between them: LUT0 as table
                // index 0, LUT1 as index 1, and LUT2 as index 2. Unlike the white gray-scale
                // write, these use the entry's own port index.
                Nova.Message.Common.PackageRequestWriteData wData = Nova.Equipment.Protocol.TGProtocol.TGProtocolParser.SetScanner_MGCoefData(_selectedPortName,
                    screenAddr[i].SenderIndex,
                    screenAddr[i].PortIndex,
                    SystemAddress.SCANBOARD_BROADCAST_ADDRESS,
                    CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT,
                    string.Empty,
                    false,
                    LUT0,
                    0,
                    null, null
                    );

                _serverProxy.SendRequestWriteData(wData);


                wData = Nova.Equipment.Protocol.TGProtocol.TGProtocolParser.SetScanner_MGCoefData(_selectedPortName,
                     screenAddr[i].SenderIndex,
                     screenAddr[i].PortIndex,
                     SystemAddress.SCANBOARD_BROADCAST_ADDRESS,
                     CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT,
                     string.Empty,
                     false,
                     LUT1,
                     1,
                     null, null
                     );

                _serverProxy.SendRequestWriteData(wData);

                wData = Nova.Equipment.Protocol.TGProtocol.TGProtocolParser.SetScanner_MGCoefData(_selectedPortName,
                    screenAddr[i].SenderIndex,
                    screenAddr[i].PortIndex,
                    SystemAddress.SCANBOARD_BROADCAST_ADDRESS,
                    CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT,
                    string.Empty,
                    false,
                    LUT2,
                    2,
                    null, cHandle
                    );

                // Only this LUT2 write for the last entry carries `cHandle`, which is non-null
                // only on that iteration.
                _serverProxy.SendRequestWriteData(wData);


                // The wait happens after the final send, so all earlier requests have already been
                // queued by then.
                if (i == (screenAddr.Count - 1))
                {
                    // If no reply comes within 2 s, false is returned.
                    if (!waitForMoudelInfo.WaitOne(2000, false))
                    {
                        return false;
                    }
                    waitForMoudelInfo.Close();
                }
            }

            // The result reflects only the reply to the last LUT2 request. Failures in earlier
            // requests do not reach the caller.
            return ret;
        }

        /// <summary>
        /// 设置MG参数
        /// </summary>
        /// <returns></returns>
        private bool UploadMGParms(byte[] data)
        {
            var strInfo = string.Empty;
            var ret = true;
            List<ScreenPortAddrInfo> screenAddr;
            // This follows the same pattern as `UploadLUTCoefs`, but with one request per address.
            // `UploadMGCoefs` passes a 2-byte payload: the max data shift base, then the max blend
            // ratio.
            this.LEDDisplayInfoList[_curSelectScreenIndex].GetScreenPortAddrInfo(out screenAddr);
            if (screenAddr.Count < 1)
            {
                return false;
            }

            var waitForMoudelInfo = new System.Threading.AutoResetEvent(false);
            for (int i = 0; i < screenAddr.Count; i++)
            {
                Nova.Message.Common.CompletePackageRequestEventHandler cHandle = null;
                // Only the last address's request gets a completion handler, so `ret` depends on
                // that single reply.
                if (i == (screenAddr.Count - 1))
                {
                    cHandle = (sender, e) =>
                    {
                        if (e.Request.PackResult != Nova.Message.Common.PackageResults.Success ||
                            e.Request.CommResult != Nova.IO.Port.CommResults.Success ||
                            e.Request.AckCode != 0)
                        {
                            ret = false;
                            SystemLogCtrl.Info(String.Format("ImagequalityEdit >> UploadLUTCoefs >> MG系数下发失败 Faild!!!!!e.Request.PackResult：{0}, e.Request.CommResult:{1}, e.Request.AckCode:{2}",
                                e.Request.PackResult, e.Request.CommResult, e.Request.AckCode));
                        }
                        else
                        {
                            ret = true;
                        }

                        waitForMoudelInfo.Set();
                    };
                }

                // The same payload array is passed to the request for every address.
                Nova.Message.Common.PackageRequestWriteData wData = Nova.Equipment.Protocol.TGProtocol.TGProtocolParser.SetScanner_MGParmData(_selectedPortName,
                    screenAddr[i].SenderIndex,
                    screenAddr[i].PortIndex,
                    SystemAddress.SCANBOARD_BROADCAST_ADDRESS,
                    CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT,
                    string.Empty,
                    false,
                    data,
                    null, cHandle
                    );

                _serverProxy.SendRequestWriteData(wData);

                if (i == (screenAddr.Count - 1))
                {
                    // The wait here is longer, 10 s, than the 2 s used for the table and enable
                    // uploads. A timeout returns false.
                    if (!waitForMoudelInfo.WaitOne(10000, false))
                    {
                        return false;
                    }
                    waitForMoudelInfo.Close();
                }
            }

            // `ret` starts true and only the last reply can change it.
            return ret;
        }

        /// <summary>
        /// 设置MG使能参数
        /// </summary>
        /// <returns></returns>
        private bool UploadMGEnParms(byte data)
        {
            var strInfo = string.Empty;
            var ret = true;
            List<ScreenPortAddrInfo> screenAddr;
            this.LEDDisplayInfoList[_curSelectScreenIndex].GetScreenPortAddrInfo(out screenAddr);
            // An empty address list returns false before any enable byte is sent.
            if (screenAddr.Count < 1)
            {
                return false;
            }

            var waitForMoudelInfo = new System.Threading.AutoResetEvent(false);
            for (int i = 0; i < screenAddr.Count; i++)
            {
                Nova.Message.Common.CompletePackageRequestEventHandler cHandle = null;
                // As with the other uploads, only the final address gets a handler that signals
                // the event.
                if (i == (screenAddr.Count - 1))
                {
                    cHandle = (sender, e) =>
                    {
                        if (e.Request.PackResult != Nova.Message.Common.PackageResults.Success ||
                            e.Request.CommResult != Nova.IO.Port.CommResults.Success ||
                            e.Request.AckCode != 0)
                        {
                            ret = false;
                            SystemLogCtrl.Info(String.Format("ImagequalityEdit >> UploadMGEnParms >> MG开关系数下发失败 Faild!!!!!e.Request.PackResult：{0}, e.Request.CommResult:{1}, e.Request.AckCode:{2}",
                                e.Request.PackResult, e.Request.CommResult, e.Request.AckCode));
                        }
                        else
                        {
                            ret = true;
                        }

                        waitForMoudelInfo.Set();
                    };
                }

                // `UploadMGEnParms` receives the single enable byte built in `UploadMGCoefs` (0xE0
                // + compBase) and sends it to each address in turn.
                Nova.Message.Common.PackageRequestWriteData wData = Nova.Equipment.Protocol.TGProtocol.TGProtocolParser.SetScanner_MGEnParmData(_selectedPortName,
                    screenAddr[i].SenderIndex,
                    screenAddr[i].PortIndex,
                    SystemAddress.SCANBOARD_BROADCAST_ADDRESS,
                    CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT,
                    string.Empty,
                    false,
                    data,
                    null, cHandle
                    );

                _serverProxy.SendRequestWriteData(wData);

                if (i == (screenAddr.Count - 1))
                {
                    // A 2 s wait runs once, after all enable requests have been sent.
                    if (!waitForMoudelInfo.WaitOne(2000, false))
                    {
                        return false;
                    }
                    waitForMoudelInfo.Close();
                }
            }

            return ret;
        }
#endregion

#region MG读取

        /// <summary>
        /// Reads table 0 from the first address only, into a fixed 256-byte buffer. On every
        /// failure path the buffer stays all zero.
        /// </summary>
        private bool GetloadLUT0Coefs(out byte[] data)
        {
            // The output size is fixed here whatever the reply length. A 200-byte reply leaves
            // bytes 200 to 255 at zero; a longer reply is cut to 256.
            data = new byte[256];
            byte[] da = null;
            var strInfo = string.Empty;
            var ret = true;
            List<ScreenPortAddrInfo> screenAddr;
            this.LEDDisplayInfoList[_curSelectScreenIndex].GetScreenPortAddrInfo(out screenAddr);
            if (screenAddr.Count < 1)
            {
                return false;
            }

            var waitForMoudelInfo = new System.Threading.AutoResetEvent(false);

            // Only the first sender and port are queried, on the assumption that every address
            // holds the same table. The argument after the empty string selects table 0.
            Nova.Message.Common.PackageRequestReadData requestParming = Nova.Equipment.Protocol.TGProtocol.TGProtocolParser.ReadMGCoefData(_selectedPortName,
                   screenAddr[0].SenderIndex,
                   screenAddr[0].PortIndex,
                   0,
                   CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT,
                   string.Empty, 0, null,
                   (sender, e) =>
                   {
                       if (e.Request.PackResult != Nova.Message.Common.PackageResults.Success ||
                           e.Request.CommResult != Nova.IO.Port.CommResults.Success ||
                           e.Request.AckCode != 0)
                       {
                           ret = false;
                       }
                       else
                       {
                           // The reply payload is kept only on success. An error reply leaves `da`
                           // null and `ret` false.
                           da = ((Nova.Message.Common.PackageRequestReadData)e.Request).Data;
                       }
                       waitForMoudelInfo.Set();
                   }
               );
            _serverProxy.SendRequestReadData(requestParming);

            // If this times out, false is returned and data stays all zero.
            if (!waitForMoudelInfo.WaitOne(2000, false))
            {
                return false;
            }
            waitForMoudelInfo.Close();

            // Copying at most the shorter length keeps the fixed output size whatever the device
            // returns.
            if (da != null)
            {
                Array.Copy(da, 0, data, 0, Math.Min(da.Length, data.Length));
            }

            return ret;
        }

        /// <summary>
        /// Reads table 1 from the first address into a 6144-byte buffer, waiting up to 10 s.
        /// Shorter replies leave the tail zero, and longer ones are cut.
        /// </summary>
        private bool GetloadLUT1Coefs(out byte[] data)
        {
            data = new byte[6144];
            byte[] da = null;
            var strInfo = string.Empty;
            var ret = true;
            List<ScreenPortAddrInfo> screenAddr;
            this.LEDDisplayInfoList[_curSelectScreenIndex].GetScreenPortAddrInfo(out screenAddr);
            if (screenAddr.Count < 1)
            {
                return false;
            }

            var waitForMoudelInfo = new System.Threading.AutoResetEvent(false);
            Nova.Message.Common.PackageRequestReadData requestParming = Nova.Equipment.Protocol.TGProtocol.TGProtocolParser.ReadMGCoefData(_selectedPortName,
                   screenAddr[0].SenderIndex,
                   screenAddr[0].PortIndex,
                   0,
                   CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT,
                   string.Empty, 1, null,
                   (sender, e) =>
                   {
                       if (e.Request.PackResult != Nova.Message.Common.PackageResults.Success ||
                           e.Request.CommResult != Nova.IO.Port.CommResults.Success ||
                           e.Request.AckCode != 0)
                       {
                           ret = false;
                       }
                       else
                       {
                           da = ((Nova.Message.Common.PackageRequestReadData)e.Request).Data;
                       }
                       waitForMoudelInfo.Set();
                   }
               );
            _serverProxy.SendRequestReadData(requestParming);

            // A 10 s timeout applies here. A timeout returns false with the buffer still all zero.
            if (!waitForMoudelInfo.WaitOne(10000, false))
            {
                return false;
            }
            waitForMoudelInfo.Close();

            if (da != null)
            {
                Array.Copy(da, 0, data, 0, Math.Min(da.Length, data.Length));
            }

            return ret;
        }

        /// <summary>
        /// Reads table 2 from the first address into a 7680-byte buffer with a 10 s wait. It has
        /// the same zero-fill and truncation rules as tables 0 and 1.
        /// </summary>
        private bool GetloadLUT2Coefs(out byte[] data)
        {
            // The 7680-byte size is fixed regardless of the reply. Bytes beyond the reply length
            // remain zero.
            data = new byte[7680];
            byte[] da = null;
            var strInfo = string.Empty;
            var ret = true;
            List<ScreenPortAddrInfo> screenAddr;
            this.LEDDisplayInfoList[_curSelectScreenIndex].GetScreenPortAddrInfo(out screenAddr);
            if (screenAddr.Count < 1)
            {
                return false;
            }

            var waitForMoudelInfo = new System.Threading.AutoResetEvent(false);
            Nova.Message.Common.PackageRequestReadData requestParming = Nova.Equipment.Protocol.TGProtocol.TGProtocolParser.ReadMGCoefData(_selectedPortName,
                   screenAddr[0].SenderIndex,
                   screenAddr[0].PortIndex,
                   0,
                   CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT,
                   string.Empty, 2, null,
                   (sender, e) =>
                   {
                       if (e.Request.PackResult != Nova.Message.Common.PackageResults.Success ||
                           e.Request.CommResult != Nova.IO.Port.CommResults.Success ||
                           e.Request.AckCode != 0)
                       {
                           ret = false;
                       }
                       else
                       {
                           da = ((Nova.Message.Common.PackageRequestReadData)e.Request).Data;
                       }
                       waitForMoudelInfo.Set();
                   }
               );
            _serverProxy.SendRequestReadData(requestParming);

            if (!waitForMoudelInfo.WaitOne(10000, false))
            {
                return false;
            }
            waitForMoudelInfo.Close();

            if (da != null)
            {
                Array.Copy(da, 0, data, 0, Math.Min(da.Length, data.Length));
            }

            return ret;
        }

        /// <summary>
        /// 读取MG相关参数
        /// </summary>
        /// <param name="data0"></param>
        /// <param name="data1"></param>
        /// <returns></returns>
        private bool ReadMGParms(out byte data0, out byte data1)
        {
            // Both outputs start at zero, so a timeout, an empty address list or an error reply
            // returns them as 0.
            data0 = 0;
            data1 = 0;
            byte[] da = null;
            var strInfo = string.Empty;
            var ret = true;
            List<ScreenPortAddrInfo> screenAddr;
            this.LEDDisplayInfoList[_curSelectScreenIndex].GetScreenPortAddrInfo(out screenAddr);
            if (screenAddr.Count < 1)
            {
                return false;
            }

            var waitForMoudelInfo = new System.Threading.AutoResetEvent(false);

            Nova.Message.Common.PackageRequestReadData requestParming = Nova.Equipment.Protocol.TGProtocol.TGProtocolParser.ReadMGParmData(_selectedPortName,
                screenAddr[0].SenderIndex,
                screenAddr[0].PortIndex,
                0,
                CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT,
                string.Empty,
                null,
                (sender, e) =>
                {
                    if (e.Request.PackResult != Nova.Message.Common.PackageResults.Success ||
                        e.Request.CommResult != Nova.IO.Port.CommResults.Success ||
                        e.Request.AckCode != 0)
                    {
                        ret = false;
                        SystemLogCtrl.Info(String.Format("ImagequalityEditFunction >> ReadAdjustMatrixAndEnable >> 读取颜色管理开关状态失败 Faild!!!!!e.Request.PackResult：{0}, e.Request.CommResult:{1}, e.Request.AckCode:{2}",
                            e.Request.PackResult, e.Request.CommResult, e.Request.AckCode));
                    }
                    else
                    {
                        da = ((Nova.Message.Common.PackageRequestReadData)e.Request).Data;
                    }
                    waitForMoudelInfo.Set();
                }
            );
            _serverProxy.SendRequestReadData(requestParming);

            if (!waitForMoudelInfo.WaitOne(2000, false))
            {
                return false;
            }
            waitForMoudelInfo.Close();

            // At least two bytes are needed. A 1-byte successful reply leaves both outputs at 0
            // but still returns true.
            if (da != null && da.Length > 1)
            {
               
                    data0 = da[0];
                    data1 = da[1];
                
            }

            return ret;
        }
        /// <summary>
        /// 读取MG使能参数
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private bool ReadMGParmsEn(out byte data)
        {
            // The enable byte starts at zero and keeps that value on any failure path.
            data = 0;
            byte[] da = null;
            var strInfo = string.Empty;
            var ret = true;
            List<ScreenPortAddrInfo> screenAddr;
            this.LEDDisplayInfoList[_curSelectScreenIndex].GetScreenPortAddrInfo(out screenAddr);
            if (screenAddr.Count < 1)
            {
                return false;
            }

            var waitForMoudelInfo = new System.Threading.AutoResetEvent(false);
            // Only the first sender and port are queried. The result is taken to stand for the
            // whole screen.
            Nova.Message.Common.PackageRequestReadData requestParming = Nova.Equipment.Protocol.TGProtocol.TGProtocolParser.ReadMGEnParmData(_selectedPortName,
                screenAddr[0].SenderIndex,
                screenAddr[0].PortIndex,
                0,
                CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT,
                string.Empty,
                null,
                (sender, e) =>
                {
                    if (e.Request.PackResult != Nova.Message.Common.PackageResults.Success ||
                        e.Request.CommResult != Nova.IO.Port.CommResults.Success ||
                        e.Request.AckCode != 0)
                    {
                        ret = false;
                        SystemLogCtrl.Info(String.Format("ImagequalityEditFunction >> ReadAdjustMatrixAndEnable >> 读取颜色管理开关状态失败 Faild!!!!!e.Request.PackResult：{0}, e.Request.CommResult:{1}, e.Request.AckCode:{2}",
                            e.Request.PackResult, e.Request.CommResult, e.Request.AckCode));
                    }
                    else
                    {
                        da = ((Nova.Message.Common.PackageRequestReadData)e.Request).Data;

                    }
                    waitForMoudelInfo.Set();
                }
            );
            _serverProxy.SendRequestReadData(requestParming);

            if (!waitForMoudelInfo.WaitOne(2000, false))
            {
                return false;
            }
            waitForMoudelInfo.Close();

            // On an empty reply, data stays 0 and the method still returns true.
            if (da != null && da.Length > 0)
            {
                data = da[0];
            }

            return ret;
        }
#endregion

#region mg模式设置与退出
        /// <summary>
        /// MG模式开启
        /// </summary>
        /// <param name="isopen"></param>
        /// <returns></returns>
        private bool SetMGModeStatueOpreation(bool isopen)
        {
            var strInfo = string.Empty;
            var ret = true;
            // A null display list is rejected before it is indexed. The other methods in this file
            // index the list without that check.
            if (this.LEDDisplayInfoList == null)
            {
                return false;
            }
            List<ScreenPortAddrInfo> screenAddr;
            this.LEDDisplayInfoList[_curSelectScreenIndex].GetScreenPortAddrInfo(out screenAddr);
            // An empty address list produces a localized message for the user and a log entry
            // before returning false.
            if (screenAddr.Count < 1)
            {
                strInfo = GetLanguageInfo("ScreenListisNull", "屏体列表为空");
                this.UpdateRecv(strInfo);
                SystemLogCtrl.Info("获取屏体信息失败！");
                return false;
            }
            var waitForMoudelInfo = new System.Threading.AutoResetEvent(false);
            // The same six-byte payload is sent to every address. Only byte 5 changes: 0x10 when
            // opening and 0x00 when closing.
            byte[] sendData = { 0xB5, 0x00, 0x00, 0x02, 0x0F, 0X10 };
            if (!isopen)
            {
                sendData[5] = 0x00;
            }

            for (int i = 0; i < screenAddr.Count; i++)
            {
                Nova.Message.Common.CompletePackageRequestEventHandler cHandle = null;
                // Only the last address gets a handler, so the returned result reflects only its
                // reply.
                if (i == (screenAddr.Count - 1))
                {
                    cHandle = (sender, e) =>
                    {
                        if (e.Request.PackResult != Nova.Message.Common.PackageResults.Success ||
                            e.Request.CommResult != Nova.IO.Port.CommResults.Success ||
                            e.Request.AckCode != 0)
                        {
                            ret = false;
                            SystemLogCtrl.Info(String.Format("ImagequalityEdit >> SetMGStatue >> MG开关设置失败 Faild!!!!!e.Request.PackResult：{0}, e.Request.CommResult:{1}, e.Request.AckCode:{2}",
                                e.Request.PackResult, e.Request.CommResult, e.Request.AckCode));
                        }
                        else
                        {
                            ret = true;
                        }

                        waitForMoudelInfo.Set();
                    };
                }

                var wData = Nova.Equipment.Protocol.TGProtocol.TGProtocolParser.SetMaskOpreation(_selectedPortName,
                   screenAddr[i].SenderIndex,
                   screenAddr[i].PortIndex,
                   SystemAddress.SCANBOARD_BROADCAST_ADDRESS,
                   CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT,
                   string.Empty,
                   sendData, false, null, cHandle);
                _serverProxy.SendRequestWriteData(wData);

                if (i == (screenAddr.Count - 1))
                {
                    // The single 2 s wait covers the last request. A timeout returns false, and
                    // the requests already sent are not undone.
                    if (!waitForMoudelInfo.WaitOne(2000, false))
                    {
                        return false;
                    }
                    waitForMoudelInfo.Close();
                }

            }
            return ret;
        }
    }
    #endregion
}
