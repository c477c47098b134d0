/*
 * Uploads image-quality coefficients to the receiving cards of the selected LED screen. It also
 * reads gray-scale coefficients back from one live card, and it unpacks coefficient archives and
 * converts coefficient text to bytes. Each write method gets the port list from
 * LEDDisplayInfoList[_curSelectScreenIndex] and sends one request per entry through _serverProxy.
 * It then blocks up to 2000 ms on an AutoResetEvent until the completion callback sets a captured
 * result flag, and stops at the first timeout or failure. UploadGrayCoef and UploadColorManageCoef
 * read a JSON file, build the byte payloads and hand them to these write methods.
 */
using Nova.LCT.GigabitSystem.Common;
using Nova.LCT.GigabitSystem.Log;
using Nova.LCT.GigabitSystem.PollingScannerRegister;
using Nova.LCT.Message.Client;
using Nova.LCT.StyleTool;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Nova.LCT.GigabitSystem.HardwareManager;
using System.Linq;
using Nova.LCT.GigabitSystem.Assistant;
using Nova.LCT.GigabitSystem.DataManageConstruct.LedDisplay;
using Nova.LCT.GigabitSystem.ProtocolEnum;
using Nova.Message.Common;
using Nova.IO.Port;
using Nova.Equipment.Protocol.TGProtocol;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Nova.Resource.Language;
using Nova.Transfer.Common;

