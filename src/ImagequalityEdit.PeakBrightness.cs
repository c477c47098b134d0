/*
 * Sends setup and teardown commands to a display's sending cards and scan boards, building each
 * request with TGProtocolParser and handing it to _serverProxy. Most setters walk the display's
 * sender list and send the same request to each card. Only the last card gets a completion
 * handler, and the setter blocks for up to 2000 ms on an AutoResetEvent that this handler sets, so
 * the last reply alone decides the result. PreparePeekCollection, ExitPeekCollectionOp,
 * ReadyToColorManage3 and ExitToColorManage3 chain these setters into fixed sequences that open
 * and close a session. The request builders here share _selectedPortName, _serverProxy and the
 * screen at _curSelectScreenIndex in LEDDisplayInfoList. A further group reads and rewrites a
 * correction byte by bit masks.
 */
using Nova.Correct.ComputeCommon;
using Nova.Equipment.Protocol.TGProtocol;
using Nova.IO.Port;
using Nova.LCT.GigabitSystem.Common;
using Nova.LCT.GigabitSystem.Common.Request;
using Nova.LCT.GigabitSystem.Files;
using Nova.LCT.GigabitSystem.Files.Assistant;
using Nova.LCT.GigabitSystem.Protocol;
using Nova.LCT.GigabitSystem.WorkingLib.Correction;
using Nova.LCT.GigabitSystem.CorrectionController;
using Nova.LCT.Message.Client;
using Nova.Message.Common;
using Nova.LCT.LowestWorkingLib.Assistant;
using Nova.LCT.LowestWorkingLib.HardwareFiles;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Timers;
using System.Windows.Forms;
using Log = Nova.LCT.GigabitSystem.Log;

