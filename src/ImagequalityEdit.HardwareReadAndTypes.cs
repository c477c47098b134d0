/*
 * Part of a Windows Forms editor class that talks to LED sender and receiving cards through
 * `_serverProxy`, and declares the nested types and enums the editor uses. Each hardware helper
 * follows one pattern: it builds a TG protocol request with a completion callback, sends it, then
 * blocks on an `AutoResetEvent` for up to 2000 ms. The callback records success or failure in
 * captured locals and sets the event. `readHardwareData` starts a task but runs all of its work on
 * the UI thread through `Invoke`. It reads the hardware message first, then a 256-byte coefficient
 * block whose bytes 0xC0 to 0xC2 decide which controls are enabled and how the gamut combo box is
 * filled. After that it reads the xbit switch and selects the gamut stored in the receiving-card
 * parameters.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using Nova.Control.ColorGamut;
using Nova.Equipment.Protocol.TGProtocol;
using Nova.LCT.GigabitSystem.Assistant;
using Nova.LCT.GigabitSystem.Common;
using Nova.LCT.GigabitSystem.Log;
using Nova.LCT.GigabitSystem.HardwareCaculator;
using Nova.LCT.GigabitSystem.LEDConfigAccessor;
using Nova.LCT.GigabitSystem.MonitorClientManager;
using Nova.LCT.GigabitSystem.PollingScannerRegister;
using Nova.Resource.Language;
using Nova.Message.Common;
using Nova.IO.Port;
using Nova.Windows.Forms;

namespace ImagequalityEngine
{
    public partial class ImagequalityEdit : Form
    {
        /// <summary>
        /// Reads the correction switch byte from the first sender and port of the selected screen
        /// and waits at most 2000 ms for the reply. Returns false when the list or the port
        /// addresses are empty, when the reply reports a failure, or when no reply comes in time;
        /// data is then 0.
        /// </summary>
        private bool ReadCorrectData(out byte data)
        {
            data = 0;
            if (LEDDisplayInfoList?.Count < 1) return false;
            byte[] da = null;
            bool re = true;
            List<ScreenPortAddrInfo> screenPortAddrInfos;
            // Only the first port-address entry is used; its sender and port receive the read
            // request.
            LEDDisplayInfoList[_curSelectScreenIndex].GetScreenPortAddrInfo(out screenPortAddrInfos);
            if (screenPortAddrInfos.Count < 1)
            {
                return false;
            }

            // A new event is made for each call, so a reply to an earlier call cannot release this
            // wait.
            var waitForMoudelInfo = new AutoResetEvent(false);
            PackageRequestReadData request = TGProtocolParser.ReadCorrectionOn(_selectedPortName, screenPortAddrInfos[0].SenderIndex, screenPortAddrInfos[0].PortIndex, 0, CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT, "",
                                                                                                          null, delegate(object sender, CompletePackageRequestEventArgs e)
                                                                                                                {
                                                                                                                    // A reply counts as good only when packing,
                                                                                                                    // communication and the acknowledgement code all
                                                                                                                    // succeed, with an AckCode of 0 as the one success
                                                                                                                    // value.
                                                                                                                    if (e.Request.PackResult != PackageResults.Success || e.Request.CommResult != CommResults.Success || e.Request.AckCode != 0)
                                                                                                                    {
                                                                                                                        re                                = false;
                                                                                                                        SystemLogCtrl.Info(string.Format("ImagequalityEditFunction >> ReadAdjustMatrixAndEnable >> 读取颜色管理开关状态失败 Faild!!!!!e.Request.PackResult：{0}, e.Request.CommResult:{1}, e.Request.AckCode:{2}"
                                                                                                                                                             , e.Request.PackResult, e.Request.CommResult, e.Request.AckCode));
                                                                                                                    }
                                                                                                                    else
                                                                                                                    {
                                                                                                                        // `da` is a captured local that is read only after
                                                                                                                        // the wait below returns, so the callback's write is
                                                                                                                        // visible by then.
                                                                                                                        da = ((PackageRequestReadData)e.Request).Data;
                                                                                                                    }

                                                                                                                    // The event is set on both the failure and the
                                                                                                                    // success path, so any reply ends the wait at once.
                                                                                                                    waitForMoudelInfo.Set();
                                                                                                                }
                                                                                                         );
            // Sending returns before the reply is handled, so the result is only known once the
            // callback has set the event.
            _serverProxy.SendRequestReadData(request);
            // After a timeout the event is left open, since a late reply still sets it.
            if (!waitForMoudelInfo.WaitOne(2000, false))
            {
                return false;
            }
            waitForMoudelInfo.Close();
            // On a failed reply `da` stays null and `data` keeps its 0; on success only the first
            // reply byte is used, so a reply starting 0x01 gives data = 1.
            if (da != null)
            {
                data = da[0];
            }
            // The event can be signalled by a failed reply, so `re` rather than the wait result
            // decides the return value.
            return re;
        }
        /// <summary>
        /// Writes the correction byte to every sender of the selected screen, broadcast to all of
        /// its ports and scan boards. The senders are handled one at a time, and the method stops
        /// at the first reply that reports a failure or does not come within 2000 ms.
        /// </summary>
        private bool SetCorrectData(byte data)
        {
            // Each callback overwrites `re`, and a failure returns at once, so after the loop `re`
            // holds the last sender's result.
            bool re = true;
            List<ScreenPortAddrInfo> screenPortAddrInfos;
            // One write is sent per entry, so a sender listed with several ports receives the same
            // byte once per entry.
            LEDDisplayInfoList[_curSelectScreenIndex].GetScreenPortAddrInfo(out screenPortAddrInfos);
            if (screenPortAddrInfos.Count < 1)
            {
                return false;
            }

            var waitForMoudelInfo = new AutoResetEvent(false);
            // All senders share one AutoResetEvent. A timeout ends the loop, so a late reply from
            // that sender cannot release the wait meant for the next sender.
            for (int i = 0; i < screenPortAddrInfos.Count; i++)
            {
                // A new handler is made on each pass, but all of them close over the same `re` and
                // the same event.
                CompletePackageRequestEventHandler de = null;
                de = delegate(object sender, CompletePackageRequestEventArgs e)
                     {
                         if (e.Request.PackResult != PackageResults.Success || e.Request.CommResult != CommResults.Success || e.Request.AckCode != 0)
                         {
                             re = false;
                         }
                         else
                         {
                             re = true;
                         }

                         waitForMoudelInfo.Set();
                     };

                PackageRequestWriteData request = null;
                // Port and scan-board addresses are broadcast, so the one-byte payload reaches
                // every port and card behind that entry's sender.
                request = TGProtocolParser.SetCorrectionOnROELine(_selectedPortName, screenPortAddrInfos[i].SenderIndex, SystemAddress.PORT_BROADCAST_ADDRESS, SystemAddress.SCANBOARD_BROADCAST_ADDRESS,
                                                                  CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT, "", false, new[] {data},
                                                                  null, de);
                _serverProxy.SendRequestWriteData(request);
                // A signalled wait only means a reply arrived; `re` still has to be checked to
                // tell success from failure.
                if (waitForMoudelInfo.WaitOne(2000, false))
                {
                    if (!re)
                    {
                        return false;
                    }
                }
                else
                {
                    // A timeout stops the loop, so senders already written keep the new byte while
                    // the remaining ones are never written.
                    SystemLogCtrl.Info("超时！");
                    return false;
                }
            }
            // Every sender acknowledged here.
            waitForMoudelInfo.Close();
            return re;
        }

        /// <summary>
        /// Queries one sender, chosen by index, for its HD enable mode and waits up to 2000 ms.
        /// When the reply fails or does not arrive in time, it returns false and `hdEable` is
        /// `HDEnableMode.None`.
        /// </summary>
        private bool ReadSenderHDState(byte senderIndex, out HDEnableMode hdEable)
        {
            bool re = false;
            HDEnableMode senderHdEnableMode = HDEnableMode.None;
            var waitForMoudelInfo = new AutoResetEvent(false);
            PackageRequestReadData request = TGProtocolParser.ReadHDEnable(_selectedPortName, senderIndex, CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT, "",
                                                                            null, delegate(object sender, CompletePackageRequestEventArgs e)
                {                                                                 
                    // The same three checks as the other reads decide failure: pack result,
                    // communication result and a non-zero AckCode.
                    if (e.Request.PackResult != PackageResults.Success || e.Request.CommResult != CommResults.Success || e.Request.AckCode != 0)
                    {
                        re = false;
                        SystemLogCtrl.Info(string.Format("ImagequalityEditFunction >> ReadSenderHDState >> 读取HD状态失败 Faild!!!!!e.Request.PackResult：{0}, e.Request.CommResult:{1}, e.Request.AckCode:{2}"
                                                         , e.Request.PackResult, e.Request.CommResult, e.Request.AckCode));
                    }
                    else
                    {
                        re = true;
                        senderHdEnableMode = HDEnableMode.None;
                        TGProtocolParser.ParseHDEnable((PackageRequestReadData)e.Request, out senderHdEnableMode);
                    }

                    waitForMoudelInfo.Set();
                }
            );
            _serverProxy.SendRequestReadData(request);
            // The wait result is not checked; when no reply comes, the starting values `re =
            // false` and `None` become the result.
            waitForMoudelInfo.WaitOne(2000, false);
            hdEable = senderHdEnableMode;
            return re;
        }
        /// <summary>
        /// Builds a length-prefixed UTF-8 buffer: a 4-byte little-endian byte count followed by the
        /// encoded bytes; "AB" gives 02 00 00 00 41 42. A null or empty string gives an empty array
        /// with no prefix at all.
        /// </summary>
        private byte[] GetReComMessage(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return new byte[0];
            }

            byte[] byData = Encoding.UTF8.GetBytes(str);
            // The prefix holds the UTF-8 byte count, not the character count; for example, "色" is
            // 1 character but 3 UTF-8 bytes, so the prefix says 03 00 00 00.
            int length = byData.Length;

            byte[] inbytes = new byte[byData.Length + 4];
            // The low byte goes first; a 300-byte payload (0x012C) gives the prefix 2C 01 00 00.
            inbytes[0] = (byte)length;
            inbytes[1] = (byte)(length >> 8);
            inbytes[2] = (byte)(length >> 16);
            inbytes[3] = (byte)(length >> 24);

            // The payload starts at offset 4, so source index i - 4 maps each encoded byte behind
            // the prefix.
            for (int i = 4; i < inbytes.Length; i++)
            {
                inbytes[i] = byData[i - 4];
            }

            return inbytes;
        }
        /// <summary>
        /// First writes dataByte to select which coefficient block to read back, then reads that
        /// block from one live receiving card. The result is always lenth bytes long. On a read
        /// failure or timeout those bytes are all zero and the method returns false, as it does
        /// when no live card is found.
        /// </summary>
        private bool ReadColorManageCoefData(out byte[] da, int lenth = 256, byte dataByte = 0)
        {
            // `da` is allocated before any check, so every failure path still hands the caller a
            // zero-filled buffer of the requested length.
            da = new byte[lenth];
            var data = new byte[lenth];

            // The card returned by `GetAliveScan` supplies the sender, port and scanner addresses
            // used for both requests below.
            var aliveScanner = GetAliveScan(_ledDisplayInfoList[_curSelectScreenIndex]);
            if (aliveScanner == null)
            {
                SystemLogCtrl.Info("获取活动状态接收卡失败");
                return false;
            }
            // The select write is broadcast to all scan boards on that sender and port and has no
            // completion callback, so its outcome is never checked.
            PackageRequestWriteData wRequest = TGProtocolParser.SetReadColorCoef(_selectedPortName, aliveScanner.Sender, aliveScanner.Port, SystemAddress.SCANBOARD_BROADCAST_ADDRESS, CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT, "",
                                                                              false, dataByte, null,
                                                                              null);
            _serverProxy.SendRequestWriteData(wRequest);

            // This call sits between the unacknowledged write and the read; the read is only sent
            // after it returns.
            CustomTransform.Delay(20, 1);
            bool re = true;
            var waitForMoudelInfo = new AutoResetEvent(false);
            // Unlike the write, the read goes to the single scanner address of the card found
            // above.
            PackageRequestReadData request = TGProtocolParser.ReadColorManageCoefData(_selectedPortName, aliveScanner.Sender, aliveScanner.Port, aliveScanner.Scanner, CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT, "",
                                                                          null, delegate(object sender, CompletePackageRequestEventArgs e)
                                                                                {
                                                                                    if (e.Request.PackResult != PackageResults.Success || e.Request.CommResult != CommResults.Success || e.Request.AckCode != 0)
                                                                                    {
                                                                                        re = false;
                                                                                        SystemLogCtrl.Info(string.Format("ImagequalityEditFunction >> ReadAdjustMatrixAndEnable >> 读取颜色管理系数失败 Faild!!!!!e.Request.PackResult：{0}, e.Request.CommResult:{1}, e.Request.AckCode:{2}",
                                                                                                                         e.Request.PackResult, e.Request.CommResult, e.Request.AckCode));
                                                                                    }
                                                                                    else
                                                                                    {
                                                                                        // On success the zero-filled buffer is replaced by
                                                                                        // the reply's own array.
                                                                                        data = ((PackageRequestReadData)e.Request).Data;
                                                                                    }

                                                                                    waitForMoudelInfo.Set();
                                                                                }
                                                                         );
            _serverProxy.SendRequestReadData(request);
            if (!waitForMoudelInfo.WaitOne(2000, false))
            {
                return false;
            }
            waitForMoudelInfo.Close();
            // The reply must hold at least `lenth` bytes; a shorter Data array makes `Array.Copy`
            // throw an `ArgumentException` here.
            Array.Copy(data, 0, da, 0, lenth);
            return re;

        }
        /// <summary>
        /// Reads the connected hardware state and refreshes the UI from it. The task body only
        /// calls `Invoke`, so every read, with waits of up to 2000 ms each, runs on the UI thread.
        /// The task thread only calls `CloseProcessForm` once `Invoke` returns.
        /// </summary>
        private void readHardwareData()
        {
            Task.Factory.StartNew(() =>
                                  {
                                      // `GetHardMessage` fills this array, and the code later
                                      // reads indexes 304 and 487 from it, so it must hold at
                                      // least 488 bytes.
                                      byte[] RecvCardParam = null;
                                      string msg="";
                                      // `Invoke` blocks the task thread until this delegate
                                      // finishes, so the `CloseProcessForm` call after it always
                                      // runs last.
                                      this.Invoke(new Action(() =>
                                      {
                                          //从连接的发送卡读取硬件信息
                                          if (!GetHardMessage(out RecvCardParam,ref msg))
                                          {
                                              // On failure the progress form is closed and the
                                              // message shown, and the `return` leaves only this
                                              // delegate; the task still calls `CloseProcessForm`
                                              // again afterwards.
                                              CloseProcessForm();
                                              ChangeButtonStatue(false);
                                              CustomMessageBox.ShowCustomMessageBox(this, msg, "", MessageBoxButtons.OK, MessageBoxIconType.ERROR);
                                              return;
                                          }
                                          else
                                          {
                                              // The start button is enabled only after the
                                              // hardware message was read successfully.
                                              crystalButton_start.Enabled = true;                                              
                                          }

                                          SystemLogCtrl.Info("开始回读软件空间……");
                                          byte[] data = new byte[256];
                                          if (ReadColorManageCoefData(out data, 256, 0))
                                          {
                                              SystemLogCtrl.Info (" 开始解析软件空间……");
                                              byte[] softData = new byte[256];
                                              Array.Copy(data, 0, softData, 0, 256);
                                              // The block is also kept in
                                              // `_lastInfoList.softData`, but only when the read
                                              // succeeded; a failed read leaves the previous
                                              // contents there.
                                              Array.Copy(data, 0, _lastInfoList.softData, 0, 256);
                                              this.SetCoefLog(softData, "软件空间数据：");
                                              // Byte 0xC0 holds the number of colour labels, 0xC1
                                              // enables the gray-coefficient controls, and 0xC2
                                              // enables the colour-management controls; each flag
                                              // must equal 1.
                                              int labelCollor = softData[0xc0];
                                              if (softData[0xc1] == 1)
                                              {
                                                  label_GrayCoefficient.Enabled = true;
                                                  button_SGrayCoefficient.Enabled = true;
                                                  // Only 0x03 counts as open; every other value,
                                                  // including a failed read, shows the switch as
                                                  // closed.
                                                  byte grayCoeffSwitch = ReadGrayCoeffSwitchStatue();
                                                  if (grayCoeffSwitch == 0x03)
                                                  {
                                                      _isopenSGrayCoefficient = true;
                                                      button_SGrayCoefficient.Image = Properties.Resources.btnopen;
                                                  }
                                                  else
                                                  {
                                                      _isopenSGrayCoefficient = false;
                                                      button_SGrayCoefficient.Image = Properties.Resources.btnclose;
                                                  }
                                              }
                                              else
                                              {
                                                  label_GrayCoefficient.Enabled = false;
                                                  _isopenSGrayCoefficient = false;
                                                  button_SGrayCoefficient.Enabled = false;
                                                  button_SGrayCoefficient.Image = Properties.Resources.btnclose;
                                              }

                                              if (softData[0xc2] != 1)
                                              {
                                                  comboBox_colorManageType.Enabled = false;
                                                  label_Color.Enabled = false;
                                              }
                                              else
                                              {
                                                  label_Color.Enabled = true;
                                                  comboBox_colorManageType.Enabled = true;
                                                  // Labels start at offset 10 + 24 + 192 = 226 (0xE2);
                                                  // with 3 labels, bytes 226 to 228 are used. The
                                                  // limit of fewer than 20 keeps the last index at
                                                  // most 244, inside the 256-byte block. With 20 or
                                                  // more labels the combo box is left unchanged.
                                                  int[] labels = new int[labelCollor];
                                                  if (labelCollor < 20)
                                                  {
                                                      byte[] labelBytes = new byte[labelCollor];
                                                      for (int j = 0; j < labelCollor; j++)
                                                      {
                                                          labels[j] = softData[j + 10 + 24 + 192];
                                                          labelBytes[j] = softData[j + 10 + 24 + 192];
                                                      }
                                                      comboBox_colorManageType.Items.Clear();
                                                      List<ColorGamutModel> list = new List<ColorGamutModel>();
                                                      SetCoefLog(labelBytes, "软件空间记录的所有颜色标签：");
                                                      foreach (int label in labels)
                                                      {
                                                          // Each known label value becomes a model whose index
                                                          // equals that value. Value 4 adds nothing, and any
                                                          // unknown value adds a "CLOSE" entry with index -1,
                                                          // once per occurrence.
                                                          switch (label)
                                                          {
                                                              case 8:
                                                                  ColorGamutModel nstc = new ColorGamutModel();
                                                                  nstc.index = 8;
                                                                  nstc.name = "NSTC";
                                                                  nstc.datatag = "NSTC";
                                                                  list.Add(nstc);
                                                                  break;

                                                              case 1:
                                                                  ColorGamutModel bt709 = new ColorGamutModel();
                                                                  bt709.index = 1;
                                                                  bt709.name = "BT.709";
                                                                  bt709.datatag = "BT.709";
                                                                  list.Add(bt709);
                                                                  break;

                                                              case 3:
                                                                  ColorGamutModel dciP3 = new ColorGamutModel();
                                                                  dciP3.index = 3;
                                                                  dciP3.name = "DCI-P3";
                                                                  dciP3.datatag = "DCI-P3";
                                                                  list.Add(dciP3);
                                                                  break;

                                                              case 9:
                                                                  ColorGamutModel pal = new ColorGamutModel();
                                                                  pal.index = 9;
                                                                  pal.name = "PAL";
                                                                  pal.datatag = "PAL";
                                                                  list.Add(pal);
                                                                  break;

                                                              case 2:
                                                                  ColorGamutModel bt2020 = new ColorGamutModel();
                                                                  bt2020.index = 2;
                                                                  bt2020.name = "BT.2020";
                                                                  bt2020.datatag = "BT.2020";
                                                                  list.Add(bt2020);
                                                                  break;

                                                              case 4:
                                                                  break;

                                                              case 5:
                                                                  ColorGamutModel led2020 = new ColorGamutModel();
                                                                  led2020.index = 5;
                                                                  led2020.name = "LED.2020";
                                                                  led2020.datatag = "LED.2020";
                                                                  list.Add(led2020);
                                                                  break;

                                                              case 6:
                                                                  ColorGamutModel custom = new ColorGamutModel();
                                                                  custom.index = 6;
                                                                  custom.name = GetLanguageInfo("custom", "自定义色域");
                                                                  custom.datatag = "CUSTOM";
                                                                  list.Add(custom);

                                                                  break;

                                                              case 7:
                                                                  ColorGamutModel srgb = new ColorGamutModel();
                                                                  srgb.index = 7;
                                                                  srgb.name = "sRGB";
                                                                  srgb.datatag = "sRGB";
                                                                  list.Add(srgb);

                                                                  break;

                                                              case 10:
                                                                  ColorGamutModel adobeRgb = new ColorGamutModel();
                                                                  adobeRgb.index = 10;
                                                                  adobeRgb.name = "AdobeRGB";
                                                                  adobeRgb.datatag = "AdobeRGB";
                                                                  list.Add(adobeRgb);
                                                                  break;

                                                              case 11:
                                                                  ColorGamutModel ledCie = new ColorGamutModel();
                                                                  ledCie.index = 11;
                                                                  ledCie.name = "LEDCIE";
                                                                  ledCie.datatag = "LEDCIE";
                                                                  list.Add(ledCie);
                                                                  break;
                                                              default:
                                                                  ColorGamutModel close = new ColorGamutModel();
                                                                  close.index = -1;
                                                                  close.name = "CLOSE";
                                                                  close.datatag = "CLOSE";
                                                                  list.Add(close);
                                                                  break;
                                                          }
                                                      }

                                                      // The "original" entry always comes first, with
                                                      // index -1 and no datatag.
                                                      ColorGamutModel originalGamut = new ColorGamutModel();
                                                      originalGamut.index = -1;
                                                      originalGamut.name = GetLanguageInfo("OriginalColor", "原始色域");
                                                      comboBox_colorManageType.Items.Add(originalGamut);
                                                      // NSTC, BT.709, DCI-P3 and PAL are moved to the
                                                      // front in that order, and `RemoveAll` drops their
                                                      // duplicates. The rest keep label order, duplicates
                                                      // included. Labels {7, 1, 9} give: original, BT.709,
                                                      // PAL, sRGB.
                                                      if (list.Find(a => a.name == "NSTC") != null)
                                                      {
                                                          comboBox_colorManageType.Items.Add(list.Find(a => a.name == "NSTC"));
                                                          list.RemoveAll(a => a.name == "NSTC");
                                                      }
                                                      if (list.Find(a => a.name == "BT.709") != null)
                                                      {
                                                          comboBox_colorManageType.Items.Add(list.Find(a => a.name == "BT.709"));
                                                          list.RemoveAll(a => a.name == "BT.709");
                                                      }

                                                      if (list.Find(a => a.name == "DCI-P3") != null)
                                                      {
                                                          comboBox_colorManageType.Items.Add(list.Find(a => a.name == "DCI-P3"));
                                                          list.RemoveAll(a => a.name == "DCI-P3");
                                                      }

                                                      if (list.Find(a => a.name == "PAL") != null)
                                                      {
                                                          comboBox_colorManageType.Items.Add(list.Find(a => a.name == "PAL"));
                                                          list.RemoveAll(a => a.name == "PAL");
                                                      }

                                                      foreach (ColorGamutModel gamut in list)
                                                      {
                                                          comboBox_colorManageType.Items.Add(gamut);
                                                      }

                                                      comboBox_colorManageType.DisplayMember = "name";
                                                      comboBox_colorManageType.ValueMember = "index";
                                                      // The handler is detached so that selecting index 0
                                                      // does not fire it; `PanelDraw` is called directly
                                                      // instead, and the handler is then attached again.
                                                      comboBox_colorManageType.SelectedIndexChanged -= comboBox_colorManageType_SelectedIndexChanged;
                                                      comboBox_colorManageType.SelectedIndex = 0;
                                                      PanelDraw(null, null, false);
                                                      comboBox_colorManageType.SelectedIndexChanged += comboBox_colorManageType_SelectedIndexChanged;
                                                  }
                                              }
                                          }
                                          else
                                          {
                                              SystemLogCtrl.Info("回读软件空间256字节失败……");
                                          }

                                          SystemLogCtrl.Info("开始解析xbit开关状态……");
                                          // `xbitdata` is a field, so the value read here stays
                                          // available to the rest of the form; only 0x65 marks the
                                          // 22-bit mode as open.
                                          xbitdata = ReadXbitSwitchStatue();
                                          SystemLogCtrl.Info(string.Format("#tkr >> TcpServer >> 22bit回读数据为：{0}", xbitdata));
                                          if (xbitdata == 0x65)
                                          {
                                              _isopen22bit = true;
                                              button_22bit.Image = Properties.Resources.btnopen;
                                          }
                                          else
                                          {
                                              _isopen22bit = false;
                                              button_22bit.Image = Properties.Resources.btnclose;
                                          }
                                          
                                          SystemLogCtrl.Info("开始刷新上位机内存中的硬件信息");
                                          int storedGamutIndex = 0;
                                          // The stored gamut at byte 487 is applied only when it
                                          // is non-zero and byte 304 equals 4. Otherwise the
                                          // selection handler runs once directly for the current
                                          // selection.
                                          if (RecvCardParam[487] != 0 && RecvCardParam[304] == 4)
                                          {
                                              try
                                              {
                                                  storedGamutIndex = RecvCardParam[487];
                                                  // The first item whose index matches is selected,
                                                  // which fires the reattached handler; if nothing
                                                  // matches, the selection stays as it is.
                                                  for (int index = 0; index < comboBox_colorManageType.Items.Count; index++)
                                                  {
                                                      // Any exception from the cast or from the selection
                                                      // handler is caught and logged, and the rest of the
                                                      // method goes on.
                                                      ColorGamutModel item = (ColorGamutModel)comboBox_colorManageType.Items[index];
                                                      if (item.index == storedGamutIndex)
                                                      {
                                                          comboBox_colorManageType.SelectedItem = item;
                                                          break;
                                                      }
                                                  }
                                              }
                                              catch (Exception ex)
                                              {
                                                  SystemLogCtrl.Info(string.Format("#tkr >> ImagequalityEditFunction >> GetHardMessage  Error:{0}", ex.Message));
                                              }
                                          }
                                          else
                                          {
                                              // The handler is called with null sender and
                                              // arguments, so it must not depend on either.
                                              comboBox_colorManageType_SelectedIndexChanged(null, null);
                                          }
                                      }
                                ));
                                       
                                 // Runs on the task thread after `Invoke` returns, on both the
                                 // success and the failure path.
                                 CloseProcessForm();
                              }
                              );
        }

        private void SetIsEnableSmartBright(int screenIndex, bool isEnable)
        {
            // Passes the current port name along with the screen index to the shared
            // `MonitorClient` instance.
            MonitorClient.Instance().SetIsEnableSmartBright(_selectedPortName, screenIndex, isEnable);
        }

        //用于备份光色校正和Gamma调节关闭之前的状态或数据
        private class ScanBoardGammaBackUpInfo
        {
            public byte GammaValue;
            public byte Brightness;
            public byte RBrightness;
            public byte GBrightness;
            public byte BBrightness;
            /// <summary>
            /// Each colour keeps a base gamma table and an extended table as separate arrays, next
            /// to the per-channel brightness bytes.
            /// </summary>
            public byte[] RedGamma;
            public byte[] ExtendRedGamma;
            public byte[] GreenGamma;
            public byte[] ExtendGreenGamma;
            public byte[] BlueGamma;
            public byte[] ExtendBlueGamma;
            public bool IsOpen22bit;
        }

        /// <summary>
        /// Holds the last-known hardware state between operations; only `ScanBdProp` and `softData`
        /// are allocated up front, while the gamma-table arrays start as null.
        /// </summary>
        public class LastStatusdata
        {
            public ScanBoardProperty ScanBdProp = new ScanBoardProperty();
            public byte[] LastRedGammaTable;
            public byte[] LastRedExtendGammaTable;
            public byte[] LastGreenGammaTable;
            public byte[] LastGreenExtendGammaTable;
            public byte[] LastBlueGammaTable;
            public byte[] LastBlueExtendGammaTable;
            public bool IsEnterCorrenct;
            public byte GrayCoefficientEN = 0xbb;
            public int Graybit = 16;
            public byte HighLowEnable;
            /// <summary>
            /// `readHardwareData` copies 256 bytes into this buffer, so it must stay at least 256
            /// bytes long.
            /// </summary>
            public byte[] softData = new byte[256];
        }

        /// <summary>
        /// A plain data holder with four double fields and four `PointF` fields and no behaviour.
        /// </summary>
        public class ColorGamutMode
        {
            public double Rlum;
            public double Glum;
            public double Blum;
            public double Wlum;

            public PointF rp;
            public PointF gp;
            public PointF bp;
            public PointF wp;
        }

        public delegate void HClosed();
        private delegate void ShowProcessFormDele(string msg, bool isShowCancel);
        private delegate void CloseProcessFormDele();
        private delegate void delegateUpdateRecv(string msg);
        public delegate void IsShow(bool isshow);
        private delegate void ShowCustomMessageDele(Form parent, string sMsg, string sTitle, MessageBoxButtons Button, MessageBoxIconType messageType);

        /// <summary>
        /// Being static, this one lock object is shared by every instance of the form.
        /// </summary>
        private static readonly object _restartLock = new object();


        /// <summary>
        /// 光色校正
        /// </summary>
        public enum CorrectTypeInfo
        {
            /// <summary>
            /// `close` is the first member, so it has the value 0, the enum's default.
            /// </summary>
            close,
            layer,                 //层
            brightness,         //亮度
            chroma,         //色度
            layerAndChroma,     //色层
        }		
        public enum ImagequalityEngineCmd
        {
            /// <summary>
            /// Values are implicit from 1 upward, so inserting or moving a member shifts every
            /// later value; `ReadyToColorManage_3` is currently 59 and `GetGainInfo_61` is 61.
            /// </summary>
            ReadyToGrayCoefFicient = 1,
            ExitToGrayCoefFicient,
            ReadyToColorManage,
            ExitToColorManage,
            ReadyToQCManage,
            ExitToQCManage,
            QCImageCreate,
            ColorGamutCreateImage,
            GetHardwareFile,
            UploadCoef,
            ReadGrayCoeffSwitch,
            SetGrayCoefSwitch,
            SetColorManageIndex,
            SetColorManageEn,
            SetXbitSetting,
            SaveTohard,
            ReadHighAndLowGrayMode,
            ReflashScannerBlc,
            ReadConfigInfo,
            HiddenSub,
            ShowSub,
            ReadMaxGamma,
            SetColorCoordinates,//设置色域目标值
            ReadColorCoordinates,//获取色域目标值
            SetColorCoordinatesSource,//设置打开屏幕的实测色域值(调试模式为勾选的相应色域的色坐标，用户模式为实测值)
            ReadColorCoordinatesSource,//获取屏幕实测的色坐标值(用于解决不开屏幕计算或者计算误差导致的屏幕所测色域小于或者等于目标色域导致的计算或者上传不成功的问题)

            ReadColorBOrNot,	//判断是否屏幕是否做过亮度和色度校正(针对免做灰度，截图类型文件)
            RefreshCoef, //回读灰度系数(针对于截图类型文件，因为截图类型文件不能提交论坛，无法升级，必须保留灰度系数的功能)
            UploadThreeCoef,//修正可能确定卡灯类效果图残留的10通道标志位的完全擦除flash
            GetColorPath,//获取自定义色域配置文件路径(处理自定义色域中带空格的路径)
            GetColorManageEn,//获取下位机色域模式开关状态
            GetSuperGrayScaleInfo,//获取下位机22位数据格式开关状态
            SetSuperGrayScaleInfo,//设置22位特效开关状态
            DeleteComGamut,//删除下拉框列表中选择的色域
            HiddenSub2,
            ReflashScannerBlc2,
            GetSuperGrayScaleInfo2,//获取用户使用的18位开关状态
            Set18bitSwitch,//积分时间文件开关
            GetAblSetting,//获取图像质量功能
            PrepareMGCollection,//准备亮色度均匀性采集
            MGCollectionCreateImg,//采集单个区域亮色度均匀性
            ExitMGCollection,//退出亮色度均匀性采集
            UploadMGCoefs, //上传当前采集的亮色度均匀性系数
            ReadMGcoefficient, //下载亮色度均匀性校正系数
            ReadSectionInfo,//获取屏体拓补关系
            PreparePeekCollection, //准备采集峰值亮度
            PeekCollectionCreateImg, //采集峰值亮度
            ExitPeekCollection,//退出采集峰值亮度
            SetABLParms,  //峰值亮度设置屏参
            SetScreenPeakLum,    //根据峰值亮度上传系数
            SetMGStatueIsChange,//设置亮色度开关状态
            SetSuperGray3Statue, //设置超厚功能开关状态
            SetImageQualityEn3Statue, //设置特效功能开关状态
            SetShowMonitorWindow,//设置多层降灰功能开关状态
            SetGrayScaleCoef,//上传灰度系数到848
            UploadThreeFile,//加载加载校正文件
            SetEDELevel,//设置工程参数(interval/NearDistance)
            AdoptionEDE,
            ReadyToColorManage_3,
            ExitToColorManage_4,
            GetGainInfo_61,
            
        }
    }
}
