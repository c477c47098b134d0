/*
 * Pushes gamma tables, gray depth, color-matrix settings, coefficients and a mask switch to the
 * receiving cards of the screen at _curSelectScreenIndex, and reads back gray-depth and
 * matrix-enable bytes. Each request is built by TGProtocolParser for a sender and port taken from
 * that screen's port address list, then sent through _serverProxy on _selectedPortName. Replies
 * come back on a callback that stores a captured result and sets an AutoResetEvent, which the
 * caller waits on for at most 2 s. Set18BitGamma generates and writes six gamma files, downloads
 * them port by port, and then calls SetGrayBit(18). The form-thread helpers marshal dialog and
 * message-box calls through Invoke when called from another thread.
 */
using Nova.Equipment.Protocol;
using TGProtocol = Nova.Equipment.Protocol.TGProtocol;
using Nova.LCT.GigabitSystem.Common;
using Nova.LCT.GigabitSystem.DataClass;
using Nova.LCT.GigabitSystem.Files;
using Nova.LCT.GigabitSystem.Log;
using Nova.LCT.GigabitSystem.PollingScannerRegister;
using Nova.LCT.GigabitSystem.UI;
using Nova.LCT.Message.Client;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;



namespace ImagequalityEngine
{
    public partial class ImagequalityEdit : Form
    {
        #region Gamma

        /// <summary>
        /// Builds an 18-bit gamma curve, writes it to the temporary gamma files, sends them to
        /// every port of the selected screen, and then sets the gray depth to 18. Nothing is sent
        /// when there is no display list or no selected screen.
        /// </summary>
        private void Set18BitGamma()
        {
            // A negative index means no screen is selected; the index is also used below without a
            // range check against the list size.
            if (LEDDisplayInfoList == null || _curSelectScreenIndex < 0)
            {
                return;
            }

            int[] inputgamma;
            // For the one driver chip type checked here, the curve comes from the chip-specific
            // table generator; for any other chip, or when that generator reports failure, the
            // generic curve with the same fixed arguments is used instead.
            if (_lastInfoList?.ScanBdProp?.StandardLedModuleProp?.DriverChipType == ChipType.Chip_ICN2053)
            {
                var bIsSuccess = GammaFileCreator.Generate2053GammaTable(
                    _lastInfoList?.ScanBdProp, out inputgamma, true, HDEnableMode.Enable18Bit);
                if (!bIsSuccess)
                {
                    // Fallback when the chip-specific table cannot be built. The arguments pair
                    // bit depth 18 with 262143, which is 2^18 − 1, the largest 18-bit value.
                    GammaFileCreator.CountGammaCurve(
                         out inputgamma, 2.8f, 18, 1d, false, false,
                         LowGrayQueryMode.Normal, GrayRealizeType.Hardware, 262143, 256);
                }
            }
            else
            {
                // Other chips use the same generic 18-bit curve as the fallback above, so both
                // branches leave inputgamma filled before the string and tables are built.
                GammaFileCreator.CountGammaCurve(
                    out inputgamma, 2.8f, 18, 1d, false, false,
                    LowGrayQueryMode.Normal, GrayRealizeType.Hardware, 262143, 256);
            }
            //根据实际的屏体色深18设置gamma文件
            var inputgammastring = "";
            // Joins the curve into one comma-separated string for the log. For example, values {0,
            // 1, 3} become "0,1,3"; the empty-string test only matters for the first element,
            // since a number never prints as empty. An empty curve logs an empty list.
            for (var index = 0; index < inputgamma.Length; index++)
            {
                if (inputgammastring == "")
                {
                    inputgammastring = inputgamma[index].ToString();
                }
                else
                {
                    inputgammastring = inputgammastring + "," + inputgamma[index].ToString();
                }
            }
            SystemLogCtrl.Info("18bit 标准gamma:" + inputgammastring);
            //生成gamma表和扩展gamma表
            var gammaTable = GetGammaTable(inputgamma);
            // The base table and the extended table are both derived from the same curve; they are
            // written to separate files and sent as separate paths.
            var extendGammaTable = GetExtendGammaTable(inputgamma);
            //生成Gamma文件
            var gammaFilePath = ConstValue.TEMP_GAMMA_FILE;
            var gammaFileGreenPath = ConstValue.TEMP_GREEN_GAMMA_FILE;
            var gammaFileBluePath = ConstValue.TEMP_BLUE_GAMMA_FILE;
            var extendGammaFilePath = ConstValue.TEMP_EXTEND_GAMMA_FILE;
            var extendGammaFilePathGreen = ConstValue.TEMP_EXTEND_GREEN_GAMMA_FILE;
            var extendGammaFilePathBlue = ConstValue.TEMP_EXTEND_BLUE_GAMMA_FILE;
            //写入gamma文件，完成后下载Gamma文件
            GammaFileCreator.WriteGammaTable(gammaFilePath, gammaTable, true);
            // Each write passes true for the last argument, as the red file write above does, so
            // all six files are produced the same way before any port is contacted.
            GammaFileCreator.WriteGammaTable(gammaFileGreenPath, gammaTable, true);
            GammaFileCreator.WriteGammaTable(gammaFileBluePath, gammaTable, true);
            GammaFileCreator.WriteGammaTable(extendGammaFilePath, extendGammaTable, true);
            GammaFileCreator.WriteGammaTable(extendGammaFilePathGreen, extendGammaTable, true);
            GammaFileCreator.WriteGammaTable(extendGammaFilePathBlue, extendGammaTable, true);

            // The port list is filled from the selected screen; each entry supplies the sender and
            // port used for one download.
            List<ScreenPortAddrInfo> portAddrInfoList;
            LEDDisplayInfoList[_curSelectScreenIndex].GetScreenPortAddrInfo(out portAddrInfoList);
            // Only the final port's download asks for a reply acknowledgment, so earlier ports are
            // sent without waiting on their result.
            bool bGetReplyAckCode = false;
            for (var portAddrListIndex = 0; portAddrListIndex < portAddrInfoList.Count; portAddrListIndex++)
            {
                // Marks the last iteration; with a single port, that port is both first and last
                // and gets the acknowledgment flag.
                if (portAddrListIndex == portAddrInfoList.Count - 1)
                {
                    bGetReplyAckCode = true;
                }

                // The object array holds key names with their values followed by the six file
                // paths in the order red, extended red, green, extended green, blue, extended
                // blue.
                SendGammaToPort(bGetReplyAckCode, _selectedPortName, portAddrInfoList[portAddrListIndex], true, new object[] { "SetGamma_GammaValue", (byte)28, "SetGamma_GammaTableR", gammaFilePath, extendGammaFilePath,gammaFileGreenPath ,extendGammaFilePathGreen,gammaFileBluePath,extendGammaFilePathBlue});
            }
            // Runs after all ports have been sent the gamma files, so the gray-depth change
            // reaches the cards after the tables.
            SetGrayBit(18);
        }