namespace ImagequalityEngine
{
    public partial class ImagequalityEdit : Form
    {
        #region member and properties
        /// <summary>
        /// Sends the same enable byte to every sending card of the display. Requests go out back to
        /// back, and only the last one gets a completion handler and is waited on, so the result
        /// reflects only that card. If no reply comes within 2000 ms, the result is false. An
        /// empty or null sender list returns false and sends nothing.
        /// </summary>
        private bool SetImageEn3Statue(ILEDDisplayInfo ledDisplay, Byte data)
        {
            Boolean success = true;
            List<ScreenSenderAddrInfo> list = null;
            ledDisplay.GetScreenSenderAddrInfo(out list);
            if (list == null || list.Count < 1) return false;
            CompletePackageRequestEventHandler compPacketHandler;
            for (int i = 0; i < list.Count; i++)
            {
                // A new event is made on every pass, but only the last pass's event is ever set or
                // waited on. Each is closed at the end of its pass, except after a timeout, when a
                // late reply may still set it.
                System.Threading.AutoResetEvent waitForMoudelInfo = new System.Threading.AutoResetEvent(false);
                compPacketHandler = null;
                if (i == list.Count - 1)
                {
                    compPacketHandler = new CompletePackageRequestEventHandler(
                        (sender, e) =>
                        {
                            // A reply counts as good only when packing, communication and the ack
                            // code all succeed. Any single failure sets success to false and logs
                            // all three values.
                            if (e.Request.PackResult != PackageResults.Success ||
                                e.Request.CommResult != CommResults.Success ||
                                e.Request.AckCode != 0)
                            {
                                success = false;
                                Log.SystemLogCtrl.Info(
                                    string.Format("ImagequalityEdit >> SetMGStatue >> MG开关设置失败 Faild!!!!!e.Request.PackResult：{0}, e.Request.CommResult:{1}, e.Request.AckCode:{2}",
                                    e.Request.PackResult,
                                    e.Request.CommResult,
                                    e.Request.AckCode));
                            }
                            else
                            {
                                success = true;
                            }
                            // Set runs on both branches, so the wait below ends as soon as any
                            // reply arrives, good or bad.
                            waitForMoudelInfo.Set();
                        });
                }
                // Only SenderIndex changes from pass to pass; the port name and data byte are the
                // same in every request, and compPacketHandler is null on every pass except the
                // last.
                PackageRequestWriteData request = TGProtocolParser.SetSender_ImageEnState(_selectedPortName,
                    list[i].SenderIndex, CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT,
                    string.Empty, false, data, null, compPacketHandler);
                _serverProxy.SendRequestWriteData(request);
                if (i == list.Count - 1)
                {
                    // The wait is capped at 2000 ms. If it runs out, the method returns false.
                    if (!waitForMoudelInfo.WaitOne(2000, false))
                    {
                        return false;
                    }
                }
                waitForMoudelInfo.Close();
            }
            return success;
        }
        /// <summary>
        /// Sends the same byte to every sending card through SetSender_EDEState, using the same
        /// pattern as SetImageEn3Statue. A null or empty sender list gives false before anything is
        /// sent. Only the last card's reply is awaited, for at most 2000 ms, and that reply alone
        /// decides the result.
        /// </summary>
        private bool SetEDEData(ILEDDisplayInfo ledDisplay, Byte data)
        {
            Boolean success = true;
            List<ScreenSenderAddrInfo> list = null;
            ledDisplay.GetScreenSenderAddrInfo(out list);
            if (list == null || list.Count < 1) return false;
            CompletePackageRequestEventHandler compPacketHandler;
            for (int i = 0; i < list.Count; i++)
            {
                System.Threading.AutoResetEvent waitForMoudelInfo = new System.Threading.AutoResetEvent(false);
                compPacketHandler = null;
                if (i == list.Count - 1)
                {
                    compPacketHandler = new CompletePackageRequestEventHandler(
                        (sender, e) =>
                        {
                            // Each of the three result codes must be good for success to stay
                            // true; the log line records all three.
                            if (e.Request.PackResult != PackageResults.Success ||
                                e.Request.CommResult != CommResults.Success ||
                                e.Request.AckCode != 0)
                            {
                                success = false;
                                Log.SystemLogCtrl.Info(string.Format("ImagequalityEdit >> SetMGStatue >> MG开关设置失败 Faild!!!!!e.Request.PackResult：{0}, e.Request.CommResult:{1}, e.Request.AckCode:{2}",
                                    e.Request.PackResult, e.Request.CommResult, e.Request.AckCode));
                            }
                            else
                            {
                                success = true;
                            }
                            waitForMoudelInfo.Set();
                        });
                }
                PackageRequestWriteData request = TGProtocolParser.SetSender_EDEState(_selectedPortName, list[i].SenderIndex,
                    CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT, string.Empty, false, data, null, compPacketHandler);
                _serverProxy.SendRequestWriteData(request);
                if (i == list.Count - 1)
                {
                    if (!waitForMoudelInfo.WaitOne(2000, false))
                    {
                        return false;
                    }
                }
                waitForMoudelInfo.Close();
            }
            return success;
        }
        /// <summary>
        /// Sets up the display in a fixed order: SetSenderConrection on, SetScanConrection off,
        /// brightness 255, layer correction, SetImageQualityEn3State(0x04), and finally the 0xA8,
        /// 0x01 pair sent to every sender. The return value of every step is discarded, so the
        /// method returns true even when a step times out or is refused.
        /// </summary>
        private bool PreparePeekCollection(ILEDDisplayInfo ledDisplay)
        {
            SetSenderConrection(ledDisplay, true);
            SetScanConrection(false);
            SetSuperGray3State(true, 0);
            SetColorAdjustMatrixAndEnableNew(true);
            // The literal 255 is a constant that fits in a byte, so this call binds to the
            // SetBrightness(byte) overload below rather than to the ScanBoardGammaBackUpInfo
            // overload.
            SetBrightness(255);
            // For layer, SetCorrectType sets bits 0x01 and 0x10 of the correction byte and leaves
            // 0x02 as it was read.
            SetCorrectType(CorrectTypeInfo.layer);
            SetImageQualityEn3State(0x04);
            // These are the same two leading bytes that GetSenderHWScreenData puts at the start of
            // its 33-byte packet. ExitPeekCollectionOp later sends 0xA8, 0x00 through this same
            // overload.
            SetSenderHWScreen(ledDisplay, new byte[] { 0xA8, 0x01 });
            return true;
        }
        /// <summary>
        /// Sends the open flag to every sending card through SetSenderConrectionMode, using the
        /// last-card-only wait of SetImageEn3Statue. It returns false for a null or empty sender
        /// list or after a 2000 ms timeout; otherwise the last card's reply decides the result.
        /// </summary>
        private bool SetSenderConrection(ILEDDisplayInfo ledDisplay, bool open)
        {
            Boolean success = true;
            List<ScreenSenderAddrInfo> list = null;
            ledDisplay.GetScreenSenderAddrInfo(out list);
            if (list == null || list.Count < 1) return false;
            CompletePackageRequestEventHandler compPacketHandler;
            for (int i = 0; i < list.Count; i++)
            {
                System.Threading.AutoResetEvent waitForMoudelInfo = new System.Threading.AutoResetEvent(false);
                compPacketHandler = null;
                if (i == list.Count - 1)
                {
                    compPacketHandler = new CompletePackageRequestEventHandler(
                        (sender, e) =>
                        {
                            if (e.Request.PackResult != PackageResults.Success ||
                                e.Request.CommResult != CommResults.Success ||
                                e.Request.AckCode != 0)
                            {
                                success = false;
                                Log.SystemLogCtrl.Info(string.Format("ImagequalityEdit >> SetMGStatue >> MG开关设置失败 Faild!!!!!e.Request.PackResult：{0}, e.Request.CommResult:{1}, e.Request.AckCode:{2}",
                                    e.Request.PackResult,
                                    e.Request.CommResult,
                                    e.Request.AckCode));
                            }
                            else
                            {
                                success = true;
                            }
                            waitForMoudelInfo.Set();
                        });
                }
                PackageRequestWriteData request = TGProtocolParser.SetSenderConrectionMode(_selectedPortName, list[i].SenderIndex,
                    CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT, string.Empty, false, open, null, compPacketHandler);
                _serverProxy.SendRequestWriteData(request);
                if (i == list.Count - 1)
                {
                    if (!waitForMoudelInfo.WaitOne(2000, false))
                    {
                        return false;
                    }
                }
                waitForMoudelInfo.Close();
            }
            return success;
        }
        /// <summary>
        /// Writes a separate packet to each sender. For each area, GetSenderHWScreenData builds the
        /// bytes from that area's own size and origin, so the same w, h, x, y, r, g, b can yield
        /// different packets for different senders. The area list also supplies the sender indices,
        /// so no ILEDDisplayInfo is needed. A null or empty list returns false before anything is
        /// sent, and only the last area's reply is awaited for up to 2000 ms.
        /// </summary>
        private bool SetSenderHWScreen(List<SenderAreaInformation> senderAreaInfoList, int w, int h, int x, int y, int r, int g, int b)
        {
            // data is rebuilt on every pass, so each request carries the packet for its own area.
            byte[] data = null;
            if (senderAreaInfoList == null || senderAreaInfoList.Count < 1) return false;
            bool success = true;
            CompletePackageRequestEventHandler compPacketHandler;
            for (int i = 0; i < senderAreaInfoList.Count; i++)
            {
                System.Threading.AutoResetEvent waitForMoudelInfo = new System.Threading.AutoResetEvent(false);
                compPacketHandler = null;
                if (i == senderAreaInfoList.Count - 1)
                {
                    compPacketHandler = new CompletePackageRequestEventHandler(
                        (sender, e) =>
                        {
                            if (e.Request.PackResult != PackageResults.Success ||
                                e.Request.CommResult != CommResults.Success ||
                                e.Request.AckCode != 0)
                            {
                                success = false;
                                Log.SystemLogCtrl.Info(string.Format("ImagequalityEdit >> SetMGStatue >> MG开关设置失败 Faild!!!!!e.Request.PackResult：{0}, e.Request.CommResult:{1}, e.Request.AckCode:{2}",
                                    e.Request.PackResult,
                                    e.Request.CommResult,
                                    e.Request.AckCode));
                            }
                            else
                            {
                                success = true;
                            }
                            waitForMoudelInfo.Set();
                        });
                }
                data = GetSenderHWScreenData(senderAreaInfoList[i], w, h, x, y, r, g, b);
                PackageRequestWriteData request = TGProtocolParser.WriteSender_HWScreenDisplayInfo(_selectedPortName,
                    senderAreaInfoList[i].SenderIndex,
                    CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT, string.Empty, false, data, null, compPacketHandler);
                _serverProxy.SendRequestWriteData(request);
                if (i == senderAreaInfoList.Count - 1)
                {
                    if (!waitForMoudelInfo.WaitOne(2000, false))
                    {
                        return false;
                    }
                }
                waitForMoudelInfo.Close();
            }
            return success;
        }
        /// <summary>
        /// Sends one caller-built byte array, such as the pair 0xA8, 0x01 or 0xA8, 0x00, to every
        /// sending card through the same protocol call as the area overload. A null or empty sender
        /// list returns false, and only the last reply is awaited.
        /// </summary>
        private bool SetSenderHWScreen(ILEDDisplayInfo ledDisplay, byte[] data)
        {
            Boolean success = true;
            List<ScreenSenderAddrInfo> list = null;
            ledDisplay.GetScreenSenderAddrInfo(out list);
            if (list == null || list.Count < 1) return false;
            CompletePackageRequestEventHandler compPacketHandler;
            for (int i = 0; i < list.Count; i++)
            {
                System.Threading.AutoResetEvent waitForMoudelInfo = new System.Threading.AutoResetEvent(false);
                compPacketHandler = null;
                if (i == list.Count - 1)
                {
                    compPacketHandler = new CompletePackageRequestEventHandler(
                        (sender, e) =>
                        {
                            if (e.Request.PackResult != PackageResults.Success ||
                                e.Request.CommResult != CommResults.Success ||
                                e.Request.AckCode != 0)
                            {
                                success = false;
                                Log.SystemLogCtrl.Info(string.Format("ImagequalityEdit >> SetMGStatue >> MG开关设置失败 Faild!!!!!e.Request.PackResult：{0}, e.Request.CommResult:{1}, e.Request.AckCode:{2}",
                                    e.Request.PackResult,
                                    e.Request.CommResult,
                                    e.Request.AckCode));
                            }
                            else
                            {
                                success = true;
                            }
                            waitForMoudelInfo.Set();
                        });
                }
                PackageRequestWriteData request = TGProtocolParser.WriteSender_HWScreenDisplayInfo(_selectedPortName, list[i].SenderIndex,
                    CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT, string.Empty, false, data, null, compPacketHandler);
                _serverProxy.SendRequestWriteData(request);
                if (i == list.Count - 1)
                {
                    if (!waitForMoudelInfo.WaitOne(2000, false))
                    {
                        return false;
                    }
                }
                waitForMoudelInfo.Close();
            }
            return success;
        }
        /// <summary>
        /// Broadcasts the scan-board flag in a single request addressed with 255, 255 and the
        /// scan-board broadcast address, instead of looping over senders. No completion handler is
        /// attached and no reply is read, so this method cannot report success or failure.
        /// </summary>
        private void SetScanConrection(bool open)
        {
            PackageRequestWriteData request = TGProtocolParser.SetScanConrectionMode(_selectedPortName,
                    255, 255,
                    SystemAddress.SCANBOARD_BROADCAST_ADDRESS,
                    CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT, string.Empty, open, true, null, null);
            _serverProxy.SendRequestWriteData(request);
            // Because no reply is awaited, this CustomTransform.Delay(30, 6) call is the only
            // pause between this broadcast and the caller's next command.
            CustomTransform.Delay(30, 6);
        }
        /// <summary>
        /// Sets global brightness per port rather than per sender. The list comes from
        /// GetScreenPortAddrInfo of the screen at _curSelectScreenIndex, not from a parameter. An
        /// empty port list returns false. success starts false here, so the method returns true
        /// only when the last port's reply arrives within 2000 ms with all three result codes good.
        /// Failures are not logged.
        /// </summary>
        private bool SetBrightness(byte brightness)
        {
            List<ScreenPortAddrInfo> list = null;
            this.LEDDisplayInfoList[_curSelectScreenIndex].GetScreenPortAddrInfo(out list);
            if (list.Count < 1) return false;
            bool success = false;
            for (int i = 0; i < list.Count; i++)
            {
                CompletePackageRequestEventHandler compPacketHandler = null;
                System.Threading.AutoResetEvent waitForMoudelInfo = new System.Threading.AutoResetEvent(false);
                if (i == list.Count - 1)
                {
                    compPacketHandler = new CompletePackageRequestEventHandler(
                        (sender, e) =>
                        {
                            if (e.Request.PackResult != PackageResults.Success ||
                                e.Request.CommResult != CommResults.Success ||
                                e.Request.AckCode != 0)
                            {
                                success = false;
                            }
                            else
                            {
                                success = true;
                            }
                            waitForMoudelInfo.Set();
                        });
                }
                // Each request names one sender and port pair together with the scan-board
                // broadcast address. It passes the string "SetBrightness" where the other setters
                // pass string.Empty.
                PackageRequestWriteData request = TGProtocolParser.SetGlobalBrightness(_selectedPortName, list[i].SenderIndex,
                    list[i].PortIndex, SystemAddress.SCANBOARD_BROADCAST_ADDRESS,
                    CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT, "SetBrightness", false, brightness, null, compPacketHandler);
                this._serverProxy.SendRequestWriteData(request);

                if (i == list.Count - 1)
                {
                    if (!waitForMoudelInfo.WaitOne(2000, false))
                    {
                        return false;
                    }
                }
                waitForMoudelInfo.Close();
            }
            return success;
        }