namespace ImagequalityEngine
{
    public partial class ImagequalityEdit : Form
    {
        /// <summary>
        /// 设置灰度状态
        /// </summary>
        /// <param name="colorType">RGB</param>
        /// <param name="data">数据(16384个byte)</param>
        /// <returns>设置成功返回true,否则返回false</returns>
        private bool SetGrayScaleState(int colorType, byte[] data, bool iscreateImage = true)
        {
            // Null or empty data ends the call before the screen lookup, so nothing is sent.
            if (data == null || data.Length < 1)
            {
                return false;
            }

            string exceptionInfo = string.Empty;
            bool re = true;

            List<ScreenPortAddrInfo> screenPorts;
            // Each entry gives the SenderIndex, and for coefficient uploads the PortIndex, that
            // the request is addressed to.
            LEDDisplayInfoList[_curSelectScreenIndex].GetScreenPortAddrInfo(out screenPorts);

            if (screenPorts.Count < 1)
            {
                exceptionInfo = GetLanguageInfo("ScreenListisNull", "屏体列表为空");
                UpdateRecv(exceptionInfo);
                SystemLogCtrl.Info("设置接收卡自测试画面RGB失败！");
                return false;
            }

            // One event serves all iterations; an AutoResetEvent resets itself when WaitOne
            // succeeds, so each port's wait needs a fresh Set from its own callback.
            AutoResetEvent waitForMoudelInfo = new AutoResetEvent(false);
            for (int i = 0; i < screenPorts.Count; i++)
            {
                // The callback can run on another thread; it writes the captured re, and the loop
                // reads re only after WaitOne returns. A reply counts as failed when the pack
                // result, the comm result or a nonzero AckCode says so.
                var rd = new CompletePackageRequestEventHandler((sender, e) =>
                {
                    if (e.Request.PackResult != PackageResults.Successful ||
                        e.Request.CommResult != CommResults.Successful ||
                        e.Request.AckCode != 0)
                    {
                        // iscreateImage only picks which localized failure text is shown; the
                        // result flag is handled the same way on both paths.
                        if (iscreateImage)
                        {
                            exceptionInfo = GetLanguageInfo("GrayScaleCreateImage", "灰阶打图：");
                            string fild = GetLanguageInfo("Fild", "失败");
                            UpdateRecv(exceptionInfo + fild);
                        }
                        else
                        {
                            exceptionInfo = GetLanguageInfo("UploadGrayScaleCoef", "上传精细灰度系数：");
                            string fild = GetLanguageInfo("Fild", "失败");
                            UpdateRecv(exceptionInfo + fild);
                        }
                        re = false;
                        SystemLogCtrl.Info(string.Format("灰度打图或上传系数 Faild!!!!!e.Request.PackResult：{0}, e.Request.CommResult:{1}, e.Request.AckCode:{2}", e.Request.PackResult, e.Request.CommResult, e.Request.AckCode));
                    }
                    else
                    {
                        re = true;
                    }
                    waitForMoudelInfo.Set();
                });
                PackageRequestWriteData writeData = null;
                // The image path broadcasts to all ports of the sender and ignores PortIndex, so
                // the same command goes out once per list entry. The coefficient path addresses
                // the entry's own PortIndex.
                if (iscreateImage)
                {
                    writeData = TGProtocolParser.SetScannerGrayScale(
                    _selectedPortName,
                    screenPorts[i].SenderIndex,  // Sender
                    SystemAddress.PORT_BROADCAST_ADDRESS, // Port
                    SystemAddress.SCANBOARD_BROADCAST_ADDRESS, // Scanner
                    CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT, // TimeOut
                    "",
                    false, // IsConfirm
                    data,
                    colorType, // color
                    null,
                     rd); // CompletedWriteSingleScanner
                     }
                else
                {
                    writeData = TGProtocolParser.SetScannerGrayScaleCoef(
                   _selectedPortName,
                   screenPorts[i].SenderIndex,  // Sender
                   screenPorts[i].PortIndex, // Port
                   SystemAddress.SCANBOARD_BROADCAST_ADDRESS, // Scanner
                   CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT, // TimeOut
                   "",
                   false, // IsConfirm
                   data,
                   colorType, // color
                   null,
                    rd); // CompletedWriteSingleScanner
                    }

                // Requests are sent one at a time; the next port is not sent to until this one
                // answers or times out.
                _serverProxy.SendRequestWriteData(writeData);
                // A timeout ends the write with false, so a late reply cannot release the next
                // port's wait on the shared event.
                if (!waitForMoudelInfo.WaitOne(2000, false))
                {
                    SystemLogCtrl.Info("灰度打图或上传系数超时！");
                    return false;
                }
                //如果中间某个端口出错，那直接返回false。
                else if (!re)
                {
                    return false;
                }
            }
            // Reaching this line means every port answered with success, so re is true here.
            return re;
        }
        /// <summary>
        /// 设置22位灰度状态
        /// </summary>
        /// <param name="colorType">RGB</param>
        /// <param name="data">数据(16384个byte)</param>
        /// <returns>设置成功返回true,否则返回false</returns>
        private bool Set22bitGrayScaleState(int colorType, byte[] data)
        {
            // Same per-port send-and-wait flow as SetGrayScaleState, with the 22-bit gray-scale
            // command and only the broadcast port path.
            if (data == null || data.Length < 1)
            {
                return false;
            }

            string exceptionInfo = string.Empty;
            bool re = true;

            List<ScreenPortAddrInfo> screenPorts;
            LEDDisplayInfoList[_curSelectScreenIndex].GetScreenPortAddrInfo(out screenPorts);

            if (screenPorts.Count < 1)
            {
                exceptionInfo = GetLanguageInfo("ScreenListisNull", "屏体列表为空");
                UpdateRecv(exceptionInfo);
                SystemLogCtrl.Info("设置接收卡自测试画面RGB失败！");
                return false;
            }

            AutoResetEvent waitForMoudelInfo = new AutoResetEvent(false);
            for (int i = 0; i < screenPorts.Count; i++)
            {
                var rd = new CompletePackageRequestEventHandler((sender, e) =>
                {
                    if (e.Request.PackResult != PackageResults.Successful ||
                        e.Request.CommResult != CommResults.Successful ||
                        e.Request.AckCode != 0)
                    {
                        // Only the gray-scale image failure text is shown here, since this method
                        // has no coefficient mode.
                        exceptionInfo = GetLanguageInfo("GrayScaleCreateImage", "灰阶打图：");
                        string fild = GetLanguageInfo("Fild", "失败");
                        UpdateRecv(exceptionInfo + fild);
                        re = false;
                        SystemLogCtrl.Info(string.Format("灰度打图或上传系数 Faild!!!!!e.Request.PackResult：{0}, e.Request.CommResult:{1}, e.Request.AckCode:{2}", e.Request.PackResult, e.Request.CommResult, e.Request.AckCode));
                    }
                    else
                    {
                        re = true;
                    }
                    waitForMoudelInfo.Set();
                });
                // The port is the broadcast address, so each list entry sends to every port of its
                // sender.
                var writeData = TGProtocolParser.SetScanner22bitGrayScale(
                    _selectedPortName,
                    screenPorts[i].SenderIndex,  // Sender
                    SystemAddress.PORT_BROADCAST_ADDRESS, // Port
                    SystemAddress.SCANBOARD_BROADCAST_ADDRESS, // Scanner
                    CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT, // TimeOut
                    "",
                    false, // IsConfirm
                    data,
                    colorType, // color
                    null,
                     rd); // CompletedWriteSingleScanner

                _serverProxy.SendRequestWriteData(writeData);
                if (!waitForMoudelInfo.WaitOne(2000, false))
                {
                    SystemLogCtrl.Info("灰度打图或上传系数超时！");
                    return false;
                }
                //如果中间某个端口出错，那直接返回false。
                else if (!re)
                {
                    return false;
                }
            }
            return re;
        }
        /// <summary>
        /// 颜色管理-读取OLED精细灰度系数
        /// </summary>
        /// <param name="colorType">RGB</param>
        /// <returns>设置成功返回true,否则返回false</returns>
        private bool ReadScannerGrayScaleCoef(int colorType, out byte[] da, int lenth = 2048)
        {
            bool res = true;
            // da is allocated first so the out parameter is set even on the early false returns;
            // in that case it stays all zeros.
            da = new byte[lenth];
            byte[] data = new byte[lenth];
            // The read goes to one live card chosen by GetAliveScan, not to every port, so a null
            // result means no card can be read.
            var pollingInfo = GetAliveScan(_ledDisplayInfoList[_curSelectScreenIndex]);
            if (pollingInfo == null)
            {
                SystemLogCtrl.Info("获取活动状态接收卡失败");
                return false;
            }
            AutoResetEvent locker = new AutoResetEvent(false);
            var readRequest = TGProtocolParser.ReadScannerGrayScaleCoef(
                _selectedPortName,
                pollingInfo.Sender,  // Sender
                pollingInfo.Port, // Port
                pollingInfo.Scanner, // Scanner
                CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT, // TimeOut
                "",
             colorType, // color
                    null,
                    (sender, e) =>
                    {

                        if (e.Request.PackResult != PackageResults.Successful ||
                            e.Request.CommResult != CommResults.Successful ||
                            e.Request.AckCode != 0)
                        {
                            SystemLogCtrl.Info(string.Format("ImagequalityEditFunction >> ReadAdjustMatrixAndEnable >> 读取颜色管理系数失败 Faild!!!!!e.Request.PackResult：{0}, e.Request.CommResult:{1}, e.Request.AckCode:{2}", e.Request.PackResult, e.Request.CommResult, e.Request.AckCode));
                            res = false;
                        }
                        else
                        {
                            // On success data is replaced by the reply buffer; on failure it keeps
                            // the zeroed array, so da ends up all zeros with res false.
                            data = (e.Request as PackageRequestReadData).Data;
                        }
                        locker.Set();
                    }); // CompletedWriteSingleScanner
            _serverProxy.SendRequestReadData(readRequest);
            // A timeout returns false with da all zeros, before a late reply can fill data.
            if (!locker.WaitOne(2000, false))
            {
                return false;
            }

            // Exactly lenth bytes are copied, so the reply must hold at least lenth bytes (2048 by
            // default).
            Array.Copy(data, 0, da, 0, lenth);
            return res;
        }

