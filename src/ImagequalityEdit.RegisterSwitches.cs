/*
 * Reads and writes receiving-card register settings for the currently selected screen by sending
 * request packages through _serverProxy on _selectedPortName. Each setter takes the sender/port
 * list of the screen at _curSelectScreenIndex and sends one broadcast write per pair. Only the
 * last pair's request carries a completion handler, which sets an AutoResetEvent that the calling
 * thread blocks on. Each reader picks one live card with GetAliveScan, sends a single read and
 * blocks the same way, so every method here holds its caller until the reply or the timeout.
 * Failures are written to SystemLogCtrl, and empty screen lists are also shown through UpdateRecv.
 */
using Nova.Control;
using Nova.Equipment.Protocol.TGProtocol;
using Nova.IO.Port;
using Nova.LCT.GigabitSystem.ChipDataClass.ChipCommonData;
using Nova.LCT.GigabitSystem.ChipMaker;
using Nova.LCT.GigabitSystem.Common;
using Nova.LCT.GigabitSystem.DataClass;
using Nova.LCT.GigabitSystem.Log;
using Nova.LCT.GigabitSystem.PollingScannerRegister;
using Nova.LCT.Message.Client;
using Nova.LCT.Monitor.Client;
using Nova.Message.Common;
using Nova.Resource.Language;
using NovaCommunicationProxyClient;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
namespace ImagequalityEngine
{
    public partial class ImagequalityEdit : Form
    {
        /// <summary>
        /// Writes the same data buffer to every sender/port pair of the selected screen at the
        /// scan-board broadcast address and reports only the last pair's reply. Requests before the
        /// last carry no handler, so their outcome is not seen here. Returns false when the screen
        /// has no port entries, the last reply fails or it arrives late.
        /// </summary>
        private bool SetMagnitudes(byte[] data)
        {
            string mess = string.Empty;
            var res = true;
            List<ScreenPortAddrInfo> ScreenInfo;
            // GetScreenPortAddrInfo fills ScreenInfo through an out parameter; an empty list stops
            // the method before any request is sent, after showing a localized message and writing
            // a log entry.
            LEDDisplayInfoList[_curSelectScreenIndex].GetScreenPortAddrInfo(out ScreenInfo);
            if (ScreenInfo.Count < 1)
            {
                mess = GetLanguageInfo("ScreenListisNull", "屏体列表为空");
                UpdateRecv(mess);
                SystemLogCtrl.Info("设置接收卡自测试画面RGB失败！");
                return false;
            }
            // The event starts unsignaled and only the last request's handler sets it, so the wait
            // below blocks until that reply arrives or the timeout runs out.
            AutoResetEvent waitForMoudelInfo = new AutoResetEvent(false);
            for (int i = 0; i < ScreenInfo.Count; i++)
            {
                CompletePackageRequestEventHandler comHandler = null;
                // Example: with three port entries, i runs 0, 1, 2 and only i == 2 gets a handler;
                // the first two requests are sent without any completion callback.
                if (i == ScreenInfo.Count - 1)
                {
                    comHandler = (object sender, CompletePackageRequestEventArgs e) =>
                    {
                        // A reply counts as success only when packing, communication and the
                        // acknowledgement code all succeed; any one of them failing sets res to
                        // false.
                        if (e.Request.PackResult != PackageResults.Success || e.Request.CommResult != CommResults.Success || e.Request.AckCode != (byte)AckCode.ACK)
                        {
                            res = false;
                            SystemLogCtrl.Info($"ImagequalityEdit >> SetMagnitudes >> 精细灰度权重下发失败 Faild!!!!!e.Request.PackResult：{e.Request.PackResult}, e.Request.CommResult:{e.Request.CommResult}, e.Request.AckCode:{e.Request.AckCode}");
                        }
                        else res = true;
                        // The event is set on both branches, so the waiting caller is released on
                        // failure as well as on success.
                        waitForMoudelInfo.Set();
                    };
                }
                PackageRequestWriteData req = TGProtocolParser.SetMagnitudes(_selectedPortName, ScreenInfo[i].SenderIndex,
                        ScreenInfo[i].PortIndex, SystemAddress.SCANBOARD_BROADCAST_ADDRESS,
                        CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT, "SetGrayScaleState",
                        false, data, null, comHandler);
                _serverProxy.SendRequestWriteData(req);
                // The wait comes after the last send inside the loop, so the method cannot return
                // before the final reply or the timeout.
                if (i == ScreenInfo.Count - 1)
                {
                    // A reply that does not come within 2000 ms ends the write with false.
                    if (!waitForMoudelInfo.WaitOne(2000, false))
                    {
                        return false;
                    }
                }
            }
            // Reaching this line means the handler has already run, so res holds the outcome of
            // the last reply.
            return res;
        }
        /// <summary>
        /// Reads lenth bytes (9 by default) from one live receiving card of the selected screen and
        /// copies them into da. da is allocated first, so every return hands back an array of lenth
        /// bytes; on the early-failure and timeout paths it stays all zeros.
        /// </summary>
        private bool ReadScannerMagnitudes(out byte[] da, int lenth = 9)
        {          
            bool res = true;
            da = new byte[lenth];
            byte[] data = new byte[lenth];
            // GetAliveScan supplies the sender, port and scanner of a card to read; null means
            // none was found, and the method returns false with da zeroed.
            PollingScannerRegisterAccessor.PackInfo Aliveinfo = GetAliveScan(_ledDisplayInfoList[_curSelectScreenIndex]);
            if (null == Aliveinfo)
            {
                SystemLogCtrl.Info("获取活动状态接收卡失败");
                return false;
            }
            AutoResetEvent locker = new AutoResetEvent(false);
            PackageRequestReadData req = TGProtocolParser.ReadMagnitudes(_selectedPortName, Aliveinfo.Sender, Aliveinfo.Port,
                              Aliveinfo.Scanner, CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT, "", null,
                              (object sender, CompletePackageRequestEventArgs e) =>
                              {
                                  // On a failed reply data keeps the zeroed buffer allocated
                                  // above, so the copy below still runs and da stays zero while
                                  // res is false.
                                  if (e.Request.PackResult != PackageResults.Success ||
                                  e.Request.CommResult != CommResults.Success ||
                                  e.Request.AckCode != (byte)AckCode.ACK)
                                  {
                                      SystemLogCtrl.Info($"ImagequalityEditFunction >> ReadAdjustMatrixAndEnable >> 读取颜色管理系数失败 Faild!!!!!e.Request.PackResult：{e.Request.PackResult}, e.Request.CommResult:{e.Request.CommResult}, e.Request.AckCode:{e.Request.AckCode}");
                                      res = false;
                                  }
                                  else
                                      data = (e.Request as PackageRequestReadData)?.Data;
                                  locker.Set();
                              });
            _serverProxy.SendRequestReadData(req);
            // A reply slower than 2000 ms returns false with da all zeros, before a late reply can
            // fill data.
            if (!locker.WaitOne(2000, false))
            {
                return false;
            }
            Array.Copy(data, 0, da, 0, lenth);
            return res;
        }