        /// <summary>
        /// 组合接收卡黑屏区域的数据包
        /// </summary>
        /// <param name="ledDisplay"></param>
        private byte[] GetSenderHWScreenData(ILEDDisplayInfo ledDisplay, int w, int h, int x, int y, int r, int g, int b)
        {
            //获取屏体的大小
            Size displaySize = LEDDisplayInfoList[_curSelectScreenIndex].GetScreenSize();
            // Builds a 33-byte packet: the fixed pair 0xA8, 0x01; six 16-bit fields, low byte
            // first (screen width, screen height, x, y, w, h); four zero bytes; the group 255, r,
            // g, b, each followed by 0x00; six more zero bytes; and a final 0x01. For example, a
            // 1920-wide screen gives 0x0780, which goes out as 0x80, 0x07. The size is taken from
            // the screen at _curSelectScreenIndex, and x and y are written as given.
            byte[] data = new byte[]
            {
                0xA8, 0x01,
                //屏宽
                (byte)displaySize.Width, (byte)(displaySize.Width >> 8),
                //屏高
                (byte)displaySize.Height, (byte)(displaySize.Height >> 8),
                //黑屏区域X
                (byte)x, (byte)(x >> 8),
                //黑屏区域Y
                (byte)y, (byte)(y >> 8),
                //黑屏区域W
                (byte)w, (byte)(w >> 8),
                //黑屏区域H
                (byte)h, (byte)(h >> 8),
                //颜色系数 R
                0x00, 0x00, 
                //颜色系数 G
                0x00, 0x00, 
                //80%黑屏图像Min
                (byte)255, 0x00, (byte)r, 0x00, (byte)g, 0x00, (byte)b, 0x00, 
                //80%黑屏图像max
                0x00, 0x00, 0x00, 0x00, 
                0x00, 0x00, 
                0x01
            };

            // The (byte) casts keep only the low bits. A 16-bit field therefore carries 0 to
            // 65535, and r, g, b carry 0 to 255; an r of 300 would be sent as 44.
            return data;
        }

