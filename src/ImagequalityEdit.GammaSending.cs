/*
 * Sends gamma settings for the selected screen to its scan boards through the TG protocol, and
 * handles the replies to those requests. SendGamma and Send18bitGamma10 build six tables: red,
 * green and blue, each with an extended table. They write the tables to fixed temp files and then
 * call SendGammaToPort once for every port of the screen at _curSelectScreenIndex. SendGammaToPort
 * sends the gamma value and then the tables through _serverProxy. Replies come in through
 * CompleteRequestDealing, which passes them to RequestComplete; that method turns request tags
 * into status text and signals _gammaSent or _brightnessSet so waiting code can go on.
 * GetEnterCorrectionSendParam supplies the linear tables for SendGamma's value-10 case, and
 * recoveryGamma re-sends only a stored gamma value, with no tables.
 */
namespace ImagequalityEngine
{
    using Nova.Equipment.Protocol.TGProtocol;
    using Nova.IO.Port;
    using Nova.LCT.GigabitSystem.Common;
    using Nova.LCT.GigabitSystem.Correction;
    using Nova.LCT.GigabitSystem.Files;
    using Nova.LCT.GigabitSystem.Log;
    using Nova.LCT.Message.Client;
    using Nova.Message.Common;
    using Nova.Resource.Language;
    using Nova.Windows.Forms;
    using RSG;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    public partial class ImagequalityEdit : Form
    {
        #region 全局方法
        /// <summary>
        /// Chooses the tables by gammaval. 10 takes linear tables from GetEnterCorrectionSendParam,
        /// 0 sends all-zero 512-byte tables, and 256 or 257 restore the tables saved in
        /// _scanBoardGammaBackUp. Any other value leaves every table null, and the nulls are passed
        /// on to WriteGammaTable as they are. The tables are written to the temp files before any
        /// port is sent to, because SendGammaToPort reads them back from those paths.
        /// </summary>
        private void SendGamma(int gammaval, bool is22Bit = false)
        {
            byte[] redGammaTable = null;
            byte[] extendRedGammaTable = null;
            byte[] greenGammaTable = null;
            byte[] extendGreenGammaTable = null;
            byte[] blueGammaTable = null;
            byte[] extendBlueGammaTable = null;
            string strInfo = "";
            if (gammaval == 10)
            {
                CorrectionEnterParam enterParam = null;
                List<ScreenRequestParam> req = null;
                // GetEnterCorrectionSendParam changes the object it is given: it sets GammaValue
                // and, for some chips, replaces or changes it through a ref call. It is handed
                // this clone rather than _lastInfoList.ScanBdProp itself.
                var scanBD = (ScanBoardProperty)_lastInfoList.ScanBdProp.Clone();
                // On false the user sees a failed message and nothing is written or sent.
                if (!GetEnterCorrectionSendParam(scanBD, out req, out enterParam))
                {
                    strInfo = GetLanguageInfo("GetGamma", "获取gamma：");
                    string strInfofaild = GetLanguageInfo("Fild", "失败");
                    UpdateRecv(strInfo + strInfofaild);
                    return;
                }

                // Green and blue receive the same arrays as red, because
                // GetEnterCorrectionSendParam puts one base table and one extended table into all
                // three colour fields.
                redGammaTable = enterParam.Red8BitGamma;
                extendRedGammaTable = enterParam.ExtendRed8BitGamma;
                greenGammaTable = enterParam.Green8BitGamma;
                extendGreenGammaTable = enterParam.ExtendGreen8BitGamma;
                blueGammaTable = enterParam.Blue8BitGamma;
                extendBlueGammaTable = enterParam.ExtendBlue8BitGamma;
            }
            else if (gammaval == 0)
            {
                // Each table is 512 bytes, all zero.
                redGammaTable = new byte[512];
                extendRedGammaTable = new byte[512];

                greenGammaTable = new byte[512];
                extendGreenGammaTable = new byte[512];

                blueGammaTable = new byte[512];
                extendBlueGammaTable = new byte[512];
                for (int i = 0; i < redGammaTable.Length; i++)
                {
                    redGammaTable[i] = 0;
                    extendRedGammaTable[i] = 0;
                    greenGammaTable[i] = 0;
                    extendGreenGammaTable[i] = 0;
                    blueGammaTable[i] = 0;
                    extendBlueGammaTable[i] = 0;
                }
            }
            else if (gammaval == 256)
            {
                SystemLogCtrl.Info("开始还原gamma");

                // The guard tests _lastInfoList.LastRedGammaTable, while the data copied below
                // comes from _scanBoardGammaBackUp.
                if (_lastInfoList.LastRedGammaTable == null)
                {
                    strInfo = GetLanguageInfo("RestoreGamma", "恢复gamma：");
                    string strInfofaild = GetLanguageInfo("fild", "失败");
                    UpdateRecv(strInfo + strInfofaild);
                    return;
                }

                // The backup tables are copied into new arrays of the same lengths rather than
                // referenced.
                redGammaTable = new byte[_scanBoardGammaBackUp.RedGamma.Length];
                extendRedGammaTable = new byte[_scanBoardGammaBackUp.ExtendRedGamma.Length];
                greenGammaTable = new byte[_scanBoardGammaBackUp.GreenGamma.Length];
                extendGreenGammaTable = new byte[_scanBoardGammaBackUp.ExtendGreenGamma.Length];

                blueGammaTable = new byte[_scanBoardGammaBackUp.BlueGamma.Length];
                extendBlueGammaTable = new byte[_scanBoardGammaBackUp.ExtendBlueGamma.Length];

                // The saved value replaces the 256 marker, so the status text and the byte sent
                // show the real gamma value. Left as 256, the later byte cast would send 0.
                gammaval = _scanBoardGammaBackUp.GammaValue;


                Array.Copy(_scanBoardGammaBackUp.RedGamma, 0, redGammaTable, 0, _scanBoardGammaBackUp.RedGamma.Length);
                Array.Copy(_scanBoardGammaBackUp.ExtendRedGamma, 0, extendRedGammaTable, 0,
                    _scanBoardGammaBackUp.ExtendRedGamma.Length);
                Array.Copy(_scanBoardGammaBackUp.GreenGamma, 0, greenGammaTable, 0, _scanBoardGammaBackUp.GreenGamma.Length);
                Array.Copy(_scanBoardGammaBackUp.ExtendGreenGamma, 0, extendGreenGammaTable, 0,
                    _scanBoardGammaBackUp.ExtendGreenGamma.Length);
                Array.Copy(_scanBoardGammaBackUp.BlueGamma, 0, blueGammaTable, 0, _scanBoardGammaBackUp.BlueGamma.Length);
                Array.Copy(_scanBoardGammaBackUp.ExtendBlueGamma, 0, extendBlueGammaTable, 0,
                    _scanBoardGammaBackUp.ExtendBlueGamma.Length);

                SystemLogCtrl.Info("内存copy完成");
            }
            else if (gammaval == 257)
            {
                SystemLogCtrl.Info("开始还原gamma");

                if (_lastInfoList.LastRedGammaTable == null)
                {
                    strInfo = GetLanguageInfo("RestoreGamma", "恢复gamma：");
                    string strInfofaild = GetLanguageInfo("fild", "失败");
                    UpdateRecv(strInfo + strInfofaild);
                    return;
                }

                // This line is the only difference between 257 and 256: here the 22-bit flag comes
                // from the backup instead of the caller's argument.
                is22Bit = _scanBoardGammaBackUp.IsOpen22bit;
                redGammaTable = new byte[_scanBoardGammaBackUp.RedGamma.Length];
                extendRedGammaTable = new byte[_scanBoardGammaBackUp.ExtendRedGamma.Length];
                greenGammaTable = new byte[_scanBoardGammaBackUp.GreenGamma.Length];
                extendGreenGammaTable = new byte[_scanBoardGammaBackUp.ExtendGreenGamma.Length];

                blueGammaTable = new byte[_scanBoardGammaBackUp.BlueGamma.Length];
                extendBlueGammaTable = new byte[_scanBoardGammaBackUp.ExtendBlueGamma.Length];

                gammaval = _scanBoardGammaBackUp.GammaValue;


                Array.Copy(_scanBoardGammaBackUp.RedGamma, 0, redGammaTable, 0, _scanBoardGammaBackUp.RedGamma.Length);
                Array.Copy(_scanBoardGammaBackUp.ExtendRedGamma, 0, extendRedGammaTable, 0,
                    _scanBoardGammaBackUp.ExtendRedGamma.Length);
                Array.Copy(_scanBoardGammaBackUp.GreenGamma, 0, greenGammaTable, 0, _scanBoardGammaBackUp.GreenGamma.Length);
                Array.Copy(_scanBoardGammaBackUp.ExtendGreenGamma, 0, extendGreenGammaTable, 0,
                    _scanBoardGammaBackUp.ExtendGreenGamma.Length);
                Array.Copy(_scanBoardGammaBackUp.BlueGamma, 0, blueGammaTable, 0, _scanBoardGammaBackUp.BlueGamma.Length);
                Array.Copy(_scanBoardGammaBackUp.ExtendBlueGamma, 0, extendBlueGammaTable, 0,
                    _scanBoardGammaBackUp.ExtendBlueGamma.Length);

                SystemLogCtrl.Info("内存copy完成");
            }

            SystemLogCtrl.Info("开始写入gamma到文件");
            // The six paths are fixed temp files, so each call overwrites the files written by the
            // one before. Sending must follow the write within the same call.
            string gammaFile = ConstValue.TEMP_GAMMA_FILE;
            string gammaFileG = ConstValue.TEMP_GREEN_GAMMA_FILE;
            string gammaFileB = ConstValue.TEMP_BLUE_GAMMA_FILE;
            string extendgammaFile = ConstValue.TEMP_EXTEND_GAMMA_FILE;
            string extendgammaFileG = ConstValue.TEMP_EXTEND_GREEN_GAMMA_FILE;
            string extendgammaFileB = ConstValue.TEMP_EXTEND_BLUE_GAMMA_FILE;

            GammaFileCreator.WriteGammaTable(gammaFile, redGammaTable, true);
            GammaFileCreator.WriteGammaTable(extendgammaFile, extendRedGammaTable, true);
            GammaFileCreator.WriteGammaTable(gammaFileG, greenGammaTable, true);
            GammaFileCreator.WriteGammaTable(extendgammaFileG, extendGreenGammaTable, true);
            GammaFileCreator.WriteGammaTable(gammaFileB, blueGammaTable, true);
            GammaFileCreator.WriteGammaTable(extendgammaFileB, extendBlueGammaTable, true);

            SystemLogCtrl.Info("gamma写入到文件完成");

            List<ScreenPortAddrInfo> screenPortList = null;
            LEDDisplayInfoList[_curSelectScreenIndex].GetScreenPortAddrInfo(out screenPortList);

            // This flag becomes true only for the last port and then stays true; with three ports
            // the calls get false, false, true.
            bool lastDataSend = false;

            SystemLogCtrl.Info("开始下发gamma到硬件");

            strInfo = GetLanguageInfo("SendGamma", "发送gamma:");
            // The value is shown divided by ten, e.g. 22 shows as 2.2 and 10 as 1.
            UpdateRecv(strInfo + (gammaval / 10.0));
            for (int i = 0; i < screenPortList.Count; i++)
            {
                if (i == screenPortList.Count - 1)
                {
                    lastDataSend = true;
                }
                // The params order is fixed and SendGammaToPort reads it by index:
                // value tag, gamma byte, table tag, then red, extended red, green, extended green,
                // blue and extended blue files. gammaval is cast to byte, so values above 255
                // wrap.
                SendGammaToPort(lastDataSend, _selectedPortName, screenPortList[i], is22Bit,
                    "SetGamma_GammaValue", (byte)gammaval,
                    "SetGamma_GammaTableR", gammaFile, extendgammaFile, gammaFileG,
                    extendgammaFileG, gammaFileB, extendgammaFileB);
            }
        }

        /// <summary>
        /// Sends gamma value 10, with the 22-bit flag forced to true, to every port of the selected
        /// screen. ICN2053 and ICND2076 first try a chip-specific generator in HDR4_PWM1 mode. If
        /// that returns false, they fall back to CountGammaCurve with 2.8f. Every other chip gets
        /// CountGammaCurve with 1 as its first argument. GetGammaTable and GetExtendGammaTable
        /// split the curve into base and extended tables, and the same pair goes to the red, green
        /// and blue files.
        /// </summary>
        private void Send18bitGamma10()
        {
            int[] gammaArray;
            // If _lastInfoList or any step of the chain is null, both chip comparisons are false,
            // and the last branch is used.
            if (_lastInfoList?.ScanBdProp?.StandardLedModuleProp?.DriverChipType == ChipType.Chip_ICN2053)
            {
                if (!GammaFileCreator.Generate2053GammaTable(
                    _lastInfoList?.ScanBdProp, out gammaArray, true, HDEnableMode.HDR4_PWM1))
                {
                    GammaFileCreator.CountGammaCurve(out gammaArray, 2.8f, 18, 1, false, false);
                }
            }
            else if (_lastInfoList?.ScanBdProp?.StandardLedModuleProp?.DriverChipType == ChipType.Chip_ICND2076)
            {
                if (!GammaFileCreator.Generate2055GammaTable(
                    _lastInfoList?.ScanBdProp, out gammaArray, true, HDEnableMode.HDR4_PWM1))
                {
                    GammaFileCreator.CountGammaCurve(out gammaArray, 2.8f, 18, 1, false, false);
                }
            }
            else
            {
                GammaFileCreator.CountGammaCurve(out gammaArray, 1, 18, 1.0, false, false);
            }

            byte[] redGammaTable = GetGammaTable(gammaArray);
            byte[] extendRedGammaTable = GetExtendGammaTable(gammaArray);
            string gammaFile = ConstValue.TEMP_GAMMA_FILE;
            string gammaFileG = ConstValue.TEMP_GREEN_GAMMA_FILE;
            string gammaFileB = ConstValue.TEMP_BLUE_GAMMA_FILE;
            string extendgammaFile = ConstValue.TEMP_EXTEND_GAMMA_FILE;
            string extendgammaFileG = ConstValue.TEMP_EXTEND_GREEN_GAMMA_FILE;
            string extendgammaFileB = ConstValue.TEMP_EXTEND_BLUE_GAMMA_FILE;
            GammaFileCreator.WriteGammaTable(gammaFile, redGammaTable, true);
            GammaFileCreator.WriteGammaTable(gammaFileG, redGammaTable, true);
            GammaFileCreator.WriteGammaTable(gammaFileB, redGammaTable, true);
            GammaFileCreator.WriteGammaTable(extendgammaFile, extendRedGammaTable, true);
            GammaFileCreator.WriteGammaTable(extendgammaFileG, extendRedGammaTable, true);
            GammaFileCreator.WriteGammaTable(extendgammaFileB, extendRedGammaTable, true);
            List<ScreenPortAddrInfo> screenPortList = null;
            LEDDisplayInfoList[_curSelectScreenIndex].GetScreenPortAddrInfo(out screenPortList);
            bool lastDataSend = false;
            for (int i = 0; i < screenPortList.Count; i++)
            {
                if (i == screenPortList.Count - 1)
                {
                    lastDataSend = true;
                }
                // (byte)10 matters here: SendGammaToPort unboxes param[1] as a byte, and a boxed
                // int would throw InvalidCastException.
                SendGammaToPort(lastDataSend, _selectedPortName, screenPortList[i], true,
                    "SetGamma_GammaValue", (byte)10,
                    "SetGamma_GammaTableR", gammaFile, extendgammaFile, gammaFileG,
                    extendgammaFileG, gammaFileB, extendgammaFileB);
            }
        }

        /// <summary>
        /// For one sender port, addressed with the scan board broadcast address, the order is
        /// fixed. First the gamma value goes out, then the red table as data read from the param[3]
        /// file and tagged with param[2], then green and blue as file requests. The three extended
        /// tables are sent only when func reports SupportLS9720ChipRegisterHighBitGamma. Only the
        /// red request carries a tag, so RequestComplete learns the gamma outcome from that request
        /// alone. param[1] must be a boxed byte.
        /// </summary>
        private void SendGammaToPort(bool isLast, string commPort, ScreenPortAddrInfo screenPort, bool send22bitgamma, params object[] param)
        {
            // With fewer than four entries the method returns without sending anything. Later
            // reads go up to param[8], so callers pass all nine entries.
            if (param == null || param.Count() < 4)
            {
                return;
            }
            PackageRequestWriteData req = TGProtocolParser.SetGamma(commPort, screenPort.SenderIndex, screenPort.PortIndex, SystemAddress.SCANBOARD_BROADCAST_ADDRESS, CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT, "", false, (int)(byte)param[1], null, null);
            _serverProxy.SendRequestWriteData(req);

            var gammaFile = param[3].ToString();
            byte[] dataBuffBt = null;
            // A missing red file stops the method here, after the gamma value command has already
            // gone out. The port then gets the value but no tables.
            if (!System.IO.File.Exists(gammaFile))
            {
                SystemLogCtrl.Info("设置SetRedGammaTable：" + "文件不存在！");
                return;
            }
            using (System.IO.FileStream fReader = new System.IO.FileStream(param[3].ToString(), System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                // The buffer is sized to the file length reported by FileInfo, and the whole file
                // is read into it in one Read call.
                long fLength = new System.IO.FileInfo(gammaFile).Length;
                dataBuffBt = new byte[fLength];
                fReader.Read(dataBuffBt, 0, (int)fLength);
            }

            req = TGProtocolParser.SetRedGammaTableData(commPort, screenPort.SenderIndex, screenPort.PortIndex, SystemAddress.SCANBOARD_BROADCAST_ADDRESS, CommandTimeOut.SENDER_SIMPLYFILE_TIMEOUT, param[2].ToString(), false, dataBuffBt, null, null, send22bitgamma);
            _serverProxy.SendRequestWriteData(req);

            PackageRequestWriteFile reqFile = TGProtocolParser.SetGreenGammaTable(commPort, screenPort.SenderIndex, screenPort.PortIndex, SystemAddress.SCANBOARD_BROADCAST_ADDRESS, CommandTimeOut.SENDER_SIMPLYFILE_TIMEOUT, "", false, param[5].ToString(), 0, null, null, send22bitgamma);
            _serverProxy.SendRequestWriteFile(reqFile);

            reqFile = TGProtocolParser.SetBlueGammaTable(commPort, screenPort.SenderIndex, screenPort.PortIndex, SystemAddress.SCANBOARD_BROADCAST_ADDRESS, CommandTimeOut.SENDER_SIMPLYFILE_TIMEOUT, "", false, param[7].ToString(), 0, null, null, send22bitgamma);
            _serverProxy.SendRequestWriteFile(reqFile);
            // func?.Keys.Count > 0 is false when func is null or empty, so in both cases the
            // extended tables are skipped.
            if (func?.Keys.Count > 0 && func[ScannerFunctionListEnum.SupportLS9720ChipRegisterHighBitGamma])
            {
                SystemLogCtrl.Info(string.Format("是否支持18bit gamma：{0}", func[ScannerFunctionListEnum.SupportLS9720ChipRegisterHighBitGamma]));
                reqFile = TGProtocolParser.SetExtendRedGammaTable(commPort, screenPort.SenderIndex, screenPort.PortIndex, SystemAddress.SCANBOARD_BROADCAST_ADDRESS, CommandTimeOut.SENDER_SIMPLYFILE_TIMEOUT, "", false, param[4].ToString(), 0, null, null, send22bitgamma);
                _serverProxy.SendRequestWriteFile(reqFile);

                reqFile = TGProtocolParser.SetExtendGreenGammaTable(commPort, screenPort.SenderIndex, screenPort.PortIndex, SystemAddress.SCANBOARD_BROADCAST_ADDRESS, CommandTimeOut.SENDER_SIMPLYFILE_TIMEOUT, "", false, param[6].ToString(), 0, null, null, send22bitgamma);
                _serverProxy.SendRequestWriteFile(reqFile);

                reqFile = TGProtocolParser.SetExtendBlueGammaTable(commPort, screenPort.SenderIndex, screenPort.PortIndex, SystemAddress.SCANBOARD_BROADCAST_ADDRESS, CommandTimeOut.SENDER_SIMPLYFILE_TIMEOUT, "", false, param[8].ToString(), 0, null, null, send22bitgamma);
                _serverProxy.SendRequestWriteFile(reqFile);
            }
        }

        /// <summary>
        /// Hands each finished request to RequestComplete with its three results and its tag. A
        /// null request is ignored. Any exception is logged by its message only and does not leave
        /// the handler.
        /// </summary>
        protected void CompleteRequestDealing(object sender, CompletePackageRequestEventArgs e)
        {
            try
            {
                PackageBase request = e.Request;
                if (request != null)
                {
                    string tag = request.Tag;
                    RequestComplete(request.PackResult, request.CommResult, (AckResults)request.AckCode, tag, request);
                }
            }
            catch (Exception ex)
            {
                SystemLogCtrl.Error(string.Format("Exception:{0}", ex.Message));
            }
        }

        /// <summary>
        /// A request counts as failed unless the ack, comm and package results are all success.
        /// Tags that are not listed only get the log lines. Of the brightness tags, only
        /// SetBrightnessBlue updates the status and releases _brightnessSet: red and green failures
        /// are logged, and their successes pass without action.
        /// </summary>
        protected virtual void RequestComplete(PackageResults packageRes, CommResults comRes, AckResults ackType, string strTag, PackageBase request)
        {
            SystemLogCtrl.Info(string.Format("RequestComplete[{0}]:{1},CommResults:{2},AckResults:{3}", packageRes, comRes, ackType, strTag));
            string strInfo = string.Empty;
            try
            {
                SystemLogCtrl.Info(string.Format("strTag:{0}", strTag));
                if (ackType != AckResults.CMD_SUCCESS || comRes != CommResults.RESULT_SUCCESS || packageRes != PackageResults.SUCCESS)
                {
                    string strInfofaild = GetLanguageInfo("Fild", "失败");
                    if (strTag == "SetGamma_GammaTableR")
                    {
                        SystemLogCtrl.Info("发送gamma失败");
                        // _gammaSent is signalled on failure as well as on success, so a caller waiting on
                        // it is released either way.
                        _gammaSent.Set();
                        strInfo = GetLanguageInfo("SendGamma", "发送gamma:");
                        UpdateRecv(strInfo + strInfofaild);
                    }
                    else if (strTag == "GetGrayCoefficientEN")
                    {
                        strInfo = GetLanguageInfo("GetGrayCoefSwitch", "获取精细灰度校正开关:");
                        UpdateRecv(strInfo + strInfofaild);
                    }
                    else if (strTag == "SetBrightnessRed")
                    {
                        SystemLogCtrl.Info("设置全局亮度红色分量失败");
                    }
                    else if (strTag == "SetBrightnessGreen")
                    {
                        SystemLogCtrl.Info("设置全局亮度绿色分量失败");
                    }
                    else if (strTag == "SetBrightnessBlue")
                    {
                        SystemLogCtrl.Info("设置全局亮度蓝色分量失败");
                        strInfo = GetLanguageInfo("SetLight", "设置亮度：");
                        UpdateRecv(strInfo + strInfofaild);
                        // Like _gammaSent, _brightnessSet is signalled on both failure and
                        // success, so a caller waiting on it is released either way.
                        _brightnessSet.Set();
                    }

                }
                else
                {
                    string strInfoSuccess = GetLanguageInfo("Success", "成功");
                    if (strTag == "SetGamma_GammaTableR")
                    {
                        SystemLogCtrl.Info("发送gamma完成");
                        _gammaSent.Set();
                        strInfo = GetLanguageInfo("SendGamma", "发送gamma：");
                        UpdateRecv(strInfo + strInfoSuccess);
                    }
                    else if (strTag == "GetGrayCoefficientEN")
                    {
                        // The GetGrayCoefficientEN reply must be a PackageRequestReadData for this
                        // cast to hold. Only its first data byte is kept as the switch value. An
                        // empty Data array or a failed cast throws, which the catch below logs.
                        byte[] readData = ((PackageRequestReadData)request).Data;
                        _lastInfoList.GrayCoefficientEN = readData[0];
                        strInfo = GetLanguageInfo("SGetGrayCoefSwitch", "获取精细灰度校正开关:");
                        UpdateRecv(strInfo + strInfoSuccess);
                    }
                    else if (strTag == "SetBrightnessBlue")
                    {
                        strInfo = GetLanguageInfo("SetLight", "设置亮度：");
                        UpdateRecv(strInfo + strInfoSuccess);
                        SystemLogCtrl.Info("设置亮度完成！");
                        _brightnessSet.Set();
                    }
                }
            }
            catch (Exception ex)
            {
                SystemLogCtrl.Error(string.Format("ERROR:{0}", ex.Message));
            }
        }

        /// <summary>
        /// Builds correction parameters for a linear gamma (value 10) from the board properties
        /// passed in, plus one ScreenRequestParam for each port of the selected screen. The base
        /// table comes from a chip-specific routine for the listed ICN, ICND and LS chips, or
        /// otherwise from a computed curve. The extended table stays all zero except on the 22-bit
        /// path. It returns false, with both outputs left null, only when the 2053 or 2055 routine
        /// reports failure.
        /// </summary>
        private bool GetEnterCorrectionSendParam(ScanBoardProperty scanBoardp, out List<ScreenRequestParam> req, out CorrectionEnterParam enterParam)
        {
            bool ret = false;
            var tempGammaFile = ConstValue.TEMP_GAMMA_FILE;
            enterParam = null;
            req = null;


            byte[] redGammaTable = new byte[512];
            byte[] extendRedGammaTable = new byte[512];

            byte linearGammaValue = 10;

            int[] gammaArray;
            List<ScreenPortAddrInfo> screenPortList = null;
            LEDDisplayInfoList[_curSelectScreenIndex].GetScreenPortAddrInfo(out screenPortList);

            if (scanBoardp.StandardLedModuleProp.DriverChipType == ChipType.Chip_ICN2053
                || scanBoardp.StandardLedModuleProp.DriverChipType == ChipType.Chip_ICN2050)
            {
                // This is passed by ref, so the routine may replace scanBoardp. Its RedGammaTable
                // is read only after the call for that reason.
                ret = Change2053IPCoreGammaTo1(ref scanBoardp);
                if (!ret)
                {
                    SystemLogCtrl.Info("Change2053IPCoreGammaTo1 : False");
                    return ret;
                }
                redGammaTable = scanBoardp.RedGammaTable;
            }
            else if (scanBoardp.StandardLedModuleProp.DriverChipType == ChipType.Chip_ICND2055
                || scanBoardp.StandardLedModuleProp.DriverChipType == ChipType.Chip_ICN2065
                || scanBoardp.StandardLedModuleProp.DriverChipType == ChipType.Chip_ICND2076)
            {
                ret = Change2055GammaTo1(ref scanBoardp, linearGammaValue, tempGammaFile);
                if (!ret)
                {
                    SystemLogCtrl.Info("Change2055GammaTo1 : False");
                    return ret;
                }
                redGammaTable = scanBoardp.RedGammaTable;
            }
            else if (scanBoardp.StandardLedModuleProp.DriverChipType == ChipType.Chip_LS9929
                || scanBoardp.StandardLedModuleProp.DriverChipType == ChipType.Chip_LS9935
                || scanBoardp.StandardLedModuleProp.DriverChipType == ChipType.Chip_LS9926
                || scanBoardp.StandardLedModuleProp.DriverChipType == ChipType.Chip_LS9930)
            {
                // The result of this call is not used to decide the return value; the table is
                // read from scanBoardp either way.
                Change9929GammaTo1(ref scanBoardp, linearGammaValue, tempGammaFile);
                redGammaTable = scanBoardp.RedGammaTable;
            }
            else
            {
                //如果支持22位
                if (Get22bitState())
                {
                    // Each curve value is split into four little-endian bytes: the low two go into
                    // redGammaTable and the high two into extendRedGammaTable at the same offset.
                    // For example, 0x00012345 gives red 0x45, 0x23 and extended 0x01, 0x00.
                    // Because x steps by two, the 512-byte tables hold 256 entries.
                    GammaFileCreator.CountGammaCurve(out gammaArray, 1d, 18, 1.0, false, false);
                    int x = 0;
                    for (int i = 0; i < gammaArray.Length; i++)
                    {
                        redGammaTable[x] = (byte)((gammaArray[i]));
                        redGammaTable[x + 1] = (byte)((gammaArray[i] >> 8));
                        extendRedGammaTable[x] = (byte)((gammaArray[i] >> 16));
                        extendRedGammaTable[x + 1] = (byte)((gammaArray[i] >> 24));
                        x = x + 2;
                    }

                }
                else
                {
                    // linearGammaValue / 10f is 1.0. The temp file path and that value are passed
                    // in, and the table comes back through out, replacing the 512-byte array.
                    GammaFileCreator.WriteGammaTable(tempGammaFile, linearGammaValue / 10f,
                           true, out redGammaTable);
                }
            }

            req = new List<ScreenRequestParam>();
            var selectedPortName = _selectedPortName;
            foreach (var item in screenPortList)
            {
                ScreenRequestParam reqParam = new ScreenRequestParam();
                reqParam.ComPort = selectedPortName;
                reqParam.ScreenIndex = _curSelectScreenIndex;
                reqParam.SenderIndex = item.SenderIndex;
                reqParam.Port = item.PortIndex;
                reqParam.RecvCardIndex = UInt16.MaxValue;
                req.Add(reqParam);
            }
            // GammaValue is set to 10 before ToArray, so the serialized board parameters carry the
            // linear value as well.
            scanBoardp.GammaValue = 10;

            enterParam = new CorrectionEnterParam();
            enterParam.HDEnableMode = HDEnableMode.HDR4_PWM1;
            enterParam.GlobalBrightness = byte.MaxValue;
            enterParam.RecvCardParam = scanBoardp.ToArray();
            // All three colour fields share the same two array references, so a change made
            // through one colour's field shows in the others.
            enterParam.Red8BitGamma = redGammaTable;
            enterParam.Green8BitGamma = redGammaTable;
            enterParam.Blue8BitGamma = redGammaTable;
            enterParam.ExtendRed8BitGamma = extendRedGammaTable;
            enterParam.ExtendGreen8BitGamma = extendRedGammaTable;
            enterParam.ExtendBlue8BitGamma = extendRedGammaTable;
            ret = true;
            return ret;
        }

        /// <summary>
        /// Re-sends only the gamma value stored in _lastInfoList.ScanBdProp to every port of the
        /// selected screen, without any tables. The method returns without sending if the display
        /// list is missing, the screen index is negative, the properties are missing or the stored
        /// value is 0. The value is cast to byte before sending, so values above 255 wrap.
        /// </summary>
        private void recoveryGamma()
        {
            if (LEDDisplayInfoList == null || _curSelectScreenIndex < 0)
            {
                return;
            }

            byte lastGammavalue = 0;
            if (_lastInfoList?.ScanBdProp != null)
            {
                lastGammavalue = (byte)_lastInfoList?.ScanBdProp.GammaValue;
            }

            if (lastGammavalue == 0)
            {
                return;
            }
            List<ScreenPortAddrInfo> screenPortList = null;
            LEDDisplayInfoList[_curSelectScreenIndex].GetScreenPortAddrInfo(out screenPortList);
            for (int i = 0; i < screenPortList.Count; i++)
            {
                PackageRequestWriteData req = TGProtocolParser.SetGamma(_selectedPortName, screenPortList[i].SenderIndex, screenPortList[i].PortIndex, SystemAddress.SCANBOARD_BROADCAST_ADDRESS, CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT, "", false, (int)lastGammavalue, null, null);
                _serverProxy.SendRequestWriteData(req);
            }
        }
        #endregion
    }

}