        /// <summary>
        /// Reads one byte through the first live receiving card found for the selected screen. The
        /// byte is returned as is on success; 0 is returned when no live card is found, the reply
        /// fails, or the wait times out, so 0 cannot tell failure from a real zero.
        /// </summary>
        private byte ReadGrayBitStatue()
        {
            var tag = string.Empty;
            byte ret = 0;
            // GetAliveScan picks the card to query; a null result means no card answered and
            // nothing is sent.
            var aliveScan = GetAliveScan(_ledDisplayInfoList[_curSelectScreenIndex]);
            if (aliveScan == null)
            {
                SystemLogCtrl.Info("获取活动状态接收卡失败");
                return ret;
            }
            // The callback runs when the reply arrives and sets this event, which the calling
            // thread waits on below; ret is written inside the callback before Set, so the read
            // after WaitOne sees it.
            var waitForMoudelInfo = new AutoResetEvent(false);
            var request = TGProtocol.TGProtocolParser.ReadGrayBit(
                                _selectedPortName,
                                aliveScan.Sender,
                                aliveScan.Port,
                                aliveScan.Scanner,
                                 CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT,
                                 tag,
                                 null,
                                 (sender, e) =>
                                 {
                                     // A reply counts as good only when packing, communication and
                                     // the acknowledgment code (0x00) all succeed.
                                     if (e.Request.PackResult != Nova.Message.Common.PackageResults.Success || e.Request.CommResult != Nova.IO.Port.CommResults.Success || e.Request.AckCode != 0x00)
                                     {
                                         ret = 0;
                                         SystemLogCtrl.Info($@"ImagequalityEditFunction >> ReadXbitSwitchStatue >> 读取xbit开关状态失败 Faild!!!!!e.Request.PackResult：{e.Request.PackResult}, e.Request.CommResult:{e.Request.CommResult}, e.Request.AckCode:{e.Request.AckCode}");
                                     }
                                     else
                                     {
                                         var readData = (e.Request as Nova.Message.Common.PackageRequestReadData)?.Data;
                                         // The first data byte is the result; any further bytes in
                                         // the reply are ignored.
                                         ret = readData[0];
                                     }
                                     waitForMoudelInfo.Set();
                                 });
            // The request is queued here and the method blocks on the event until the callback
            // fires or 2 s pass.
            _serverProxy.SendRequestReadData(request);
            // The wait is capped at 2 s; on timeout 0 is returned. The event is then left open,
            // since a callback that fires later still sets it.
            if (!waitForMoudelInfo.WaitOne(2000, false))
            {
                return 0;
            }
            waitForMoudelInfo.Close();
            return ret;
        }