        /// <summary>
        /// 组合接收卡黑屏区域的数据包
        /// </summary>
        /// <param name="senderAreaInfo"></param>
        private byte[] GetSenderHWScreenData(SenderAreaInformation senderAreaInfo, int w, int h, int x, int y, int r, int g, int b)
        {
            // Uses the same 33-byte layout as the overload above, but width and height are the
            // area's own size and x, y are shifted by the area's origin before encoding. For
            // example, an area at X = 256 with x = 10 gives 266 = 0x010A, sent as 0x0A, 0x01. w
            // and h are written as passed.
            byte[] data = new byte[]
            {
                0xA8, 0x01,
                //屏宽
                (byte)senderAreaInfo.SenderArea.Width, (byte)(senderAreaInfo.SenderArea.Width >> 8),
                //屏高
                (byte)senderAreaInfo.SenderArea.Height, (byte)(senderAreaInfo.SenderArea.Height>> 8),
                //黑屏区域X
                (byte)(senderAreaInfo.SenderArea.X + x), (byte)((senderAreaInfo.SenderArea.X + x) >> 8),
                //黑屏区域Y
                (byte)(senderAreaInfo.SenderArea.Y + y), (byte)((senderAreaInfo.SenderArea.Y + y) >> 8),
                //黑屏区域W
                (byte)w, (byte)(w >> 8),
                //黑屏区域H
                (byte)h, (byte)(h >> 8),
                //颜色系数 R
                0x00, 0x00, 
                //颜色系数 G
                0x00, 0x00, 
                //80%黑屏图像Min
                (byte)255, 0x00, (byte)r, 0x00, (byte)g, 0x00, (byte)b, 0x00, 
                //80%黑屏图像max
                0x00, 0x00, 0x00, 0x00, 
                0x00, 0x00, 
                0x01
            };

            return data;
        }

