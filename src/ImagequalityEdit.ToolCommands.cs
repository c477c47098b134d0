/*
 * Handles requests that arrive on a socket for LED screen image-quality settings. Each complete
 * package in the IMAGEQUALITY group is dispatched on its command byte to the form's hardware,
 * colour-gamut and coefficient helpers. Every reply is JSON built by string concatenation, shaped
 * as {"cmd": n, "error": 0 or 1} with an optional "data" member, then wrapped by GetReComMessage
 * and written back to the sending socket. Request payloads are JSON text in Package.Data, read
 * through Newtonsoft JObject and JValue casts; an exception anywhere in the dispatch becomes an
 * error 1 reply for the same command. The handler reads and changes form state shared with the
 * rest of the class, such as _lastInfoList, _curSelectScreenIndex, _colorGamuts,
 * _colorCoordinatesSource and the 22-bit flags, and switches the thread culture to zh-CN for the
 * whole call.
 */
using Nova.Control.ColorGamut;
using Nova.LCT.GigabitSystem.Assistant;
using Nova.LCT.GigabitSystem.Common;
using Nova.LCT.GigabitSystem.Correction;
using Nova.LCT.GigabitSystem.Files;
using Nova.LCT.GigabitSystem.Log;
using Nova.LCT.GigabitSystem.ProtocolEnum;
using Nova.Resource.Language;
using Nova.SiteManager;
using NovaLctHardwareCaculate;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Nova.LCT.GigabitSystem.Common.MessageTransmit;