        /// <summary>
        /// Reads the matrix-and-enable byte through the first port only. The feature counts as
        /// enabled only when that byte is 0x04 or 0x14. Any other value, a failed reply, or no
        /// reply within 2 s gives false.
        /// </summary>
        private bool ReadAdjustMatrixAndEnable()
        {
            var tag = string.Empty;
            // Starts true but is overwritten by the callback whenever a reply arrives; a timeout
            // returns false without reading it.
            bool ret = true;
            List<ScreenPortAddrInfo> portAddrInfoList;
            LEDDisplayInfoList[_curSelectScreenIndex].GetScreenPortAddrInfo(out portAddrInfoList);
            // An empty port list is reported to the UI through UpdateRecv and logged, and nothing
            // is sent.
            if (portAddrInfoList.Count < 1)
            {
                var strmsg = GetLanguageInfo("ScreenListisNull", "屏体列表为空");
                UpdateRecv(strmsg);
                SystemLogCtrl.Info("获取屏体信息失败！");
                return false;
            }
            var waitForMoudelInfo = new AutoResetEvent(false);
            // Unlike the write methods, which use the broadcast scanner address, this read targets
            // scanner address 0x0000 on the first port's sender and port.
            var request = TGProtocol.TGProtocolParser.ReadAdjustMatrixAndEnable(
                                 _selectedPortName,
                                 portAddrInfoList[0].SenderIndex, portAddrInfoList[0].PortIndex,
                                 0x0000,
                                 CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT,
                                 tag,
                                 null,
                                 (sender, e) =>
                                 {
                                     if (e.Request.PackResult != Nova.Message.Common.PackageResults.Success || e.Request.CommResult != Nova.IO.Port.CommResults.Success || e.Request.AckCode != 0x00)
                                     {
                                         ret = false;
                                         SystemLogCtrl.Info($@"ImagequalityEditFunction >> ReadAdjustMatrixAndEnable >> 读取颜色管理开关状态失败 Faild!!!!!e.Request.PackResult：{e.Request.PackResult}, e.Request.CommResult:{e.Request.CommResult}, e.Request.AckCode:{e.Request.AckCode}");
                                     }
                                     else
                                     {
                                         var readData = (e.Request as Nova.Message.Common.PackageRequestReadData)?.Data;
                                         // Two byte values count as enabled. For example, 0x04
                                         // gives true, while 0x05 or 0x00 gives false.
                                         if (readData[0] == (byte)0x04 || readData[0] == (byte)0x14)
                                         {

                                         ret = true;
                                             }
                                         else {
                                             ret = false;
                                         }
                                       
                                     }
                                     waitForMoudelInfo.Set();
                                 });
            _serverProxy.SendRequestReadData(request);
            // Same 2 s cap as the other reads; the event is closed only on the success path.
            if (!waitForMoudelInfo.WaitOne(2000, false))
            {
                return false;
            }
            waitForMoudelInfo.Close();
            return ret;
        }

        /// <summary>
        /// Sends the enable flag to every port in turn and waits up to 2 s for each reply. The
        /// first failed or missing reply stops the loop and returns false.
        /// </summary>
        private bool SetColorAdjustMatrixAndEnableNew(bool enable)
        {
            var tag = string.Empty;
            // Reset by each port's callback, so after a full loop it holds the last port's
            // outcome, which is true whenever the loop finishes.
            bool ret = true;
            List<ScreenPortAddrInfo> portAddrInfoList;
            LEDDisplayInfoList[_curSelectScreenIndex].GetScreenPortAddrInfo(out portAddrInfoList);
            if (portAddrInfoList.Count < 1)
            {
                var strmsg = GetLanguageInfo("ScreenListisNull", "屏体列表为空");
                UpdateRecv(strmsg);
                SystemLogCtrl.Info("获取屏体信息失败！");
                return false;
            }
            // One AutoResetEvent is shared by all ports. A timeout ends the loop, so a late reply
            // from that port cannot signal the wait for the next port.
            var waitForMoudelInfo = new AutoResetEvent(false);
            // Ports are handled one at a time: send, wait, check, and only then move to the next
            // port.
            for (var i = 0; i < portAddrInfoList.Count; i++)
            {
                // A new callback is made for each port, but all of them write the same captured
                // ret and signal the same event.
                var callback = new Nova.Message.Common.CompletePackageRequestEventHandler(
                                                          (sender, e) =>
                                                          {
                                                              // Any failing field sets ret to false and logs the
                                                              // three result codes; success resets ret to true for
                                                              // this port.
                                                              if (e.Request.PackResult != Nova.Message.Common.PackageResults.Success || e.Request.CommResult != Nova.IO.Port.CommResults.Success || e.Request.AckCode != 0x00)
                                                              {
                                                                  ret = false;
                                                                  SystemLogCtrl.Info($@"ImagequalityEditFunction >> ReadAdjustMatrixAndEnable >> 设置颜色管理开关状态失败 Faild!!!!!e.Request.PackResult：{e.Request.PackResult}, e.Request.CommResult:{e.Request.CommResult}, e.Request.AckCode:{e.Request.AckCode}");
                                                              }
                                                              else
                                                              {
                                                                  ret = true;
                                                              }
                                                              waitForMoudelInfo.Set();
                                                          });
                // Each request goes to the port's sender and port with the scanner broadcast
                // address, so every card behind that port is addressed in one write; the enable
                // flag is the payload.
                var request = TGProtocol.TGProtocolParser.SetColorAdjustMatrixAndEnableNew(
                                 _selectedPortName,
                                 portAddrInfoList[i].SenderIndex, portAddrInfoList[i].PortIndex, SystemAddress.SCANBOARD_BROADCAST_ADDRESS,
                                 CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT,
                                 tag,
                                 false,
                                 enable,
                                 null,
                                 callback);
                _serverProxy.SendRequestWriteData(request);
                // A timeout is logged and stops the loop like a failed reply; the remaining ports
                // are not written.
                if (!waitForMoudelInfo.WaitOne(2000, false))
                {
                    SystemLogCtrl.Info("设置颜色管理开关状态超时！");
                    return false;
                }
                else
                {
                    // A received but failed reply ends the method at once with false; ports after
                    // it are not written.
                    if (!ret)
                    {
                        return false;
                    }
                }
            }
            waitForMoudelInfo.Close();
            return ret;
        }