        /// <summary>
        /// 结束前处理
        /// </summary>
        /// <param name="ledDisplay"></param>
        /// <returns></returns>
        private bool ExitPeekCollectionOp(ILEDDisplayInfo ledDisplay)
        {
            // Teardown order: the 0xA8, 0x00 pair goes to every sender first, then
            // SetSenderConrection off. After that, SetGrayCoeffSwitchStatue, SetMGStatue,
            // SetXbitState and SetColorAdjustMatrixAndEnableNew are each passed false, the
            // correction type is set to close, and SetImageQualityEn3State receives 0x05. Like
            // PreparePeekCollection, it ignores every step's result and returns true.
            SetSenderHWScreen(ledDisplay, new byte[] { 0xA8, 0x00 });
            SetSenderConrection(ledDisplay, false);
            SetGrayCoeffSwitchStatue(false);
            SetMGStatue(false);
            SetXbitState(false, 0);
            SetColorAdjustMatrixAndEnableNew(false);
            // close clears only bit 0x01, so the 0x10 bit set for layer during preparation stays.
            // ReadCorrectType still reports close whenever 0x01 is clear.
            SetCorrectType(CorrectTypeInfo.close);
            SetImageQualityEn3State(0x05);
            return true;
        }
        /// <summary>
        /// 读ABL参数
        /// </summary>
        private byte[] ReadABLStatue(byte senderIndex)
        {
            // Reads a single sender, chosen by index, instead of looping over the display. The
            // handler sets the event on both branches. dataArr stays null when any result code
            // fails, so a refused read and a 2000 ms timeout both return null and the caller
            // cannot tell them apart.
            byte[] dataArr = null;
            System.Threading.AutoResetEvent waitForModuleInfo = new System.Threading.AutoResetEvent(false);
            PackageRequestReadData request = TGProtocolParser.ReadSenderABLInfo(_selectedPortName, senderIndex,
                CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT, "ReadABLStatue", null, (sender, e) =>
                {
                    if (e.Request.PackResult != PackageResults.Success ||
                        e.Request.CommResult != CommResults.Success ||
                        e.Request.AckCode != 0)
                    {
                        Log.SystemLogCtrl.Info(string.Format("ImagequalityEditFunction >> ReadABLStatue >> 读取ABL开关状态失败 Faild!!!!!e.Request.PackResult：{0}, e.Request.CommResult:{1}, e.Request.AckCode:{2}",
                           e.Request.PackResult,
                           e.Request.CommResult,
                           e.Request.AckCode));
                    }
                    else
                    {
                        // The reply bytes are taken from the request object itself, by casting
                        // e.Request to PackageRequestReadData.
                        dataArr = ((PackageRequestReadData)e.Request).Data;
                    }
                    waitForModuleInfo.Set();
                });
            _serverProxy.SendRequestReadData(request);
            if (!waitForModuleInfo.WaitOne(2000, false))
            {
                return null;
            }
            waitForModuleInfo.Close();
            return dataArr;
        }
        /// <summary>
        /// 设置ABL开关状态 包含 switch,target_age,accerate_speed
        /// </summary>
        private bool SetABLParmsInfo(ILEDDisplayInfo ledDisplay, byte[] data)
        {
            // The data array goes to each sender through SetSenderABLParmsState exactly as given;
            // its layout is left to the caller. Same pattern as SetImageEn3Statue: false for a
            // null or empty sender list or a 2000 ms timeout, otherwise the last card's reply
            // decides.
            Boolean success = true;
            List<ScreenSenderAddrInfo> list = null;
            ledDisplay.GetScreenSenderAddrInfo(out list);
            if (list == null || list.Count < 1) return false;
            CompletePackageRequestEventHandler compPacketHandler;
            for (int i = 0; i < list.Count; i++)
            {
                System.Threading.AutoResetEvent waitForMoudelInfo = new System.Threading.AutoResetEvent(false);
                compPacketHandler = null;
                if (i == list.Count - 1)
                {
                    compPacketHandler = new CompletePackageRequestEventHandler(
                        (sender, e) =>
                        {
                            if (e.Request.PackResult != PackageResults.Success ||
                                e.Request.CommResult != CommResults.Success ||
                                e.Request.AckCode != 0)
                            {
                                success = false;
                                Log.SystemLogCtrl.Info(string.Format("ImagequalityEdit >> SetMGStatue >> MG开关设置失败 Faild!!!!!e.Request.PackResult：{0}, e.Request.CommResult:{1}, e.Request.AckCode:{2}",
                                    e.Request.PackResult,
                                    e.Request.CommResult,
                                    e.Request.AckCode));
                            }
                            else
                            {
                                success = true;
                            }
                            waitForMoudelInfo.Set();
                        });
                }
                PackageRequestWriteData request = TGProtocolParser.SetSenderABLParmsState(_selectedPortName, list[i].SenderIndex,
                    CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT, string.Empty, false, data, null, compPacketHandler);
                _serverProxy.SendRequestWriteData(request);
                if (i == list.Count - 1)
                {
                    if (!waitForMoudelInfo.WaitOne(2000, false))
                    {
                        return false;
                    }
                }
                waitForMoudelInfo.Close();
            }
            return success;
        }
        /// <summary>
        /// 设置screen(uint16_t)的最大值
        /// </summary>
        private bool SetScreenPeakLum(ILEDDisplayInfo ledDisplay, byte[] data)
        {
            // Sends the caller's bytes unchanged to every sending card through
            // SetSenderScrenPeakLum. No encoding is done here, so the array must already hold the
            // value in the form the command expects. Only the last sender's reply is awaited, for
            // up to 2000 ms.
            Boolean success = true;
            List<ScreenSenderAddrInfo> list = null;
            ledDisplay.GetScreenSenderAddrInfo(out list);
            if (list == null || list.Count < 1) return false;
            CompletePackageRequestEventHandler compPacketHandler;
            for (int i = 0; i < list.Count; i++)
            {
                System.Threading.AutoResetEvent waitForMoudelInfo = new System.Threading.AutoResetEvent(false);
                compPacketHandler = null;
                if (i == list.Count - 1)
                {
                    compPacketHandler = new CompletePackageRequestEventHandler(
                        (sender, e) =>
                        {
                            if (e.Request.PackResult != PackageResults.Success ||
                                e.Request.CommResult != CommResults.Success ||
                                e.Request.AckCode != 0)
                            {
                                success = false;
                                Log.SystemLogCtrl.Info(string.Format("ImagequalityEdit >> SetMGStatue >> MG开关设置失败 Faild!!!!!e.Request.PackResult：{0}, e.Request.CommResult:{1}, e.Request.AckCode:{2}",
                                    e.Request.PackResult,
                                    e.Request.CommResult,
                                    e.Request.AckCode));
                            }
                            else
                            {
                                success = true;
                            }
                            waitForMoudelInfo.Set();
                        });
                }
                PackageRequestWriteData request = TGProtocolParser.SetSenderScrenPeakLum(_selectedPortName, list[i].SenderIndex,
                    CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT, string.Empty, false, data, null, compPacketHandler);
                _serverProxy.SendRequestWriteData(request);
                if (i == list.Count - 1)
                {
                    if (!waitForMoudelInfo.WaitOne(2000, false))
                    {
                        return false;
                    }
                }
                waitForMoudelInfo.Close();
            }
            return success;
        }

