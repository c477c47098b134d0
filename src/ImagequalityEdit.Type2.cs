/*
 * Reads gamma, gray-depth, color-gamut and gray-coefficient state back from receiving and scan
 * cards, and pushes new values to them for the selected screen. Gamma sending branches on driver
 * chip type and the gamma-mode combo index, builds one curve, writes it to six temporary table
 * files and sends them port by port before setting the gray bit. Package upload unzips a .vglcx
 * archive and applies its config bin, gray coefficients, color config and color-management
 * coefficients in a fixed order, saving to hardware along the way. A 256-byte software space holds
 * flag bytes that decide which UI groups are enabled; when its flags are empty, data is built from
 * the first-type space. Shared state lives in fields such as _lastInfoList, _isopen22bit2,
 * _colorCoordinatesSource and _colorGamuts, and UI work is routed through Invoke.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Nova.Control.ColorGamut;
using Nova.Equipment.Protocol.TGProtocol;
using Nova.LCT.GigabitSystem.Common;
using Nova.LCT.GigabitSystem.CorrectionController.Com;
using Nova.LCT.GigabitSystem.CorrectionController.FileOperatePackage.WriteFileOperator;
using Nova.LCT.GigabitSystem.DataClass;
using Nova.LCT.GigabitSystem.DataClass.Device;
using Nova.LCT.GigabitSystem.Files;
using Nova.LCT.GigabitSystem.HardwareFiles.Cabinet;
using Nova.LCT.GigabitSystem.HWConfigAccessor.Accessors;
using Nova.LCT.GigabitSystem.Log;
using Nova.LCT.GigabitSystem.MonitorClientManager.CommonPackage;
using Nova.LCT.GigabitSystem.PollingScannerRegister;
using Nova.LCT.GigabitSystem.Protocol;
using Nova.Resource.Language;
using Nova.Windows.Forms;

namespace ImagequalityEngine
{
	public partial class ImagequalityEdit : Form
	{
		/// <summary>
		/// Turns the switch on. First it copies the gray depth read from hardware into the cached
		/// scan board properties; a read of 0 or an MBI5359 chip keeps the cached value. It then
		/// takes one of three paths: ICN2053 uses its own routine, gamma-mode index 2 uses
		/// SetGrayFist, and any other case builds the table through Set18BitGamma2. Every path sets
		/// _isopen22bit2 and shows the open image, but only the first two enable the gamma-mode
		/// combo.
		/// </summary>
		private void Set22bitOpen()
		{
			byte grayDepth = ReadGrayBitStatue();
			if (grayDepth != 0 && _lastInfoList != null && _lastInfoList.ScanBdProp != null
			    && _lastInfoList.ScanBdProp.StandardLedModuleProp.DriverChipType != ChipType.Chip_MBI5359)
			{
				_lastInfoList.ScanBdProp.GrayDepth = grayDepth;
			}
			
			// A null _lastInfoList or property makes this comparison false, so the mode-index
			// branches run instead.
			if (_lastInfoList?.ScanBdProp?.StandardLedModuleProp?.DriverChipType == ChipType.Chip_ICN2053)
			{
				_isopen22bit2 = true;
				button_22bit2.Image = Properties.Resources.btnopen;
				
				Set2053_22bit(comboBox_GammaMode.SelectedIndex);
				SetComboBox_GammaModeEnable(_isopen22bit2);
			}
			else if(comboBox_GammaMode.SelectedIndex == 2)
			{
				_isopen22bit2 = true;
				button_22bit2.Image = Properties.Resources.btnopen;
				
				SetGrayFist((byte)comboBox_GammaMode.SelectedIndex);
				SetComboBox_GammaModeEnable(_isopen22bit2);
			}
			else
			{
				// Only this path updates the cached xbitdata value.
				xbitdata = 0x65;
				_isopen22bit2 = true;
				button_22bit2.Image = Properties.Resources.btnopen;
				
				Set18BitGamma2(comboBox_GammaMode.SelectedIndex);
			}
		}

		/// <summary>
		/// 回读硬件数据
		/// </summary>
		private void ReadHardwareData2()
		{
			// The task only frees the caller, because the whole read-back runs inside Invoke on
			// the UI thread. CloseProcessForm runs again from the task once Invoke returns, on
			// success and on failure alike.
			Task.Factory.StartNew(() =>
			{
				byte[] RecvCardParam = null;
				string msg = "";
				Invoke(new Action(() =>
				{
					// On a failed read the buttons and UI are disabled and the message filled by
					// GetHardMessage is shown; nothing else is read.
					if (!GetHardMessage(out RecvCardParam, ref msg))
					{
						CloseProcessForm();
						ChangeButtonStatue(false);
						SetUIEnable(false);
						CustomMessageBox.ShowCustomMessageBox(this, msg, "",
							MessageBoxButtons.OK, MessageBoxIconType.Information);
						return;
					}
					
					crystalButton_start.Enabled = true;

					SystemLogCtrl.Info("开始回读软件空间……");
					// RecvCardParam must hold at least 0x1E8 bytes for this index and 0x193 for
					// the one read below.
					ReadTwoSoftSpace(RecvCardParam[0x1E7]);  //IC和灰度系数模式(禁止开启灰度、自动管理方式、手动管理方式)
					
					xbitdata = ReadXbitSwitchStatue(); //22bit开关
					SystemLogCtrl.Error($@"#dev >> TcpServer >> 22bit回读数据为：{xbitdata}");
					// Without 18-bit support only the exact value 0x65 counts as on, and the
					// gamma-mode combo follows it. With 18-bit support any value with bits 0x01
					// and 0x04 both set counts as on and sets _is18bit instead of _isopen22bit2,
					// and the combo stays disabled. For example, 0x65 & 0x05 = 0x05 is on, while
					// 0x61 & 0x05 = 0x01 is off.
					if (!_isSupport18Bit)
					{
						if (xbitdata == 0x65)
						{
							_isopen22bit2 = true;
							button_22bit2.Image = Properties.Resources.btnopen;
							SetComboBox_GammaModeEnable(true);
						}
						else
						{
							_isopen22bit2 = false;
							button_22bit2.Image = Properties.Resources.btnclose;
							SetComboBox_GammaModeEnable(false);
						}
					}
					else
					{
						if ((xbitdata & 0x05) == 0x05)
						{
							_is18bit = true;
							button_22bit2.Image = Properties.Resources.btnopen;
						}
						else
						{
							_is18bit = false;
							button_22bit2.Image = Properties.Resources.btnclose;
						}
						SetComboBox_GammaModeEnable(false);
					}
					// Byte 0x192 picks the combo index: 0x51 gives 1, 0x52 gives 2, anything else
					// 0. Changing SelectedIndex can raise comboBox_GammaMode_SelectedIndexChanged,
					// which sends gamma again while _isopen22bit2 is true.
					if (RecvCardParam[0x192] == 0x51)
					{
						comboBox_GammaMode.SelectedIndex = 1;
					}
					else if (RecvCardParam[0x192] == 0x52)
					{
						comboBox_GammaMode.SelectedIndex = 2;
					}
					else
					{
						comboBox_GammaMode.SelectedIndex = 0;
					}
					
					SystemLogCtrl.Info("开始刷新上位机内存中的硬件信息");
				}));
				
				CloseProcessForm();
			});
		}

		/// <summary>
		/// Builds a gamma table for the selected screen and sends it to every port. ICN2053 and
		/// ICND2076 try their chip generators and fall back to a 2.8 curve at 18 bits. Other chips
		/// use mode 1 (raw coefficients, early return), mode 2 (a high-gray curve at the board's
		/// gray depth) or any other mode (a 2.8 curve at 18 bits). SetGammaMode is sent before any
		/// table is built, so the mode reaches hardware even when the method later returns with no
		/// table.
		/// </summary>
		private void Set18BitGamma2(int GammaMode)
		{
			// Returns without sending anything when no screen list or selection exists, or when
			// the scan board properties are not loaded.
			if (LEDDisplayInfoList == null || _curSelectScreenIndex < 0)
			{
				return;
			}
			
			if (_lastInfoList == null 
			    || _lastInfoList.ScanBdProp == null 
			    || _lastInfoList.ScanBdProp.StandardLedModuleProp == null)
			{
				return;
			}
			
			//	18bit的Gamma值
			int[] gammaValue = null;
			SetGammaMode((byte)GammaMode);

			if (_lastInfoList?.ScanBdProp?.StandardLedModuleProp?.DriverChipType == ChipType.Chip_ICN2053)
			{
				if (!GammaFileCreator.Generate2053GammaTable(_lastInfoList?.ScanBdProp, out gammaValue, true))
				{
					GammaFileCreator.CountGammaCurve(out gammaValue,
						2.8f, 18);
				}
			}
			
			// ICN2053 and ICND2076 keep their chip tables; other chips take the curve chosen by
			// GammaMode below.
			else if (_lastInfoList?.ScanBdProp?.StandardLedModuleProp?.DriverChipType == ChipType.Chip_ICND2076)
			{
				if (!GammaFileCreator.Generate2055GammaTable(_lastInfoList?.ScanBdProp, out gammaValue, true))
				{
					GammaFileCreator.CountGammaCurve(out gammaValue,
						2.8f, 18);
				}
			}
			//当GammaMode为异型时，处理方式和自动模式一致（由值决定）
			else
			{
				if (GammaMode == 1)//手动模式
				{
					// Manual mode skips the table files. The raw bytes from _gammaPath go to each
					// port through SetGrayPriorityGammaInfo, and the gray bit is fixed at 18.
					byte[] bGammaCoef = ReadBinFormFile(_gammaPath);
					LEDDisplayInfoList[_curSelectScreenIndex].GetScreenPortAddrInfo(out List<ScreenPortAddrInfo> portInfos);
					foreach (var portInfo in portInfos)
					{
						SetGrayPriorityGammaInfo(_selectedPortName, portInfo, bGammaCoef);
					}

					SetGrayBit(18);
					
					return;
				}
				
				if (GammaMode == 2) //高灰手动	高灰模式时GammaMode = 2
				{
					// The table ceiling follows gray depth. At 16 bits or fewer it is 65535
					// (2^16−1); above 16 it is 262143 (2^18−1), so GrayDepth 18 gives 262143.
					int maxuint16_table = 65535;
					if (_lastInfoList?.ScanBdProp?.GrayDepth > 16)
					{
						maxuint16_table = 262143;
					}
					
					GammaFileCreator.CountGammaCurve(out gammaValue,
						2.8f, _lastInfoList.ScanBdProp.GrayDepth, 1, false, false,
						LowGrayQueryMode.LowGrayQueryMode_512,
						GrayRealizeType.GrayRealizeType_YawFlower,
						maxuint16_table);
				}
				else	//自动模式
				{
					GammaFileCreator.CountGammaCurve(out gammaValue,
						2.8f, 18);
				}
			}

			// A null table, meaning no generator filled it, ends the method before any file is
			// written.
			if (gammaValue == null)
			{
				return;
			}
			
			//1.设置数值显示
			string textLongg = "";
			for (int i = 0; i < gammaValue.Length; i++)
			{
				if (textLongg == "")
				{
					textLongg = gammaValue[i].ToString();
				}
				else
				{
					textLongg = textLongg + "," + gammaValue[i];
				}
			}

			//2.获取16bit与18bit的Gamma原始与校正数值
			byte[] GammaSend = GetGammaTable(gammaValue);
			// Both tables come from the same gammaValue, and each is written unchanged to three
			// color files below, so red, green and blue share one curve.
			byte[] extGammaSend = GetExtendGammaTable(gammaValue);
			
			//3.下发Gamma数值
			string GammaR = ConstValue.TEMP_GAMMA_FILE;
			string GammaG = ConstValue.TEMP_GREEN_GAMMA_FILE;
			string GammaB = ConstValue.TEMP_BLUE_GAMMA_FILE;
			string extGammaR = ConstValue.TEMP_EXTEND_GAMMA_FILE;
			string extGammaG = ConstValue.TEMP_EXTEND_GREEN_GAMMA_FILE;
			string extGammaB = ConstValue.TEMP_EXTEND_BLUE_GAMMA_FILE;
			
			//3.1.生成bin文件
			GammaFileCreator.WriteGammaTable(GammaR, GammaSend);
			GammaFileCreator.WriteGammaTable(GammaG, GammaSend);
			GammaFileCreator.WriteGammaTable(GammaB, GammaSend);
			GammaFileCreator.WriteGammaTable(extGammaR, extGammaSend);
			GammaFileCreator.WriteGammaTable(extGammaG, extGammaSend);
			GammaFileCreator.WriteGammaTable(extGammaB, extGammaSend);
			
			//遍历下发Gamma表
			LEDDisplayInfoList[_curSelectScreenIndex].GetScreenPortAddrInfo(out List<ScreenPortAddrInfo> ports);
			// bLastPort becomes true only for the final port, so SendGammaToPort can tell the last
			// send from the others. An empty port list sends nothing.
			var bLastPort = false;
			for (int i = 0; i < ports.Count; i++)
			{
				if (i == ports.Count - 1) bLastPort = true;
				SendGammaToPort(bLastPort, _selectedPortName, ports[i],
					true, new object[] { "SetGamma_GammaValue",
						(byte)0x1C, 
						"SetGamma_GammaTableR",
						 GammaR, extGammaR, GammaG, extGammaG, GammaB, extGammaB});
			}

			// The gray bit is 18 for ICN2053 and for every mode except 2. Mode 2 uses the board's
			// gray depth, the same depth its curve was built with.
			if (_lastInfoList?.ScanBdProp?.StandardLedModuleProp?.DriverChipType == ChipType.Chip_ICN2053)
			{
				SetGrayBit(18);
			}
			else
			{
				if (GammaMode != 2)
				{
					SetGrayBit(18);
				}
				else
				{
					if (_lastInfoList != null && _lastInfoList.ScanBdProp != null)
					{
						SetGrayBit(_lastInfoList.ScanBdProp.GrayDepth);
					}
				}
			}
		}

		/// <summary>
		/// compress packets to upload，only新扫描板的灰度系数和颜色管理系数的升级包上传方式，黑电使用
		/// </summary>
		/// <returns></returns>
		private bool UploadTwoCoef(string path)
		{
			// Only .vglcx packages are handled; any other extension returns false. The package is
			// unzipped and its files sorted by extension, and when several share an extension the
			// last one listed wins. The config bin is sent first, then the polling wait and save,
			// then the software-space read, color config copy, gray coefficients and
			// color-management coefficients. A failing upload returns false at once, leaving the
			// earlier steps applied on the hardware.
			string sTip = "";
			string extension = Path.GetExtension(path);
			if (extension == ".vglcx")
			{
				string cfgPath = ConstValue.TEMP_FOLDER;
				// Deleting the old folder first keeps files from an earlier package out of this
				// package's file list.
				if (Directory.Exists(cfgPath + @"tmpFile"))
				{
					Directory.Delete(cfgPath + @"tmpFile", true);
				}
				UnZip(path, cfgPath + @"tmpFile");

				string[] filelist = Directory.GetFiles(cfgPath + @"tmpFile");
				string binPath = "";
				string nioccPath = "";
				string grayPath = "";
				string colPath = "";
				foreach (string file in filelist)
				{
					if (Path.GetExtension(file) == ".nicc")
					{
						nioccPath = file;
					}
					else if (Path.GetExtension(file) == ".gray")
					{
						grayPath = file;
					}
					else if (Path.GetExtension(file) == ".cfg")
					{
						colPath = file;
					}
					else if (Path.GetExtension(file) == "")
					{
						binPath = file;
					}
				}

				bool isSuccess = true;
				// Without an extensionless file, the send, polling wait and first save are
				// skipped, but the later steps still run.
				if (File.Exists(binPath))
				{
					//1.得到未连接扫描板列表信息
					List<ScanBoardPosition> NotConnectedScanBdPostions = new List<ScanBoardPosition>();
					LEDDisplayInfoList[_curSelectScreenIndex].GetScreenPortAddrInfo(out List<ScreenPortAddrInfo> ports);
					foreach (var port in ports)
					{
						ScanBoardPosition bdPostion = default(ScanBoardPosition);
						bdPostion.SenderIndex = port.SenderIndex;
						bdPostion.PortIndex = port.PortIndex;
						bdPostion.ScanBdIndex = -1; //仅给端口号下的第一块扫描板做操作
						NotConnectedScanBdPostions.Add(bdPostion);
					}

					byte[] mixData = ReadBinFormFile(binPath);
					bool isSuccessGloble = new ScanBoradParamAccessor(_serverProxy).SendConfigArray(_selectedPortName,
						NotConnectedScanBdPostions, mixData, false);

					if (isSuccessGloble)
					{
						// The polling result only feeds a log line; the event is set either way so
						// the wait below can end.
						AutoResetEvent waitForMoudelInfo = new AutoResetEvent(false);
						Task.Factory.StartNew(() =>
						{
							new PollingScannerRegisterAccessor(_serverProxy).CheckOneScreenScannerState(_selectedPortName,
								0,
								200,
								500 * 1,
								_ledDisplayInfoList[_curSelectScreenIndex])
								.Then((CheckResult res) =>
								{
									if (res != CheckResult.Success)
									{
										SystemLogCtrl.Info("画质引擎重算大表轮询失败！");
									}
									waitForMoudelInfo.Set();
								});
						});

						// Waits at most 100 s for the scanner polling; after a timeout the code
						// goes on as if polling had ended. The handle is released once set; after
						// a timeout the callback may still set it.
						if (waitForMoudelInfo.WaitOne(100 * 1000, false))
						{
							waitForMoudelInfo.Dispose();
						}
					}

					if (isSuccessGloble)
					{
						// When the package carries a .gray file, the switch is written as 0x65 and
						// Set18BitGamma rebuilds gamma before the save.
						if (Path.GetExtension(grayPath) == ".gray" && File.Exists(grayPath))
						{
							SetXbitSwitchStatue(0x65);
							Set18BitGamma();
						}

						//保存到硬件
						SaveToHardware(0);
						
						sTip = GetLanguageInfo("SendScanerFileSuccess", "接收卡参数下发成功");
						UpdateRecv(string.Format(sTip));
					}
					else
					{
						SystemLogCtrl.Info("接收卡参数下发失败");
						sTip = GetLanguageInfo("SendScanerFileFild", "接收卡参数下发失败");
						UpdateRecv(string.Format(sTip));
						return false;
					}
				}
				else
				{
					SystemLogCtrl.Info("没有bin文件");
				}

				// This is read even when the package had no bin file; if the read fails,
				// firstColorSpace is not the card's data, so the gray branch below does not write
				// it back.
				isSuccess = ReadColorManageCoefData(out byte[] firstColorSpace, 0x0100, 1);
				// isReadSoftSpace keeps the read result, because isSuccess is overwritten by the
				// uploads that follow.
				bool isReadSoftSpace = isSuccess;
				if (isSuccess)
				{
					// Flag bytes 0, 1 and 2 equal to 5 mark color-management coefficients, gray
					// coefficients and automatic mode as present. Any other value leaves the
					// related field unchanged rather than clearing it. _lastInfoList.softData must
					// hold at least 0x100 bytes here.
					byte[] softData = new byte[0x100];
					Array.Copy(firstColorSpace, 0, softData, 0, 0x100);
					
					//记录PC的软件空间数据
					Array.Copy(firstColorSpace, 0, _lastInfoList.softData, 0, 0x100);

					//色彩管理系数
					if (softData[0] == 5)
					{
						SetColorCoordinatesSource(softData);
					}

					//灰度系数
					if (softData[1] == 5)
					{
						_haveGary = true;
					}

					//自动模式
					if (softData[2] == 5)
					{
						_haveMG = true;
					}
				}
				
				//8.1s 色彩管理界面回读刷新
				if (Path.GetExtension(colPath) == ".cfg" && File.Exists(colPath))
				{
					// The package's .cfg file replaces the file at _colorPath, and the type-two
					// color UI is reloaded from it on the UI thread.
					if (File.Exists(_colorPath))
					{
						File.Delete(_colorPath);
					}

					File.Copy(colPath, _colorPath);
					Invoke(new Action(() =>
					{
						LoadColorManageType2(GetColorGamutInfo());
					}));
				}

				if (Path.GetExtension(grayPath) == ".gray")
				{
					// A .gray file that fails GaryDataVaild is skipped without failing the method.
					if (GaryDataVaild(grayPath))
					{
						isSuccess = UploadGrayCoef(grayPath);
						if (isSuccess)
						{
							SaveToHardware(5);

							sTip = GetLanguageInfo("GrayCoefSendSuccess", "精细灰度系数上传成功");
							UpdateRecv(sTip);

							_haveGary = true;
							SetGrayUIEnable(true);
							// The gray-present flag is written back into the software space and
							// saved, so a later read-back shows the gray UI. This needs the space
							// as read from the card; else the write would wipe its other flags.
							if (isReadSoftSpace)
							{
								firstColorSpace[1] = 0x05;
								SetColorManageCoefData(firstColorSpace);
								SaveToHardware(13);
							}
						}
						else
						{
							sTip = GetLanguageInfo("GrayCoefSendFild", "精细灰度系数上传失败");
							UpdateRecv(sTip);
							return false;
						}
					}
				}

				if (Path.GetExtension(nioccPath) == ".nicc")
				{
					isSuccess = UploadColorManageCoef2(nioccPath);
					if (isSuccess)
					{
						sTip = GetLanguageInfo("ColorManageCoefSucess", "色彩管理系数上传成功");
						UpdateRecv(sTip);
					}
					else
					{
						SystemLogCtrl.Info("色彩管理系数上传失败");
						sTip = GetLanguageInfo("ColorManageCoefFild", "色彩管理系数上传失败");
						UpdateRecv(sTip);
						return false;
					}					
				}				
				// isSuccess here is the last result assigned: the .nicc upload, else the gray
				// upload, else the software-space read. So a failed software-space read with no
				// gray or .nicc file returns false even after a good bin send.
				return isSuccess;
			}

			return false;
		}

		/// <summary>
		/// Parses a JSON file with IsOpen, LEDColorGamnut and TargetColorGamnut entries. Point keys
		/// are matched case-insensitively; x and y are parsed as float and lum as double using the
		/// current culture. The LED gamut overwrites the source entry named _originalName, or is
		/// added when none exists. A named target gamut is saved, then applied through
		/// SetColourGamut: IsOpen "true" (any case) opens it, and any other value closes it.
		/// </summary>
		private bool UploadColorManageCoef2(string filePath)
		{
			// A missing key or an unparseable number throws, since nothing in this method catches
			// it.
			JObject jsString = (JObject)JsonConvert.DeserializeObject(File.ReadAllText(filePath));
			var isOpen = jsString["IsOpen"].ToString();
			
			ColorGamut curColorGamut = new ColorGamut();
			curColorGamut.ColorGamutName = _originalName;
			curColorGamut.ColorItemList = new List<ColorItem>();
			foreach (JProperty content in jsString["LEDColorGamnut"].Children())
			{
				var lum = double.Parse(content.Value[@"lum"].ToString());
				var x = float.Parse(content.Value[@"x"].ToString());
				var y = float.Parse(content.Value[@"y"].ToString());
				string key = content.Name.ToLower();
				switch (key)
				{
					case "redpoint":
						curColorGamut.ColorItemList.Add(new ColorItem()
						{
							ColLedType = LedType.RedLed,
							LedCx = x,
							LedCy = y,
							LedLum = lum
						});
						break;
					case "greenpoint":
						curColorGamut.ColorItemList.Add(new ColorItem()
						{
							ColLedType = LedType.GreenLed,
							LedCx = x,
							LedCy = y,
							LedLum = lum
						});
						break;
					case "bluepoint":
						curColorGamut.ColorItemList.Add(new ColorItem()
						{
							ColLedType = LedType.BlueLed,
							LedCx = x,
							LedCy = y,
							LedLum = lum
						});
						break;
					case "whitepoint":
						curColorGamut.ColorItemList.Add(new ColorItem()
						{
							ColLedType = LedType.WhiteLed,
							LedCx = x,
							LedCy = y,
							LedLum = lum
						});
						break;
				}
			}
			ColorGamut originalColorGamut =
				_colorCoordinatesSource.Find(c => c.ColorGamutName == _originalName);
			// When the entry is new, the parsed gamut itself is added to the list, and the copy
			// made in originalColorGamut is not stored.
			if (originalColorGamut != null)
			{
				curColorGamut.CopyTo(originalColorGamut);
			}
			else
			{
				originalColorGamut = new ColorGamut();
				curColorGamut.CopyTo(originalColorGamut);
				_colorCoordinatesSource.Add(curColorGamut);
			}
			
			//开启色域
			_haveColorGamut = true;

			ColorGamut targetColorGamut = new ColorGamut();
			targetColorGamut.ColorItemList = new List<ColorItem>();
			foreach (JProperty contentTarget in jsString["TargetColorGamnut"].Children())
			{
				switch (contentTarget.Name.ToLower())
				{
					case "redpoint":
						targetColorGamut.ColorItemList.Add(new ColorItem()
						{
							ColLedType = LedType.RedLed,
							LedCx = float.Parse(contentTarget.Value[@"x"].ToString()),
							LedCy = float.Parse(contentTarget.Value[@"y"].ToString()),
							LedLum = double.Parse(contentTarget.Value[@"lum"].ToString())
						});
						break;
					case "greenpoint":
						targetColorGamut.ColorItemList.Add(new ColorItem()
						{
							ColLedType = LedType.GreenLed,
							LedCx = float.Parse(contentTarget.Value[@"x"].ToString()),
							LedCy = float.Parse(contentTarget.Value[@"y"].ToString()),
							LedLum = double.Parse(contentTarget.Value[@"lum"].ToString())
						});
						break;
					case "bluepoint":
						targetColorGamut.ColorItemList.Add(new ColorItem()
						{
							ColLedType = LedType.BlueLed,
							LedCx = float.Parse(contentTarget.Value[@"x"].ToString()),
							LedCy = float.Parse(contentTarget.Value[@"y"].ToString()),
							LedLum = double.Parse(contentTarget.Value[@"lum"].ToString())
						});
						break;
					case "whitepoint":
						targetColorGamut.ColorItemList.Add(new ColorItem()
						{
							ColLedType = LedType.WhiteLed,
							LedCx = float.Parse(contentTarget.Value[@"x"].ToString()),
							LedCy = float.Parse(contentTarget.Value[@"y"].ToString()),
							LedLum = double.Parse(contentTarget.Value[@"lum"].ToString())
						});
						break;
					case "name":
						targetColorGamut.ColorGamutName = jsString["TargetColorGamnut"][@"name"].ToString();
						break;
				}
			}

			// A nameless target skips the save and counts as saved.
			bool isSaved = true;
			if (!string.IsNullOrEmpty(targetColorGamut.ColorGamutName))
			{
				isSaved = UpdateColorGamuts(targetColorGamut);
			}
			if (isOpen.ToLower() == "true")
			{
				SetColourGamut(targetColorGamut.ColorGamutName, false);
			}
			else
			{
				SetColourGamut(targetColorGamut.ColorGamutName, true);
			}
			// A target gamut that could not be saved to the gamut file fails the upload.
			return isSaved;
		}

		/// <summary>
		/// 读取软件空间第一种类型图片
		/// </summary>
		private void ReadSoftSpace(byte colorIndex,byte[] softData)
		{
			// Reads the first-type software space (256 bytes, read type 0) and fills the
			// second-type buffer softData in place. Byte 0xC2 equal to 1 sets flag byte 0 and
			// converts the stored coordinates; byte 0xC1 equal to 1 sets flag byte 1. If either
			// changed, the buffer is written and saved. It is then read back through
			// ReadTwoSoftSpace with isSecond true, which keeps the read-back from calling this
			// method again.
			bool isSave = false;
			bool isSuccess = ReadColorManageCoefData(out byte[] firstColorSpace, 256, 0);
			if (isSuccess)
			{
				if (firstColorSpace[0xC2] == 0x01)//8bit 基色系数
				{
					softData[0] = 0x05;
					ConvertSoftData(colorIndex,firstColorSpace, ref softData);
					isSave = true;
				}

				if (firstColorSpace[0xC1] == 0x01) //用于测试希望同此类型图片一样，灰度系数开启
				{
					softData[1] = 0x05;
					isSave = true;//灰度系数开启
					groupBox_ColorMar.Enabled = true;
				}

				if (isSave)
				{
					SetColorManageCoefData(softData);     //更改第二种图片数据
					SaveToHardware(13);                    //保存到硬件
					ReadTwoSoftSpace(0,true);
				}
			}
		}

		/// <summary>
		/// Decodes 24 bytes at offset 0xCA into red, green, blue and white points. Each point is 6
		/// bytes holding three little-endian 16-bit values: luminance, then x and y in thousandths.
		/// For example, x bytes 0x8A, 0x02 give 0x028A = 650, so x = 0.65. The target gamut comes
		/// from colorIndex, with DCI-P3 used when that name is absent from _colorGamuts; the source
		/// and target then fill secondData and give the coefficients that are sent.
		/// </summary>
		private void ConvertSoftData(byte colorIndex, byte[] firstData, ref byte[] secondData)
		{
			byte[] oldConversionData = new byte[24];
			Array.Copy(firstData, 0xCA, oldConversionData, 0, 24);
			
			//1.得到xy坐标源数据
			ColorGamut srcColorGamut = new ColorGamut();
			srcColorGamut.ColorItemList = new List<ColorItem>();
			srcColorGamut.ColorItemList.Add(new ColorItem()
			{
				ColLedType = LedType.RedLed,
				LedCx = (float)(Convert.ToDouble(oldConversionData[3] * 256 + oldConversionData[2])/1000),
				LedCy = (float)(Convert.ToDouble(oldConversionData[5] * 256 + oldConversionData[4])/1000),
				LedLum = Convert.ToDouble(oldConversionData[1] * 256 + oldConversionData[0])
			});
			
			srcColorGamut.ColorItemList.Add(new ColorItem()
			{
				ColLedType = LedType.GreenLed,
				LedCx = (float)(Convert.ToDouble(oldConversionData[9] * 256 + oldConversionData[8])/1000),
				LedCy = (float)(Convert.ToDouble(oldConversionData[11] * 256 + oldConversionData[10])/1000),
				LedLum = Convert.ToDouble(oldConversionData[7] * 256 + oldConversionData[6])
			});
			
			srcColorGamut.ColorItemList.Add(new ColorItem()
			{
				ColLedType = LedType.BlueLed,
				LedCx = (float)(Convert.ToDouble(oldConversionData[15] * 256 + oldConversionData[14])/1000),
				LedCy = (float)(Convert.ToDouble(oldConversionData[17] * 256 + oldConversionData[16])/1000),
				LedLum = Convert.ToDouble(oldConversionData[13] * 256 + oldConversionData[12])
			});
			
			srcColorGamut.ColorItemList.Add(new ColorItem()
			{
				ColLedType = LedType.WhiteLed,
				LedCx = (float)(Convert.ToDouble(oldConversionData[21] * 256 + oldConversionData[20])/1000),
				LedCy = (float)(Convert.ToDouble(oldConversionData[23] * 256 + oldConversionData[22])/1000),
				LedLum = Convert.ToDouble(oldConversionData[19] * 256 + oldConversionData[18])
			});
			
			//1.1获取目标xy坐标
			string tmpColorGamutName = ConvertColorGamutStr(colorIndex);
			ColorGamut destColorGamut =
				_colorGamuts.Find(c => c.ColorGamutName == tmpColorGamutName);
			if (destColorGamut == null)
			{
				destColorGamut =
				_colorGamuts.Find(c => c.ColorGamutName == @"DCI-P3");
			}
			
			//2.xy坐标转为字节数据
			GetDataByCoord(ref secondData, srcColorGamut, destColorGamut, tmpColorGamutName);
			
			//3.xy坐标转为系数数据
			var coefList = GetCoefByColorGamut(srcColorGamut, destColorGamut);
			
			//4.系数数据下发
			SendCoef(coefList);
		}

		/// <summary>
		/// Reads the second-type software space (256 bytes, read type 1) and drives the UI from its
		/// flag bytes. Byte 0 equal to 5 enables the color group and parses coordinates. Byte 1
		/// equal to 5 enables the gray UI, and the button shows open only when the switch reads 3.
		/// When neither flag is set and isSecond is false, ReadSoftSpace builds the data from the
		/// first type. A failed read only logs.
		/// </summary>
		private void ReadTwoSoftSpace(byte colorIndex, bool isSecond = false)
		{
			int len = 256;
			bool isSuccess = ReadColorManageCoefData(out byte[] firstData, len, 1);
			if (isSuccess)
			{
				SystemLogCtrl.Info("开始解析软件空间……");
				if (firstData[0] == 0x05)
				{
					groupBox_ColorMar.Enabled = true;
					GetCoordBySoftwareSpace3(firstData, ImageType.TypeTwo);
				}
				else
				{
					groupBox_ColorMar.Enabled = false;
				}

				//6.解析灰度系数
				if (firstData[1] == 0x05)
				{
					SetGrayUIEnable(true);

					if (ReadGrayCoeffSwitchStatue() == 3)
					{
						_isopenSGrayCoefficient2 = true;
						button_SGrayCoefficient2.Image = Properties.Resources.btnopen;
					}
					else
					{
						_isopenSGrayCoefficient2 = false;
						button_SGrayCoefficient2.Image = Properties.Resources.btnclose;
					}
				}
				else
				{
					_isopenSGrayCoefficient2 = false;
					SetGrayUIEnable(false);
					button_SGrayCoefficient2.Image = Properties.Resources.btnclose;
				}

				//7.生成新数据
				if (firstData[0] != 0x05 && firstData[1] != 0x05 && !isSecond)
				{
					ReadSoftSpace(colorIndex, firstData);
				}
				
				//保存文件
				byte[] copyData = new byte[len];
				Array.Copy(firstData,0, copyData, 0, len);
				Array.Copy(firstData,0, _lastInfoList.softData, 0, len);
				SetCoefLog(copyData, @"软件空间数据：");
			}
			else
			{
				SystemLogCtrl.Info("回读颜色管理256字节失败……");
			}

		}

		/// <summary>
		/// Applies the gamut named name. Its points are copied into the source entry named
		/// _targetName, which is created when missing, and coefficients run from the _originalName
		/// entry to it. With closeColorGamut true, the coordinate bytes are written, the matrix is
		/// disabled and saved, and no coefficients are sent. An unknown name leaves coef as nine
		/// zeros and _curOriginalName unchanged.
		/// </summary>
		private void SetColourGamut(string name, bool closeColorGamut = false)
		{
			//1.1得到目标色域数据
			var colorGamut = _colorGamuts.Find(c => c.ColorGamutName == name);
			//1.2获取当前的源色域数据
			var srcColorGamut = _colorCoordinatesSource.Find(c => c.ColorGamutName == _targetName);
			//1.3获取初始的源色域数据
			var originalColorGamut = _colorCoordinatesSource.Find(c => c.ColorGamutName == _originalName);

			// For LED.recommend, the recommended blue point is first replaced by the original LED
			// blue point and saved, so both gamuts must exist for this name.
			if (name == @"LED.recommend")
			{
				ColorItem recommendBlue =
					colorGamut.ColorItemList.Find(c => c.ColLedType == LedType.BlueLed);
				ColorItem lEDBlue =
					originalColorGamut.ColorItemList.Find(c => c.ColLedType == LedType.BlueLed);
				recommendBlue.LedCx = lEDBlue.LedCx;
				recommendBlue.LedCy = lEDBlue.LedCy;
				SaveColorGamutInfo();
			}
			//为空初始化
			if (srcColorGamut == null)
			{
				srcColorGamut = new ColorGamut();
				_colorCoordinatesSource.Add(srcColorGamut);
			}

			//获取系数
			short[] coef = new short[9];
			if (colorGamut != null)
			{
				colorGamut.CopyTo(srcColorGamut);
				srcColorGamut.ColorGamutName = _targetName;
				coef = GetCoefByColorGamut(originalColorGamut, colorGamut);
				_curOriginalName = colorGamut.ColorGamutName;
			}

			//1.确定是否读取色彩管理系数
			if (closeColorGamut)
			{
				byte[] softenColorData = GetDataByCoord();
				SetColorManageCoefData(softenColorData);
				SetColorAdjustMatrixAndEnableNew(false);
				SaveToHardware(13);
				return;//直接返回
			}
			//开启色域
			_haveColorGamut = true;

			//2.发送系数和矩阵数据
			SendCoef(coef);
			// The check uses _curOriginalName, which keeps its earlier value when name was not
			// found.
			if (_curOriginalName == @"LED.recommend")
			{
				SetColorAdjustMatrixAndDataNew(20);
			}
			else
			{
				SetColorAdjustMatrixAndEnableNew(true);
			}

			//3.源色域转字节
			byte[] colorGamutData = GetDataByCoord();
			SetColorManageCoefData(colorGamutData);

			//4.保存硬件
			SaveToHardware(13);
		}

		/// <summary>
		/// When called off the UI thread it re-enters itself through Invoke, which blocks the
		/// caller until it finishes, so the reload and read-back always start on the UI thread.
		/// </summary>
		private void ReloadType2And3OnUiThread()
		{
			if (!InvokeRequired)
			{
				LoadColorManageType2(GetColorGamutInfo());
				LoadColorManageType3(GetColorGamutInfo());
				ReadHardwareData2();
			}
			else
			{
				Invoke(new Action(() => { ReloadType2And3OnUiThread(); }));
			}
		}

		/// <summary>
		/// Uses the same Invoke pattern as above, reloading only the type-three view and its
		/// read-back.
		/// </summary>
		private void ReloadType3OnUiThread()
		{
			if (!InvokeRequired)
			{
				LoadColorManageType3(GetColorGamutInfo());
				ReadHardwareData3();
			}
			else
			{
				Invoke(new Action(() => { ReloadType3OnUiThread(); }));
			}
		}

		/// <summary>
		/// 转换系数
		/// </summary>
		private void ConvertCoef(short[] pMatTRCCoef,
			 out double WhiteLumRatio,
			ColorGamutPARM OrgColorGamut, ColorGamutPARM LEDColorGamut,
			OnePointLxy TargetTemp, OnePointLxy TestTemp)
		{
			// Both gamut parameter sets are wrapped as DoubleColorGamutPARM before ICCMatrixCoef
			// fills pMatTRCCoef and WhiteLumRatio.
			DoubleColorGamutPARM OriginalColorGamut = new DoubleColorGamutPARM(OrgColorGamut);
			DoubleColorGamutPARM LedColorGamut = new DoubleColorGamutPARM(LEDColorGamut);

			ICCMatrixCoef(pMatTRCCoef, out WhiteLumRatio, OriginalColorGamut, LedColorGamut,
				TargetTemp, TestTemp);

		}

		/// <summary>
		/// Returns the name of the enum member whose byte value equals index, scanning in
		/// Enum.GetValues order. An index with no member gives the DCIP3 name.
		/// </summary>
		private string IndexToColorGamutType(byte index)
		{
			foreach (ColorGamutType gamutType in Enum.GetValues(typeof(ColorGamutType)))
			{
				if ((byte)gamutType == index)
				{
					return gamutType.ToString();
				}
			}
			return ColorGamutType.DCIP3.ToString();
		}

		/// <summary>
		/// Maps a color index to a gamut name looked up in _colorGamuts. Index 3 and every unlisted
		/// value (0, 5, 6, and 12 or above) give DCI-P3.
		/// </summary>
		private string ConvertColorGamutStr(byte index)
		{
			string colorGamutName = @"DCI-P3";
			switch (index)
			{
				case 1:
					colorGamutName = @"BT.709";
					break;
				case 2:
					colorGamutName = @"BT.2020";
					break;
				case 3:
					colorGamutName = @"DCI-P3";
					break;
				case 4:
					colorGamutName = @"LED.709";
					break;
				case 7:
					colorGamutName = @"sRGB";
					break;
				case 8:
					colorGamutName = @"NSTC";
					break;
				case 9:
					colorGamutName = @"PAL";
					break;
				case 10:
					colorGamutName = @"AdobeRGB";
					break;
				case 11:
					colorGamutName = @"LEDCIE";
					break;
			}
			return colorGamutName;
		}

		/// <summary>
		/// Acts only while the switch is on and an item is selected, so changing the index while
		/// the switch is off sends nothing. For chips other than ICN2053, index 2 goes to
		/// SetGrayFist. Other indexes rebuild gamma through Set18BitGamma2, write 0x65 to the
		/// switch, and then save twice. ICN2053 always uses Set2053_22bit.
		/// </summary>
		private void comboBox_GammaMode_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (comboBox_GammaMode.SelectedIndex > -1 && _isopen22bit2)
			{
				button_22bit2.Image = Properties.Resources.btnopen;
				if (_lastInfoList?.ScanBdProp?.StandardLedModuleProp?.DriverChipType != ChipType.Chip_ICN2053)
				{
					if (comboBox_GammaMode.SelectedIndex == 2)
					{
						SetGrayFist();
					}
					else
					{
						Set18BitGamma2(comboBox_GammaMode.SelectedIndex);
						SetXbitSwitchStatue(0x65);
						SaveToHardware(1);
						SaveToHardware(3);
					}
				}
				else
				{
					Set2053_22bit(comboBox_GammaMode.SelectedIndex);
				}
			}
		}
	}
}