        /// <summary>
        /// Works like SetColorAdjustMatrixAndEnableNew, except that it sends a data byte instead of
        /// an enable flag. It stops at the first failed reply or timeout.
        /// </summary>
        private bool SetColorAdjustMatrixAndDataNew(byte data)
        {
            var tag = string.Empty;
            // Follows the same send, wait and stop-on-failure sequence per port as the enable
            // method, with ret holding the outcome of the most recent reply.
            bool ret = true;
            List<ScreenPortAddrInfo> portAddrInfoList;
            LEDDisplayInfoList[_curSelectScreenIndex].GetScreenPortAddrInfo(out portAddrInfoList);
            if (portAddrInfoList.Count < 1)
            {
                var strmsg = GetLanguageInfo("ScreenListisNull", "屏体列表为空");
                UpdateRecv(strmsg);
                SystemLogCtrl.Info("获取屏体信息失败！");
                return false;
            }
            var waitForMoudelInfo = new AutoResetEvent(false);
            for (var i = 0; i < portAddrInfoList.Count; i++)
            {
                var callback = new Nova.Message.Common.CompletePackageRequestEventHandler(
                                                          (sender, e) =>
                                                          {
                                                              if (e.Request.PackResult != Nova.Message.Common.PackageResults.Success || e.Request.CommResult != Nova.IO.Port.CommResults.Success || e.Request.AckCode != 0x00)
                                                              {
                                                                  ret = false;
                                                                  SystemLogCtrl.Info($@"ImagequalityEditFunction >> ReadAdjustMatrixAndEnable >> 设置颜色管理开关状态失败 Faild!!!!!e.Request.PackResult：{e.Request.PackResult}, e.Request.CommResult:{e.Request.CommResult}, e.Request.AckCode:{e.Request.AckCode}");
                                                              }
                                                              else
                                                              {
                                                                  ret = true;
                                                              }
                                                              waitForMoudelInfo.Set();
                                                          });
                // The byte from the caller is sent unchanged to every port with the scanner
                // broadcast address.
                var request = TGProtocol.TGProtocolParser.SetColorAdjustMatrixAndDataNew(
                                 _selectedPortName,
                                 portAddrInfoList[i].SenderIndex, portAddrInfoList[i].PortIndex, SystemAddress.SCANBOARD_BROADCAST_ADDRESS,
                                 CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT,
                                 tag,
                                 false,
                                 data,
                                 null,
                                 callback);
                _serverProxy.SendRequestWriteData(request);
                if (!waitForMoudelInfo.WaitOne(2000, false))
                {
                    SystemLogCtrl.Info("设置颜色管理开关状态超时！");
                    return false;
                }
                else
                {
                    // Stops at the first failed reply, so with three ports and a failure on the
                    // second, the third is never written.
                    if (!ret)
                    {
                        return false;
                    }
                }
            }
            waitForMoudelInfo.Close();
            return ret;
        }