        /// <summary>
        /// 准备色彩管理3.0
        /// </summary>
        /// <returns></returns>
        private bool ReadyToColorManage3()
        {
            // success never changes after this line. Once GetGammaBackUpInfo succeeds, the method
            // returns true whatever the later steps do; if it fails, the method returns false
            // before any command is sent.
            bool success = true;
            if (!GetGammaBackUpInfo())
            {
                return false;
            }
            // A new ScanBoardGammaBackUpInfo with overall, red, green and blue brightness all at
            // 255 is passed to the SetBrightness overload that takes that type, not to the byte
            // overload above.
            ScanBoardGammaBackUpInfo scanBoardGBInfo = new ScanBoardGammaBackUpInfo();
            scanBoardGBInfo.Brightness = 255;
            scanBoardGBInfo.RBrightness = 255;
            scanBoardGBInfo.GBrightness = 255;
            scanBoardGBInfo.BBrightness = 255;
            SetBrightness(scanBoardGBInfo);
            Send18bitGamma10();
            SetSelfTestMode(TestMode.VideoBalance);
            // layerAndChroma sets bits 0x01 and 0x10 of the correction byte, clears 0x02 and keeps
            // the other bits as read.
            SetCorrectType(CorrectTypeInfo.layerAndChroma);
            SetSuperGray3State(true, 0);
            SetImageQualityEn3State(true);
            return success;
        }

