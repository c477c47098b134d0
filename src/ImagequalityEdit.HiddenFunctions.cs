/*
 * Builds gamma tables for a scan board's driver chip and sends test and setup commands to the
 * boards of the screen picked by _curSelectScreenIndex. The three gamma methods fill the given
 * ScanBoardProperty's RedGammaTable with 512 bytes and write that table to a temp gamma file. They
 * return false when the chip is not handled by that method or when an exception is caught. The
 * command methods read the port list from LEDDisplayInfoList, build one request per entry with
 * TGProtocolParser on _selectedPortName, and hand each request to _serverProxy. Some of them block
 * on an AutoResetEvent after each request. Others queue every request and attach
 * CompleteRequestDealing only to the last one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;

using Nova.LCT.GigabitSystem.HardwareFiles;
using Nova.LCT.GigabitSystem.Common;
using Nova.Windows.Forms;
using Nova.LCT.Message.Client;
using Nova.Resource.Language;
using Nova.LCT.GigabitSystem.Log; 

using TextBox = System.Windows.Forms.TextBox;
using MessageBox = Nova.Windows.Forms.MessageBox;
using Nova.Message.Common;
using Nova.IO.Port;
using Nova.Correct.ComputeCommon;
using Nova.LCT.GigabitSystem.CorrectionController;
using Nova.LCT.GigabitSystem.PollingScannerRegisters;
using ConstValue = Nova.LCT.GigabitSystem.Common.ConstValue;
using Nova.LCT.GigabitSystem.Assistant;
using Nova.LCT.GigabitSystem.Files;
using Nova.LCT.GigabitSystem.ProtocolEnum;
using Nova.LCT.GigabitSystem.LS9929Caculater;
using Nova.LCT.GigabitSystem.LS9935Caculater;
using Nova.LCT.GigabitSystem.LS9926Caculater;
using Nova.LCT.GigabitSystem.LS9930Caculater;
using Nova.Equipment.Protocol.TGProtocol;
using RSG;
using Nova.LCT.GigabitSystem.HardwareCaculator;
using Nova.LCT.GigabitSystem.MonitorClientManager;
using Newtonsoft.Json;
using Nova.LCT.GigabitSystem.ScanBoardCapability;

namespace ImagequalityEngine
{
    public partial class ImagequalityEdit : Form
    {
        #region 隐藏功能

        /// <summary>
        /// 设置9929芯片的灰度td
        /// </summary>
        private bool Change9929GammaTo1(ref ScanBoardProperty scanBdProp, byte gammaValue, string tempGammaFile)
        {
            // Only the four chip types tested below are handled; any other DriverChipType falls
            // through to return false without touching scanBdProp. Each branch clones the chip
            // data into a calculator, so the work happens on a copy. It then reads and updates the
            // calculator's parameters and builds the gamma table. Last, it copies the chip data
            // back, copies 512 bytes of GameTable into RedGammaTable, and writes those bytes to
            // the file.
            try
            {
                // A null or empty path falls back to ConstValue.TEMP_GAMMA_FILE, so a caller can
                // pass null to use the shared temp file.
                if (string.IsNullOrEmpty(tempGammaFile))
                {
                    tempGammaFile = ConstValue.TEMP_GAMMA_FILE;
                }
                if (scanBdProp.StandardLedModuleProp.DriverChipType == ChipType.Chip_LS9929)
                {
                    LS9929SpecialParamterCaculate generator = new LS9929SpecialParamterCaculate();
                    generator.ls9929Data = (LS9929Data)scanBdProp.LS9929Data.Clone();
                    DecodeType decType = scanBdProp.StandardLedModuleProp.DecType;
                    // This branch calls Initailize(false) between ReadParamaters and
                    // UpdateParamaters(true). The LS9935 and LS9930 branches skip Initailize and
                    // pass false to UpdateParamaters, so the step lists are not interchangeable
                    // between chips.
                    generator.ReadParamaters(false, decType);
                    generator.Initailize(false);
                    generator.UpdateParamaters(true);

                    // The top value is GammaMaxValue scaled by MaxBrightness as a percentage, then
                    // truncated by the int cast. For example, GammaMaxValue 4095 with
                    // MaxBrightness 50 gives 4095 * 0.5 = 2047.5, which is passed as 2047.
                    generator.GetGamaTable(1,
                        generator.ls9929Data.GammaStartValue,
                        generator.ls9929Data.GammaShift,
                        (int)(generator.ls9929Data.GammaMaxValue * (generator.ls9929Data.MaxBrightness / 100.0f)));
                    // CopyTo writes the calculator's data back into the board's own LS9929Data, so
                    // the calculator's changes reach scanBdProp only after the table is built.
                    generator.ls9929Data.CopyTo(scanBdProp.LS9929Data);
                    // Array.Copy throws if GameTable or RedGammaTable holds fewer than 512
                    // entries. The catch below turns that into a logged false return, but
                    // LS9929Data has already been overwritten by then.
                    Array.Copy(generator.ls9929Data.GameTable, 0, scanBdProp.RedGammaTable, 0, 512);
                    // The file gets the same 512 bytes that now sit in RedGammaTable, so the
                    // property and the file match after a true return.
                    GammaFileCreator.WriteGammaTable(tempGammaFile, scanBdProp.RedGammaTable, true);
                    return true;
                }
                if (scanBdProp.StandardLedModuleProp.DriverChipType == ChipType.Chip_LS9935)
                {
                    // Same steps as the LS9929 branch, except that Initailize is not called and
                    // UpdateParamaters gets false.
                    LS9935SpecialParamterCaculate generator = new LS9935SpecialParamterCaculate();
                    generator.ls9935Data = (LS9935Data)scanBdProp.LS9935Data.Clone();
                    var decType = scanBdProp.StandardLedModuleProp.DecType;
                    generator.ReadParamaters(false, decType);
                    generator.UpdateParamaters(false);
                    generator.GetGamaTable(1, generator.ls9935Data.GammaStartValue,
                         generator.ls9935Data.GammaShift, (int)(generator.ls9935Data.GammaMaxValue * (generator.ls9935Data.MaxBrightness / 100.0f)));
                    generator.ls9935Data.CopyTo(scanBdProp.LS9935Data);
                    Array.Copy(generator.ls9935Data.GameTable, 0, scanBdProp.RedGammaTable, 0, 512);
                    GammaFileCreator.WriteGammaTable(tempGammaFile, scanBdProp.RedGammaTable, true);
                    return true;
                }

                if (scanBdProp.StandardLedModuleProp.DriverChipType == ChipType.Chip_LS9926)
                {
                    // Follows the LS9929 steps exactly, including Initailize(false) and
                    // UpdateParamaters(true).
                    var generator = new LS9926SpecialParamterCaculate();
                    generator.ls9926Data = (LS9926Data)scanBdProp.LS9926Data.Clone();
                    var decType = scanBdProp.StandardLedModuleProp.DecType;
                    generator.ReadParamaters(false, decType);
                    generator.Initailize(false);
                    generator.UpdateParamaters(true);
                    generator.GetGamaTable(1,
                        generator.ls9926Data.GammaStartValue,
                        generator.ls9926Data.GammaShift,
                        (int)(generator.ls9926Data.GammaMaxValue * (generator.ls9926Data.MaxBrightness / 100.0f)));
                    generator.ls9926Data.CopyTo(scanBdProp.LS9926Data);
                    Array.Copy(generator.ls9926Data.GameTable, 0, scanBdProp.RedGammaTable, 0, 512);
                    GammaFileCreator.WriteGammaTable(tempGammaFile, scanBdProp.RedGammaTable, true);
                    return true;
                }

                if (scanBdProp.StandardLedModuleProp.DriverChipType == ChipType.Chip_LS9930)
                {
                    // Follows the LS9935 steps: no Initailize call, and UpdateParamaters gets
                    // false.
                    var generator = new LS9930SpecialParamterCaculate();
                    generator.ls9930Data = (LS9930Data)scanBdProp.LS9930Data.Clone();
                    var decType = scanBdProp.StandardLedModuleProp.DecType;
                    generator.ReadParamaters(false, decType);
                    generator.UpdateParamaters(false);
                    generator.GetGamaTable(1,
                        generator.ls9930Data.GammaStartValue,
                        generator.ls9930Data.GammaShift,
                        (int)(generator.ls9930Data.GammaMaxValue * (generator.ls9930Data.MaxBrightness / 100.0f)));
                    generator.ls9930Data.CopyTo(scanBdProp.LS9930Data);
                    Array.Copy(generator.ls9930Data.GameTable, 0, scanBdProp.RedGammaTable, 0, 512);
                    GammaFileCreator.WriteGammaTable(tempGammaFile, scanBdProp.RedGammaTable, true);
                    return true;
                }
                // Reached for any other chip type; no table is built and no file is written.
                return false;
            }
            catch (Exception ex)
            {
                // The full exception text and stack trace go to the log, while the caller only
                // sees false.
                SystemLogCtrl.Error("Generate Gamma failed：" + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 设置20系列灰度表
        /// </summary>
        /// <param name="gammaValue"></param>
        /// <returns></returns>
        private bool Change2055GammaTo1(ref ScanBoardProperty scanBdProp, byte gammaValue, string tempGammaFile)
        {
            // Handles the ICND2055, ICN2065 and ICND2076 chip types. Unlike the method above, it
            // checks scanBdProp for null. A null property or any other chip returns false.
            try
            {
                if (String.IsNullOrEmpty(tempGammaFile))
                {
                    tempGammaFile = ConstValue.TEMP_GAMMA_FILE;
                }

                if (scanBdProp != null)
                {
                    if (scanBdProp.StandardLedModuleProp.DriverChipType == ChipType.Chip_ICND2055 ||
                       scanBdProp.StandardLedModuleProp.DriverChipType == ChipType.Chip_ICN2065 ||
                       scanBdProp.StandardLedModuleProp.DriverChipType == ChipType.Chip_ICND2076)
                    {
                        // Enable18BitModel is cleared on scanBdProp before the table is generated,
                        // and it stays cleared even when generation then fails.
                        scanBdProp.Enable18BitModel = false;
                        int[] gammaArray;
                        // The 22-bit flag comes from the form field _isopen22bit, so the result
                        // depends on that field's state at the time of the call as well as on
                        // scanBdProp.
                        bool bResult = GammaFileCreator.Generate2055GammaTable(scanBdProp, out gammaArray, _isopen22bit, HDEnableMode.SYSTEMCONFIG_BIT_LOCAL_CTRL);

                        if (bResult)
                        {
                            // The array returned by GammaTableInfo.GetGammaTableValue must hold at
                            // least 512 bytes; a shorter one throws and ends in the catch with
                            // false.
                            Array.Copy(GammaTableInfo.GetGammaTableValue(gammaArray), 0, scanBdProp.RedGammaTable, 0, 512);
                            GammaFileCreator.WriteGammaTable(tempGammaFile, scanBdProp.RedGammaTable, true);
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                SystemLogCtrl.Error("Generate Gamma failed：" + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 设置2053 IPCore
        /// </summary>
        /// <returns></returns>
        private unsafe bool Change2053IPCoreGammaTo1(ref ScanBoardProperty scanBdProp)
        {
            // Handles the ICN2053 and ICN2050 chip types. For any other chip nothing is built or
            // written and the method still returns true, so a true result here does not by itself
            // mean a table was made.
            try
            {
                if (scanBdProp.StandardLedModuleProp.DriverChipType == ChipType.Chip_ICN2053 ||
                    scanBdProp.StandardLedModuleProp.DriverChipType == ChipType.Chip_ICN2050)
                {
                    // 2220 is only a starting value, because both branches below overwrite clkFreq
                    // before it is used.
                    var clkFreq = 2220;
                    int num, rest, clkCount;
                    // Of the three outputs, this method reads only rest, and only in the
                    // static-scan branch.
                    CommonCaculator.GetGclkInfoByPartNumPerRef(scanBdProp.StandardLedModuleProp.DriverChipType, scanBdProp.SubFields, out num, out rest, out clkCount);
                    if (scanBdProp.StandardLedModuleProp.ScanType == ScanType.Static)
                    {
                        // Worked example: GCLKRate 5 and rest 100 give 125 / 5 = 25, times
                        // 1,000,000 = 25,000,000, divided by 100 = 250,000. If rest is 0, the
                        // float division yields infinity, and Convert.ToInt32 throws
                        // OverflowException, which the catch turns into false.
                        clkFreq = Convert.ToInt32(125.0f / scanBdProp.GCLKRate * 1000000 / rest);
                    }
                    else
                    {
                        // For non-static scan the value is RefNumPerVs times 60; for example,
                        // RefNumPerVs 32 gives 1920.
                        clkFreq = scanBdProp.RefNumPerVs * 60;
                    }

                    // CalibrationGamma gets room for exactly 256 ints. GetGammaTableValue2053
                    // later turns those into 512 bytes, which is the amount copied into
                    // RedGammaTable.
                    int[] gammaArray = new int[256];
                    // fixed pins gammaArray so the garbage collector cannot move it while
                    // CalibrationGamma works through the raw pointer. The pointer is valid only
                    // inside this block.
                    fixed (int* pointer = &gammaArray[0])
                    {
                        int result = CalibrationGamma(pointer, clkFreq);
                        // A negative result returns false before RedGammaTable or the temp file is
                        // touched.
                        if (result < 0)
                        {
                            return false;
                        }
                    }
                    Array.Copy(this.GetGammaTableValue2053(gammaArray), 0, scanBdProp.RedGammaTable, 0, 512);
                    // Unlike the other two gamma methods, this one always writes to
                    // ConstValue.TEMP_GAMMA_FILE.
                    GammaFileCreator.WriteGammaTable(ConstValue.TEMP_GAMMA_FILE, scanBdProp.RedGammaTable, true);
                }
            }
            catch (Exception ex)
            {
                // The exception is not logged here, and the caller only receives false.
                ex.ToString();
                return false;
            }

            return true;
        }

        /// <summary>
        /// 拼Gamma表数据
        /// </summary>
        /// <param name="gammaArray"></param>
        /// <returns></returns>
        public byte[] GetGammaTableValue2053(int[] gammaArray)
        {
            // Packs each int as two bytes, low byte first, and drops bits above 16. For example,
            // {0x1234, 0x0056} becomes {0x34, 0x12, 0x56, 0x00}, and 0x12345 becomes {0x45, 0x23}.
            // The output is always twice the input length, and an empty array gives an empty
            // result.
            byte[] scanPara = new byte[gammaArray.Length * 2];
            int index = 0;
            for (int i = 0; i < gammaArray.Length; i++)
            {
                scanPara[index] = (Byte)(gammaArray[i]);
                index++;
                scanPara[index] = (Byte)(gammaArray[i] >> 8);
                index++;

            }
            return scanPara;
        }

        /// <summary>
        /// 获取屏体精细灰度使能开关状态
        /// </summary>
        private void GetGrayCoefficientEN()
        {
            //获取当前屏体所有箱体信息
            string err = string.Empty; //接收从控制器读取出来的错误信息
            List<ScreenPortAddrInfo> screenPortAddrList;
            // The count check below reads the list directly, so this call must hand back a list
            // rather than null.
            LEDDisplayInfoList[_curSelectScreenIndex].GetScreenPortAddrInfo(out screenPortAddrList);
            //如果没有扫描板，则返回
            if (screenPortAddrList.Count < 1)
            {
                err = GetLanguageInfo("ScreenListisNull", "屏体列表为空");
                UpdateRecv(err);
                SystemLogCtrl.Info("获取精细灰度使能开关状态失败:屏体列表为空");
                return;
            }
            //获取第一个扫描板的地址信息
            ScreenPortAddrInfo scanBdInfo = screenPortAddrList[0];

            //读取数据
            PackageRequestReadData grayCoefReadReq = TGProtocolParser.GetGrayCoefficientEN(
                _selectedPortName,
                254,
                scanBdInfo.SenderIndex,
                scanBdInfo.PortIndex,
                0,
                CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT,
                "GetGrayCoefficientEN",
                null,
                CompleteRequestDealing);
            // Only the first port entry is queried. The method returns as soon as the request is
            // handed to the proxy, so the value read never comes back through this method; it
            // reaches the form only through CompleteRequestDealing.
            _serverProxy.SendRequestReadData(grayCoefReadReq);
        }

        /// <summary>
        /// 设置屏体精细灰度使能开关状态
        /// </summary>
        private bool SetGrayCoefficientEN(byte val)
        {
            // re is shared by this method and every callback created in the loop. Each callback
            // overwrites it, so after a wait it holds the outcome of the latest reply. An empty
            // list returns false.
            bool re = false;
            //获取当前屏体所有箱体信息
            List<ScreenPortAddrInfo> screenPortAddrList;
            LEDDisplayInfoList[_curSelectScreenIndex].GetScreenPortAddrInfo(out screenPortAddrList);
            //如果没有扫描板，则返回
            if (screenPortAddrList.Count < 1)
            {
                string err = GetLanguageInfo("ScreenListisNull", "屏体列表为空");
                UpdateRecv(err);
                SystemLogCtrl.Info("设置精细灰度使能开关状态失败！");
                return false;
            }

            // One event is reused for every board. The callback sets it, and each loop pass waits
            // on it before sending the next request; a timeout ends the loop, so a late reply
            // cannot release the next board's wait.
            AutoResetEvent waitForMoudelInfo = new AutoResetEvent(false);
            //一个箱里每个模组写入精细灰度使能开关
            for (int i = 0; i < screenPortAddrList.Count; i++)
            {
                //完成数据发送事件
                CompletePackageRequestEventHandler completeDealing = null;

                // A reply counts as success only when PackResult and CommResult are both Succeeded
                // and AckCode is 0. Any other combination sets re to false and logs all three
                // values.
                completeDealing = (object sender, CompletePackageRequestEventArgs e) =>
                {
                    //数据发送完成后，输出发送状态信息
                    if (e.Request.PackResult != PackageResults.Succeeded ||
                        e.Request.CommResult != CommResults.Succeeded ||
                        e.Request.AckCode != 0)
                    {
                        re = false;
                        SystemLogCtrl.Info(string.Format("设置精细灰度使能开关状态失败e.Request.PackResult：{0}, e.Request.CommResult:{1}, e.Request.AckCode:{2}",
                            e.Request.PackResult, e.Request.CommResult, e.Request.AckCode));
                    }
                    else
                    {
                        re = true;
                    }
                    // Set is called on both outcomes, so the waiting loop wakes on every reply and
                    // then reads re to decide whether to go on.
                    waitForMoudelInfo.Set();
                    return;
                };

                // Each entry gets one request on its own sender and port, targeted at the
                // SCANBOARD_BROADCAST_ADDRESS constant and with an empty description string.
                PackageRequestWriteData writeReq1 = TGProtocolParser.SetGrayCoefficientEN(
                    _selectedPortName,
                    screenPortAddrList[i].SenderIndex,
                    screenPortAddrList[i].PortIndex,
                    SystemAddress.SCANBOARD_BROADCAST_ADDRESS,
                    CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT,
                    "",
                    val,
                    false,
                    null,
                    completeDealing);

                //发送精细灰度使能开关
                _serverProxy.SendRequestWriteData(writeReq1);

                //单个扫描板写入失败，等待时间为2000ms
                if (!waitForMoudelInfo.WaitOne(2000, false))
                {
                    SystemLogCtrl.Info(
                        "设置精细灰度使能开关状态超时！");
                    return false;
                }
                else
                {
                    // Stops at the first board that answers with a failure or not at all, so
                    // later boards are not written.
                    if (!re) return re;
                }
            }
            // Every board answered with success here.
            waitForMoudelInfo.Close();
            return re;
        }

        /// <summary>
        /// 设置扫描板自测试画面
        /// </summary>
        private bool SetSelfTestMode(TestMode val)
        {
            // Same wait-per-request pattern as SetGrayCoefficientEN: one request per port entry, a
            // 2000 ms wait for each reply, and a stop at the first failure or timeout. So when
            // false is returned, ports handled earlier may already be in the new mode.
            bool re = false;
            //获取当前屏体所有箱体信息
            List<ScreenPortAddrInfo> screenPortAddrList;
            LEDDisplayInfoList[_curSelectScreenIndex].GetScreenPortAddrInfo(out screenPortAddrList);
            //如果没有扫描板，则返回
            if (screenPortAddrList.Count < 1)
            {
                string err = GetLanguageInfo("ScreenListisNull", "屏体列表为空");
                UpdateRecv(err);
                SystemLogCtrl.Info("设置接收卡自测试模式失败！");
                return false;
            }
            SystemLogCtrl.Info("开始设置自测试模式！");
            AutoResetEvent waitForMoudelInfo = new AutoResetEvent(false);
            //一个箱里一个扫描板发送一次
            for (int i = 0; i < screenPortAddrList.Count; i++)
            {
                //完成数据发送事件
                CompletePackageRequestEventHandler completeDealing = null;

                // The success rule matches the other writes: PackResult and CommResult both
                // Succeeded and AckCode 0.
                completeDealing = (object sender, CompletePackageRequestEventArgs e) =>
                {
                    //数据发送完成后，输出发送状态信息
                    if (e.Request.PackResult != PackageResults.Succeeded ||
                        e.Request.CommResult != CommResults.Succeeded ||
                        e.Request.AckCode != 0)
                    {
                        re = false;
                        SystemLogCtrl.Info(string.Format("设置接收卡自测试模式失败e.Request.PackResult：{0}, e.Request.CommResult:{1}, e.Request.AckCode:{2}",
                            e.Request.PackResult, e.Request.CommResult, e.Request.AckCode));
                    }
                    else
                    {
                        re = true;
                    }
                    waitForMoudelInfo.Set();
                    return;
                };

                // The TestMode value is passed through unchanged. Here the bool false comes before
                // val, whereas SetGrayCoefficientEN passes val before its bool.
                PackageRequestWriteData writeReq1 = TGProtocolParser.SetSelfTestMode(
                    _selectedPortName,
                    screenPortAddrList[i].SenderIndex,
                    screenPortAddrList[i].PortIndex,
                    SystemAddress.SCANBOARD_BROADCAST_ADDRESS,
                    CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT,
                    "",
                    false,
                    val,
                    null,
                    completeDealing);

                //发送自测试模式
                _serverProxy.SendRequestWriteData(writeReq1);

                //单个扫描板写入失败，等待时间为2000ms
                if (!waitForMoudelInfo.WaitOne(2000, false))
                {
                    SystemLogCtrl.Info("设置自测试模式超时！");
                    return false;
                }
                else
                {
                    // Same rule as the other per-board writes: a failure or a timeout stops the
                    // loop.
                    if (!re) return re;
                }
            }
            waitForMoudelInfo.Close();
            // This is logged only when every entry answered with success.
            SystemLogCtrl.Info("设置自测试模式完成！");
            return re;
        }

        /// <summary>
        /// 设置扫描板自测试RGB颜色
        /// </summary>
        private bool SetScannerRGBColor(byte[] val)
        {
            // Sends the same byte array to every port entry, using the same wait-and-stop pattern.
            // The array is passed as given, with no length check in this method.
            bool re = false;
            //获取当前屏体所有箱体信息
            List<ScreenPortAddrInfo> screenPortAddrList;
            LEDDisplayInfoList[_curSelectScreenIndex].GetScreenPortAddrInfo(out screenPortAddrList);
            //如果没有扫描板，则返回
            if (screenPortAddrList.Count < 1)
            {
                string err = GetLanguageInfo("ScreenListisNull", "屏体列表为空");
                UpdateRecv(err);
                SystemLogCtrl.Info("设置接收卡自测试画面RGB失败！");
                return false;
            }

            AutoResetEvent waitForMoudelInfo = new AutoResetEvent(false);
            //一个箱里一个扫描板发送一次
            for (int i = 0; i < screenPortAddrList.Count; i++)
            {
                //完成数据发送事件
                CompletePackageRequestEventHandler completeDealing = null;

                completeDealing = (object sender, CompletePackageRequestEventArgs e) =>
                {
                    //数据发送完成后，输出发送状态信息
                    if (e.Request.PackResult != PackageResults.Succeeded ||
                        e.Request.CommResult != CommResults.Succeeded ||
                        e.Request.AckCode != 0)
                    {
                        re = false;
                        SystemLogCtrl.Info(string.Format("设置接收卡自测试画面RGB失败e.Request.PackResult：{0}, e.Request.CommResult:{1}, e.Request.AckCode:{2}",
                            e.Request.PackResult, e.Request.CommResult, e.Request.AckCode));
                    }
                    else
                    {
                        re = true;
                    }
                    waitForMoudelInfo.Set();
                    return;
                };

                PackageRequestWriteData writeReq1 = TGProtocolParser.SetScannerRGBColor(
                    _selectedPortName,
                    screenPortAddrList[i].SenderIndex,
                    screenPortAddrList[i].PortIndex,
                    SystemAddress.SCANBOARD_BROADCAST_ADDRESS,
                    CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT,
                    "",
                    false,
                    val,
                    null,
                    completeDealing);

                //发送自测试画面RGB颜色
                _serverProxy.SendRequestWriteData(writeReq1);

                //单个扫描板写入失败，等待时间为2000ms
                if (!waitForMoudelInfo.WaitOne(2000, false))
                {
                    SystemLogCtrl.Info("自测试画面RGB超时！");
                    return false;
                }
                else
                {
                    // A failed reply returns at once, without writing the remaining ports.
                    if (!re) return re;
                }
            }
            waitForMoudelInfo.Close();
            // Returns true only if each entry's reply succeeded.
            return re;
        }

        /// <summary>
        /// 设置亮度
        /// </summary>
        /// <param name="BrightnessInfo"></param>
        private void SetBrightness(ScanBoardGammaBackUpInfo BrightnessInfo)
        {
            // Sends four writes per port entry in a fixed order: global, red, green and blue
            // brightness, each value taken from BrightnessInfo. The writes are spaced by the 20 ms
            // delays. Nothing is returned, so a caller cannot tell a timeout from success except
            // through the log.
            string err = string.Empty; //接收从控制器读取出来的错误信息
            //获取当前屏体所有箱体信息
            List<ScreenPortAddrInfo> screenPortAddrList;
            LEDDisplayInfoList[_curSelectScreenIndex].GetScreenPortAddrInfo(out screenPortAddrList);
            //如果没有扫描板，则返回
            if (screenPortAddrList.Count < 1)
            {
                err = GetLanguageInfo("ScreenListisNull", "屏体列表为空");
                UpdateRecv(err);
                SystemLogCtrl.Info("设置接收卡自测试画面RGB失败！");
                return;
            }

            err = GetLanguageInfo("SetLight", "设置亮度：");
            // The value shown to the user is the global brightness only, not the per-colour
            // values.
            UpdateRecv(err + BrightnessInfo.Brightness.ToString());


            for (int i = 0; i < screenPortAddrList.Count; i++)
            {
                //完成数据发送事件
                CompletePackageRequestEventHandler setBrightnessDealing = null;
                // Only the blue write of the last entry carries CompleteRequestDealing. Every
                // other write is sent with no completion handler, so their outcomes are not
                // checked here.
                if (i == screenPortAddrList.Count - 1)
                {
                    setBrightnessDealing = CompleteRequestDealing;
                }

                PackageRequestWriteData writeReq1 = TGProtocolParser.SetGlobalBrightness(
                    _selectedPortName, screenPortAddrList[i].SenderIndex, screenPortAddrList[i].PortIndex, SystemAddress.SCANBOARD_BROADCAST_ADDRESS,
                    CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT,
                    "SetBrightness",
                    false,
                    BrightnessInfo.Brightness, null, null);
                //发送亮度
                _serverProxy.SendRequestWriteData(writeReq1);

                //延时20ms
                CustomTransform.Delay(20, 1);

                // No delay follows the blue write, so the next entry's global write is sent right
                // after it.
                writeReq1 = TGProtocolParser.SetRedBrightness(
                    _selectedPortName, screenPortAddrList[i].SenderIndex, screenPortAddrList[i].PortIndex, SystemAddress.SCANBOARD_BROADCAST_ADDRESS,
                    CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT,
                    "SetBrightnessRed",
                    false,
                    BrightnessInfo.RBrightness, null, null);
                //发送亮度
                _serverProxy.SendRequestWriteData(writeReq1);

                //延时20ms
                CustomTransform.Delay(20, 1);
                writeReq1 = TGProtocolParser.SetGreenBrightness(
                    _selectedPortName, screenPortAddrList[i].SenderIndex, screenPortAddrList[i].PortIndex, SystemAddress.SCANBOARD_BROADCAST_ADDRESS,
                    CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT,
                    "SetBrightnessGreen",
                    false,
                    BrightnessInfo.GBrightness, null, null);
                //发送亮度
                _serverProxy.SendRequestWriteData(writeReq1);

                //延时20ms
                CustomTransform.Delay(20, 1);
                writeReq1 = TGProtocolParser.SetBlueBrightness(
                    _selectedPortName, screenPortAddrList[i].SenderIndex, screenPortAddrList[i].PortIndex, SystemAddress.SCANBOARD_BROADCAST_ADDRESS,
                    CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT,
                    "SetBrightnessBlue",
                    false,
                    BrightnessInfo.BBrightness, null, setBrightnessDealing);
                //发送亮度
                _serverProxy.SendRequestWriteData(writeReq1);

                if (i == screenPortAddrList.Count - 1)
                {
                    // Waits on _brightnessSet for up to 20 s, and only after the last board. Earlier
                    // boards are sent without waiting, and a timeout is only logged.
                    if (!_brightnessSet.WaitOne(20000, false))
                    {
                        SystemLogCtrl.Info("设置亮度超时！");
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// 设置扫描板校正开关
        /// </summary>
        /// <param name="isOpen"></param>
        private void SetHWCorrectionSwitchState(bool isOpen)
        {
            // Queues one SetCorrectionOn request per port entry without waiting for any reply, and
            // only the last request gets CompleteRequestDealing. Each request uses
            // CorrectType.Manual, with false for both bool arguments besides isOpen.
            SystemLogCtrl.Info("开始设置校正开关！");
            //获取当前屏体所有箱体信息
            List<ScreenPortAddrInfo> screenPortAddrList;
            LEDDisplayInfoList[_curSelectScreenIndex].GetScreenPortAddrInfo(out screenPortAddrList);
            //如果没有扫描板，则返回
            if (screenPortAddrList.Count < 1)
            {
                string err = GetLanguageInfo("ScreenListisNull", "屏体列表为空");
                UpdateRecv(err);
                SystemLogCtrl.Info("设置接收卡自测试画面RGB失败！");
                return;
            }

            for (int i = 0; i < screenPortAddrList.Count; i++)
            {
                //完成数据发送事件
                CompletePackageRequestEventHandler completeDealing = null;
                if (i == screenPortAddrList.Count - 1)
                {
                    completeDealing = CompleteRequestDealing;
                }

                PackageRequestWriteData writeReq1 = TGProtocolParser.SetCorrectionOn(
                    _selectedPortName, screenPortAddrList[i].SenderIndex, screenPortAddrList[i].PortIndex, SystemAddress.SCANBOARD_BROADCAST_ADDRESS,
                    CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT,
                    "SetCorrectionOn",
                    false,
                    isOpen,
                    CorrectType.Manual,
                    false,
                    null,
                    completeDealing);
                //发送校正开关 
                _serverProxy.SendRequestWriteData(writeReq1);
            }
            // This line runs as soon as the requests are handed to _serverProxy, so it marks the
            // end of sending, not a confirmed switch.
            SystemLogCtrl.Info("设置校正开关完成！");
        }

        /// <summary>
        /// 设置灰度条通道单个颜色画面
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        private bool GrayScaleCreateImage(System.Drawing.Color color, ushort val)
        {
            // Splits val into two bytes, low byte first; for example, 0x1234 gives {0x34, 0x12}.
            byte[] ValByte = new byte[] { (byte)val, (byte)((val & 0xFF00) >> 8) };

            // Channels 0, 1 and 2 are used as red, green and blue throughout. When the colour
            // changes, the other two channels are first written with two zero bytes, so only the
            // chosen channel shows. For example, if the last colour was Red and the new one is
            // Green, channels 0 and 2 are cleared and then channel 1 gets val.
            if (color != this._LastGrayColor)
            {
                // Color equality in System.Drawing compares the colour's name and known-colour
                // state as well as its ARGB value. So Color.FromArgb(255, 0, 0) does not equal
                // Color.Red and takes none of these branches.
                if (color == System.Drawing.Color.Red)
                {
                    if (false == SetGrayScaleState(1, new byte[2], true) ||
                        false == SetGrayScaleState(2, new byte[2], true))
                    {
                        // If clearing fails, _LastGrayColor is left unchanged, so the next call
                        // tries the clearing again.
                        return false;
                    }
                }
                else if (color == System.Drawing.Color.Green)
                {
                    if (false == SetGrayScaleState(0, new byte[2], true) ||
                        false == SetGrayScaleState(2, new byte[2], true))
                    {
                        return false;
                    }
                }
                else if (color == System.Drawing.Color.Blue)
                {
                    if (false == SetGrayScaleState(0, new byte[2], true) ||
                        false == SetGrayScaleState(1, new byte[2], true))
                    {
                        return false;
                    }
                }
                // A colour other than red, green or blue still becomes _LastGrayColor, even though
                // no channel was cleared.
                this._LastGrayColor = color;
            }


            // The result of this write is the method's result; a colour other than red, green or
            // blue sends nothing and returns true.
            if (color == System.Drawing.Color.Red)
            {
                return this.SetGrayScaleState(0, ValByte, true);
               
            }
            else if (color == System.Drawing.Color.Green)
            {
                return this.SetGrayScaleState(1, ValByte, true);
               
            }
            else if (color == System.Drawing.Color.Blue)
            {
                return this.SetGrayScaleState(2, ValByte, true);
             
            }
            return true;
        }

        /// <summary>
        /// RGB通道同时设置值进行灰度测试
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        private bool WhiteGrayScaleCreateImage(int val)
        {
            // Writes the same value to all three channels. The && stops at the first failed write,
            // so a failure on channel 0 leaves channels 1 and 2 unwritten.
            bool result = false;
            // Only the low 16 bits go into these two bytes; for example, val 0x123456 gives {0x56,
            // 0x34}.
            byte[] valBytes = new byte[] { (byte)val, (byte)((val & 0xFF00) >> 8) };
            if (SetGrayScaleState(0, valBytes, true) &&
                SetGrayScaleState(1, valBytes, true) &&
                SetGrayScaleState(2, valBytes, true))
            {
                result = true;
            }
            else
            {
                result = false;
            }
            // The high part is sent only when val exceeds 0xFFFF and all three low writes
            // succeeded. A negative val never passes this test.
            if (val > 0xFFFF && result)//高16bit
            {
                // Only bits 16 to 23 are kept, so 0x123456 gives {0x12}. Bits above 23 are
                // dropped, so 0x1123456 also gives {0x12}.
                byte[] gHByte = new byte[] { (byte)((val & 0xFF0000) >> 16) };
                // The same short-circuit rule applies here: a failed channel skips the later ones,
                // and the method returns false.
                if (Set22bitGrayScaleState(0, gHByte) &&
                Set22bitGrayScaleState(1, gHByte) &&
                Set22bitGrayScaleState(2, gHByte))
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            return result;//灰度条正确,灰度模式清除
        }

        #endregion 隐藏功能
    }
}