        /// <summary>
        /// Writes the matrix type to every port, but only the last port gets a callback and a wait.
        /// The return value reflects just that final reply, and is false if the 2 s wait times
        /// out.
        /// </summary>
        private bool SetColorAdjustMatrixType(int index)
        {
            // As in the other write methods, the selected screen index is used without a range
            // check, so the caller must have a valid screen selected.
            var tag = string.Empty;
            bool ret = true;
            List<ScreenPortAddrInfo> portAddrInfoList;
            LEDDisplayInfoList[_curSelectScreenIndex].GetScreenPortAddrInfo(out portAddrInfoList);
            if (portAddrInfoList.Count < 1)
            {
                var strmsg = GetLanguageInfo("ScreenListisNull", "屏体列表为空");
                UpdateRecv(strmsg);
                SystemLogCtrl.Info("获取屏体信息失败！");
                return false;
            }
            var waitForMoudelInfo = new AutoResetEvent(false);

            // The int is cast to one byte, so only its low 8 bits are sent; for example, 3 stays 3
            // and 257 becomes 1.
            byte[] data = new byte[1] { (byte)index };
            for (var i = 0; i < portAddrInfoList.Count; i++)
            {
                // Ports before the last are sent with a null callback, so their results are
                // neither logged nor checked.
                Nova.Message.Common.CompletePackageRequestEventHandler callback = null;
                // With a single port, that port is also the last and gets the callback and the
                // wait.
                if (i == portAddrInfoList.Count - 1)
                {
                    callback = new Nova.Message.Common.CompletePackageRequestEventHandler(
                                                              (sender, e) =>
                                                              {
                                                                  if (e.Request.PackResult != Nova.Message.Common.PackageResults.Success || e.Request.CommResult != Nova.IO.Port.CommResults.Success || e.Request.AckCode != 0x00)
                                                                  {
                                                                      ret = false;
                                                                      SystemLogCtrl.Info($@"ImagequalityEditFunction >> SetColorAdjustMatrixType >> 查看色域效果失败 Faild!!!!!e.Request.PackResult：{e.Request.PackResult}, e.Request.CommResult:{e.Request.CommResult}, e.Request.AckCode:{e.Request.AckCode}");
                                                                  }
                                                                  else
                                                                  {
                                                                      ret = true;
                                                                  }
                                                                  waitForMoudelInfo.Set();
                                                              });
                }

                var request = TGProtocol.TGProtocolParser.SetColorAdjustMatrixType(
                                 _selectedPortName,
                                 portAddrInfoList[i].SenderIndex, portAddrInfoList[i].PortIndex, SystemAddress.SCANBOARD_BROADCAST_ADDRESS,
                                 CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT,
                                 tag,
                                 false,
                                 data,
                                 null,
                                 callback);
                _serverProxy.SendRequestWriteData(request);
                // The wait happens only after the final send, so the earlier writes are queued
                // without blocking.
                if (i == portAddrInfoList.Count - 1)
                {
                    if (!waitForMoudelInfo.WaitOne(2000, false))
                    {
                        return false;
                    }
                    waitForMoudelInfo.Close();
                }
            }
            // True here means the last port's reply succeeded; failures on earlier ports do not
            // affect it.
            return ret;
        }

        /// <summary>
        /// Rebuilds the gamma values from the saved red channel bytes only; null is returned when
        /// no red backup exists.
        /// </summary>
        private int[] GetGammaData()
        {
            // The extended red bytes may still be null; GetGammaArray then treats the high bytes
            // as zero.
            if (_scanBoardGammaBackUp.RedGamma == null)
            {
                return null;
            }

            return GetGammaArray(_scanBoardGammaBackUp.RedGamma, _scanBoardGammaBackUp.ExtendRedGamma);
        }

        /// <summary>
        /// Combines two byte arrays into one int per pair of positions: low bytes give bits 0–15
        /// and high bytes bits 16–31. A null low array gives 256 zeros; a null high array makes
        /// every value 16-bit.
        /// </summary>
        private int[] GetGammaArray(byte[] gammaLowBytes, byte[] gammaHighBytes)
        {
            var retData = new int[256];
            if (gammaLowBytes == null)
            {
                return retData;
            }
            if (gammaHighBytes == null)
            {
                retData = new int[gammaLowBytes.Length];
                gammaHighBytes = new byte[gammaLowBytes.Length];
            }
            // Two bytes of each array make one value, so 512 low bytes give 256 entries.
            retData = new int[gammaLowBytes.Length / 2];
            var j = 0;
            // The loop reads positions i and i + 1 and then skips past both, so the low array is
            // consumed in pairs.
            for (var i = 0; i < gammaLowBytes.Length; i++)
            {
                // Bytes are little-endian within each pair. For example, low {0x34, 0x12} with
                // high {0x01, 0x00} gives 0x00011234 = 70196; with zero high bytes it gives 0x1234
                // = 4660.
                retData[j] = (gammaHighBytes[i + 1] << 24) + (gammaHighBytes[i] << 16) + (gammaLowBytes[i + 1] << 8) + gammaLowBytes[i];
                // Together with the loop's own increment this advances i by 2 per value, while j
                // advances by 1.
                i++;
                j++;
            }
            return retData;
        }