        /// <summary>
        /// 退出色彩管理3.0
        /// </summary>
        /// <returns></returns>
        private bool ExitToColorManage3()
        {
            // Restores brightness from the _scanBoardGammaBackUp field rather than from the
            // all-255 values set on entry, and turns self-test off. It then passes
            // _lastInfoList.ScanBdProp.IsEnableCalibration to SetHWCorrectionSwitchState and calls
            // SendGamma(257, true). It returns true without checking any step.
            bool success = true;
            SetBrightness(_scanBoardGammaBackUp);
            SetSelfTestMode(TestMode.OFF);
            SetHWCorrectionSwitchState(_lastInfoList.ScanBdProp.IsEnableCalibration);
            SendGamma(257, true);
            return success;
        }

        /// <summary>
        /// 获取芯片支持的实际bit数
        /// </summary>
        /// <param name="chip"></param>
        /// <returns></returns>
        private int GetChipBitInfo(ChipType chip)
        {
            // The cast to OldChipType keeps the underlying number, so a ChipType matches whichever
            // OldChipType member has the same number. bit starts at 8, so an unlisted chip gives
            // 8, as do MBI5124 and FM6353. MBI5042, FM6363G, M6803G, M7001 and FM6312 give 6,
            // M6831 gives 9, and DP195 and NS5026 give 4.
            int bit = 8;
            switch ((OldChipType)chip)
            {
                case OldChipType.MBI5124:
                case OldChipType.FM6353:
                    bit = 8;
                    break;
                case OldChipType.MBI5042:
                    bit = 6;
                    break;
                case OldChipType.FM6363G:
                    bit = 6;
                    break;
                case OldChipType.M6803G:
                    bit = 6;
                    break;
                case OldChipType.M6831:
                    bit = 9;
                    break;
                case OldChipType.M7001:
                    bit = 6;
                    break;
                case OldChipType.DP195:
                    bit = 4;
                    break;
                case OldChipType.NS5026:
                    bit = 4;
                    break;
                case OldChipType.FM6312:
                    bit = 6;
                    break;
                default:
                    break;
            }
            return bit;
        }