        /// <summary>
        /// Asks every sender/port pair of the selected screen to store its parameters to SPI flash,
        /// passing data as the command value, then waits for the last pair to finish. It returns
        /// nothing and returns early only when the display list is null or the screen index is
        /// negative.
        /// </summary>
        private void SaveToHardware(byte data)
        {
            if (LEDDisplayInfoList == null || _curSelectScreenIndex < 0)
            {
                return;
            }

            string mess = string.Empty;
            List<ScreenPortAddrInfo> ScreenInfo;
            LEDDisplayInfoList[_curSelectScreenIndex].GetScreenPortAddrInfo(out ScreenInfo);
            // An empty port list is shown and logged but does not end the method; the loop below
            // then runs zero times and nothing is sent.
            if (ScreenInfo.Count < 1)
            {
                mess = GetLanguageInfo("ScreenListisNull", "屏体列表为空");
                UpdateRecv(mess);
                SystemLogCtrl.Info("获取屏体信息失败！");
            }
            AutoResetEvent waitForMoudelInfo = new AutoResetEvent(false);
            for (int i = 0; i < ScreenInfo.Count; i++)
            {
                CompletePackageRequestEventHandler comHandler = null;
                if (i == ScreenInfo.Count - 1)
                {
                    // On success this handler does not release the caller directly: it starts a
                    // polling task, and the event is set only when that polling completes. A
                    // failed reply sets the event at once.
                    comHandler = (object sender, CompletePackageRequestEventArgs e) =>
                     {
                         if (e.Request.PackResult != PackageResults.Success || e.Request.CommResult != CommResults.Success || e.Request.AckCode != (byte)AckCode.ACK)
                         {
                             SystemLogCtrl.Info($"保存系数到Flash失败 Faild!!!!!e.Request.PackResult：{e.Request.PackResult}, e.Request.CommResult:{e.Request.CommResult}, e.Request.AckCode:{e.Request.AckCode}");
                             waitForMoudelInfo.Set();
                             return;
                         }
                         // Polling runs on its own task, so the completion callback returns at
                         // once while scanner states are checked.
                         Task.Factory.StartNew(() =>
                         {
                             PollingScannerRegisterAccessor scannerAccess = new PollingScannerRegisterAccessor(_serverProxy);
                             // CheckOneScreenScannerState polls the cards of the selected screen
                             // with the numeric arguments passed as they stand. Any result other
                             // than SCU_ACK is only logged, and the event is set in both cases.
                             scannerAccess.CheckOneScreenScannerState(_selectedPortName, 0, 200,
                                         500, _ledDisplayInfoList
                             [_curSelectScreenIndex]).Then((checkResult) =>
                             {
                                 if (checkResult != CheckResult.SCU_ACK)
                                 {
                                     SystemLogCtrl.Info($"保存系数到Flash轮询返回失败");
                                 }
                                 waitForMoudelInfo.Set();
                             });
                         });
                     };
                }
                PackageRequestWriteData req = TGProtocolParser.SetParameterStore2SpiFlash(_selectedPortName, ScreenInfo[i].SenderIndex,
                        ScreenInfo[i].PortIndex, SystemAddress.SCANBOARD_BROADCAST_ADDRESS,
                        CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT, "SetGrayScaleState",
                        false, data, null, comHandler);
                _serverProxy.SendRequestWriteData(req);
                if (i == ScreenInfo.Count - 1)
                {
                    // The long wait covers both the flash write and the polling. Its result is not
                    // checked, so after 100000 ms the method carries on either way.
                    waitForMoudelInfo.WaitOne(100000, false);
                    // When data is 0 an extra CustomTransform.Delay(3000, 6) follows the wait,
                    // again blocking the caller; its arguments pass through unchanged.
                    if (data == 0)
                    {
                        CustomTransform.Delay(3000, 6);
                    }
                }
            }
        }