        /// <summary>
        /// Writes the gray depth to every port of the selected screen and returns nothing; a failed
        /// reply on the last port is only logged.
        /// </summary>
        private void SetGrayBit(int graybit)
        {
            string strmsg = string.Empty;
            // A null display list returns without any message, unlike the empty-port case below.
            if (LEDDisplayInfoList == null)
            {
                return;
            }
            List<ScreenPortAddrInfo> portaddrinfolist;
            LEDDisplayInfoList[_curSelectScreenIndex].GetScreenPortAddrInfo(out portaddrinfolist);
            // An empty port list is reported and logged but does not return; the loop below then
            // runs zero times, so nothing is sent.
            if (portaddrinfolist.Count < 1)
            {
                strmsg = GetLanguageInfo("ScreenListisNull", "屏体列表为空");
                UpdateRecv(strmsg);
                SystemLogCtrl.Info("获取屏体信息失败！");

            }
            var waitForMoudelInfo = new AutoResetEvent(false);
            // Every port gets the same gray-depth value through the broadcast scanner address.
            for (var i = 0; i < portaddrinfolist.Count; i++)
            {
                Nova.Message.Common.CompletePackageRequestEventHandler callback = null;
                // Only the last port's request carries a callback, so it is the only reply that is
                // logged or waited for.
                if (i == portaddrinfolist.Count - 1)
                {
                    callback = new Nova.Message.Common.CompletePackageRequestEventHandler(
                                                              (sender, e) =>
                                                              {
                                                                  // On failure only a log entry is written; there is
                                                                  // no result flag, so callers cannot see the outcome.
                                                                  if (e.Request.PackResult != Nova.Message.Common.PackageResults.Success || e.Request.CommResult != Nova.IO.Port.CommResults.Success || e.Request.AckCode != 0x00)
                                                                  {
                                                                      SystemLogCtrl.Info($@"ImagequalityEditFunction >>SetGrayBit >> 设置灰度级数失败 Faild!!!!!e.Request.PackResult：{e.Request.PackResult}, e.Request.CommResult:{e.Request.CommResult}, e.Request.AckCode:{e.Request.AckCode}");
                                                                  }
                                                                  waitForMoudelInfo.Set();
                                                              });
                }
                var request = TGProtocol.TGProtocolParser.SetGrayBit(
                                 _selectedPortName,
                                 portaddrinfolist[i].SenderIndex, portaddrinfolist[i].PortIndex, SystemAddress.SCANBOARD_BROADCAST_ADDRESS,
                                 CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT,
                                 string.Empty,
                                 false,
                                 graybit,
                                 null,
                                 callback);
                _serverProxy.SendRequestWriteData(request);
                // The single 2 s wait covers the last port only; on timeout the method returns and
                // the event is not closed.
                if (i == portaddrinfolist.Count - 1)
                {
                    if (!waitForMoudelInfo.WaitOne(2000, false))
                    {
                        return;
                    }
                    waitForMoudelInfo.Close();
                }
            }
        }

        /// <summary>
        /// Builds, without sending, a write package aimed at one fixed register on a scanner, with
        /// the caller's data and optional begin and reply callbacks.
        /// </summary>
        public static Nova.Message.Common.PackageRequestWriteData PackGraySoftadrr(string portName, byte Sender, byte portAddr,
                                                               ushort scanBoardAddr, int timeout,
                                                               string tag, byte[] data, bool bBroadcast,
                                                               Nova.Message.Common.BeginPackageRequestEventHandler beginRequestEvent,
                                                               Nova.Message.Common.CompletePackageRequestEventHandler recvReplyEvent)
        {
            // The 32-bit register number is split into two 16-bit halves because the package
            // constructor takes the register as a high part and a low part.
            var scannerReg = 0x120000C0;
            var destRegValue_H = (ushort)(scannerReg >> 16);//0x1200
            var destRegValue_L = (ushort)scannerReg;//0x00C0
            // data.Length is passed as the byte count, so data must not be null; the broadcast
            // flag from the caller is passed through unchanged.
            return new Nova.Message.Common.PackageRequestWriteData(
                                      portName,                    // 使用的通讯端口名
                                      (byte)0xFE,
                                      Sender,                      // 发送者ID
                                      1,                           // 接收者类型
                                      portAddr,              // 接收者端口号
                                      scanBoardAddr,        // 接收者地址号
                                      destRegValue_H,               // 写软件地址寄存器的寄存器高16位的值
                                      destRegValue_L,               // 写软件地址寄存器的寄存器低16位的值
                                      0,        // 控制器规定该值为0
                                      timeout,                                      // 通用等待回复超时时间
                                      tag,                                          // Tag, 用于通信任务的标识
                                      bBroadcast,                                   // 是否广播通信
                                      data,                     // 指定要写入的数据
                                      data.Length,
                                      beginRequestEvent,                            // 指定开始请求时触发的事件回调
                                      recvReplyEvent                                // 指定收到响应时触发的事件回调
                                      );
        }
        #endregion

        #region delegate