        private bool SendChipCurrentGain(ScanBoardProperty scanBdProp, int gain)
        {
            // Builds a new GainOperation on every call from the selected port, the server proxy
            // and the screen at _curSelectScreenIndex, and returns its SetGain result as is.
            return new GainOperation(_selectedPortName, _serverProxy, LEDDisplayInfoList[_curSelectScreenIndex]).SetGain(scanBdProp, gain);
        }


        private bool ReadCorrectType(out CorrectTypeInfo typeInfo)
        {
            // typeInfo is set to close before the read, so a failed ReadCorrectData returns false
            // along with close.
            typeInfo = CorrectTypeInfo.close;
            byte result;
            bool success = ReadCorrectData(out result);
            if (success)
            {
                // Bits are tested in priority order: 0x01 clear means close, then 0x10 means
                // layer, then 0x02 means brightness, and anything else is chroma. For example,
                // 0x13 reads as layer even though 0x02 is set. A byte written for layerAndChroma,
                // such as 0x11, also reads back as layer, because this method has no
                // layerAndChroma result.
                if ((result & 0x01) == 0)
                {
                    typeInfo = CorrectTypeInfo.close;
                    return success;
                }
                if ((result & 0x10) == 0x10)
                {
                    typeInfo = CorrectTypeInfo.layer;
                    return success;
                }
                if ((result & 0x02) == 0x02)
                {
                    typeInfo = CorrectTypeInfo.brightness;
                    return success;
                }
                typeInfo = CorrectTypeInfo.chroma;
            }
            return success;
        }

        private bool SetCorrectType(CorrectTypeInfo typeInfo)
        {
            // This is a read-modify-write: the current byte is read first so that bits a given
            // type does not touch are kept. If the read fails, nothing is written and false is
            // returned.
            byte result;
            bool success = ReadCorrectData(out result);
            if (!success) return success;
            switch (typeInfo)
            {
                case CorrectTypeInfo.close:
                    // Clears only 0x01; for example, 0x13 becomes 0x12.
                    result = (byte)(result & ~0x01);
                    break;
                case CorrectTypeInfo.brightness:
                    // Clears 0x10 and sets 0x01 and 0x02; for example, 0x11 becomes 0x03.
                    result = (byte)((result & ~0x10) | 0x03);
                    break;
                case CorrectTypeInfo.chroma:
                    // Clears 0x10 and 0x02, then sets 0x01; for example, 0x13 becomes 0x01.
                    result = (byte)((result & ~0x12));
                    result = (byte)(result | 0x01);
                    break;
                case CorrectTypeInfo.layer://0x01 0x10
                    // Sets 0x01 and 0x10 and leaves 0x02 as it was; for example, 0x03 becomes
                    // 0x13.
                    result = (byte)(result | 0x01 | 0x10);
                    break;
                case CorrectTypeInfo.layerAndChroma://0x01 0x10
                    // Sets 0x01 and 0x10 and clears 0x02; for example, 0x03 becomes 0x11.
                    result = (byte)((result | 0x01 | 0x10) & ~0x02);
                    break;
            }
            // A typeInfo value that matches no case leaves result as read, and that unchanged byte
            // is still written back.
            return SetCorrectData(result);
        }

        #endregion
    }
}