        /// <summary>
        /// 设置18灰度状态
        /// </summary>
        /// <param name="colorType">RGB</param>
        /// <param name="data">数据(16384个byte)</param>
        /// <returns>设置成功返回true,否则返回false</returns>
        private bool Set18GrayScaleState(int colorType, byte[] data, bool isLow)
        {
            // Same per-port flow as the other gray-scale writes; isLow is passed to the 18-bit
            // command unchanged.
            if (data == null || data.Length < 1)
            {
                return false;
            }

            string exceptionInfo = string.Empty;
            bool re = true;

            List<ScreenPortAddrInfo> screenPorts;
            LEDDisplayInfoList[_curSelectScreenIndex].GetScreenPortAddrInfo(out screenPorts);

            if (screenPorts.Count < 1)
            {
                exceptionInfo = GetLanguageInfo("ScreenListisNull", "屏体列表为空");
                UpdateRecv(exceptionInfo);
                SystemLogCtrl.Info("设置接收卡自测试画面RGB失败！");
                return false;
            }

            AutoResetEvent waitForMoudelInfo = new AutoResetEvent(false);
            for (int i = 0; i < screenPorts.Count; i++)
            {
                var rd = new CompletePackageRequestEventHandler((sender, e) =>
                {
                    if (e.Request.PackResult != PackageResults.Successful ||
                        e.Request.CommResult != CommResults.Successful ||
                        e.Request.AckCode != 0)
                    {
                        // A failure here only sets the flag and logs; unlike the other writes it
                        // shows no message through UpdateRecv.
                        re = false;
                        SystemLogCtrl.Info(string.Format("ImagequalityEdit >> SetGrayScaleState >> 灰度打图或上传系数 Faild!!!!!e.Request.PackResult：{0}, e.Request.CommResult:{1}, e.Request.AckCode:{2}", e.Request.PackResult, e.Request.CommResult, e.Request.AckCode));
                    }
                    else
                    {
                        re = true;
                    }
                    waitForMoudelInfo.Set();
                });
                PackageRequestWriteData writeData = null;

                // The 18-bit command uses the broadcast port, so PortIndex from the list is not
                // used.
                writeData = TGProtocolParser.SetScanner18bitGrayScale(
                _selectedPortName,
                screenPorts[i].SenderIndex,  // Sender
                SystemAddress.PORT_BROADCAST_ADDRESS, // Port
                SystemAddress.SCANBOARD_BROADCAST_ADDRESS, // Scanner
                CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT, // TimeOut
                "",
                false, // IsConfirm
                data,
                colorType, // color
                isLow,
                null,
                 rd);

                _serverProxy.SendRequestWriteData(writeData);
                if (!waitForMoudelInfo.WaitOne(2000, false))
                {
                    SystemLogCtrl.Info("灰度打图或上传系数超时！");
                    return false;
                }
                //如果中间某个端口出错，那直接返回false。
                else if (!re)
                {
                    return false;
                }
            }
            return re;
        }
        /// <summary>
        /// 解压文件
        /// </summary>
        /// <param name="fileToUnZip"></param>
        /// <param name="unZipDestination"></param>
        private void UnZip(string fileToUnZip, string unZipDestination)
        {
            // The using declaration disposes the zip stream when the method ends.
            using var inputStream = new ZipInputStream(File.OpenRead(fileToUnZip));
            ZipEntry entry;
            // archiveName is the archive's file name without its extension. For example,
            // C:\in\coef.zip gives "coef".
            int posStart = fileToUnZip.LastIndexOf("\\") + 1;
            int posEnd = fileToUnZip.LastIndexOf(".") - 1;
            string archiveName = fileToUnZip.Substring(posStart, posEnd - posStart + 1);
            // baseFullPath is the normalized destination with a trailing separator, the prefix
            // that IsInsideFolder compares against.
            string baseFullPath = Path.GetFullPath(unZipDestination + @"/");

            while ((entry = inputStream.GetNextEntry()) != null)
            {
                unZipDestination = unZipDestination + @"/";
                string fileName = Path.GetFileName(entry.Name);
                // directoryPath is the folder an entry would land in under the destination, with a
                // trailing slash, so it can be checked before anything is created.
                string directoryPath = Path.GetDirectoryName(unZipDestination + entry.Name) + @"/";
                // Entries whose folder resolves outside the destination are logged and skipped,
                // and no folder or file is made for them.
                if (!IsInsideFolder(baseFullPath, directoryPath))
                {
                    SystemLogCtrl.Info(string.Format("UnZip >> 跳过目标目录之外的条目：{0}", entry.Name));
                    continue;
                }
                Directory.CreateDirectory(directoryPath);

                // A folder-only entry has an empty file name, so only its folder is created.
                if (fileName != string.Empty)
                {
                    FileStream streamWriter = null;
                    try
                    {
                        streamWriter = File.Create(directoryPath + fileName);
                    }
                    catch
                    {
                        // If the entry's own name cannot be created, the file is renamed to the
                        // archive name plus the last three characters of the entry name. For
                        // example, C:\in\coef.zip with entry x.bin gives coef.bin.
                        fileName = archiveName + "." + fileName.Substring(fileName.Length - 3, 3);
                        streamWriter = File.Create(directoryPath + fileName);
                    }
                  
                    int size = 2048;
                    var data = new byte[2048];
                    try
                    {
                        while (true)
                        {
                            // ZipInputStream.Read returns only bytes of the current entry and
                            // gives 0 at its end, which ends the copy loop for this file.
                            size = inputStream.Read(data, 0, data.Length);
                            if (size > 0)
                            {
                                streamWriter.Write(data, 0, size);
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                    finally
                    {
                        // A read or write error still closes the output file.
                        streamWriter.Close();
                    }
                }
            }
            inputStream.Close();
        }

        private static bool IsInsideFolder(string baseFullPath, string path)
        {
            // The path is normalized and given a trailing separator, so the prefix test compares
            // whole folder names. For example, C:\out2\ does not start with C:\out\, while
            // C:\out\a\ does.
            string fullPath = Path.GetFullPath(path);
            if (!fullPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                fullPath += Path.DirectorySeparatorChar;
            }
            // The comparison ignores case, so paths that differ only in letter case count as
            // inside.
            return fullPath.StartsWith(baseFullPath, StringComparison.OrdinalIgnoreCase);
        }

        private void SetCoefLog(byte[] coef,string msg)
        {
            string str = string.Empty;
            // A null array is logged with a marker text instead of values, so the log line is
            // still written.
            if (coef == null)
            {
                str = "数据为null";
            }
            else
            {
                // The bytes are joined with commas; for example {1,2,3} is logged as [1,2,3].
                for (int i = 0; i < coef.Length; i++)
                {
                    if (str.Length != 0)
                    {
                        str += ",";
                    }
                    str += coef[i].ToString();
                }
            }
            SystemLogCtrl.Info(string.Format("UploadColorManageCoef >> {0}：[{1}]", msg, str));
        }
        /// <summary>
        /// 上传色彩管理系数
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private bool UploadColorManageCoef(string path)
        {
            // The file must hold a "Screen Info" object with RLum, GLum and BLum, plus
            // "TargetColorGamnut" and "LEDColorGamnut" objects whose children are named
            // properties.
            var obj = (JObject)JsonConvert.DeserializeObject(File.ReadAllText(path));

            // An empty luminance value stops the upload before anything is sent, and the three
            // values are logged.
            if (string.IsNullOrEmpty(obj["Screen Info"]["RLum"].ToString()) || string.IsNullOrEmpty(obj["Screen Info"]["GLum"].ToString()) || string.IsNullOrEmpty(obj["Screen Info"]["BLum"].ToString()))
            {
                SystemLogCtrl.Info(string.Format("ImagequalityEdit >> UploadColorManageCoef >> 色彩管理上传系数,亮度值为空!!!!!RLum：{0}, GLum:{1}, BLum:{2}", obj["Screen Info"]["RLum"].ToString(), obj["Screen Info"]["GLum"].ToString(), obj["Screen Info"]["BLum"].ToString()));
                return false;
            }

            // Convert.ToUInt16 accepts only whole numbers from 0 to 65535, so text such as 120.5
            // throws instead of returning false.
            ushort R_Im = Convert.ToUInt16(obj["Screen Info"]["RLum"].ToString());
            ushort G_Im = Convert.ToUInt16(obj["Screen Info"]["GLum"].ToString());
            ushort B_Im = Convert.ToUInt16(obj["Screen Info"]["BLum"].ToString());

          

            string[] nameArr = Enum.GetNames(typeof(ColorGamutType));
            List<int> keys = new List<int>();
            Dictionary<int, short[]> dic = new Dictionary<int, short[]>();
            // Each target gamut gives an index and a COEF array. The brackets are trimmed, CRLFs
            // removed and the text split on commas, so "[1024, 0, 0, 0, 1024, 0, 0, 0, 1024]"
            // yields nine values.
            foreach (var v in obj["TargetColorGamnut"].Children())
            {
                var prop = v as JProperty;
                string name = prop.Name;
                int index = -1;
                index = Convert.ToInt32(prop.Value["index"].ToString());
                var arr = prop.Value["Standard"]["COEF"].ToString().Trim(new char[] { '[', ']' }).Replace("\r\n", "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                // A target whose matrix does not have exactly nine values aborts the whole upload
                // before anything is sent.
                if (arr.Length != 9)
                {
                    return false;
                }
                else
                {
                    short[] matri = new short[arr.Length];
                    for (int i = 0; i < arr.Length; i++)
                    {
                        // Each value must fit a signed 16-bit short (-32768 to 32767), or
                        // Convert.ToInt16 throws.
                        matri[i] = Convert.ToInt16(arr[i].Trim());
                    }
                    keys.Add(index);
                    // Two targets with the same index make Dictionary.Add throw.
                    dic.Add(index, matri);
                }
            }

            int mode_num = keys.Count;
            // The 256-byte block holds six 32-byte gamut slots before the header at 192, so a file
            // with more than six targets aborts the upload before anything is sent.
            if (mode_num > 6)
            {
                return false;
            }

            var byteEntry = new byte[64];
            // byteEntry is the 64-byte header placed at offset 192: byte 0 holds the target count
            // and bytes 34 onward hold the target indices in file order.
            byteEntry[0] = (byte)mode_num;
            byteEntry[2] = 1; //0:xyY格式y2020; 1:LUV格式Y2020;2:xy_n格式Y709；3:Luv格式Y709; cmd[30] or self.vir_wp[2]
            for (int i = 0; i < mode_num; i++)
            {
                byteEntry[i + 10 + 24] = (byte)keys[i];//保存的颜色模式，最大12种颜色管理的色域空间.地址：cmd[34-45]
            }

            // The dictionary is padded to six entries with all-zero matrices under keys 51, 52 and
            // so on. For example, four targets add keys 51 and 52.
            int padCount = 6 - dic.Keys.Count;
            for (int k = 0; k < padCount; k++)
            {
                int fillerKey = k + 51;
                short[] zeroMatrix = new short[9];
                dic.Add(fillerKey, zeroMatrix);
            }

            var byteAry = new byte[256];
            // Slot i takes the i-th key in the dictionary's enumeration and fills bytes 32*i to
            // 32*i+24; bytes 25 to 31 of each slot stay zero.
            for (int i = 0; i < dic.Keys.Count; i++)
            {
                int key = dic.Keys.ToArray()[i];
                short[] value = dic[key];
                // Each short is stored low byte first; for example -2 is written as 0xFE then
                // 0xFF.
                byteAry[32 * i] = (byte)value[0];
                byteAry[32 * i + 1] = (byte)(value[0] >> 8);
                byteAry[32 * i + 2] = (byte)value[1];
                byteAry[32 * i + 3] = (byte)(value[1] >> 8);
                byteAry[32 * i + 4] = (byte)value[2];
                byteAry[32 * i + 5] = (byte)(value[2] >> 8);
                byteAry[32 * i + 6] = (byte)value[3];
                byteAry[32 * i + 7] = (byte)(value[3] >> 8);
                byteAry[32 * i + 8] = (byte)value[4];
                byteAry[32 * i + 9] = (byte)(value[4] >> 8);
                byteAry[32 * i + 10] = (byte)value[5];
                byteAry[32 * i + 11] = (byte)(value[5] >> 8);
                byteAry[32 * i + 12] = (byte)value[6];
                byteAry[32 * i + 13] = (byte)(value[6] >> 8);
                byteAry[32 * i + 14] = (byte)value[7];
                byteAry[32 * i + 15] = (byte)(value[7] >> 8);
                byteAry[32 * i + 16] = (byte)value[8];
                byteAry[32 * i + 17] = (byte)(value[8] >> 8);

                // The same three screen luminance values are repeated in every slot, including the
                // zero-filled padding slots.
                byteAry[32 * i + 18] = (byte)R_Im;
                byteAry[32 * i + 19] = (byte)(R_Im >> 8);
                byteAry[32 * i + 20] = (byte)G_Im;
                byteAry[32 * i + 21] = (byte)(G_Im >> 8);
                byteAry[32 * i + 22] = (byte)B_Im;
                byteAry[32 * i + 23] = (byte)(B_Im >> 8);

                // The padding keys start at 51, so this test makes padded slots carry 0 as their
                // index byte, while real targets carry their own index.
                if (key < 50)
                {
                    byteAry[32 * i + 24] = (byte)key;
                }
                else
                {
                    byteAry[32 * i + 24] = 0;
                }
            }
            // Six 32-byte slots fill bytes 0 to 191, so the 64-byte header fills 192 to 255
            // without overlapping them.
            Array.Copy(byteEntry, 0, byteAry, 192, 64);

            foreach (var v in obj["LEDColorGamnut"].Children())
            {
                var prop = v as JProperty;
                // lum is truncated to an integer, and x and y are scaled by 1000 and truncated;
                // for example x 0.5 becomes 500, stored as 0xF4 then 0x01.
                int lum = (int)float.Parse(prop.Value["lum"].ToString());
                int x = (int)(float.Parse(prop.Value["x"].ToString()) * 1000);
                int y = (int)(float.Parse(prop.Value["y"].ToString()) * 1000);

                string nameStr = prop.Name.ToLower();
                // 0xca is 202, so red takes bytes 202 to 207, green 208 to 213, blue 214 to 219
                // and white 220 to 225. These bytes fall in header bytes 10 to 33, below the index
                // bytes at 34.
                int off = 0xca;
                // Names are compared in lower case, and any other point name is ignored, leaving
                // its bytes zero.
                switch (nameStr)
                {
                    case "bluepoint":
                        byteAry[off + 12] = (byte)lum;
                        byteAry[off + 13] = (byte)(lum >> 8);
                        byteAry[off + 14] = (byte)x;
                        byteAry[off + 15] = (byte)(x >> 8);
                        byteAry[off + 16] = (byte)y;
                        byteAry[off + 17] = (byte)(y >> 8);
                        break;
                    case "greenpoint":
                        byteAry[off + 6] = (byte)lum;
                        byteAry[off + 7] = (byte)(lum >> 8);
                        byteAry[off + 8] = (byte)x;
                        byteAry[off + 9] = (byte)(x >> 8);
                        byteAry[off + 10] = (byte)y;
                        byteAry[off + 11] = (byte)(y >> 8);
                        break;
                    case "redpoint":
                        byteAry[off + 0] = (byte)lum;
                        byteAry[off + 1] = (byte)(lum >> 8);
                        byteAry[off + 2] = (byte)x;
                        byteAry[off + 3] = (byte)(x >> 8);
                        byteAry[off + 4] = (byte)y;
                        byteAry[off + 5] = (byte)(y >> 8);
                        break;
                    case "whitepoint":
                        byteAry[off + 18] = (byte)lum;
                        byteAry[off + 19] = (byte)(lum >> 8);
                        byteAry[off + 20] = (byte)x;
                        byteAry[off + 21] = (byte)(x >> 8);
                        byteAry[off + 22] = (byte)y;
                        byteAry[off + 23] = (byte)(y >> 8);
                        break;
                }
            }

            // Byte 193 is not built from the file; it keeps the value from the last stored soft
            // data in place of the zero the header put there.
            byteAry[193] = _lastInfoList.softData[193];
            var re = SetColorManageCoefData(byteAry);
            SetCoefLog(byteAry,"色彩管理的系数");
            // The block is copied into _lastInfoList.softData whatever the send result was, so the
            // stored data reflects this file even after a failed upload.
            Array.Copy(byteAry, 0, _lastInfoList.softData, 0, 256);//格式与生成文件一样
            return re;

        }

        /// <summary>
        /// 下发颜色管理系数
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private bool SetColorManageCoefData(byte[] data)
        {
            string exceptionInfo = string.Empty;
            bool re = true;
            List<ScreenPortAddrInfo> screenPorts;
            // The color-management block goes to every port entry of the selected screen, one
            // request at a time.
            LEDDisplayInfoList[_curSelectScreenIndex].GetScreenPortAddrInfo(out screenPorts);

            if (screenPorts.Count < 1)
            {
                exceptionInfo = GetLanguageInfo("ScreenListisNull", "屏体列表为空");
                UpdateRecv(exceptionInfo);
                SystemLogCtrl.Info("设置接收卡自测试画面RGB失败！");
                return false;
            }
            AutoResetEvent waitForMoudelInfo = new AutoResetEvent(false);
            for (int i = 0; i < screenPorts.Count; i++)
            {
                // Every port gets a completion handler and is waited on in turn, so a port that
                // fails or does not answer in time ends the upload with false.
                var rd = new CompletePackageRequestEventHandler((sender, e) =>
                    {
                        if (e.Request.PackResult != PackageResults.Successful ||
                            e.Request.CommResult != CommResults.Successful ||
                            e.Request.AckCode != 0)
                        {
                            exceptionInfo = GetLanguageInfo("ColorManageCoefFild", "色彩管理系数上传失败");
                            re = false;
                            SystemLogCtrl.Info(string.Format("ImagequalityEdit >> SetGrayScaleState >> 色彩管理上传系数 Faild!!!!!e.Request.PackResult：{0}, e.Request.CommResult:{1}, e.Request.AckCode:{2}", e.Request.PackResult, e.Request.CommResult, e.Request.AckCode));
                        }
                        else
                        {
                            re = true;
                        }
                        waitForMoudelInfo.Set();
                    });
                // Each request is addressed to the entry's own PortIndex, with the scanner
                // broadcast, so all cards behind that port get the same 256-byte block.
                var writeData = TGProtocolParser.SetScanner_ColorManageCoefData(
                _selectedPortName,
                screenPorts[i].SenderIndex,  // Sender
                screenPorts[i].PortIndex, // Port
                SystemAddress.SCANBOARD_BROADCAST_ADDRESS, // Scanner
                CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT, // TimeOut
                "SetGrayScaleState",
                false, // IsConfirm
                data,
               null,
                    rd); // CompletedWriteSingleScanner
                _serverProxy.SendRequestWriteData(writeData);
                // A timeout or a failed reply both end the loop at once, so ports later in the
                // list are not sent to.
                if (!waitForMoudelInfo.WaitOne(2000, false) || !re)
                {
                    return false;
                }
            }
            return re;
        }

        /// <summary>
        /// 精细灰度数据有效性
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private bool GaryDataVaild(string path)
        {
            // The data counts as valid only when all three color arrays parse to non-empty byte
            // arrays; for example "[]" for any color gives false.
            var obj = (JObject)JsonConvert.DeserializeObject(File.ReadAllText(path));
            var rcoef = FromStringToByte(obj["rGrayCoeffs"].ToString());
            var gcoef = FromStringToByte(obj["gGrayCoeffs"].ToString());
            var bcoef = FromStringToByte(obj["bGrayCoeffs"].ToString());
            if (rcoef != null && rcoef.Length != 0 && gcoef != null && gcoef.Length != 0 && bcoef != null && bcoef.Length != 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 上传精细灰度系数
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private bool UploadGrayCoef(string path)
        {
            // The R, G and B arrays are sent with color types 0, 1 and 2 in coefficient mode,
            // which addresses each port by PortIndex.
            var obj = (JObject)JsonConvert.DeserializeObject(File.ReadAllText(path));

            var rcoef = FromStringToByte(obj["rGrayCoeffs"].ToString());
            var gcoef = FromStringToByte(obj["gGrayCoeffs"].ToString());
            var bcoef = FromStringToByte(obj["bGrayCoeffs"].ToString());

            // All three colors are sent even if an earlier one fails, and each is logged
            // afterwards.
            var re = SetGrayScaleState(0, rcoef, false);
            var re1 = SetGrayScaleState(1, gcoef, false);
            var re2 = SetGrayScaleState(2, bcoef, false);
            SetCoefLog(rcoef, "精细灰度红色系数");
            SetCoefLog(gcoef, "精细灰度绿色系数");
            SetCoefLog(bcoef, "精细灰度蓝色系数");
            // The magnitudes array is read and sent only when all three color uploads succeeded;
            // otherwise the result is false and magnitudes are not sent.
            if (re && re1 && re2)
            {
                var mtcoef = FromStringToByte(obj["magnitudes"].ToString());
                SetCoefLog(mtcoef, "精细灰度系数权重");
                return SetMagnitudes(mtcoef);
            }
            return false;
        }
        /// <summary>
        /// 字符串转byte[]
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        private byte[] FromStringToByte(string val)
        {
            // Brackets are trimmed and empty items dropped, so "[]" gives an empty array.
            // int.Parse allows surrounding spaces, so "[1, 2]" gives {1,2}.
            var valArr = val.Trim(new char[] { '[', ']' }).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            byte[] byteArr = new byte[valArr.Length];
            for (int i = 0; i < valArr.Length; i++)
            {
                // Values are cut to their low byte; for example 300 becomes 44, and non-numeric
                // text makes int.Parse throw.
                byteArr[i] = (byte)int.Parse(valArr[i]);
            }
            return byteArr;
        }
        /// <summary>
        /// byte[]转字符串
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        private string FromBytesToString(byte[] bytes)
        {
            // The result uses the bracketed, comma-separated form that FromStringToByte reads; for
            // example {1,2,3} gives "[1,2,3]" and an empty array gives "[]".
            StringBuilder sb = new StringBuilder();
            sb.Append('[');
            for (int i = 0; i < bytes.Length; i++)
            {
                sb.Append(bytes[i].ToString());
                if (i != bytes.Length - 1)
                {
                    sb.Append(',');
                }
            }
            sb.Append(']');
            return sb.ToString();
        }
        /// <summary>
        /// 读取bin文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private byte[] ReadBinFormFile(string filePath)
        {
            FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            BinaryReader reader = new BinaryReader(fs);
            MemoryStream stream = new MemoryStream();
            // The file is read one byte at a time, fs.Length times, so the result holds the whole
            // file in order.
            for (int i = 0; i < fs.Length; i++)
            {
                byte[] _byte = new byte[] { reader.ReadByte() };
                stream.Write(_byte, 0, 1);
            }
            byte[] binData = stream.ToArray();
            reader.Close();
            fs.Close();
            return binData;
        }
    }
}