        /// <summary>
        /// Shows the progress dialog on the form's thread. When called from another thread, the
        /// call is re-run through Invoke with the same arguments.
        /// </summary>
        private void ShowProcessForm(string msg, bool isShowCancel)
        {
            if (!InvokeRequired)
            {
                // The dialog is reused while it exists and is created again after it has been
                // disposed, so a closed dialog can be shown again.
                if (_processForm == null || _processForm.IsDisposed)
                {
                    _processForm = new Form_ProcessingEx();
                }
                _processForm.IsShowCancelButton = isShowCancel;
                _processForm.ProcessText = msg;
                // ShowDialog blocks until the dialog closes; because Invoke waits for the
                // delegate, a worker thread calling this method also waits until the dialog is
                // closed.
                _processForm.ShowDialog();
            }
            else
            {
                // Invoke is synchronous, so the calling thread resumes only after the form thread
                // has run ShowProcessForm.
                var del = new ShowProcessFormDele(ShowProcessForm);
                Invoke(del, new object[] { msg, isShowCancel });
            }
        }

        /// <summary>
        /// Closes the progress dialog on the form's thread if it exists and is not disposed;
        /// otherwise it does nothing.
        /// </summary>
        private void CloseProcessForm()
        {
            if (!InvokeRequired)
            {
                if (_processForm != null && !_processForm.IsDisposed)
                {
                    _processForm.Close();
                }
            }
            else
            {
                // While the modal dialog is open its message loop keeps running, so this Invoke
                // from a worker thread can still run and close it.
                var del = new CloseProcessFormDele(CloseProcessForm);
                Invoke(del);
            }
        }

        /// <summary>
        /// Shows the custom message box on the form's thread, marshalling through Invoke with the
        /// same five arguments when called from another thread.
        /// </summary>
        private void ShowCustomMessage(Form parent, string sMsg, string sTitle, MessageBoxButtons Button, Nova.Windows.Forms.MessageBoxIconType messageType)
        {
            if (!InvokeRequired)
            {
                Nova.Windows.Forms.CustomMessageBox.ShowCustomMessageBox(parent, sMsg, sTitle, Button, messageType);
            }
            else
            {
                var del = new ShowCustomMessageDele(ShowCustomMessage);
                Invoke(del, new object[] { parent, sMsg, sTitle, Button, messageType });
            }
        }
        #endregion

        #region 系数
        /// <summary>
        /// Sends nine 16-bit coefficients to every port as two writes, low bytes then high bytes,
        /// and stops at the first failed reply or timeout. At least nine values are read from data.
        /// </summary>
        private bool SendCoef(Int16[] data)
        {
            var tag = string.Empty;
            bool ret = true;
            List<ScreenPortAddrInfo> portAddrInfoList;
            LEDDisplayInfoList[_curSelectScreenIndex].GetScreenPortAddrInfo(out portAddrInfoList);
            // An empty port list returns false here without the UI message or log that the other
            // methods give.
            if (portAddrInfoList.Count < 1)
            {
                return false;
            }
            var waitForMoudelInfo = new AutoResetEvent(false);

            // Each port waits for its reply before the next port is written, as in the enable and
            // data methods.
            for (var i = 0; i < portAddrInfoList.Count; i++)
            {
                var callback = new Nova.Message.Common.CompletePackageRequestEventHandler(
                                                          (sender, e) =>
                                                          {
                                                              if (e.Request.PackResult != Nova.Message.Common.PackageResults.Success || e.Request.CommResult != Nova.IO.Port.CommResults.Success || e.Request.AckCode != 0x00)
                                                              {
                                                                  ret = false;
                                                                  SystemLogCtrl.Info($@"ImagequalityEditFunction >> ReadAdjustMatrixAndEnable >> 设置颜色管理开关状态失败 Faild!!!!!e.Request.PackResult：{e.Request.PackResult}, e.Request.CommResult:{e.Request.CommResult}, e.Request.AckCode:{e.Request.AckCode}");
                                                              }
                                                              else
                                                              {
                                                                  ret = true;
                                                              }
                                                              waitForMoudelInfo.Set();
                                                          });

                // Each coefficient is split into two bytes; the arrays are rebuilt for every port
                // with the same values.
                var loweff_data = new byte[9];
                var higheff_data = new byte[9];
                for (var index = 0; index < 9; index++)
                {
                    loweff_data[index] = (byte)data[index];
                    // The shift keeps the sign, and the byte cast takes the low 8 bits. For
                    // example, 300 (0x012C) gives low 0x2C and high 0x01; −2 (0xFFFE) gives low
                    // 0xFE and high 0xFF.
                    higheff_data[index] = (byte)(data[index] >> 8);
                }
                // The low-byte write has no callback, so its result is not checked and the method
                // does not wait on it.
                var request = TGProtocol.TGProtocolParser.WriteLowCoef(
                                _selectedPortName,
                                portAddrInfoList[i].SenderIndex, portAddrInfoList[i].PortIndex, SystemAddress.SCANBOARD_BROADCAST_ADDRESS,
                                 CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT,
                                 tag,
                                false,
                                loweff_data,
                                null,
                                null);
                _serverProxy.SendRequestWriteData(request);
                // The high-byte write carries the callback, so the 2 s wait and ret reflect this
                // second write for the port.
                request = TGProtocol.TGProtocolParser.WriteHighCoef(
                                  _selectedPortName,
                                 portAddrInfoList[i].SenderIndex, portAddrInfoList[i].PortIndex, SystemAddress.SCANBOARD_BROADCAST_ADDRESS,
                                 CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT,
                                 tag,
                                false,
                                higheff_data,
                                null,
                                callback);
                _serverProxy.SendRequestWriteData(request);
                // On timeout, the log entry is written and false returned, as for a failed reply.
                if (!waitForMoudelInfo.WaitOne(2000, false))
                {
                    SystemLogCtrl.Info("设置系数！");
                    return false;
                }
                else
                {
                    // A failed high-byte reply ends the method with false, and the remaining ports
                    // get neither write.
                    if (!ret)
                    {
                        return false;
                    }
                }
            }
            waitForMoudelInfo.Close();
            return ret;
        }
        #endregion
        /// <summary>
        /// Returns the smallest sender index used by the given screen. The list needs at least one
        /// entry, since element 0 is read after sorting.
        /// </summary>
        private byte GetFirstSenderIndexByScreen(ILEDDisplayInfo ledDisplay)
        {
            List<ScreenSenderAddrInfo> screenSenderAddrInfoList;
            ledDisplay.GetScreenSenderAddrInfo(out screenSenderAddrInfoList);
            // Sorts ascending by sender index; for example, senders {3, 1, 2} become {1, 2, 3}, so
            // 1 is returned. The sort reorders the list in place.
            screenSenderAddrInfoList.Sort((first, sec) =>
            {
                if (first.SenderIndex < sec.SenderIndex)
                {
                    return -1;
                }
                else if (first.SenderIndex == sec.SenderIndex)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            });
            // Ties compare as equal, so any of several entries sharing the lowest index can be
            // first, but they all give the same returned value.
            return screenSenderAddrInfoList[0].SenderIndex;
        }