namespace ImagequalityEngine
{
    public partial class ImagequalityEdit : Form
    {
        /// <summary>
        /// 接收数据后的处理
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="args">接收到的数据包信息</param>
        private void OnRecvRequest(object sender, RecvRequestEventArgs args)
        {
            // The caller's culture is saved here and put back at the end of the method. String
            // concatenation of float and double values into the replies, and the Convert and Parse
            // calls on request fields, all use the current thread culture. zh-CN uses a dot as the
            // decimal separator, so a coordinate of 0.68 is written and parsed as 0.68. Under a
            // comma-decimal culture it would become 0,68 and split the JSON value.
            CultureInfo currentCultureInfo = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("zh-CN");

            // tips holds the localised progress text passed to UpdateRecv. GetLanguageInfo is
            // always called with a resource key and a Chinese text as its second argument.
            string tips = string.Empty;
            // The reply is written to the same socket object that raised the event.
            Socket socket = sender as Socket;
            // Only a complete package is processed. For any other integrity value nothing is
            // parsed and no reply is sent, and control goes straight to the culture restore.
            if (args.RecvPackIntegrality == PackageIntegralityType.Integrality)
            {
                // message and ret are shared by all cases. ret starts false on each call, so a
                // case that never assigns it (UploadThreeCoef or UploadThreeFile with a missing
                // file, for example) answers error 1.
                string message = null;
                bool ret = false;
                // Only this group goes through the command switch below.
                if (args.Request.Group == (byte)GroupID.IMAGEQUALITY)          //图像质量接口相关
                {
                    // The try wraps the whole switch. A missing JSON key makes the JValue cast
                    // yield null, and the following ToString throws. A failed Parse or Convert
                    // throws as well, as does any exception from a helper. All of these land in
                    // the catch, which answers error 1 with the same command byte.
                    try
                    {
                        // Most cases share one shape: optional progress text through UpdateRecv, a
                        // helper whose bool result goes into ret, then a reply with error 0 when
                        // ret is true and 1 otherwise.
                        switch (args.Request.Cmd)
                        {
                            case (byte)ImagequalityEngineCmd.ReadyToGrayCoefFicient://进入精细灰度采集
                                // The progress text is shown before the helper runs, so the UI
                                // shows the step even if ReadyToGrayCoefficient fails or throws.
                                tips = GetLanguageInfo("ReadyToGrayCoefFicient", "准备采集精细灰度");
                                UpdateRecv(tips + "……");
                                ret = ReadyToGrayCoefficient();
                                if (ret)
                                {
                                    // The command byte is echoed so the client can match the reply
                                    // to its request. error 0 means success and 1 means failure,
                                    // the convention used by every reply here.
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.ReadyToGrayCoefFicient + ",\"error\": 0}";
                                }
                                else
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.ReadyToGrayCoefFicient + ",\"error\": 1}";
                                }
                                // GetReComMessage turns the JSON text into what is sent on the
                                // socket; every case sends its reply through it.
                                socket.Send(GetReComMessage(message));
                                break;
                            case (byte)ImagequalityEngineCmd.ExitToGrayCoefFicient://退出精细灰度采集
                                // In this exit case the progress text comes after the reply has
                                // been sent, and it is shown whether or not ExitToGrayCoefficient
                                // succeeded.
                                ret = ExitToGrayCoefficient();
                                if (ret)
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.ExitToGrayCoefFicient + ",\"error\": 0}";
                                }
                                else
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.ExitToGrayCoefFicient + ",\"error\": 1}";
                                }
                                socket.Send(GetReComMessage(message));
                                tips = GetLanguageInfo("ExitToGrayCoefFicient", "已退出精细灰度采集");
                                UpdateRecv(tips);
                                break;
                            // Starts colour-management collection through ReadyToColorManage. The
                            // ICN2061 region further down uses ReadyToColorManage3 with the same
                            // reply shape.
                            case (byte)ImagequalityEngineCmd.ReadyToColorManage://进入色彩管理采集
                                tips = GetLanguageInfo("ReadyToColorManage", "准备色彩管理采集");
                                UpdateRecv(tips + "……");
                                ret = ReadyToColorManage();
                                if (ret)
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.ReadyToColorManage + ",\"error\": 0}";
                                }
                                else
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.ReadyToColorManage + ",\"error\": 1}";
                                }
                                socket.Send(GetReComMessage(message));
                                break;
                            // Leaves colour-management collection. Here the progress text is shown
                            // before the helper call, unlike the gray-coefficient exit case.
                            case (byte)ImagequalityEngineCmd.ExitToColorManage://退出色彩管理采集
                                tips = GetLanguageInfo("ExitToColorManage", "退出色彩管理采集");
                                UpdateRecv(tips + "……");
                                ret = ExitToColorManage();
                                if (ret)
                                {
                                    message = "{\"cmd\":" + (byte)ImagequalityEngineCmd.ExitToColorManage + ",\"error\": 0}";
                                }
                                else
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.ExitToColorManage + ",\"error\": 1}";
                                }
                                socket.Send(GetReComMessage(message));
                                break;
                            // Enters QC collection using a contrast value taken from the request
                            // payload.
                            case (byte)ImagequalityEngineCmd.ReadyToQCManage://进入QC采集
                                tips = GetLanguageInfo("ReadyToQCManage", "进入QC采集");
                                UpdateRecv(tips + "……");
                                // The payload must be a JSON object with a top-level contrast
                                // member, and its text form is passed unchanged to
                                // ReadyToQCManage. Data is not tested for empty here. An empty or
                                // non-object payload fails in the cast or the indexer, and the
                                // catch answers error 1.
                                string contrast = (
                                    (JValue)(
                                    (JObject)(
                                    Newtonsoft.Json.JsonConvert.DeserializeObject(((Package)(args.Request)).Data)))["contrast"])
                                    .ToString();
                                ret = ReadyToQCManage(contrast);
                                if (ret)
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.ReadyToQCManage + ",\"error\": 0}";
                                }
                                else
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.ReadyToQCManage + ",\"error\": 1}";
                                }
                                socket.Send(GetReComMessage(message));
                                break;
                            // Leaves QC collection; the reply carries only the result of
                            // ExitToQCManage.
                            case (byte)ImagequalityEngineCmd.ExitToQCManage://退出QC采集
                                tips = GetLanguageInfo("ExitToQCManage", "退出QC采集");
                                UpdateRecv(tips + "……");
                                ret = ExitToQCManage();
                                if (ret)
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.ExitToQCManage + ",\"error\": 0}";
                                }
                                else
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.ExitToQCManage + ",\"error\": 1}";
                                }
                                socket.Send(GetReComMessage(message));
                                break;
                            // Draws a QC gray-level image. It expects data.rgbMode and data.gray;
                            // an empty payload skips drawing and sets ret false.
                            case (byte)ImagequalityEngineCmd.QCImageCreate://QC打图
                                if (!string.IsNullOrEmpty((((Package)args.Request)).Data))
                                {
                                    JObject jOb = (JObject)JsonConvert.DeserializeObject((((Package)args.Request).Data));

                                    // screenColor starts as White. An rgbMode outside "0" to "3"
                                    // therefore falls into the white drawing path below, with an
                                    // empty colour name in the progress text.
                                    Color screenColor = Color.White;
                                    string showMessage = "";

                                    string rgbMode = ((JValue)(jOb["data"]["rgbMode"])).ToString();
                                    // rgbMode is compared as text: "0" is red, "1" green, "2" blue
                                    // and "3" white. For example,
                                    // {"data":{"rgbMode":"1","gray":128}} selects Green and logs
                                    // the green text with gray 128.
                                    switch (rgbMode)
                                    {
                                        case "0":
                                            screenColor = System.Drawing.Color.Red;
                                            showMessage = GetLanguageInfo("Red", "红色");
                                            break;
                                        case "1":
                                            screenColor = System.Drawing.Color.Green;
                                            showMessage = GetLanguageInfo("Green", "绿色");
                                            break;
                                        case "2":
                                            screenColor = System.Drawing.Color.Blue;
                                            showMessage = GetLanguageInfo("Blue", "蓝色");
                                            break;
                                        case "3":
                                            screenColor = System.Drawing.Color.White;
                                            showMessage = GetLanguageInfo("White", "白色");
                                            break;
                                        default: break;
                                    }

                                    // The progress line is built from the prefix text, the colour
                                    // name, a localised gray label and the raw gray text, before
                                    // anything is drawn.
                                    tips = GetLanguageInfo("GrayScaleCreateImage", "灰阶打图：");
                                    string huiDu = GetLanguageInfo("Gray", "灰度");
                                    UpdateRecv(tips + showMessage + "，" + huiDu + "：" + ((JValue)(jOb["data"]["gray"])).ToString());
                                    // The colour picks the drawing call. Red, green and blue go to
                                    // GrayScaleCreateImage with gray parsed as UInt16, so a
                                    // negative value or one above 65535 throws and gets error 1.
                                    // White goes to WhiteGrayScaleCreateImage with gray parsed as
                                    // Int32.
                                    if (screenColor != Color.White)
                                    {
                                        ret = GrayScaleCreateImage(screenColor, UInt16.Parse(((JValue)(jOb["data"]["gray"])).ToString()));
                                    }
                                    else
                                    {
                                        ret = WhiteGrayScaleCreateImage(Int32.Parse(((JValue)(jOb["data"]["gray"])).ToString()));
                                    }
                                }
                                else
                                {
                                    ret = false;
                                }
                                if (ret)
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.QCImageCreate + ",\"error\": 0}";
                                }
                                else
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.QCImageCreate + ",\"error\": 1}";
                                }
                                socket.Send(GetReComMessage(message));
                                break;
                            // Shows a solid colour through SetScannerRGBColor, using data.r,
                            // data.g and data.b.
                            case (byte)ImagequalityEngineCmd.ColorGamutCreateImage://色域打图
                                if (!string.IsNullOrEmpty((((Package)args.Request)).Data))
                                {
                                    JObject jOb = (JObject)JsonConvert.DeserializeObject((((Package)args.Request).Data));
                                    // Each component is parsed as int from the JValue text; a
                                    // non-integer such as "12.5" throws and the catch replies
                                    // error 1.
                                    int r = System.Int32.Parse(((JValue)(jOb["data"]["r"])).ToString());
                                    int g = System.Int32.Parse(((JValue)(jOb["data"]["g"])).ToString());
                                    int b = System.Int32.Parse(((JValue)(jOb["data"]["b"])).ToString());
                                    // The unchecked byte cast sends only the low eight bits of
                                    // each component: 300 becomes 44 and -1 becomes 255.
                                    ret = SetScannerRGBColor(new byte[] { (byte)r, (byte)g, (byte)b });
                                    tips = GetLanguageInfo("ColorGamutCreateImage", "色域打图");
                                    // The progress text is written after the colour has been sent.
                                    // It shows the values as parsed, not as narrowed to bytes.
                                    UpdateRecv(string.Format(tips + "RGB({0},{1},{2})", r, g, b));
                                    if (ret)
                                    {
                                        message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.ColorGamutCreateImage + ",\"error\": 0}";
                                    }
                                    else
                                    {
                                        message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.ColorGamutCreateImage + ",\"error\": 1}";
                                    }
                                }
                                else
                                {
                                    // With no payload, error 1 is sent without calling
                                    // SetScannerRGBColor.
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.ColorGamutCreateImage + ",\"error\": 1}";
                                }
                                socket.Send(GetReComMessage(message));
                                break;
                            // Copies scanner parameter files into the bin folder under
                            // ConstValue.CONFIG_FOLDER and replies with that folder path. ret
                            // starts true here and is lowered by each failed step.
                            case (byte)ImagequalityEngineCmd.GetHardwareFile://获取硬件参数
                                ret = true;
                                // Backslashes are doubled so the path can sit inside a JSON string
                                // literal. A folder such as C:\cfg\bin appears as C:\\cfg\\bin in
                                // the message text and decodes back to C:\cfg\bin on the client.
                                string fPath = (ConstValue.CONFIG_FOLDER + @"bin").Replace("\\", "\\\\");
                                List<ScreenPortAddrInfo> addrinfoList;
                                // The address list comes from the currently selected screen. Only
                                // the first entry's sender and port indexes are used to address
                                // the scanner, and the last ScannerAddr argument is fixed at 0.
                                LEDDisplayInfoList[_curSelectScreenIndex].GetScreenPortAddrInfo(out addrinfoList);
                                // An empty list means no scanner can be addressed. The failure is
                                // shown and logged, and ret becomes false, so the copy below is
                                // skipped.
                                if (addrinfoList.Count < 1)
                                {
                                    tips = GetLanguageInfo("GetScanerFileFild", "获取接收卡参数文件失败！");
                                    UpdateRecv(tips);
                                    SystemLogCtrl.Info("获取屏体信息失败！");
                                    ret = false;
                                }
                                if (ret)
                                {
                                    ScannerAddr addr = new ScannerAddr(_selectedPortName, addrinfoList[0].SenderIndex, addrinfoList[0].PortIndex, 0);
                                    // The callback overwrites ret with the outcome of the copy. A
                                    // result other than OK is logged with the callback value.
                                    ScanBoardConfig.ScannerConfigManager.CopyAllScannerParameter(_serverProxy, addr, fPath, callbackResult =>
                                    {
                                        if (callbackResult == ScanBoardConfig.ReasultCallBack.OK)
                                        {
                                            ret = true;
                                        }
                                        else
                                        {
                                            ret = false;
                                            SystemLogCtrl.Info(string.Format("获取bin失败:{0}",callbackResult));
                                        }
                                    });
                                }
                                if (ret)
                                {
                                    // The folder path is returned in data both on success and on
                                    // failure, after the same backslash doubling.
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.GetHardwareFile + ",\"error\": 0,\"data\":\""+ fPath + "\"}";
                                }
                                else
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.GetHardwareFile + ",\"error\": 1,\"data\":\"" + fPath + "\"}";
                                }
                                socket.Send(GetReComMessage(message));
                                break;
                            // Uploads a colour coefficient file. Its path is the top-level data
                            // string and must name a file that exists on this machine. The local
                            // uploaded flag, not ret, decides the reply.
                            case (byte)ImagequalityEngineCmd.UploadCoef://色彩系数文件上传

                                bool uploaded = false;
                                if (!string.IsNullOrEmpty((((Package)args.Request)).Data))
                                {
                                    // The path is read from a top-level "data" member, not from a
                                    // nested object as in the drawing commands.
                                    string colorPath = ((JValue)((JObject)JsonConvert.DeserializeObject((((Package)args.Request).Data)))["data"]).ToString();
                                    // A missing file shows the no-file text and answers error 1
                                    // without calling UploadToCoef.
                                    if (File.Exists(colorPath))
                                    {
                                        tips = GetLanguageInfo("BusyToSendingCoef", "正在上传系数……！");
                                        UpdateRecv(tips);
                                        // UploadToCoef does the transfer; the busy text is shown
                                        // first, and the success or failure text follows it.
                                        ret = UploadToCoef(colorPath);
                                        if (ret)
                                        {
                                            tips = GetLanguageInfo("CoefSendSuccess", "系数上传成功");
                                            UpdateRecv(tips);
                                            uploaded = true;
                                        }
                                        else
                                        {
                                            tips = GetLanguageInfo("CoefSendFild", "系数上传失败");
                                            UpdateRecv(tips);
                                            uploaded = false;
                                        }
                                    }
                                    else
                                    {
                                        tips = GetLanguageInfo("NoFile", "上传失败：系数文件不存在");
                                        UpdateRecv(tips);
                                        uploaded = false;
                                    }
                                }
                                else
                                {
                                    uploaded = false;
                                }

                                if (uploaded)
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.UploadCoef + ",\"error\": 0}";
                                }
                                else
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.UploadCoef + ",\"error\": 1}";
                                }
                                socket.Send(GetReComMessage(message));
                                break;
                            // Sets the fine-gray switch. data "1" turns it on; any other text,
                            // including "true", turns it off.
                            case (byte)ImagequalityEngineCmd.SetGrayCoefSwitch://精细灰度开关设置
                                ret = false;
                                if (!string.IsNullOrEmpty((((Package)args.Request)).Data))
                                {
                                    string cmdValue = ((JValue)((JObject)JsonConvert.DeserializeObject((((Package)args.Request).Data)))["data"]).ToString();
                                    tips = GetLanguageInfo("SetGrayCoefSwitch", "设置精细灰度开关：");
                                    // The same comparison feeds the hardware call and the on/off
                                    // progress text, so the log matches what was requested.
                                    if (SetGrayCoeffSwitchStatue(cmdValue == "1"))
                                    {

                                        if (cmdValue == "1")
                                        {
                                            string open = GetLanguageInfo("Open", "开启");
                                            UpdateRecv(tips + open);
                                        }
                                        else
                                        {
                                            string close = GetLanguageInfo("Close", "关闭");
                                            UpdateRecv(tips + close);
                                        }
                                        ret = true;
                                    }
                                    else
                                    {
                                        // On a failed write the progress text shows the failure
                                        // word and ret stays false.
                                        string fild = GetLanguageInfo("Fild", "失败");
                                        UpdateRecv(tips + fild);
                                        ret = false;
                                    }
                                }
                                if (ret)
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.SetGrayCoefSwitch + ",\"error\": 0}";
                                }
                                else
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.SetGrayCoefSwitch + ",\"error\": 1}";
                                }
                                socket.Send(GetReComMessage(message));
                                break;
                            // Selects which colour-adjust matrix type is active.
                            case (byte)ImagequalityEngineCmd.SetColorManageIndex://色域系数选择
                                ret = false;
                                if (!string.IsNullOrEmpty((((Package)args.Request)).Data))
                                {
                                    // data must parse as an int and is passed as the matrix type.
                                    // A non-numeric value throws, and the catch answers it.
                                    int cmdValue = int.Parse(((JValue)((JObject)JsonConvert.DeserializeObject((((Package)args.Request).Data)))["data"]).ToString());
                                    tips = GetLanguageInfo("ColorManageChangeIndex", "查看色域效果：");
                                    ret = SetColorAdjustMatrixType(cmdValue);
                                    if (ret)
                                    {
                                        string success = GetLanguageInfo("Success", "成功");
                                        UpdateRecv(tips + success);
                                    }
                                    else
                                    {
                                        string fild = GetLanguageInfo("Fild", "失败");
                                        UpdateRecv(tips + fild);
                                    }
                                }
                                else
                                {
                                    ret = false;
                                }
                                if (ret)
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.SetColorManageIndex + ",\"error\": 0}";
                                }
                                else
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.SetColorManageIndex + ",\"error\": 1}";
                                }
                                socket.Send(GetReComMessage(message));
                                break;
                            // Switches colour management. The tips prefix is set before the
                            // payload check, but it is only shown when a payload is present.
                            case (byte)ImagequalityEngineCmd.SetColorManageEn://色彩管理开关
                                ret = false;
                                tips = GetLanguageInfo("SetColorManageSwitch", "设置色域效果开关：");
                                if (!string.IsNullOrEmpty((((Package)args.Request)).Data))
                                {
                                    int cmdValue = int.Parse(((JValue)((JObject)JsonConvert.DeserializeObject((((Package)args.Request).Data)))["data"]).ToString());
                                    // Only 0 disables. Any other integer, such as 2, enables
                                    // through SetColorAdjustMatrixAndEnableNew(true).
                                    if (cmdValue == 0)
                                    {
                                        string close = GetLanguageInfo("Close", "关闭");
                                        ret = SetColorAdjustMatrixAndEnableNew(false);
                                        UpdateRecv(tips + close);
                                    }
                                    else
                                    {
                                        string open = GetLanguageInfo("Open", "开启");
                                        ret = SetColorAdjustMatrixAndEnableNew(true);
                                        UpdateRecv(tips + open);
                                    }
                                }
                                else
                                {
                                    ret = false;
                                }
                                if (ret)
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.SetColorManageEn + ",\"error\": 0}";
                                }
                                else
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.SetColorManageEn + ",\"error\": 1}";
                                }
                                socket.Send(GetReComMessage(message));
                                break;
                            // Builds one switch byte from xbitEn, xbitMode and xbitWidth and
                            // writes it with SetXbitSwitchStatue.
                            case (byte)ImagequalityEngineCmd.SetXbitSetting://xbit开关设置
                                ret = false;
                                if (!string.IsNullOrEmpty((((Package)args.Request)).Data))
                                {
                                    JObject cmdjo = (JObject)JsonConvert.DeserializeObject((((Package)args.Request).Data));
                                    // oldxbitvale holds the low bits of the switch byte. It is 1
                                    // when xbitEn is "1", raised to 5 when xbitMode is also 1, and
                                    // 4 when xbitEn is off but xbitMode is 1. Otherwise it stays
                                    // 0.
                                    int oldxbitvale = 0;
                                    int xbitmodel = 0;
                                    xbitmodel = int.Parse(((JValue)cmdjo["data"]["xbitMode"]).Value.ToString());
                                    // xbitEn is compared as text after reading the JValue's Value,
                                    // so a JSON number 1 and a string "1" both count as on.
                                    string xbitvalueStr = (((JValue)cmdjo["data"]["xbitEn"]).Value).ToString();
                                    if (xbitvalueStr == "1")//为1时意为开启xbit功能
                                    {
                                        oldxbitvale = 1;
                                        if (xbitmodel == 1)
                                        {
                                            //处理提高亮度
                                            oldxbitvale = 5;
                                        }
                                    }
                                    else
                                    {
                                        if (xbitmodel == 1)
                                        {
                                            oldxbitvale = 4;
                                        }
                                    }
                                    // xbitWidth is shifted into the high nibble and ORed with the
                                    // low bits. For xbitEn "1", xbitMode 1 and xbitWidth 2, the
                                    // byte is 5 | (2 << 4) = 5 | 32 = 37 (0x25). The byte cast
                                    // keeps eight bits, so a width of 16 or more loses its upper
                                    // bits.
                                    int xbitwidth = int.Parse(((JValue)cmdjo["data"]["xbitWidth"]).Value.ToString()) << 4;
                                    byte xbitvalue = (byte)(oldxbitvale | xbitwidth);
                                    // These fields must be present and integer-valued, because a
                                    // failed parse ends in the catch before the switch is written.
                                    int xbitscintillation = int.Parse(((JValue)cmdjo["data"]["xbitTwinkleOpti"]).Value.ToString());
                                    int xbitgrayscalevalue = int.Parse(((JValue)cmdjo["data"]["xbitGrayDepth"]).Value.ToString());
                                    int highvalue = int.Parse(((JValue)cmdjo["data"]["highValidEn"]).Value.ToString());
                                    if (xbitgrayscalevalue == 0)//如果客户输入的值为0，则获取上一个值（根据上次xbit的值获取相应的）
                                    {
                                        //用扫描板对象属性下的灰度值
                                        xbitgrayscalevalue = _lastInfoList.Graybit;
                                    }
                                    // When enabling, Set18BitGamma runs before the switch byte is
                                    // written, and its result does not affect ret.
                                    if (xbitvalueStr == "1")
                                    {
                                        Set18BitGamma();
                                    }
                                    //设置xbit开关
                                    if (SetXbitSwitchStatue(xbitvalue))
                                    {
                                        ret = true;
                                        tips = GetLanguageInfo("SetXbitSwitch", "设置xbit开关：");
                                        if (xbitvalueStr == "1")
                                        {
                                            // _isopen22bit is changed only after
                                            // SetXbitSwitchStatue succeeds, so it follows the last
                                            // state the hardware accepted.
                                            _isopen22bit = true;
                                            string kai = GetLanguageInfo("Open", "开启");
                                            UpdateRecv(tips + kai);
                                        }
                                        else
                                        {
                                            _isopen22bit = false;
                                            string guan = GetLanguageInfo("Close", "关闭");
                                            UpdateRecv(tips + guan);
                                        }
                                    }
                                    else
                                    {
                                        ret = false;
                                    }
                                }
                                else
                                {
                                    ret = false;
                                }
                                if (ret)
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.SetXbitSetting + ",\"error\": 0}";
                                }
                                else
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.SetXbitSetting + ",\"error\": 1}";
                                }
                                socket.Send(GetReComMessage(message));
                                break;
                            // Saves with argument 1 through SaveToHardware and replies error 0
                            // without looking at a result. An exception from the save is still
                            // turned into error 1 by the catch.
                            case (byte)ImagequalityEngineCmd.SaveTohard://ui参数保存到flash
                                SaveToHardware(1);
                                message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.SaveTohard + ",\"error\": 0}";
                                socket.Send(GetReComMessage(message));
                                break;
                            case (byte)ImagequalityEngineCmd.ReadHighAndLowGrayMode://高低灰模式
                                // The cached HighLowEnable value packs two fields. A value of 128
                                // or more sets mode 1 and leaves the remainder as the level. For
                                // example, 133 gives mode 1 and level 5, and 40 gives mode 0 and
                                // level 40. The value comes from _lastInfoList, not from a fresh
                                // hardware read.
                                int reg = _lastInfoList.HighLowEnable;
                                string check = "0";
                                if (reg >= 128)
                                {
                                    check = "1";
                                    reg -= 128;
                                }
                                else
                                {
                                    check = "0";
                                }
                                message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.ReadHighAndLowGrayMode
                                    + ",\"error\": 0,\"data\":{\"level\":" + reg
                                    + ",\"mode\":" + check + "}}";
                                socket.Send(GetReComMessage(message));
                                break;
                            // Reports three entries of the func table. A true entry is sent as 0
                            // and a false entry as 1. When func is null, error 1 is sent with no
                            // data.
                            case (byte)ImagequalityEngineCmd.ReflashScannerBlc:
                                if (func != null)
                                {
                                    
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.ReflashScannerBlc
                                    + ",\"error\": 0,\"data\":{\"graycoef\":" + (func[ScannerFunctionListEnum.FN_BLC_WhiteBalanceCoef] ? "0" : "1")
                                    + ",\"colormanage\":" + (func[ScannerFunctionListEnum.FN_BLC_ColorManage] ? "0" : "1")
                                    + ",\"xbit\":" + (func[ScannerFunctionListEnum.FN_XBPP_MAX] ? "0" : "1")
                                    + "}}";
                                    socket.Send(GetReComMessage(message));
                                }
                                else
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.ReflashScannerBlc + ",\"error\": 1}";
                                    socket.Send(GetReComMessage(message));
                                }
                                break;
                            // Joins the gamma table returned by GetGammaData into one
                            // comma-separated string and returns it together with the cached
                            // Graybit.
                            case (byte)ImagequalityEngineCmd.ReadConfigInfo://读取系统参数
                                {
                                    //读取屏幕的D5数据
                                    ScanBoardProperty value = (ScanBoardProperty)_lastInfoList.ScanBdProp.Clone();
                                    ret = false;
                                    int[] d5s = GetGammaData();
                                    string str = string.Empty;
                                    if (d5s == null)
                                    {
                                        ret = false;
                                    }
                                    else
                                    {
                                        // A comma is added before every item except the first, by
                                        // checking whether str is still empty. {0, 4, 9} becomes
                                        // "0,4,9". An empty array gives an empty gamma string but
                                        // still error 0.
                                        for (int i = 0; i < d5s.Length; i++)
                                        {
                                            if (!string.IsNullOrEmpty(str))
                                            {
                                                str += ",";
                                            }
                                            str += d5s[i];
                                        }
                                        ret = true;
                                    }
                                    if (ret)
                                    {
                                        message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.ReadConfigInfo + ",\"error\": 0,\"data\":{\"graybit\":"
                                            + _lastInfoList.Graybit + ",\"gamma\":\""
                                            + str
                                            + "\"}}";
                                    }
                                    else
                                    {
                                        // A null table gives error 1 with a fixed graybit of 16
                                        // and an empty gamma string.
                                        message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.ReadConfigInfo
                                            + ",\"error\": 1,\"data\":{\"graybit\":16,\"gamma\":\"\"}}";
                                    }
                                    socket.Send(GetReComMessage(message));
                                }
                                break;
                            case (byte)ImagequalityEngineCmd.HiddenSub://禁用子窗体显示
                                // The reply is sent between hiding the sub-form and switching
                                // smart brightness off for the selected screen, so the client is
                                // answered before the second step runs.
                                ContronlFormShow(false);
                                message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.HiddenSub + ",\"error\": 0}";
                                socket.Send(GetReComMessage(message));
                                SetIsEnableSmartBright(_curSelectScreenIndex, false);
                                break;
                            case (byte)ImagequalityEngineCmd.ShowSub://启用子窗体显示
                                // Shows the sub-form and turns smart brightness on, then reloads
                                // hardware data with ReadHardwareDataOnUiThread after the reply
                                // has gone out.
                                ContronlFormShow(true);
                                message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.ShowSub + ",\"error\": 0}";
                                socket.Send(GetReComMessage(message));
                                SetIsEnableSmartBright(_curSelectScreenIndex, true);
                                ReadHardwareDataOnUiThread();
                                break;
                            case (byte)ImagequalityEngineCmd.ReadMaxGamma://读最大gamma值
                                
                                // data is a bare number taken from the cached scan board property.
                                message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.ReadMaxGamma
                                    + ",\"error\": 0,\"data\":"
                                    + (_lastInfoList.ScanBdProp).MaxGammaValue
                                    + "}";
                                socket.Send(GetReComMessage(message));
                                break;
                            case (byte)ImagequalityEngineCmd.ReadGrayCoeffSwitch://获取精细灰度开关状态
                                // A status of exactly 3 is reported as "1", and anything else as
                                // "0". This flag is sent as a quoted string, while the other
                                // switch states here are bare numbers.
                                string coef = ReadGrayCoeffSwitchStatue() == 3 ? "1" : "0";
                                message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.ReadGrayCoeffSwitch + ",\"error\": 0,\"data\":\"" + coef + "\"}";
                                socket.Send(GetReComMessage(message));
                                break;
                            // Creates or updates a named colour gamut from the chromaticity (cx,
                            // cy) and luminance of the red, green, blue and white LEDs, then
                            // selects it by name.
                            case (byte)ImagequalityEngineCmd.SetColorCoordinates://添加或更新色域系数
                                if (!string.IsNullOrEmpty((((Package)args.Request)).Data))
                                {
                                    JObject cmdjo = (JObject)JsonConvert.DeserializeObject((((Package)args.Request).Data));
                                    string name = ((JValue)(cmdjo["data"]["name"])).ToString();
                                    ColorGamut newItem = new ColorGamut();
                                    newItem.ColorGamutName = name;
                                    newItem.ColorItemList = new List<ColorItem>();
                                    // Entries are added in the order red, green, blue, white, and
                                    // readers look them up by ColLedType rather than by position.
                                    // cx and cy are parsed as float and lum as double under the
                                    // zh-CN culture set at the top.
                                    newItem.ColorItemList.Add(new ColorItem()
                                    {
                                        ColLedType = LedType.RedLed,
                                        LedCx = Convert.ToSingle(((JValue)(cmdjo["data"]["rLxy"]["cx"])).ToString()),
                                        LedCy = Convert.ToSingle(((JValue)(cmdjo["data"]["rLxy"]["cy"])).ToString()),
                                        LedLum = Convert.ToDouble(((JValue)(cmdjo["data"]["rLxy"]["lum"])).ToString())
                                    });
                                    newItem.ColorItemList.Add(new ColorItem()
                                    {
                                        ColLedType = LedType.GreenLed,
                                        LedCx = Convert.ToSingle(((JValue)(cmdjo["data"]["gLxy"]["cx"])).ToString()),
                                        LedCy = Convert.ToSingle(((JValue)(cmdjo["data"]["gLxy"]["cy"])).ToString()),
                                        LedLum = Convert.ToDouble(((JValue)(cmdjo["data"]["gLxy"]["lum"])).ToString())
                                    });
                                    newItem.ColorItemList.Add(new ColorItem()
                                    {
                                        ColLedType = LedType.BlueLed,
                                        LedCx = Convert.ToSingle(((JValue)(cmdjo["data"]["bLxy"]["cx"])).ToString()),
                                        LedCy = Convert.ToSingle(((JValue)(cmdjo["data"]["bLxy"]["cy"])).ToString()),
                                        LedLum = Convert.ToDouble(((JValue)(cmdjo["data"]["bLxy"]["lum"])).ToString())
                                    });
                                    newItem.ColorItemList.Add(new ColorItem()
                                    {
                                        ColLedType = LedType.WhiteLed,
                                        LedCx = Convert.ToSingle(((JValue)(cmdjo["data"]["wLxy"]["cx"])).ToString()),
                                        LedCy = Convert.ToSingle(((JValue)(cmdjo["data"]["wLxy"]["cy"])).ToString()),
                                        LedLum = Convert.ToDouble(((JValue)(cmdjo["data"]["wLxy"]["lum"])).ToString())
                                    });
                                    // ret comes only from UpdateColorGamuts. SetColourGamut(name,
                                    // false) runs afterwards whatever ret is.
                                    ret = UpdateColorGamuts(newItem);
                                    SetColourGamut(name, false);
                                }
                                else
                                {
                                    ret = false;
                                }
                                if (ret)
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.SetColorCoordinates + ",\"error\": 0}";
                                }
                                else
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.SetColorCoordinates + ",\"error\": 1}";
                                }
                                socket.Send(GetReComMessage(message));
                                break;
                            case (byte)ImagequalityEngineCmd.ReadColorCoordinates://读取当前选中名称的色域信息
                                // Looks up the gamut named _curOriginalName in _colorGamuts; no
                                // match gives error 1. If a matched gamut lacks one of the four
                                // LED types, that Find returns null, the member access below
                                // throws, and the catch replies error 1.
                                ColorGamut item = _colorGamuts.Find(c => c.ColorGamutName == _curOriginalName);
                                if (item != null)
                                {
                                    ColorItem rItem = item.ColorItemList.Find(c => c.ColLedType == LedType.RedLed);
                                    ColorItem gItem = item.ColorItemList.Find(c => c.ColLedType == LedType.GreenLed);
                                    ColorItem bItem = item.ColorItemList.Find(c => c.ColLedType == LedType.BlueLed);
                                    ColorItem wItem = item.ColorItemList.Find(c => c.ColLedType == LedType.WhiteLed);
                                    // Numbers are concatenated with the current culture, which is
                                    // zh-CN here, so 0.68f is written as 0.68 and the JSON stays
                                    // valid. The name is inserted between quotes exactly as
                                    // stored.
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.ReadColorCoordinates + ",\"error\": 0,\"data\":"
                                    + "{\"name\":\"" + _curOriginalName + "\""
                                    + ",\"rLxy\":{\"lum\":" + rItem.LedLum + ",\"cx\":" + rItem.LedCx + ",\"cy\":" + rItem.LedCy + "}"
                                    + ",\"gLxy\":{\"lum\":" + gItem.LedLum + ",\"cx\":" + gItem.LedCx + ",\"cy\":" + gItem.LedCy + "}"
                                    + ",\"bLxy\":{\"lum\":" + bItem.LedLum + ",\"cx\":" + bItem.LedCx + ",\"cy\":" + bItem.LedCy + "}"
                                    + ",\"wLxy\":{\"lum\":" + wItem.LedLum + ",\"cx\":" + wItem.LedCx + ",\"cy\":" + wItem.LedCy + "}"
                                    + "}}";
                                }
                                else
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.ReadColorCoordinates + ",\"error\": 1}";
                                }
                                socket.Send(GetReComMessage(message));
                                break;
                            // Stores a source coordinate set under _originalName in
                            // _colorCoordinatesSource, a separate list from _colorGamuts. The
                            // request carries no name for this command.
                            case (byte)ImagequalityEngineCmd.SetColorCoordinatesSource:
                                if (!string.IsNullOrEmpty((((Package)args.Request)).Data))
                                {
                                    JObject cmdjo = (JObject)JsonConvert.DeserializeObject((((Package)args.Request).Data));

                                    ColorGamut newItem = new ColorGamut()
                                    {
                                        ColorGamutName = _originalName,
                                        ColorItemList = new List<ColorItem>()
                                    };
                                    newItem.ColorItemList.Add(new ColorItem()
                                    {
                                        ColLedType = LedType.RedLed,
                                        LedCx = Convert.ToSingle(((JValue)(cmdjo["data"]["rLxy"]["cx"])).ToString()),
                                        LedCy = Convert.ToSingle(((JValue)(cmdjo["data"]["rLxy"]["cy"])).ToString()),
                                        LedLum = Convert.ToDouble(((JValue)(cmdjo["data"]["rLxy"]["lum"])).ToString())
                                    });
                                    newItem.ColorItemList.Add(new ColorItem()
                                    {
                                        ColLedType = LedType.GreenLed,
                                        LedCx = Convert.ToSingle(((JValue)(cmdjo["data"]["gLxy"]["cx"])).ToString()),
                                        LedCy = Convert.ToSingle(((JValue)(cmdjo["data"]["gLxy"]["cy"])).ToString()),
                                        LedLum = Convert.ToDouble(((JValue)(cmdjo["data"]["gLxy"]["lum"])).ToString())
                                    });
                                    newItem.ColorItemList.Add(new ColorItem()
                                    {
                                        ColLedType = LedType.BlueLed,
                                        LedCx = Convert.ToSingle(((JValue)(cmdjo["data"]["bLxy"]["cx"])).ToString()),
                                        LedCy = Convert.ToSingle(((JValue)(cmdjo["data"]["bLxy"]["cy"])).ToString()),
                                        LedLum = Convert.ToDouble(((JValue)(cmdjo["data"]["bLxy"]["lum"])).ToString())
                                    });
                                    newItem.ColorItemList.Add(new ColorItem()
                                    {
                                        ColLedType = LedType.WhiteLed,
                                        LedCx = Convert.ToSingle(((JValue)(cmdjo["data"]["wLxy"]["cx"])).ToString()),
                                        LedCy = Convert.ToSingle(((JValue)(cmdjo["data"]["wLxy"]["cy"])).ToString()),
                                        LedLum = Convert.ToDouble(((JValue)(cmdjo["data"]["wLxy"]["lum"])).ToString())
                                    });

                                    // Find-or-add: the first request for _originalName creates an
                                    // empty ColorGamut with that name and appends it, and later
                                    // requests find it. In both cases the stored object is the
                                    // target of newItem.CopyTo, so the list element is not
                                    // replaced.
                                    ColorGamut source = _colorCoordinatesSource.Find(c => c.ColorGamutName == _originalName);
                                    if (source == null)
                                    {
                                        source = new ColorGamut();
                                        source.ColorGamutName = _originalName;
                                        _colorCoordinatesSource.Add(source);
                                    }
                                    newItem.CopyTo(source);
                                    // Once parsing has succeeded, ret is true without any hardware
                                    // call.
                                    ret = true;
                                }
                                else
                                {
                                    ret = false;
                                }
                                if (ret)
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.SetColorCoordinatesSource + ",\"error\": 0}";
                                }
                                else
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.SetColorCoordinatesSource + ",\"error\": 1}";
                                }
                                socket.Send(GetReComMessage(message));
                                break;
                            case (byte)ImagequalityEngineCmd.ReadColorCoordinatesSource:

                                // Reads back the entry written by SetColorCoordinatesSource under
                                // _originalName. When no entry exists yet, sourceItem is null, the
                                // next member access throws, and the catch replies error 1.
                                ColorGamut sourceItem = _colorCoordinatesSource.Find(c => c.ColorGamutName == _originalName);
                                ColorItem rItem1 = sourceItem.ColorItemList.Find(c => c.ColLedType == LedType.RedLed);
                                ColorItem gItem1 = sourceItem.ColorItemList.Find(c => c.ColLedType == LedType.GreenLed);
                                ColorItem bItem1 = sourceItem.ColorItemList.Find(c => c.ColLedType == LedType.BlueLed);
                                ColorItem wItem1 = sourceItem.ColorItemList.Find(c => c.ColLedType == LedType.WhiteLed);
                                message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.ReadColorCoordinatesSource + ",\"error\": 0,\"data\":"
                                + "{\"rLxy\":{\"lum\":" + rItem1.LedLum + ",\"cx\":" + rItem1.LedCx + ",\"cy\":" + rItem1.LedCy + "}"
                                + ",\"gLxy\":{\"lum\":" + gItem1.LedLum + ",\"cx\":" + gItem1.LedCx + ",\"cy\":" + gItem1.LedCy + "}"
                                + ",\"bLxy\":{\"lum\":" + bItem1.LedLum + ",\"cx\":" + bItem1.LedCx + ",\"cy\":" + bItem1.LedCy + "}"
                                + ",\"wLxy\":{\"lum\":" + wItem1.LedLum + ",\"cx\":" + wItem1.LedCx + ",\"cy\":" + wItem1.LedCy + "}"
                                + "}}";
                                socket.Send(GetReComMessage(message));
                                break;
                            case (byte)ImagequalityEngineCmd.ReadColorBOrNot://读取是否有色域选项
                                {
                                    // Reads colour-management coefficient data with arguments 256
                                    // and 1 and tests its first two bytes. SetGrayScaleCoef below
                                    // writes 5 into byte 1, and that is what makes hasGray become
                                    // 1 here.
                                    ret = ReadColorManageCoefData(out byte[] mtx_coeff, 256, 1);
                                    byte hasNicc, hasGray;
                                    if (ret)
                                    {
                                        // Each flag is 1 only when its byte equals exactly 5; any
                                        // other value, including 0, reports 0.
                                        hasNicc = mtx_coeff[0] == 5 ? (byte)1 : (byte)0;
                                        hasGray = mtx_coeff[1] == 5 ? (byte)1 : (byte)0;
                                        message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.ReadColorBOrNot + ",\"error\": 0,\"data\":"
                                        + "{\"hasGray\":" + hasGray + ",\"hasNicc\":" + hasNicc + "}}";
                                        socket.Send(GetReComMessage(message));
                                    }
                                    else
                                    {
                                        // A failed read reports both flags as 0 with error 1.
                                        message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.ReadColorBOrNot + ",\"error\": 1,\"data\":"
                                        + "{\"hasGray\":0,\"hasNicc\":0}}";
                                        socket.Send(GetReComMessage(message));
                                    }
                                    break;
                                }
                            // Reads the red, green and blue gray-scale coefficient tables
                            // (channels 0, 1 and 2, each with 2048 as the length argument) and a
                            // magnitude table (argument 9). Each is returned as a comma-separated
                            // decimal string.
                            case (byte)ImagequalityEngineCmd.RefreshCoef://刷新色彩管理的系数数据
                                byte[] rCorrection = null, gCorrection = null, bCorrection = null;
                                // The && chain stops at the first failed read, so a later channel
                                // is not read once an earlier one fails.
                                ret = ReadScannerGrayScaleCoef(0, out rCorrection, 2048) && ReadScannerGrayScaleCoef(1, out gCorrection, 2048) &&
                                    ReadScannerGrayScaleCoef(2, out bCorrection, 2048);
                                StringBuilder rBuilder = new StringBuilder();
                                StringBuilder gBuilder = new StringBuilder();
                                StringBuilder bBuilder = new StringBuilder();
                                // The loop runs over the red table's length and indexes the green
                                // and blue tables with the same index, so both must be at least as
                                // long as the red one. Otherwise the index exception is answered
                                // by the catch. {3, 7, 12} becomes "3,7,12": the last element is
                                // appended without a trailing comma.
                                for (int i = 0; i < rCorrection.Length; i++)
                                {
                                    if (i == rCorrection.Length - 1)
                                    {
                                        rBuilder.Append(rCorrection[i]);
                                        gBuilder.Append(gCorrection[i]);
                                        bBuilder.Append(bCorrection[i]);
                                    }
                                    else
                                    {
                                        rBuilder.Append(rCorrection[i].ToString() + ",");
                                        gBuilder.Append(gCorrection[i].ToString() + ",");
                                        bBuilder.Append(bCorrection[i].ToString() + ",");
                                    }
                                }


                                byte[] Magnitudevalues = null;
                                StringBuilder MagnitudevaluesBuiler = new StringBuilder();
                                // The magnitude table is joined the same way, and its length
                                // decides this loop.
                                ReadScannerMagnitudes(out Magnitudevalues, 9);
                                for (int i = 0; i < Magnitudevalues.Length; i++)
                                {
                                    if (i == Magnitudevalues.Length - 1)
                                    {
                                        MagnitudevaluesBuiler.Append(Magnitudevalues[i]);
                                    }
                                    else
                                    {
                                        MagnitudevaluesBuiler.Append(Magnitudevalues[i].ToString() + ",");
                                    }
                                }
                                // On success all four strings are sent quoted inside data.
                                if (ret)
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.RefreshCoef + ",\"error\": 0,\"data\":"
                                    + "{\"rGrayCoeffs\":\"" + rBuilder.ToString() + "\""
                                    + ",\"gGrayCoeffs\":\"" + gBuilder.ToString() + "\""
                                    + ",\"bGrayCoeffs\":\"" + bBuilder.ToString() + "\""
                                    + ",\"magnitude\":\"" + MagnitudevaluesBuiler.ToString() + "\""
                                    + "}}";
                                    socket.Send(GetReComMessage(message));
                                }
                                else
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.RefreshCoef + ",\"error\": 1,\"data\":"
                                    + "{\"rGrayCoeffs\":\"" + rBuilder.ToString() + "\""
                                    + ",\"gGrayCoeffs\":" + "\"\"" + ",\"bGrayCoeffs\":" + "\"\"" + ",\"magnitude\":" + "\"\"" + "}}";
                                    socket.Send(GetReComMessage(message));
                                }

                                break;
                            // Uploads the coefficient file at the top-level data path through
                            // UploadTwoCoef. With an empty payload or a missing file, ret keeps
                            // its value from the start of the call and error 1 is sent.
                            case (byte)ImagequalityEngineCmd.UploadThreeCoef:
                                string coefPath;
                                if (!string.IsNullOrEmpty((((Package)args.Request)).Data))
                                {
                                    coefPath = ((JValue)((JObject)JsonConvert.DeserializeObject((((Package)args.Request).Data)))["data"]).ToString();
                                    if (File.Exists(coefPath))
                                    {
                                        ret = UploadTwoCoef(coefPath);
                                    }
                                    else
                                    {

                                        UpdateRecv(tips);
                                    }
                                }
                                if (ret)
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.UploadThreeCoef + ",\"error\": 0}";
                                }
                                else
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.UploadThreeCoef + ",\"error\": 1}";
                                }
                                socket.Send(GetReComMessage(message));
                                break;
                            case (byte)ImagequalityEngineCmd.GetColorPath:
                                // Returns _colorPath with backslashes doubled so it can sit inside
                                // a JSON string, as in GetHardwareFile.
                                string FPth = (_colorPath).Replace("\\", "\\\\");
                                message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.GetColorPath + ",\"error\": 0,\"data\":\"" + FPth + "\"}";
                                socket.Send(GetReComMessage(message));
                                break;
                            case (byte)ImagequalityEngineCmd.GetColorManageEn://色域开关
                                // The enable state is sent as a bare 1 or 0.
                                int colorManageEnabled = ReadAdjustMatrixAndEnable() ? 1 : 0;
                                message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.GetColorManageEn + ",\"error\": 0,\"data\":" + colorManageEnabled + "}";
                                socket.Send(GetReComMessage(message));
                                break;
                            case (byte)ImagequalityEngineCmd.GetSuperGrayScaleInfo://获取二合一信息
                                // enable is 1 only when the xbit switch reads exactly 0x65.
                                // SetSuperGrayScaleInfo writes 0x65 when enabling and 0x64 when
                                // disabling.
                                int superGrayEnabled = ReadXbitSwitchStatue() == 0x65 ? 1 : 0;
                                string gammType = "";
                                byte type = ReadGammaType();
                                // The gamma type byte maps 81 to "1", 82 to "2" and anything else
                                // to "0", which is inserted unquoted as type.
                                if (type == 81)
                                {
                                    gammType = "1";
                                }
                                else if (type == 82)
                                {
                                    gammType = "2";
                                }
                                else
                                {
                                    gammType = "0";
                                }
                                message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.GetSuperGrayScaleInfo + ",\"error\": 0,"
                                    + "\"data\":{\"enable\":" + superGrayEnabled + ",\"type\":" + gammType + "}}";
                                socket.Send(GetReComMessage(message));
                                break;
                            // Reads data.enable and data.type, optionally runs a gamma step, then
                            // writes the xbit switch and saves.
                            case (byte)ImagequalityEngineCmd.SetSuperGrayScaleInfo://设置二合一信息
                                ret = false;
                                if (!string.IsNullOrEmpty((((Package)args.Request)).Data))
                                {
                                    JObject cmdjo = (JObject)JsonConvert.DeserializeObject((((Package)args.Request).Data));
                                    int tgVal = int.Parse(((JValue)cmdjo["data"]["enable"]).Value.ToString());
                                    int typeVal = int.Parse(((JValue)cmdjo["data"]["type"]).Value.ToString());
                                    // Only enable 1 writes 0x65; any other integer writes 0x64.
                                    byte xbitSwitchValue = 0;
                                    if (tgVal == 1)
                                    {
                                        xbitSwitchValue = 0x65;
                                    }
                                    else
                                    {
                                        xbitSwitchValue = 0x64;
                                    }
                                    // The gamma step runs only when enable is 1. Type 1 on ICN2053
                                    // uses SetGrayFist with D700, and types 0 and 1 otherwise use
                                    // Set18BitGamma2(type). Other types use SetGrayFist with D350,
                                    // except on ICN2053, where they use Set18BitGamma2(type).
                                    if (tgVal == 1)
                                    {
                                        if (typeVal == 0 || typeVal == 1)
                                        {
                                            // The null-conditional chain makes missing board info
                                            // compare as not ICN2053. With no cached info, type 1
                                            // goes to Set18BitGamma2 and type 2 to SetGrayFist
                                            // with D350.
                                            if (typeVal == 1 && _lastInfoList?.ScanBdProp?.StandardLedModuleProp?.DriverChipType == ChipType.Chip_ICN2053)
                                            {
                                                SetGrayFist((byte)ParameterType.D700);
                                            }
                                            else
                                            {
                                                Set18BitGamma2(typeVal);
                                            }

                                        }
                                        else
                                        {
                                            if (_lastInfoList?.ScanBdProp?.StandardLedModuleProp?.DriverChipType != ChipType.Chip_ICN2053)
                                            {
                                                SetGrayFist((byte)ParameterType.D350);
                                            }
                                            else
                                            {
                                                Set18BitGamma2(typeVal);
                                            }
                                        }
                                    }
                                    // The xbit switch is written whether or not enable is 1, and
                                    // only its result sets ret.
                                    if (SetXbitSwitchStatue(xbitSwitchValue))
                                    {
                                        ret = true;
                                        tips = GetLanguageInfo("SetXbitSwitch", "设置xbit开关：");
                                        if (tgVal == 1)
                                        {
                                            // _isopen22bit2 holds this command's on/off state
                                            // separately from _isopen22bit, which SetXbitSetting
                                            // maintains, and changes only on a successful write.
                                            _isopen22bit2 = true;
                                            string kai = GetLanguageInfo("Open", "开启");
                                            UpdateRecv(tips + kai);
                                        }
                                        else
                                        {
                                            _isopen22bit2 = false;
                                            string guan = GetLanguageInfo("Close", "关闭");
                                            UpdateRecv(tips + guan);
                                        }
                                    }
                                    else
                                    {
                                        ret = false;
                                    }
                                }
                                else
                                {
                                    ret = false;
                                }
                                if (ret)
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.SetSuperGrayScaleInfo + ",\"error\": 0}";
                                }
                                else
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.SetSuperGrayScaleInfo + ",\"error\": 1}";
                                }
                                // SaveToHardware(1) runs before the reply is sent, including after
                                // a failed write.
                                SaveToHardware(1);

                                socket.Send(GetReComMessage(message));
                                break;
                            case (byte)ImagequalityEngineCmd.DeleteComGamut://删除色域系数
                                if (!string.IsNullOrEmpty((((Package)args.Request)).Data))
                                {
                                    JObject cmdjo = (JObject)JsonConvert.DeserializeObject((((Package)args.Request).Data));
                                    // The top-level data string is the gamut name handed to
                                    // DeleteColorGamuts, and error follows its result directly.
                                    ret = DeleteColorGamuts(((JValue)cmdjo["data"]).ToString());
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.DeleteComGamut + ",\"error\": " + (ret ? "0" : "1") + "}";
                                    socket.Send(GetReComMessage(message));
                                }
                                else
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.DeleteComGamut + ",\"error\": 1}";
                                    socket.Send(GetReComMessage(message));
                                }
                                break;
                            case (byte)ImagequalityEngineCmd.HiddenSub2://禁用子窗体显示
                                {
                                    // Shows the sub-form and turns smart brightness on as ShowSub
                                    // does, then reloads through ReloadType2And3OnUiThread after
                                    // the reply has been sent.
                                    ContronlFormShow(true);
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.HiddenSub2 + ",\"error\": 0}";
                                    socket.Send(GetReComMessage(message));
                                    SetIsEnableSmartBright(_curSelectScreenIndex, true);
                                    ReloadType2And3OnUiThread();
                                    break;
                                }
                            case (byte)ImagequalityEngineCmd.ReflashScannerBlc2:
                                // Same report as ReflashScannerBlc, plus a bit18 entry from
                                // FN_DLC_LevelNum, using the same true-to-0, false-to-1 encoding.
                                if (func != null)
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.ReflashScannerBlc2
                                    + ",\"error\": 0,\"data\":{\"graycoef\":" + (func[ScannerFunctionListEnum.FN_BLC_WhiteBalanceCoef] ? "0" : "1")
                                    + ",\"colormanage\":" + (func[ScannerFunctionListEnum.FN_BLC_ColorManage] ? "0" : "1")
                                    + ",\"xbit\":" + (func[ScannerFunctionListEnum.FN_XBPP_MAX] ? "0" : "1")
                                    + ",\"bit18\":" + (func[ScannerFunctionListEnum.FN_DLC_LevelNum] ? "0" : "1")
                                    + "}}";
                                    socket.Send(GetReComMessage(message));
                                }
                                else
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.ReflashScannerBlc2 + ",\"error\": 1}";
                                    socket.Send(GetReComMessage(message));
                                }
                                break;
                            case (byte)ImagequalityEngineCmd.GetSuperGrayScaleInfo2://获取二合一信息2
                                // Bits 0 and 2 (mask 0x05) must both be set. 0x65 & 0x05 = 0x05
                                // gives 1, and 0x64 & 0x05 = 0x04 gives 0. The 0x25 that
                                // SetXbitSetting builds for xbitEn on, xbitMode 1 and width 2 also
                                // gives 1.
                                int bit18Enabled = (ReadXbitSwitchStatue() & 0x05) == 0x05 ? 1 : 0;
                                message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.GetSuperGrayScaleInfo2 + ",\"error\": 0,"
                                    + "\"data\":" + bit18Enabled + "}";
                                socket.Send(GetReComMessage(message));
                                break;
                            case (byte)ImagequalityEngineCmd.Set18bitSwitch://设置18bit开关
                                ret = false;
                                if (!string.IsNullOrEmpty((((Package)args.Request)).Data))
                                {
                                    JObject cmdjo = (JObject)JsonConvert.DeserializeObject((((Package)args.Request).Data));
                                    // data "1" enables and anything else disables; ret is the
                                    // result of Set18bitSwitchStatue.
                                    bool enabled = ((JValue)cmdjo["data"]).ToString() == "1";
                                    ret = Set18bitSwitchStatue(enabled);
                                }
                                if (ret)
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.Set18bitSwitch + ",\"error\": 0}";
                                }
                                else
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.Set18bitSwitch + ",\"error\": 1}";
                                }
                                socket.Send(GetReComMessage(message));
                                break;
                            // Collects automatic-brightness and switch states into one reply. The
                            // ABL bytes come from the first sender of the selected screen; the
                            // fine-gray, xbit, gamma-type and correction states are read
                            // separately.
                            case (byte)ImagequalityEngineCmd.GetAblSetting://获取自动亮度调节的配置情况
                                // bk is a fixed 8, sent as currentBiteD in every form of this
                                // reply.
                                int bk = 8;
                                byte[] senderData = ReadABLStatue(GetFirstSenderIndexByScreen(LEDDisplayInfoList[_curSelectScreenIndex]));
                                if (senderData != null)
                                {
                                    // senderData needs at least nine bytes, or an index exception
                                    // reaches the catch. Byte 6 is tested against 0x5A. Bytes 7
                                    // and 8 form a little-endian 16-bit value, so 0xE8 and 0x03
                                    // give 232 + (3 << 8) = 1000.
                                    bool isPeakValid = senderData[6] == 0x5A;
                                    int peakLum = senderData[7] + (senderData[8] << 8);
                                    int curLum = senderData[2];
                                    int maxLum = senderData[3];
                                    // Byte 4 divided by 8 reverses the * 8 in SetEDELevel. A
                                    // stored 24 reads back as 3, and integer division drops any
                                    // remainder, so 27 also reads as 3.
                                    int EDELv = senderData[4] / 8;

                                    //超画
                                    bool oldSupGrayScale = GetABLState(senderData);
                                    //精细灰度
                                    bool grayscaleswitchstatue = false;
                                    // supGraySwitch is 1 only when the fine-gray status reads 0x03
                                    // and the xbit switch reads 0x65 at the same time. Each of the
                                    // two is also reported on its own.
                                    bool grayscaleswitchgamma = ReadGrayCoeffSwitchStatue() == 0x03;
                                    bool xbitsuperpositionstatues = ReadXbitSwitchStatue() == 0x65;
                                    if (grayscaleswitchgamma && xbitsuperpositionstatues)
                                    {
                                        grayscaleswitchstatue = true;
                                    }
                                    //二合一
                                    byte supergrayscalevalue = ReadGammaType();
                                    // Uses the same 81 and 82 mapping as GetSuperGrayScaleInfo,
                                    // sent unquoted as xbitMode.
                                    string supergrayscale = "0";
                                    if (supergrayscalevalue == 81)
                                    {
                                        supergrayscale = "1";
                                    }
                                    else if (supergrayscalevalue == 82)
                                    {
                                        supergrayscale = "2";
                                    }
                                    else
                                    {
                                        supergrayscale = "0";
                                    }

                                    bool grayCorrectStatus = false;
                                    CorrectTypeInfo correctTypeInfo;
                                    // A failed ReadCorrectType still sends the full data block,
                                    // but with error 1 and grayCorrectSwitch 0. On success the
                                    // switch is 1 only for CorrectTypeInfo.layer.
                                    if (ReadCorrectType(out correctTypeInfo))
                                    {
                                        grayCorrectStatus = correctTypeInfo == CorrectTypeInfo.layer;
                                        // In this JSON, maxLum carries senderData[2], peakLum
                                        // carries senderData[3], and peakMeasure carries the
                                        // 16-bit value from bytes 7 and 8.
                                        message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.GetAblSetting
                                            + ",\"error\": 0,"
                                            + "\"data\":{\"currentBiteD\":" + bk + ",\"isPeakValid\":" + (isPeakValid ? "1" : "0")
                                            + ",\"screenPara\":{\"peakMeasure\":" + peakLum + ",\"maxLum\":" + curLum + ",\"peakLum\":" + maxLum
                                            + "},\"supGraySwitch\":" + (grayscaleswitchstatue ? "1" : "0") + ",\"xbitMode\":" + supergrayscale
                                            + ",\"fineGraySwitch\":" + (grayscaleswitchgamma ? "1" : "0") + ",\"xbitSwitch\":" + (xbitsuperpositionstatues ? "1" : "0")
                                            + ",\"iQEswitch\":" + (oldSupGrayScale ? "1" : "0") + ",\"edeLevel\":" + EDELv 
                                            + ",\"grayCorrectSwitch\":" + (grayCorrectStatus ? "1" : "0")
                                            + "}}";
                                        socket.Send(GetReComMessage(message));
                                    }
                                    else
                                    {
                                        message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.GetAblSetting
                                                    + ",\"error\": " + "1"
                                            + ",\"data\":{\"currentBiteD\":" + bk + ",\"isPeakValid\":" + (isPeakValid ? "1" : "0")
                                            + ",\"screenPara\":{\"peakMeasure\":" + peakLum + ",\"maxLum\":" + curLum + ",\"peakLum\":" + maxLum
                                            + "},\"supGraySwitch\":" + (grayscaleswitchstatue ? "1" : "0") + ",\"xbitMode\":" + supergrayscale
                                            + ",\"fineGraySwitch\":" + (grayscaleswitchgamma ? "1" : "0") + ",\"xbitSwitch\":" + (xbitsuperpositionstatues ? "1" : "0")
                                            + ",\"iQEswitch\":" + (oldSupGrayScale ? "1" : "0") + ",\"edeLevel\":" + EDELv 
                                            + ",\"grayCorrectSwitch\":" + (grayCorrectStatus ? "1" : "0")
                                            + "}}";
                                        socket.Send(GetReComMessage(message));
                                    }
                                }
                                else
                                {
                                    // When no sender data is returned, the reply is a fixed set of
                                    // values with error 0, and it has no xbitMode member.
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.GetAblSetting
                                       + ",\"error\": " + "0"
                                       + ",\"data\":{\"currentBiteD\":" + bk + ",\"isPeakValid\":1"
                                       + ",\"screenPara\":{\"peakMeasure\":1000,\"maxLum\":255,\"peakLum\":255"
                                       + "},\"supGraySwitch\":1,\"fineGraySwitch\":1" + ",\"xbitSwitch\":1"
                                       + ",\"iQEswitch\":1,\"edeLevel\":6,\"grayCorrectSwitch\":1"
                                       + "}}";
                                    socket.Send(GetReComMessage(message));
                                }
                                break;
                            // Prepares IQE collection on the selected screen. data "0" selects the
                            // old mode, and any other text selects the new one.
                            case (byte)ImagequalityEngineCmd.PrepareMGCollection://准备IQE采集
                                ret = false;
                                bool oldMode = false;
                                if (!string.IsNullOrEmpty((((Package)args.Request)).Data))
                                {
                                    JObject cmdJo = (JObject)JsonConvert.DeserializeObject((((Package)args.Request).Data));
                                    oldMode = ((JValue)cmdJo["data"]).ToString() == "0";
                                    ret = PrepareMGCollection(LEDDisplayInfoList[_curSelectScreenIndex], oldMode);
                                }
                                if (ret)
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.PrepareMGCollection + ",\"error\": 0}";
                                }
                                else
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.PrepareMGCollection + ",\"error\": 1}";
                                }
                                socket.Send(GetReComMessage(message));
                                break;
                            case (byte)ImagequalityEngineCmd.MGCollectionCreateImg://IQE采集打图
                                if (!string.IsNullOrEmpty((((Package)args.Request)).Data))
                                {
                                    JObject cmdJo = (JObject)JsonConvert.DeserializeObject((((Package)args.Request).Data));
                                    // All five fields are parsed from their text forms; a
                                    // non-integer throws and the catch answers it. The values go
                                    // unchanged to MGCollection.
                                    int rGrayPWM = int.Parse(((JValue)cmdJo["data"]["rGrayPWM"]).ToString());
                                    int gGrayPWM = int.Parse(((JValue)cmdJo["data"]["gGrayPWM"]).ToString());
                                    int bGrayPWM = int.Parse(((JValue)cmdJo["data"]["bGrayPWM"]).ToString());
                                    int current = int.Parse(((JValue)cmdJo["data"]["current"]).ToString());
                                    // type "0" selects the old mode, the same test as in
                                    // PrepareMGCollection and ExitMGCollection.
                                    bool old = ((JValue)cmdJo["data"]["type"]).ToString() == "0";
                                    ret = MGCollection(rGrayPWM, gGrayPWM, bGrayPWM, current, old);
                                    if (ret)
                                    {
                                        message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.MGCollectionCreateImg + ",\"error\": 0}";
                                    }
                                    else
                                    {
                                        message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.MGCollectionCreateImg + ",\"error\": 1}";
                                    }
                                }
                                else
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.MGCollectionCreateImg + ",\"error\": 1}";
                                }
                                socket.Send(GetReComMessage(message));
                                break;
                            case (byte)ImagequalityEngineCmd.ExitMGCollection://退出IQE采集
                                ret = false;
                                if (!string.IsNullOrEmpty((((Package)args.Request)).Data))
                                {
                                    JObject cmdJo = (JObject)JsonConvert.DeserializeObject((((Package)args.Request).Data));
                                    // data "0" selects the old mode for the exit, which is run on
                                    // the selected screen.
                                    bool old = ((JValue)cmdJo["data"]).ToString() == "0";
                                    ret = ExitMGCollectionOp(LEDDisplayInfoList[_curSelectScreenIndex], old);
                                }
                                if (ret)
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.ExitMGCollection + ",\"error\": 0}";
                                }
                                else
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.ExitMGCollection + ",\"error\": 1}";
                                }
                                socket.Send(GetReComMessage(message));
                                break;
                            // Uploads the three LUTs and three parameters in one call. The odd and
                            // even keys are spelled comGainLUTOdd and comGainLUTEven, and
                            // ReadMGcoefficient's reply uses the same spelling.
                            case (byte)ImagequalityEngineCmd.UploadMGCoefs://IQE系数一键上传
                                if (!string.IsNullOrEmpty((((Package)args.Request)).Data))
                                {
                                    JObject cmdJo = (JObject)JsonConvert.DeserializeObject((((Package)args.Request).Data));
                                    // FromStringToByte turns each LUT string into bytes, and the
                                    // integer fields are parsed as int before UploadMGCoefs is
                                    // called.
                                    byte[] CompGainLUT = FromStringToByte(((JValue)cmdJo["data"]["compGainLUT"]).ToString());
                                    byte[] CompGainLUTOdd = FromStringToByte(((JValue)cmdJo["data"]["comGainLUTOdd"]).ToString());
                                    byte[] CompGainLUTEven = FromStringToByte(((JValue)cmdJo["data"]["comGainLUTEven"]).ToString());
                                    int CompBase = int.Parse(((JValue)cmdJo["data"]["compBase"]).ToString());
                                    int MaxDataShiftBase = int.Parse(((JValue)cmdJo["data"]["maxDataShiftBase"]).ToString());
                                    int MaxBlendRatio = int.Parse(((JValue)cmdJo["data"]["maxBlendRatio"]).ToString());
                                    ret = UploadMGCoefs(CompGainLUT, CompGainLUTOdd, CompGainLUTEven, CompBase, MaxDataShiftBase, MaxBlendRatio);
                                    if (ret)
                                    {
                                        message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.UploadMGCoefs + ",\"error\": 0}";
                                    }
                                    else
                                    {
                                        message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.UploadMGCoefs + ",\"error\": 1}";
                                    }
                                }
                                else
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.UploadMGCoefs + ",\"error\": 1}";
                                }
                                socket.Send(GetReComMessage(message));
                                break;
                            case (byte)ImagequalityEngineCmd.ReadMGcoefficient://IQE一键读取

                                byte[] CompGainLUT0 = null, CompGainLUT1 = null, CompGainLUT2 = null;
                                byte usedMaxBlendRatio = 0;
                                byte usedMaxDataShiftBase = 0;
                                byte usedCompBase = 0;
                                // Five reads chained with ||: the first failure skips the
                                // remaining reads and sets ret false.
                                if (!GetloadLUT0Coefs(out CompGainLUT0)
                                    || !GetloadLUT1Coefs(out CompGainLUT1)
                                    || !GetloadLUT2Coefs(out CompGainLUT2)
                                    || !ReadMGParms(out usedMaxDataShiftBase, out usedMaxBlendRatio)
                                    || !ReadMGParmsEn(out usedCompBase))
                                {
                                    ret = false;
                                }
                                else
                                {
                                    ret = true;
                                }

                                // Only the low four bits of compBase are reported, so 0x3A & 0x0F
                                // = 0x0A and 10 is sent.
                                usedCompBase = (byte)(usedCompBase & 0b0000_1111);

                                if (ret)
                                {
                                    // The LUT texts from FromBytesToString are inserted without
                                    // quotes, so their text forms the JSON value directly.
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.ReadMGcoefficient + ",\"error\": 0,\"data\":"
                                    + "{\"compGainLUT\":" + FromBytesToString(CompGainLUT0)
                                    + ",\"comGainLUTOdd\":" + FromBytesToString(CompGainLUT1)
                                    + ",\"comGainLUTEven\":" + FromBytesToString(CompGainLUT2)
                                    + ",\"compBase\":" + usedCompBase
                                    + ",\"maxDataShiftBase\":" + usedMaxDataShiftBase
                                    + ",\"maxBlendRatio\":" + usedMaxBlendRatio
                                    + "}}";
                                    socket.Send(GetReComMessage(message));
                                }
                                else
                                {
                                    // On failure each field is a literal 0.
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.ReadMGcoefficient + ",\"error\": 1,\"data\":"
                                    + "{\"compGainLUT\":0"
                                    + ",\"comGainLUTOdd\":0"
                                    + ",\"comGainLUTEven\":0"
                                    + ",\"compBase\":0"
                                    + ",\"maxDataShiftBase\":0"
                                    + ",\"maxBlendRatio\":0"
                                    + "}}";
                                    socket.Send(GetReComMessage(message));
                                }
                                break;
                            case (byte)ImagequalityEngineCmd.ReadSectionInfo://获取区域范围
                                // The section is the selected screen's size without blank areas,
                                // anchored at point 0,0. Only Width and Height of that size are
                                // used.
                                Size sizeNB = LEDDisplayInfoList[_curSelectScreenIndex].GetScreenSizeNoBlank();
                                int sectionW = sizeNB.Width;
                                sizeNB = LEDDisplayInfoList[_curSelectScreenIndex].GetScreenSizeNoBlank();
                                int sectionH = sizeNB.Height;
                                int sectionX = 0;
                                int sectionY = 0;
                                message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.ReadSectionInfo + ",\"error\": 0,\"data\":{\"size\":{\"w\":"
                                    + sectionW + ",\"h\":" + sectionH + "},\"point\":{\"x\":"
                                    + sectionX + ",\"y\":" + sectionY + "}}}";
                                socket.Send(GetReComMessage(message));

                                break;
                            case (byte)ImagequalityEngineCmd.PreparePeekCollection://准备MTF采集
                                // Prepares MTF collection on the selected screen.
                                ret = PreparePeekCollection(LEDDisplayInfoList[_curSelectScreenIndex]);
                                if (ret)
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.PreparePeekCollection + ",\"error\": 0}";
                                }
                                else
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.PreparePeekCollection + ",\"error\": 1}";
                                }
                                socket.Send(GetReComMessage(message));
                                break;
                            case (byte)ImagequalityEngineCmd.PeekCollectionCreateImg://MTF采集打图
                                if (!string.IsNullOrEmpty((((Package)args.Request)).Data))
                                {
                                    JObject cmdJo = (JObject)JsonConvert.DeserializeObject((((Package)args.Request).Data));
                                    // Draws a w×h rectangle at (x, y) in colour (r, g, b) across
                                    // the selected screen's sender areas through
                                    // SetSenderHWScreen. Convert.ToInt32 on the text form throws
                                    // for values such as "1.5", and the catch answers it.
                                    int w = System.Convert.ToInt32(((JValue)cmdJo["data"]["size"]["w"]).ToString());
                                    int h = System.Convert.ToInt32(((JValue)cmdJo["data"]["size"]["h"]).ToString());
                                    int x = System.Convert.ToInt32(((JValue)cmdJo["data"]["point"]["x"]).ToString());
                                    int y = System.Convert.ToInt32(((JValue)cmdJo["data"]["point"]["y"]).ToString());
                                    List<SenderAreaInformation> senderArea = null;
                                    LEDDisplayInfoList[_curSelectScreenIndex].GetSenderAreaInfo(out senderArea);
                                    ret = SetSenderHWScreen(senderArea, w, h, x, y,
                                    System.Convert.ToInt32(((JValue)cmdJo["data"]["r"]).ToString()),
                                    System.Convert.ToInt32(((JValue)cmdJo["data"]["g"]).ToString()),
                                    System.Convert.ToInt32(((JValue)cmdJo["data"]["b"]).ToString())
                                    );
                                }
                                else
                                {
                                    ret = false;
                                }
                                if (ret)
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.PeekCollectionCreateImg + ",\"error\": 0}";
                                }
                                else
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.PeekCollectionCreateImg + ",\"error\": 1}";
                                }
                                socket.Send(GetReComMessage(message));
                                break;
                            case (byte)ImagequalityEngineCmd.ExitPeekCollection://退出MTF采集
                                // Leaves MTF collection on the selected screen.
                                ret = ExitPeekCollectionOp(LEDDisplayInfoList[_curSelectScreenIndex]);
                                if (ret)
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.ExitPeekCollection + ",\"error\": 0}";
                                }
                                else
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.ExitPeekCollection + ",\"error\": 1}";
                                }
                                socket.Send(GetReComMessage(message));
                                break;

                            // Sends four bytes: gammaTimes100 as a little-endian 16-bit number,
                            // then maxLum and peakLum, each narrowed to one byte.
                            case (byte)ImagequalityEngineCmd.SetABLParms://设置自动亮度调节参数
                                ret = false;
                                if (!string.IsNullOrEmpty((((Package)args.Request)).Data))
                                {
                                    JObject cmdJo = (JObject)JsonConvert.DeserializeObject((((Package)args.Request).Data));
                                    var maxLum = int.Parse(((JValue)cmdJo["data"]["maxLum"]).Value.ToString());
                                    var peakLum = int.Parse(((JValue)cmdJo["data"]["peakLum"]).Value.ToString());
                                    // 280 is used when no scan board property is cached; otherwise
                                    // the value is GammaValue * 10. GammaValue 22 gives 220, sent
                                    // as 220 and 0. GammaValue 28 gives 280 = 0x118, sent as 24
                                    // and 1. A maxLum of 300 would be sent as 44, because the byte
                                    // cast keeps the low eight bits.
                                    int gammaTimes100 = 280;
                                    if (_lastInfoList != null && _lastInfoList.ScanBdProp != null)
                                    {
                                        gammaTimes100 = _lastInfoList.ScanBdProp.GammaValue * 10;
                                    }
                                    ret = SetABLParmsInfo(LEDDisplayInfoList[_curSelectScreenIndex], new byte[] { (byte)gammaTimes100, (byte)(gammaTimes100 >> 8), (byte)maxLum, (byte)peakLum });
                                }

                                if (ret)
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.SetABLParms + ",\"error\": 0}";
                                }
                                else
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.SetABLParms + ",\"error\": 1}";
                                }
                                socket.Send(GetReComMessage(message));
                                break;
                            // The payload is a 90 byte followed by the peak as little-endian 16
                            // bits; 90 is 0x5A, the value GetAblSetting checks at senderData[6]. A
                            // peak of 1000 = 0x3E8 is sent as 90, 232, 3, and values above 65535
                            // lose their upper bits.
                            case (byte)ImagequalityEngineCmd.SetScreenPeakLum://设置峰值亮度
                                ret = false;
                                if (!string.IsNullOrEmpty((((Package)args.Request)).Data))
                                {
                                    JObject cmdJo = (JObject)JsonConvert.DeserializeObject((((Package)args.Request).Data));
                                    int peakLum = System.Convert.ToInt32(((JValue)cmdJo["data"]).ToString());
                                    ret = SetScreenPeakLum(LEDDisplayInfoList[_curSelectScreenIndex], new byte[] { 90, (byte)peakLum, (byte)(peakLum >> 8) });
                                }
                                if (ret)
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.SetScreenPeakLum + ",\"error\": 0}";
                                }
                                else
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.SetScreenPeakLum + ",\"error\": 1}";
                                }
                                socket.Send(GetReComMessage(message));
                                break;
                            case (byte)ImagequalityEngineCmd.SetMGStatueIsChange://设置ICN2053是否更改IQE值
                                ret = false;
                                if (!string.IsNullOrEmpty((((Package)args.Request)).Data))
                                {
                                    JObject cmdJo = (JObject)JsonConvert.DeserializeObject((((Package)args.Request).Data));
                                    // data "1" passes true to SetMGStatue; anything else passes
                                    // false.
                                    bool statues = ((JValue)cmdJo["data"]).ToString() == "1";
                                    ret = SetMGStatue(statues);
                                }
                                if (ret)
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.SetMGStatueIsChange + ",\"error\": 0}";
                                }
                                else
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.SetMGStatueIsChange + ",\"error\": 1}";
                                }
                                socket.Send(GetReComMessage(message));
                                break;
                            // Sets the enable flag and the xbitMode value through
                            // SetSuperGray3State. ret becomes true once both fields parse, because
                            // no result is taken from that call.
                            case (byte)ImagequalityEngineCmd.SetSuperGray3Statue://设置二合一2.0开关
                                ret = false;
                                if (!string.IsNullOrEmpty((((Package)args.Request)).Data))
                                {
                                    JObject cmdJo = (JObject)JsonConvert.DeserializeObject((((Package)args.Request).Data));
                                    bool statues = ((JValue)cmdJo["data"]["enable"]).Value.ToString() == "1";
                                    int pwm = int.Parse(((JValue)cmdJo["data"]["xbitMode"]).Value.ToString());
                                    SetSuperGray3State(statues, pwm);
                                    ret = true;
                                }
                                if (ret)
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.SetSuperGray3Statue + ",\"error\": 0}";
                                }
                                else
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.SetSuperGray3Statue + ",\"error\": 1}";
                                }
                                socket.Send(GetReComMessage(message));
                                break;
                            case (byte)ImagequalityEngineCmd.SetImageQualityEn3Statue://设置图像质量增强开关
                                ret = false;
                                if (!string.IsNullOrEmpty((((Package)args.Request)).Data))
                                {
                                    JObject cmdJo = (JObject)JsonConvert.DeserializeObject((((Package)args.Request).Data));
                                    // data "1" enables image-quality enhancement through
                                    // SetImageQualityEn3State; anything else disables it.
                                    bool statues = ((JValue)cmdJo["data"]).Value.ToString() == "1";
                                    ret = SetImageQualityEn3State(statues);
                                }
                                if (ret)
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.SetImageQualityEn3Statue + ",\"error\": 0}";
                                }
                                else
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.SetImageQualityEn3Statue + ",\"error\": 1}";
                                }
                                socket.Send(GetReComMessage(message));
                                break;
                            case (byte)ImagequalityEngineCmd.SetShowMonitorWindow://设置显示监视的窗口
                                // ret starts true, so the reply is error 0 both for an empty
                                // payload and for one whose data member reads. A payload without
                                // data throws and gets error 1 from the catch.
                                ret = true;
                                if (!string.IsNullOrEmpty((((Package)args.Request)).Data))
                                {
                                    JObject cmdJo = (JObject)JsonConvert.DeserializeObject((((Package)args.Request).Data));
                                    bool statues = ((JValue)cmdJo["data"]).Value.ToString() == "1";
                                }
                                if (ret)
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.SetShowMonitorWindow + ",\"error\": 0}";
                                }
                                else
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.SetShowMonitorWindow + ",\"error\": 1}";
                                }
                                socket.Send(GetReComMessage(message));
                                break;
                            // Writes the three channel coefficient tables and the magnitudes,
                            // saves them, and then makes sure byte 1 of the colour-management
                            // coefficient data is 5.
                            case (byte)ImagequalityEngineCmd.SetGrayScaleCoef://写入灰度系数
                                ret = false;
                                if (!string.IsNullOrEmpty((((Package)args.Request)).Data))
                                {
                                    JObject cmdJo = (JObject)JsonConvert.DeserializeObject((((Package)args.Request).Data));
                                    // Each table arrives as a string and is turned into bytes by
                                    // FromStringToByte, in the comma-separated form RefreshCoef
                                    // produces.
                                    byte[] rGrayCoef = FromStringToByte(((JValue)cmdJo["data"]["rGrayCoeffs"]).ToString());
                                    byte[] gGrayCoef = FromStringToByte(((JValue)cmdJo["data"]["gGrayCoeffs"]).ToString());
                                    byte[] bGrayCoef = FromStringToByte(((JValue)cmdJo["data"]["bGrayCoeffs"]).ToString());
                                    byte[] magnitudes = FromStringToByte(((JValue)cmdJo["data"]["magnitude"]).ToString());
                                    bool rSet = SetGrayScaleState(0, rGrayCoef, false);
                                    bool gSet = SetGrayScaleState(1, gGrayCoef, false);
                                    bool bSet = SetGrayScaleState(2, bGrayCoef, false);
                                    // The single & does not short-circuit, so all three channel
                                    // writes run even when one fails. SetMagnitudes runs only if
                                    // all three succeeded, because && does short-circuit.
                                    if (rSet & gSet & bSet && SetMagnitudes(magnitudes))
                                    {
                                        // SaveToHardware(5) follows the table writes. The
                                        // coefficient data is then read back with the same
                                        // arguments as ReadColorBOrNot. Only when byte 1 is not
                                        // already 5 is it patched, written with
                                        // SetColorManageCoefData and saved with
                                        // SaveToHardware(13).
                                        SaveToHardware(5);
                                        byte[] colorCoef = null;
                                        if (ReadColorManageCoefData(out colorCoef, 256, 1))
                                        {
                                            if (colorCoef[1] != 5)
                                            {
                                                colorCoef[1] = 5;
                                                SetColorManageCoefData(colorCoef);
                                                SaveToHardware(13);
                                            }
                                            // ret is true once the read-back succeeds, whether or
                                            // not the patch was needed.
                                            ret = true;
                                        }
                                        else
                                        {
                                            ret = false;
                                        }
                                    }
                                }
                                if (ret)
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.SetGrayScaleCoef + ",\"error\": 0}";
                                }
                                else
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.SetGrayScaleCoef + ",\"error\": 1}";
                                }
                                socket.Send(GetReComMessage(message));
                                break;
                            // Uploads the file at the top-level data path through UploadThreePath.
                            // An empty payload or a missing file leaves ret false and sends error
                            // 1.
                            case (byte)ImagequalityEngineCmd.UploadThreeFile://上传三合一系数文件
                                string threePath;
                                if (!string.IsNullOrEmpty((((Package)args.Request)).Data))
                                {
                                    threePath = ((JValue)((JObject)JsonConvert.DeserializeObject((((Package)args.Request).Data)))["data"]).ToString();
                                    if (File.Exists(threePath))
                                    {
                                        ret = UploadThreePath(threePath);
                                    }
                                }
                                if (ret)
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.UploadThreeFile + ",\"error\": 0}";
                                }
                                else
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.UploadThreeFile + ",\"error\": 1}";
                                }
                                socket.Send(GetReComMessage(message));
                                break;
                            case (byte)ImagequalityEngineCmd.SetEDELevel://设置EDE等级
                                ret = false;
                                if (!string.IsNullOrEmpty((((Package)args.Request)).Data))
                                {
                                    // The level is multiplied by 8 before sending, which
                                    // GetAblSetting reverses with / 8. Level 3 is sent as 24;
                                    // level 32 gives 256, which the byte cast wraps to 0.
                                    int edeLevel = Convert.ToInt32(((JValue)((JObject)JsonConvert.DeserializeObject((((Package)args.Request).Data)))["data"]).ToString());
                                    ret = SetEDEData(LEDDisplayInfoList[_curSelectScreenIndex], (byte)(edeLevel * 8));
                                }
                                if (ret)
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.SetEDELevel + ",\"error\": 0}";
                                }
                                else
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.SetEDELevel + ",\"error\": 1}";
                                }
                                socket.Send(GetReComMessage(message));
                                break;
                            case (byte)ImagequalityEngineCmd.AdoptionEDE
                            :
                                ret = false;
                                if (!string.IsNullOrEmpty((((Package)args.Request)).Data))
                                {
                                    // data must convert to an integer, or the catch answers error
                                    // 1. With a valid value the sub-form is shown, the reply is
                                    // sent, smart brightness is enabled, and ReloadType3OnUiThread
                                    // reloads. An empty payload sends error 1 without those steps.
                                    int vl = Convert.ToInt32((((JObject)JsonConvert.DeserializeObject((((Package)args.Request).Data)))["data"]).ToString());
                                    ContronlFormShow(true);
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.AdoptionEDE + ",\"error\": 0}";
                                    socket.Send(GetReComMessage(message));
                                    SetIsEnableSmartBright(_curSelectScreenIndex, true);
                                    ReloadType3OnUiThread();
                                }
                                else
                                {
                                    message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.AdoptionEDE + ",\"error\": 1}";
                                    socket.Send(GetReComMessage(message));
                                }
                                break;
                        #region ICN2061_色彩管理
                        // Same flow as ReadyToColorManage, but for the ICN2061 path through
                        // ReadyToColorManage3.
                        case (byte)ImagequalityEngineCmd.ReadyToColorManage_3://进入色彩管理采集
                            tips = GetLanguageInfo("ReadyToColorManage", "准备色彩管理采集");
                            UpdateRecv(tips + "……");
                            ret = ReadyToColorManage3();
                            if (ret)
                            {
                                message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.ReadyToColorManage_3 + ",\"error\": 0}";
                            }
                            else
                            {
                                message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.ReadyToColorManage_3 + ",\"error\": 1}";
                            }
                            socket.Send(GetReComMessage(message));
                            break;
                        // Same flow as ExitToColorManage through ExitToColorManage3.
                        case (byte)ImagequalityEngineCmd.ExitToColorManage_4://退出色彩管理采集
                            tips = GetLanguageInfo("ExitToColorManage", "退出色彩管理采集");
                            UpdateRecv(tips + "……");
                            ret = ExitToColorManage3();
                            if (ret)
                            {
                                message = "{\"cmd\":" + (byte)ImagequalityEngineCmd.ExitToColorManage_4 + ",\"error\": 0}";
                            }
                            else
                            {
                                message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.ExitToColorManage_4 + ",\"error\": 1}";
                            }
                            socket.Send(GetReComMessage(message));
                            break;
                        case (byte)ImagequalityEngineCmd.GetGainInfo_61://获取当前点矫扫板的增益值属性
                            // Builds a GainOperation for the selected port, server proxy and
                            // screen and asks it for the gain of the cached scan board property.
                            // BitInfo, MinGain and MaxGain are sent as bare values.
                            ElectricGain gain = new GainOperation(_selectedPortName, _serverProxy, LEDDisplayInfoList[_curSelectScreenIndex])
                                .GetElectricGain(_lastInfoList.ScanBdProp);
                        
                            message = "{\"cmd\": " + (byte)ImagequalityEngineCmd.GetGainInfo_61 + ",\"error\": 0,\"data\":"
                                + "{\"BitInfo\":" + gain.BitInfo
                                + ",\"MinGain\":" + gain.MinGain
                                + ",\"MaxGain\":" + gain.MaxGain
                                + "}}";
                            socket.Send(GetReComMessage(message));
                            break;
                        #endregion
                            default:
                                // An unknown command byte in this group is echoed back with error
                                // 1.
                                message = "{\"cmd\": " + args.Request.Cmd + ",\"error\": 1}";
                                socket.Send(GetReComMessage(message));
                                break;
                        }
                    }
                    catch
                    {
                        // Any exception from a case lands here and sends error 1 for the same
                        // command byte.
                        message = "{\"cmd\": " + args.Request.Cmd + ",\"error\": 1}";
                        socket.Send(GetReComMessage(message));
                    }

                }
                else if (args.Request.Group == (byte)GroupID.MEASURE)
                {
                    byte cmd = args.Request.Cmd;
                }


            }
            // Restores the culture saved at the start, so the zh-CN setting does not carry over to
            // other work on this thread.
            Thread.CurrentThread.CurrentCulture = currentCultureInfo;
        }
    }
}