        /// <summary>
        /// Broadcasts an on/off flag as one byte to every sender/port pair of the selected screen
        /// and waits on the last pair's reply. Returns false for a null or empty display list, an
        /// empty port list, a failed last reply or a reply later than 2000 ms.
        /// </summary>
        private bool SetGrayCoeffSwitchStatue(bool isopen)
        {
            string mess = string.Empty;
            bool res = true;

            // A null or empty display list returns false before the list is indexed below.
            if (LEDDisplayInfoList == null || LEDDisplayInfoList.Count < 1)
            {
                return false;
            }
            List<ScreenPortAddrInfo> ScreenInfo;
            LEDDisplayInfoList[_curSelectScreenIndex].GetScreenPortAddrInfo(out ScreenInfo);
            if (ScreenInfo.Count < 1)
            {
                mess = GetLanguageInfo("ScreenListisNull", "屏体列表为空");
                UpdateRecv(mess);
                SystemLogCtrl.Info("获取屏体信息失败！");
                return false;
            }
            AutoResetEvent waitForMoudelInfo = new AutoResetEvent(false);
            // true is sent as byte 3 and false as byte 0; these are the only two values this
            // method writes.
            byte isopenbyte = 0;
            if (isopen)
            {
                isopenbyte = 3;
            }
            for (int i = 0; i < ScreenInfo.Count; i++)
            {
                CompletePackageRequestEventHandler comHandler = null;
                if (i == ScreenInfo.Count - 1)
                {
                    comHandler = (object sender, CompletePackageRequestEventArgs e) =>
                    {
                        if (e.Request.PackResult != PackageResults.Success || e.Request.CommResult != CommResults.Success || e.Request.AckCode != (byte)AckCode.ACK)
                        {
                            res = false;
                            SystemLogCtrl.Info($"ImagequalityEdit >> SetGrayCoeffSwitchStatue >> 精细灰度开关设置失败 Faild!!!!!e.Request.PackResult：{e.Request.PackResult}, e.Request.CommResult:{e.Request.CommResult}, e.Request.AckCode:{e.Request.AckCode}");
                        }
                        else res = true;
                        waitForMoudelInfo.Set();
                    };
                }
                PackageRequestWriteData req = TGProtocolParser.SetGrayCoefficientEN(_selectedPortName, ScreenInfo[i].SenderIndex,
                        ScreenInfo[i].PortIndex, SystemAddress.SCANBOARD_BROADCAST_ADDRESS,
                        CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT, "SetGrayScaleState",
                        isopenbyte, false, null, comHandler);
                _serverProxy.SendRequestWriteData(req);
                if (i == ScreenInfo.Count - 1)
                {
                    // A reply that does not come within 2000 ms ends the write with false.
                    if (!waitForMoudelInfo.WaitOne(2000, false))
                    {
                        return false;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Reads the flag byte from one live card and returns the first byte of the reply. It
        /// returns 0 when no live card is found, the reply fails or no reply arrives in time, so a
        /// 0 result cannot tell a cleared flag from a failed read.
        /// </summary>
        private byte ReadGrayCoeffSwitchStatue()
        {
            string mess = string.Empty;
            byte res = 0;
            PollingScannerRegisterAccessor.PackInfo Aliveinfo = GetAliveScan(_ledDisplayInfoList[_curSelectScreenIndex]);
            if (null == Aliveinfo)
            {
                SystemLogCtrl.Info("获取活动状态接收卡失败");
                return res;
            }
            AutoResetEvent waitForMoudelInfo = new AutoResetEvent(false);
            // The constant 254 and the live card's sender, port and scanner are passed to
            // GetGrayCoefficientEN as they stand.
            PackageRequestReadData req = TGProtocolParser.GetGrayCoefficientEN(_selectedPortName, (byte)254, Aliveinfo.Sender, Aliveinfo.Port,
                Aliveinfo.Scanner, CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT, "", null,
                (object sender, CompletePackageRequestEventArgs e) =>
                 {
                     if (e.Request.PackResult != PackageResults.Success ||
                         e.Request.CommResult != CommResults.Success ||
                         e.Request.AckCode != (byte)AckCode.ACK)
                     {
                         res = 0;
                         SystemLogCtrl.Info($"ImagequalityEditFunction >> ReadXbitSwitchStatue >> 读取xbit开关状态失败 Faild!!!!!e.Request.PackResult：{e.Request.PackResult}, e.Request.CommResult:{e.Request.CommResult}, e.Request.AckCode:{e.Request.AckCode}");
                     }
                     else
                     {
                         // On success the result is the first byte of the reply's data.
                         byte[] data = (e.Request as PackageRequestReadData)?.Data;
                         res = data[0];
                     }
                     waitForMoudelInfo.Set();
                 });
            _serverProxy.SendRequestReadData(req);
            // The wait result is ignored: after 2000 ms the method returns whatever res holds,
            // which is still 0 unless the handler has already run.
            waitForMoudelInfo.WaitOne(2000, false);
            return res;
        }

        /// <summary>
        /// Broadcasts the enable flag through SetScanner18BitEnable to every sender/port pair and
        /// reports the last pair's reply. Returns false when the display list is null, the screen
        /// index is negative, the port list is empty, the last reply fails or it arrives later than
        /// 2000 ms.
        /// </summary>
        private bool Set18bitSwitchStatue(bool enable)
        {
            string mess = string.Empty;
            var res = true;
            if (LEDDisplayInfoList == null || _curSelectScreenIndex < 0)
            {
                return false;
            }
            List<ScreenPortAddrInfo> ScreenInfo;
            LEDDisplayInfoList[_curSelectScreenIndex].GetScreenPortAddrInfo(out ScreenInfo);
            if (ScreenInfo.Count < 1)
            {
                mess = GetLanguageInfo("ScreenListisNull", "屏体列表为空");
                UpdateRecv(mess);
                SystemLogCtrl.Info("获取屏体信息失败！");
                return false;
            }
            AutoResetEvent waitForMoudelInfo = new AutoResetEvent(false);
            for (int i = 0; i < ScreenInfo.Count; i++)
            {
                CompletePackageRequestEventHandler comHandler = null;
                if (i == ScreenInfo.Count - 1)
                {
                    comHandler = (object sender, CompletePackageRequestEventArgs e) =>
                    {
                        if (e.Request.PackResult != PackageResults.Success ||
                            e.Request.CommResult != CommResults.Success ||
                            e.Request.AckCode != (byte)AckCode.ACK)
                        {
                            res = false;
                            SystemLogCtrl.Info($"ImagequalityEditFunction >> SetXbitSwitchStatue >> 设置xbit开关状态失败 Faild!!!!!e.Request.PackResult：{e.Request.PackResult}, e.Request.CommResult:{e.Request.CommResult}, e.Request.AckCode:{e.Request.AckCode}");
                        }
                        else res = true;
                        waitForMoudelInfo.Set();
                    };
                }
                PackageRequestWriteData req = TGProtocolParser.SetScanner18BitEnable(_selectedPortName, ScreenInfo[i].SenderIndex,
                        ScreenInfo[i].PortIndex, SystemAddress.SCANBOARD_BROADCAST_ADDRESS,
                        CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT, "",
                        false, enable, null, comHandler);
                _serverProxy.SendRequestWriteData(req);
                if (i == ScreenInfo.Count - 1)
                {
                    // A reply that does not come within 2000 ms ends the write with false.
                    if (!waitForMoudelInfo.WaitOne(2000, false))
                    {
                        return false;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// For each sender/port pair sends two broadcast writes: first a one-byte gray-bit value
        /// derived from the chip type and gray depth, then the data byte through
        /// SetScannerxBitEnable. Only the last pair's enable write carries a handler, so the result
        /// reflects that reply alone; the same early returns as the other setters apply.
        /// </summary>
        private bool SetXbitSwitchStatue(byte data)
        {
            string mess = string.Empty;
            var res = true;
            if (LEDDisplayInfoList == null || _curSelectScreenIndex < 0)
            {
                return false;
            }
            List<ScreenPortAddrInfo> ScreenInfo;
            LEDDisplayInfoList[_curSelectScreenIndex].GetScreenPortAddrInfo(out ScreenInfo);
            if (ScreenInfo.Count < 1)
            {
                mess = GetLanguageInfo("ScreenListisNull", "屏体列表为空");
                UpdateRecv(mess);
                SystemLogCtrl.Info("获取屏体信息失败！");
                return false;
            }
            AutoResetEvent waitForMoudelInfo = new AutoResetEvent(false);
            for (int i = 0; i < ScreenInfo.Count; i++)
            {
                CompletePackageRequestEventHandler comHandler = null;
                if (i == ScreenInfo.Count - 1)
                {
                    comHandler = (object sender, CompletePackageRequestEventArgs e) =>
                    {
                        if (e.Request.PackResult != PackageResults.Success ||
                            e.Request.CommResult != CommResults.Success ||
                            e.Request.AckCode != (byte)AckCode.ACK)
                        {
                            res = false;
                            SystemLogCtrl.Info($"ImagequalityEditFunction >> SetXbitSwitchStatue >> 设置xbit开关状态失败 Faild!!!!!e.Request.PackResult：{e.Request.PackResult}, e.Request.CommResult:{e.Request.CommResult}, e.Request.AckCode:{e.Request.AckCode}");
                        }
                        else res = true;
                        waitForMoudelInfo.Set();
                    };
                }

                // proper is a working copy of the last scan-board properties, so the capability
                // updates below change the copy and leave _lastInfoList as it was.
                ScanBoardProperty proper = new ScanBoardProperty();
                _lastInfoList.ScanBdProp.CopyTo(proper);

                // If a chip description exists for the driver chip, its capability object updates
                // proper with the sender field rate; if none exists, the capability factory fills
                // proper by reference from the sender properties. Either way, proper.GrayDepth
                // read below comes from the updated copy.
                ChipInfoBase chipInfo = ChipDataMaker.GetChipInfo(proper.StandardLedModuleProp.DriverChipType);
                if (chipInfo != null)
                {
                    if (chipInfo.ScanBdCap != null)
                    {
                        chipInfo.ScanBdCap.UpdateParameters(proper, _senderProp.FieldRate);
                    }
                }
                else
                {
                    ScanBoardCapabilityFactory.GetScanBoardCapability(ref proper, _senderProp);
                }
                // The chip type is read again from _lastInfoList, with ChipType.Unknown kept when
                // any link in the chain is null.
                ChipType curChipType = ChipType.Unknown;
                if (_lastInfoList?.ScanBdProp?.StandardLedModuleProp?.DriverChipType != null)
                {
                    curChipType = _lastInfoList.ScanBdProp.StandardLedModuleProp.DriverChipType;
                }
                byte grayBit = CustomTransform.GetChipGrayBit(curChipType, proper.GrayDepth);  //根据芯片类型设置电机1.8bit下面8bit数据

                // The gray-bit write has no completion handler, so its result is never checked; it
                // is sent before the enable write for the same pair.
                PackageRequestWriteData grayBitReq = TGProtocolParser.SetScannerxBit1d9(_selectedPortName, ScreenInfo[i].SenderIndex,
                    ScreenInfo[i].PortIndex, SystemAddress.SCANBOARD_BROADCAST_ADDRESS, 
                    CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT, "",
                    false, new byte[] { grayBit }, null, null);
                _serverProxy.SendRequestWriteData(grayBitReq);
                PackageRequestWriteData req = TGProtocolParser.SetScannerxBitEnable(_selectedPortName, ScreenInfo[i].SenderIndex,
                        ScreenInfo[i].PortIndex, SystemAddress.SCANBOARD_BROADCAST_ADDRESS,
                        CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT, "",
                        false, data, null, comHandler);
                _serverProxy.SendRequestWriteData(req);
                if (i == ScreenInfo.Count - 1)
                {
                    // A reply that does not come within 2000 ms ends the write with false.
                    if (!waitForMoudelInfo.WaitOne(2000, false))
                    {
                        return false;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Reads the enable byte from one live card through ReadScanner18BitEnable and returns the
        /// first byte of the reply. 0 comes back when no live card is found, the reply fails, the
        /// data is null or the 2000 ms wait runs out.
        /// </summary>
        private byte ReadXbitSwitchStatue()
        {
            string mess = string.Empty;
            byte res = 0;
            PollingScannerRegisterAccessor.PackInfo Aliveinfo = GetAliveScan(_ledDisplayInfoList[_curSelectScreenIndex]);
            if (null == Aliveinfo)
            {
                SystemLogCtrl.Info("获取活动状态接收卡失败");
                return res;
            }
            AutoResetEvent waitForMoudelInfo = new AutoResetEvent(false);
            PackageRequestReadData req = TGProtocolParser.ReadScanner18BitEnable(_selectedPortName, Aliveinfo.Sender, Aliveinfo.Port,
                Aliveinfo.Scanner, CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT, "", null,
                (object sender, CompletePackageRequestEventArgs e) =>
                {
                    if (e.Request.PackResult != PackageResults.Success ||
                        e.Request.CommResult != CommResults.Success ||
                        e.Request.AckCode != (byte)AckCode.ACK)
                    {
                        res = 0;
                        SystemLogCtrl.Info($"ImagequalityEditFunction >> ReadXbitSwitchStatue >> 读取xbit开关状态失败 Faild!!!!!e.Request.PackResult：{e.Request.PackResult}, e.Request.CommResult:{e.Request.CommResult}, e.Request.AckCode:{e.Request.AckCode}");
                    }
                    else
                    {
                        byte[] data = (e.Request as PackageRequestReadData)?.Data;
                        if (data != null)
                        {
                            res = data[0];
                        }
                    }
                    waitForMoudelInfo.Set();
                });
            _serverProxy.SendRequestReadData(req);
            // As in the other readers, a timeout is not checked and simply leaves res at its last
            // value.
            waitForMoudelInfo.WaitOne(2000, false);
            return res;
        }

        /// <summary>
        /// Broadcasts the data buffer through SetScannerxBit1d8 to every sender/port pair of the
        /// selected screen and reports the last pair's reply. Returns false when the port list is
        /// empty, the last reply fails or it arrives later than 2000 ms.
        /// </summary>
        private bool SetScannerxBit1d8(byte[] data)
        {
            string mess = string.Empty;
            var res = true;
            List<ScreenPortAddrInfo> ScreenInfo;
            LEDDisplayInfoList[_curSelectScreenIndex].GetScreenPortAddrInfo(out ScreenInfo);
            if (ScreenInfo.Count < 1)
            {
                mess = GetLanguageInfo("ScreenListisNull", "屏体列表为空");
                UpdateRecv(mess);
                SystemLogCtrl.Info("获取屏体信息失败！");
                return false;
            }
            AutoResetEvent waitForMoudelInfo = new AutoResetEvent(false);
            for (int i = 0; i < ScreenInfo.Count; i++)
            {
                CompletePackageRequestEventHandler comHandler = null;
                if (i == ScreenInfo.Count - 1)
                {
                    comHandler = (object sender, CompletePackageRequestEventArgs e) =>
                    {
                        if (e.Request.PackResult != PackageResults.Success ||
                            e.Request.CommResult != CommResults.Success ||
                            e.Request.AckCode != (byte)AckCode.ACK)
                        {
                            res = false;
                            SystemLogCtrl.Info($"ImagequalityEditFunction >> SetScannerxBit1d7 >> 设置xbit开关状态失败 Faild!!!!!e.Request.PackResult：{e.Request.PackResult}, e.Request.CommResult:{e.Request.CommResult}, e.Request.AckCode:{e.Request.AckCode}");
                        }
                        else res = true;
                        waitForMoudelInfo.Set();
                    };
                }
                PackageRequestWriteData req = TGProtocolParser.SetScannerxBit1d8(_selectedPortName, ScreenInfo[i].SenderIndex,
                        ScreenInfo[i].PortIndex, SystemAddress.SCANBOARD_BROADCAST_ADDRESS,
                        CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT, "",
                        false, data, null, comHandler);
                _serverProxy.SendRequestWriteData(req);
                if (i == ScreenInfo.Count - 1)
                {
                    // A reply that does not come within 2000 ms ends the write with false.
                    if (!waitForMoudelInfo.WaitOne(2000, false))
                    {
                        return false;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Reads one parameter package from a live card, requesting 512 bytes, and returns the byte
        /// at offset 402 of the reply. It returns 0 when no live card is found, the reply fails,
        /// the data is null or no reply arrives within 2000 ms.
        /// </summary>
        private byte ReadGammaType()
        {
            string mess = string.Empty;
            byte res = 0;
            PollingScannerRegisterAccessor.PackInfo Aliveinfo = GetAliveScan(_ledDisplayInfoList[_curSelectScreenIndex]);
            if (null == Aliveinfo)
            {
                SystemLogCtrl.Info("获取活动状态接收卡失败");
                return res;
            }
            AutoResetEvent waitForMoudelInfo = new AutoResetEvent(false);
            PackageRequestReadData req = TGProtocolParser.ReadOnePackageSBParameters(_selectedPortName, Aliveinfo.Sender, Aliveinfo.Port,
                Aliveinfo.Scanner, CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT, "", 512, null,
                (object sender, CompletePackageRequestEventArgs e) =>
                {
                    if (e.Request.PackResult != PackageResults.Success ||
                        e.Request.CommResult != CommResults.Success ||
                        e.Request.AckCode != (byte)AckCode.ACK)
                    {
                        res = 0;
                    }
                    else
                    {
                        byte[] data = (e.Request as PackageRequestReadData)?.Data;
                        if (data != null)
                        {
                            // Only the byte at offset 402 is used; the rest of the package is
                            // discarded.
                            res = data[402];
                        }
                    }
                    waitForMoudelInfo.Set();
                });
            _serverProxy.SendRequestReadData(req);
            // The timeout is not checked here either, so a late reply leaves the result at 0.
            waitForMoudelInfo.WaitOne(2000, false);
            return res;
        }
    }
}