        #region mglianji
        /// <summary>
        /// Switches the mask mode on every port with a fixed six-byte payload. Only the last byte
        /// differs: 0xE0 when opening and 0x00 when closing. Only the reply from the last port is
        /// checked, and a 2 s timeout returns false.
        /// </summary>
        private bool SetMGStatue(bool isopen)
        {
            var strmsg = string.Empty;
            // Keeps its initial true unless the last port's callback runs; a timeout returns false
            // without reading it.
            bool ret = true;
            if (LEDDisplayInfoList == null)
            {
                return false;
            }
            List<ScreenPortAddrInfo> portaddrinfolist;
            LEDDisplayInfoList[_curSelectScreenIndex].GetScreenPortAddrInfo(out portaddrinfolist);
            if (portaddrinfolist.Count < 1)
            {
                strmsg = GetLanguageInfo("ScreenListisNull", "屏体列表为空");
                UpdateRecv(strmsg);
                SystemLogCtrl.Info("获取屏体信息失败！");
                return false;
            }
            var waitForMoudelInfo = new AutoResetEvent(false);
            // One payload array is built and sent to every port; when closing, only its last byte
            // is changed before any send.
            var linearmodedata = new byte[] { 0x7C, 0x01, 0x00, 0x02, 0x0F, 0xE0 };
            if (!isopen)
            {
                linearmodedata[5] = 0x00;
            }

            // Earlier ports are sent with a null callback, so only the last port's reply sets ret
            // and the event.
            for (var i = 0; i < portaddrinfolist.Count; i++)
            {
                Nova.Message.Common.CompletePackageRequestEventHandler callback = null;
                if (i == portaddrinfolist.Count - 1)
                {
                    callback = new Nova.Message.Common.CompletePackageRequestEventHandler(
                                                              (sender, e) =>
                                                              {
                                                                  if (e.Request.PackResult != Nova.Message.Common.PackageResults.Success || e.Request.CommResult != Nova.IO.Port.CommResults.Success || e.Request.AckCode != 0x00)
                                                                  {
                                                                      ret = false;
                                                                      SystemLogCtrl.Info($@"ImagequalityEdit >> SetMGStatue >> MG开关设置失败 Faild!!!!!e.Request.PackResult：{e.Request.PackResult}, e.Request.CommResult:{e.Request.CommResult}, e.Request.AckCode:{e.Request.AckCode}");
                                                                  }
                                                                  else
                                                                  {
                                                                      ret = true;
                                                                  }
                                                                  waitForMoudelInfo.Set();
                                                              });
                }
                var request = TGProtocol.TGProtocolParser.SetMaskOpreation(
                                _selectedPortName,
                                portaddrinfolist[i].SenderIndex, portaddrinfolist[i].PortIndex, SystemAddress.SCANBOARD_BROADCAST_ADDRESS,
                                CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT,
                                string.Empty,
                                linearmodedata,
                                false,
                                null,
                                callback);
                _serverProxy.SendRequestWriteData(request);
                // Waits once, after the last send; with a single port that port's reply alone
                // decides the result.
                if (i == portaddrinfolist.Count - 1)
                {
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
    }
}
