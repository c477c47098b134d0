/*
 * Decodes driver-chip register data read back from scan boards into the chip property objects,
 * derives clock and gain values from those registers, and keeps a backup of the receiving card's
 * brightness and gamma read from hardware. It also sends gamma tables and the gamma bit-mode byte
 * to every scan board on a sender port. The register path runs in a fixed order:
 * Parse2065RegToUshort fills the per-channel register arrays first and then calls
 * ConvertDataAndProp, which reads those channel properties back into the board-level fields. The
 * hardware methods share the form's selected screen index, display list, port name and
 * _serverProxy, and GetGammaBackUpInfo writes the shared _scanBoardGammaBackUp.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Nova.LCT.GigabitSystem.Correction;
using Nova.LCT.GigabitSystem.Common;
using Nova.LCT.GigabitSystem.UI;
using Nova.Message.Common;
using Nova.LCT.Message.Client;
using Nova.LCT.GigabitSystem.Log;
using Nova.LCT.GigabitSystem.PollingScannerRegister;
using Nova.LCT.GigabitSystem.Language;
using Nova.Windows.Forms;
using Newtonsoft.Json;
using Nova.LCT.GigabitSystem.Assistant;
using Nova.LCT.GigabitSystem.LS9935Calculate;
using Nova.LCT.GigabitSystem.LS9929Calculate;
using Nova.LCT.GigabitSystem.LS9926Calculate;
using Nova.LCT.GigabitSystem.LS9930Calculate;
using Nova.Control.GradualColorPanel;
using Nova.LCT.GigabitSystem.TGProtocolCalculate;

namespace ImagequalityEngine
{
    public partial class ImagequalityEdit : Form
    {
        #region 函数
        #region 扫描板特殊功能

        #region 双差分参数解析到浮点
        /// <summary>
        /// 2065芯片参数解析到浮点
        /// </summary>
        private void Parse2065RegToUshort(byte[] data, ScanBoardProperty _scanBdProperty)
        {
            // The casts below assume ChipPropey is either null or a ChipICN2065RGBVExtendProperty.
            // When it is null, a fresh one is created so that every later cast has an object to
            // write to.
            if (_scanBdProperty.ChipPropey == null)
            {
                _scanBdProperty.ChipPropey = new Nova.LCT.GigabitSystem.Common.ChipICN2065RGBVExtendProperty();
            }

            // Each channel's advanced flag is kept here and put back after conversion.
            bool greenAdvanced = (_scanBdProperty.ChipPropey as ChipICN2065RGBVExtendProperty).GreenProperty.IsAdvancedMode;
            bool blueAdvanced = (_scanBdProperty.ChipPropey as ChipICN2065RGBVExtendProperty).BlueProperty.IsAdvancedMode;
            bool vredAdvanced = (_scanBdProperty.ChipPropey as ChipICN2065RGBVExtendProperty).VRedProperty.IsAdvancedMode;

            // Each register entry i takes 8 bytes of data: red at i*8 and i*8+1, green at +2 and
            // +3, blue at +4 and +5, and VRed at +6 and +7. Each pair is low byte first. data must
            // therefore hold at least RegLength*8 bytes, and also reach index 214 for the
            // dark-compensation flags. In this layout, bytes 198, 206 and 214 are the VRed low
            // bytes of entries 24, 25 and 26.
            ushort[] vredValue = new ushort[ChipICN2065ExtendProperty.RegLength];
            for (int i = 0; i < ChipICN2065ExtendProperty.RegLength; i++)
            {
                // Worked case: for i = 3, the VRed bytes are data[30] and data[31]. With 0x10 and
                // 0x02, the value is 0x10 + (0x02 << 8) = 0x0210 = 528. The shift yields an int,
                // so it is cast to ushort before it is added.
                vredValue[i] = data[i * 8 + 6];
                vredValue[i] += (ushort)(data[i * 8 + 7] << 8);
            }
            (_scanBdProperty.ChipPropey as ChipICN2065RGBVExtendProperty).VRedProperty.RegValue = vredValue;
            (_scanBdProperty.ChipPropey as ChipICN2065RGBVExtendProperty).VRedProperty.IsAdvancedMode = true;

            (_scanBdProperty.ChipPropey as ChipICN2065RGBVExtendProperty).RedProperty.FineTuningTheFirstSweepDarkCompensationEnable = GetCompensationEnable(data[198]);
            (_scanBdProperty.ChipPropey as ChipICN2065RGBVExtendProperty).GreenProperty.FineTuningTheFirstSweepDarkCompensationEnable = GetCompensationEnable(data[206]);
            (_scanBdProperty.ChipPropey as ChipICN2065RGBVExtendProperty).BlueProperty.FineTuningTheFirstSweepDarkCompensationEnable = GetCompensationEnable(data[214]);

            // Red uses offsets 0 and 1 of each 8-byte entry. For example, entry 0 is data[0] +
            // (data[1] << 8).
            ushort[] redValue = new ushort[ChipICN2065ExtendProperty.RegLength];
            for (int i = 0; i < ChipICN2065ExtendProperty.RegLength; i++)
            {
                redValue[i] = data[i * 8];
                redValue[i] += (ushort)(data[i * 8 + 1] << 8);
            }
            // The red advanced flag is saved before the loop forces it on; after conversion each
            // channel gets its own earlier mode back.
            bool redAdvanced = (_scanBdProperty.ChipPropey as ChipICN2065RGBVExtendProperty).RedProperty.IsAdvancedMode;
            (_scanBdProperty.ChipPropey as ChipICN2065RGBVExtendProperty).RedProperty.IsAdvancedMode = true;
            (_scanBdProperty.ChipPropey as ChipICN2065RGBVExtendProperty).RedProperty.RegValue = redValue;
            // Green takes offsets 2 and 3 of each entry. For example, entry 1 reads data[10] and
            // data[11].
            ushort[] GreenValue = new ushort[ChipICN2065ExtendProperty.RegLength];
            for (int i = 0; i < ChipICN2065ExtendProperty.RegLength; i++)
            {
                GreenValue[i] = data[i * 8 + 2];
                GreenValue[i] += (ushort)(data[i * 8 + 3] << 8);
            }
            (_scanBdProperty.ChipPropey as ChipICN2065RGBVExtendProperty).GreenProperty.IsAdvancedMode = true;
            (_scanBdProperty.ChipPropey as ChipICN2065RGBVExtendProperty).GreenProperty.RegValue = GreenValue;
            // Blue takes offsets 4 and 5 of each entry. For example, entry 1 reads data[12] and
            // data[13].
            ushort[] BlueValue = new ushort[ChipICN2065ExtendProperty.RegLength];
            for (int i = 0; i < ChipICN2065ExtendProperty.RegLength; i++)
            {
                BlueValue[i] = data[i * 8 + 4];
                BlueValue[i] += (ushort)(data[i * 8 + 5] << 8);
            }
            (_scanBdProperty.ChipPropey as ChipICN2065RGBVExtendProperty).BlueProperty.IsAdvancedMode = true;
            (_scanBdProperty.ChipPropey as ChipICN2065RGBVExtendProperty).BlueProperty.RegValue = BlueValue;
            //参数转换
            ConvertDataAndProp(_scanBdProperty);

            (_scanBdProperty.ChipPropey as ChipICN2065RGBVExtendProperty).RedProperty.IsAdvancedMode = redAdvanced;
            (_scanBdProperty.ChipPropey as ChipICN2065RGBVExtendProperty).GreenProperty.IsAdvancedMode = greenAdvanced;
            (_scanBdProperty.ChipPropey as ChipICN2065RGBVExtendProperty).BlueProperty.IsAdvancedMode = blueAdvanced;
            (_scanBdProperty.ChipPropey as ChipICN2065RGBVExtendProperty).VRedProperty.IsAdvancedMode = vredAdvanced;
        }

        /// <summary>
        /// Copies clock, group and gain values from the chip's per-channel properties up into the
        /// ScanBoardProperty fields. It only acts on a non-null property whose module driver chip
        /// is ICND2055 or ICN2065; any other chip type leaves the object unchanged. The two
        /// branches differ only in the property type they cast to, so a change to one branch must
        /// be repeated in the other.
        /// </summary>
        private void ConvertDataAndProp(ScanBoardProperty _scanBdProperty)
        {
            // A null board property makes the whole method a no-op instead of throwing.
            if (_scanBdProperty != null)
            {
                if (_scanBdProperty.StandardLedModuleProp.DriverChipType == ChipType.Chip_ICND2055)
                {
                    // Only the red channel supplies the GCLK P/M/N and group values. The green and
                    // blue copies of these settings are not read.
                    _scanBdProperty.GclkFreqP = (_scanBdProperty.ChipPropey as ChipICND2055RGBVExtendProperty).RedProperty.GclkFreqP;
                    _scanBdProperty.GclkFreqM = (_scanBdProperty.ChipPropey as ChipICND2055RGBVExtendProperty).RedProperty.GclkFreqM;
                    _scanBdProperty.GclkFreqN = (_scanBdProperty.ChipPropey as ChipICND2055RGBVExtendProperty).RedProperty.GclkFreqN;
                    _scanBdProperty.RefNumPerVs = (_scanBdProperty.ChipPropey as ChipICND2055RGBVExtendProperty).RedProperty.Group_Num;
                    // The rate is (125 / DclkUnitCycle) * P / (M * N), computed in floating point.
                    // For example, DclkUnitCycle = 5, P = 8, M = 2 and N = 2 gives 25 * 8 / 4 =
                    // 50. M * N is multiplied before the cast to float.
                    _scanBdProperty.GCLKRate2055 = (float)((125d / _scanBdProperty.DclkUnitCycle) * _scanBdProperty.GclkFreqP / (float)(_scanBdProperty.GclkFreqM * _scanBdProperty.GclkFreqN));
                    _scanBdProperty.GclkNumFor2055 = (_scanBdProperty.ChipPropey as ChipICND2055RGBVExtendProperty).RedProperty.GclkNum;
                    // Takes the largest DclkNumPerScanRegPart of red, green and blue, then adds
                    // RowChangePoint. For example, red 100, green 120, blue 110 and RowChangePoint
                    // 4 gives 120 + 4 = 124.
                    int maxDclkNum = (_scanBdProperty.ChipPropey as ChipICND2055RGBVExtendProperty).RedProperty.DclkNumPerScanRegPart > (_scanBdProperty.ChipPropey as ChipICND2055RGBVExtendProperty).GreenProperty.DclkNumPerScanRegPart ?
                        (_scanBdProperty.ChipPropey as ChipICND2055RGBVExtendProperty).RedProperty.DclkNumPerScanRegPart : (_scanBdProperty.ChipPropey as ChipICND2055RGBVExtendProperty).GreenProperty.DclkNumPerScanRegPart;
                    maxDclkNum = maxDclkNum > (_scanBdProperty.ChipPropey as ChipICND2055RGBVExtendProperty).BlueProperty.DclkNumPerScanRegPart ? maxDclkNum : (_scanBdProperty.ChipPropey as ChipICND2055RGBVExtendProperty).BlueProperty.DclkNumPerScanRegPart;
                    _scanBdProperty.DclkNumFor2055 = maxDclkNum + _scanBdProperty.RowChangePoint;        // '白平衡+行移位点'不等于'刷新时钟数'

                    // The gains start at 0 because C# requires a variable passed by ref to be
                    // assigned first. TwentyEightRegValueConvert fills them through the ref
                    // argument.
                    ushort redGain = 0, greenGain = 0, blueGain = 0;
                    // The register value is copied into a local because it has to be passed by
                    // ref. Anything the convert call leaves in this local is not written back to
                    // the channel; only the gain output is kept.
                    ushort redReg29Value = (_scanBdProperty.ChipPropey as ChipICND2055RGBVExtendProperty).RedProperty.TwentyNineRegValue; //大于等于 2056FW 26" 版本 配置寄存器30是9bit gain

                    (_scanBdProperty.ChipPropey as ChipICND2055RGBVExtendProperty).RedProperty.TwentyEightRegValueConvert(true, ref (redReg29Value), ref (redGain));
                    ushort greenReg29Value = (_scanBdProperty.ChipPropey as ChipICND2055RGBVExtendProperty).GreenProperty.TwentyNineRegValue;//大于等于 2056FW 26" 版本 配置寄存器30是9bit gain

                    (_scanBdProperty.ChipPropey as ChipICND2055RGBVExtendProperty).GreenProperty.TwentyEightRegValueConvert(true, ref (greenReg29Value), ref (greenGain));
                    ushort blueReg29Value = (_scanBdProperty.ChipPropey as ChipICND2055RGBVExtendProperty).BlueProperty.TwentyNineRegValue;//大于等于 2056FW 26" 版本 配置寄存器30是9bit gain

                    (_scanBdProperty.ChipPropey as ChipICND2055RGBVExtendProperty).BlueProperty.TwentyEightRegValueConvert(true, ref (blueReg29Value), ref (blueGain));

                    // Each gain is stored both on the board property and on its channel property,
                    // so the two copies agree after conversion.
                    _scanBdProperty.RedGain = redGain;
                    _scanBdProperty.GreenGain = greenGain;
                    _scanBdProperty.BlueGain = blueGain;

                    (_scanBdProperty.ChipPropey as ChipICND2055RGBVExtendProperty).RedProperty.Gain = redGain;
                    (_scanBdProperty.ChipPropey as ChipICND2055RGBVExtendProperty).GreenProperty.Gain = greenGain;
                    (_scanBdProperty.ChipPropey as ChipICND2055RGBVExtendProperty).BlueProperty.Gain = blueGain;
                }
                else if (_scanBdProperty.StandardLedModuleProp.DriverChipType == ChipType.Chip_ICN2065)
                {
                    // Same steps as the ICND2055 branch, applied through the ICN2065 property type
                    // that Parse2065RegToUshort fills.
                    _scanBdProperty.GclkFreqP = (_scanBdProperty.ChipPropey as ChipICN2065RGBVExtendProperty).RedProperty.GclkFreqP;
                    _scanBdProperty.GclkFreqM = (_scanBdProperty.ChipPropey as ChipICN2065RGBVExtendProperty).RedProperty.GclkFreqM;
                    _scanBdProperty.GclkFreqN = (_scanBdProperty.ChipPropey as ChipICN2065RGBVExtendProperty).RedProperty.GclkFreqN;
                    _scanBdProperty.RefNumPerVs = (_scanBdProperty.ChipPropey as ChipICN2065RGBVExtendProperty).RedProperty.Group_Num;
                    _scanBdProperty.GCLKRate2055 = (float)((125d / _scanBdProperty.DclkUnitCycle) * _scanBdProperty.GclkFreqP / (float)(_scanBdProperty.GclkFreqM * _scanBdProperty.GclkFreqN));
                    _scanBdProperty.GclkNumFor2055 = (_scanBdProperty.ChipPropey as ChipICN2065RGBVExtendProperty).RedProperty.GclkNum;
                    int maxDclkNum = (_scanBdProperty.ChipPropey as ChipICN2065RGBVExtendProperty).RedProperty.DclkNumPerScanRegPart > (_scanBdProperty.ChipPropey as ChipICN2065RGBVExtendProperty).GreenProperty.DclkNumPerScanRegPart ?
                        (_scanBdProperty.ChipPropey as ChipICN2065RGBVExtendProperty).RedProperty.DclkNumPerScanRegPart : (_scanBdProperty.ChipPropey as ChipICN2065RGBVExtendProperty).GreenProperty.DclkNumPerScanRegPart;
                    maxDclkNum = maxDclkNum > (_scanBdProperty.ChipPropey as ChipICN2065RGBVExtendProperty).BlueProperty.DclkNumPerScanRegPart ? maxDclkNum : (_scanBdProperty.ChipPropey as ChipICN2065RGBVExtendProperty).BlueProperty.DclkNumPerScanRegPart;
                    _scanBdProperty.DclkNumFor2055 = maxDclkNum + _scanBdProperty.RowChangePoint;        // '白平衡+行移位点'不等于'刷新时钟数'

                    ushort redGain = 0, greenGain = 0, blueGain = 0;
                    ushort redReg29Value = (_scanBdProperty.ChipPropey as ChipICN2065RGBVExtendProperty).RedProperty.TwentyNineRegValue; //大于等于 2056FW 26" 版本 配置寄存器30是9bit gain

                    (_scanBdProperty.ChipPropey as ChipICN2065RGBVExtendProperty).RedProperty.TwentyEightRegValueConvert(true, ref (redReg29Value), ref (redGain));
                    ushort greenReg29Value = (_scanBdProperty.ChipPropey as ChipICN2065RGBVExtendProperty).GreenProperty.TwentyNineRegValue;//大于等于 2056FW 26" 版本 配置寄存器30是9bit gain

                    (_scanBdProperty.ChipPropey as ChipICN2065RGBVExtendProperty).GreenProperty.TwentyEightRegValueConvert(true, ref (greenReg29Value), ref (greenGain));
                    ushort blueReg29Value = (_scanBdProperty.ChipPropey as ChipICN2065RGBVExtendProperty).BlueProperty.TwentyNineRegValue;//大于等于 2056FW 26" 版本 配置寄存器30是9bit gain

                    (_scanBdProperty.ChipPropey as ChipICN2065RGBVExtendProperty).BlueProperty.TwentyEightRegValueConvert(true, ref (blueReg29Value), ref (blueGain));

                    _scanBdProperty.RedGain = redGain;
                    _scanBdProperty.GreenGain = greenGain;
                    _scanBdProperty.BlueGain = blueGain;

                    (_scanBdProperty.ChipPropey as ChipICN2065RGBVExtendProperty).RedProperty.Gain = redGain;
                    (_scanBdProperty.ChipPropey as ChipICN2065RGBVExtendProperty).GreenProperty.Gain = greenGain;
                    (_scanBdProperty.ChipPropey as ChipICN2065RGBVExtendProperty).BlueProperty.Gain = blueGain;
                }
            }
        }
        #endregion

        #region 六通道特殊功能
        /// <summary>
        /// 获取六通道的配置参数到扫描板属性
        /// </summary>
        /// <param name="data">六通道配置参数数组</param>
        /// <param name="_scanBdProperty">扫描板属性</param>
        private void GetGW6808Config(byte[] data, ScanBoardProperty _scanBdProperty)
        {
            // The copy only happens when the chip property really is a GW6808 extension. Otherwise
            // the data is ignored. Indices 0 to 31 are read, so data needs at least 32 bytes or an
            // IndexOutOfRangeException follows.
            if (_scanBdProperty != null && _scanBdProperty.ChipPropey is ChipGW6808ExtendProperty)
            {
                (_scanBdProperty.ChipPropey as ChipGW6808ExtendProperty).ConfigValue1 = data[0];
                (_scanBdProperty.ChipPropey as ChipGW6808ExtendProperty).ConfigValue2 = data[1];
                (_scanBdProperty.ChipPropey as ChipGW6808ExtendProperty).ConfigValue3 = data[2];
                (_scanBdProperty.ChipPropey as ChipGW6808ExtendProperty).ConfigValue4 = data[3];
                (_scanBdProperty.ChipPropey as ChipGW6808ExtendProperty).ConfigValue5 = data[4];
                (_scanBdProperty.ChipPropey as ChipGW6808ExtendProperty).ConfigValue6 = data[5];
                (_scanBdProperty.ChipPropey as ChipGW6808ExtendProperty).ConfigValue7 = data[6];
                (_scanBdProperty.ChipPropey as ChipGW6808ExtendProperty).ConfigValue8 = data[7];
                (_scanBdProperty.ChipPropey as ChipGW6808ExtendProperty).ConfigValue9 = data[8];
                (_scanBdProperty.ChipPropey as ChipGW6808ExtendProperty).ConfigValue10 = data[9];
                (_scanBdProperty.ChipPropey as ChipGW6808ExtendProperty).ConfigValue11 = data[10];
                (_scanBdProperty.ChipPropey as ChipGW6808ExtendProperty).ConfigValue12 = data[11];
                (_scanBdProperty.ChipPropey as ChipGW6808ExtendProperty).ConfigValue13 = data[12];
                (_scanBdProperty.ChipPropey as ChipGW6808ExtendProperty).ConfigValue14 = data[13];
                (_scanBdProperty.ChipPropey as ChipGW6808ExtendProperty).ConfigValue15 = data[14];
                (_scanBdProperty.ChipPropey as ChipGW6808ExtendProperty).ConfigValue16 = data[15];
                (_scanBdProperty.ChipPropey as ChipGW6808ExtendProperty).ConfigValue17 = data[16];
                (_scanBdProperty.ChipPropey as ChipGW6808ExtendProperty).ConfigValue18 = data[17];
                (_scanBdProperty.ChipPropey as ChipGW6808ExtendProperty).ConfigValue19 = data[18];
                (_scanBdProperty.ChipPropey as ChipGW6808ExtendProperty).ConfigValue20 = data[19];
                (_scanBdProperty.ChipPropey as ChipGW6808ExtendProperty).ConfigValue21 = data[20];
                (_scanBdProperty.ChipPropey as ChipGW6808ExtendProperty).ConfigValue22 = data[21];
                (_scanBdProperty.ChipPropey as ChipGW6808ExtendProperty).ConfigValue23 = data[22];
                (_scanBdProperty.ChipPropey as ChipGW6808ExtendProperty).ConfigValue24 = data[23];
                (_scanBdProperty.ChipPropey as ChipGW6808ExtendProperty).ConfigValue25 = data[24];
                (_scanBdProperty.ChipPropey as ChipGW6808ExtendProperty).ConfigValue26 = data[25];
                (_scanBdProperty.ChipPropey as ChipGW6808ExtendProperty).ConfigValue27 = data[26];
                (_scanBdProperty.ChipPropey as ChipGW6808ExtendProperty).ConfigValue28 = data[27];
                (_scanBdProperty.ChipPropey as ChipGW6808ExtendProperty).ConfigValue29 = data[28];
                (_scanBdProperty.ChipPropey as ChipGW6808ExtendProperty).ConfigValue30 = data[29];
                (_scanBdProperty.ChipPropey as ChipGW6808ExtendProperty).ConfigValue31 = data[30];
                (_scanBdProperty.ChipPropey as ChipGW6808ExtendProperty).ConfigValue32 = data[31];

                (_scanBdProperty.ChipPropey as ChipGW6808ExtendProperty).ConfigArray = data;
            }
        }
        #endregion

        /// <summary>
        /// 验证返回包的合法性
        /// </summary>
        /// <param name="requestpack">发送包</param>
        private bool VerifyRequestPackageIsOk(PackageBase requestpack)
        {
            // A package counts as good only when both the package result is Success and the port
            // communication result is OK. Either failure alone returns false.
            if (requestpack.PackResult == PackageResults.Success && requestpack.CommResult == Nova.IO.Port.CommResults.OK)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region 获取Gamma 备份信息
        /// <summary>
        /// Reads brightness and gamma from one live receiving card of the selected screen and
        /// stores them in _scanBoardGammaBackUp. It returns true only after a full read. Lookup and
        /// read failures show a warning dialog, while an exception is only logged.
        /// </summary>
        private bool GetGammaBackUpInfo()
        {
            // GetAliveScan picks the sender, port and card index for the selected screen. null
            // means no usable card was found.
            PollingScannerRegisterAccessor.PackInfo scanInfo = GetAliveScan(_ledDisplayInfoList[_curSelectScreenIndex]);
            if (scanInfo == null)
            {
                //获取活动状态接收卡参数失败
                SystemLogCtrl.Info("获取活动状态接收卡参数失败");
                string message = GetLanguageInfo("GetScanerFileFild", "获取接收卡参数失败！");
                CustomMessageBox.ShowCustomMessageBox(this, message, "", MessageBoxButtons.OK, MessageBoxIconType.Warning);
                return false;
            }
            // The request addresses exactly that one card, through the sender, port and card index
            // of the live card found above.
            ScreenRequestParam param = new ScreenRequestParam();
            param.ScreenIndex = this._curSelectScreenIndex;
            param.ComPort = this.SelectedPortName;
            param.SenderIndex = scanInfo.Sender;
            param.Port = scanInfo.Port;
            param.RecvCardIndex = scanInfo.Scanner;

            //调用发送包接口, 拉取接收卡亮度与gamma
            CorrectionEnterParam correctionEnterParam = null;
            try
            {
                // The out parameter is only used after a true result. On false, the method returns
                // before correctionEnterParam is touched.
                if (_coefManger.GetOnlineParamFromHardware(param, out correctionEnterParam) == false)
                {
                    //获取接收卡参数失败
                    SystemLogCtrl.Info("获取接收卡参数失败");
                    string message = GetLanguageInfo("GetScanerFileFild", "获取接收卡参数失败！");
                    CustomMessageBox.ShowCustomMessageBox(this, message, "", MessageBoxButtons.OK, MessageBoxIconType.Warning);
                    return false;
                }
            }
            catch (Exception ex)
            {
                // On an exception the method returns false without a dialog, so the caller is the
                // only one left to tell the user.
                SystemLogCtrl.Error(string.Format("error:{0}", ex.Message));
                return false;
            }
            // The backup object is only replaced after a successful read. Any earlier backup
            // survives a failed call unchanged.
            _scanBoardGammaBackUp = new ScanBoardGammaBackUpInfo();
            // RecvCardParam is read by position: 0 gamma, 1 overall brightness, 2 to 4 red, green
            // and blue brightness. It must therefore hold at least five entries.
            _scanBoardGammaBackUp.GammaValue = correctionEnterParam.RecvCardParam[0];
            _scanBoardGammaBackUp.Brightness = correctionEnterParam.RecvCardParam[1];
            _scanBoardGammaBackUp.RBrightness = correctionEnterParam.RecvCardParam[2];
            _scanBoardGammaBackUp.GBrightness = correctionEnterParam.RecvCardParam[3];
            _scanBoardGammaBackUp.BBrightness = correctionEnterParam.RecvCardParam[4];
            _scanBoardGammaBackUp.RedGamma = correctionEnterParam.Red8BitGamma;
            _scanBoardGammaBackUp.ExtendRedGamma = correctionEnterParam.ExtendRed8BitGamma;
            _scanBoardGammaBackUp.GreenGamma = correctionEnterParam.Green8BitGamma;
            _scanBoardGammaBackUp.ExtendGreenGamma = correctionEnterParam.ExtendGreen8BitGamma;
            _scanBoardGammaBackUp.BlueGamma = correctionEnterParam.Blue8BitGamma;
            _scanBoardGammaBackUp.ExtendBlueGamma = correctionEnterParam.ExtendBlue8BitGamma;
            _scanBoardGammaBackUp.IsOpen22bit = correctionEnterParam.IsOpen22bit;

            // Log
            SetCoefLog(correctionEnterParam.Red8BitGamma, "回读到的红色gamma为：");
            // Each gamma table is written to the log with a label, so a backup can be traced after
            // the fact.
            SetCoefLog(correctionEnterParam.ExtendRed8BitGamma, "回读到的红色扩展gamma为：");
            SetCoefLog(correctionEnterParam.Green8BitGamma, "回读到的绿色gamma为：");
            SetCoefLog(correctionEnterParam.ExtendGreen8BitGamma, "回读到的绿色扩展gamma为：");
            SetCoefLog(correctionEnterParam.Blue8BitGamma, "回读到的蓝色gamma为：");
            SetCoefLog(correctionEnterParam.ExtendBlue8BitGamma, "回读到的蓝色扩展gamma为：");
            return true;
        }
        #endregion

        #region 发送灰度优先伽马表
        /// <summary>
        /// 发送灰度优先伽马表
        /// </summary>
        private void SetGrayPriorityGammaInfo(string commPort, ScreenPortAddrInfo screenPort, string filePath)
        {
            // Builds a write-file package from filePath and sends it to the scan board broadcast
            // address on one sender and port, so every board on that port receives it. The package
            // is built with the red gamma table builder from TGProtocolParser.
            PackageRequestWriteFile packRequest = Nova.Equipment.Protocol.TGProtocol.TGProtocolParser.SetRedGammaTable(
                commPort, screenPort.SenderIndex, screenPort.PortIndex,
                SystemAddress.SCANBOARD_BROADCAST_ADDRESS, CommandTimeOut.SENDER_SIMPLYFILE_TIMEOUT,
                string.Empty, false, filePath, 0, null, null);
            this._serverProxy.SendRequestWriteFile(packRequest);
        }

        /// <summary>
        /// 发送灰度优先伽马表
        /// </summary>
        private void SetGrayPriorityGammaInfo(string commPort, ScreenPortAddrInfo screenPort, byte[] data)
        {
            // Byte-array form of the call above. It uses the data variant of the same red gamma
            // table builder and the same broadcast address and timeout, and is sent with
            // SendRequestWriteData.
            PackageRequestWriteData packRequest = Nova.Equipment.Protocol.TGProtocol.TGProtocolParser.SetRedGammaTableData(
                commPort, screenPort.SenderIndex, screenPort.PortIndex,
                SystemAddress.SCANBOARD_BROADCAST_ADDRESS, CommandTimeOut.SENDER_SIMPLYFILE_TIMEOUT,
                string.Empty, false, data, null, null, true);
            this._serverProxy.SendRequestWriteData(packRequest);
        }
        #endregion

        #region 配置接收卡为14bit或22bit模式
        /// <summary>
        /// 配置接收卡为14bit或22bit模式
        /// </summary>
        private void SetGammaMode(byte GammaMode)
        {
            //GammaMode：D7=0设置 14bit 模式 ；D7=1 为22bit 模式  D6=1 设置亮度LUT 的小数部分  GW6808专用
            GammaMode |= 0x50;
            string Rason = "";
            // By this point, OR-ing with 0x50 has set bits 6 and 4 and left the caller's bit 7
            // alone. For example, 0x80 becomes 0xD0 and 0x00 becomes 0x50. A null display list
            // ends the call without any message or log.
            if (LEDDisplayInfoList == null)
            {
                return;
            }
            List<ScreenPortAddrInfo> screenPorts;
            LEDDisplayInfoList[this._curSelectScreenIndex].GetScreenPortAddrInfo(out screenPorts);

            // An empty port list is reported and logged, but the method does not return. The loop
            // below then runs zero times, so nothing is sent.
            if (screenPorts.Count < 1)
            {
                Rason = GetLanguageInfo("ScreenListisNull", "屏体列表为空");
                UpdateRecv(Rason);
                SystemLogCtrl.Info("获取屏体信息失败！");
            }
            // One mode packet goes to each sender and port pair of the screen, addressed to the
            // scan board broadcast address, so every board on that port gets the same mode byte.
            for (int i = 0; i < screenPorts.Count; i++)
            {
                //根据bit模式设置
                PackageRequestWriteData packRequest = Nova.Equipment.Protocol.TGProtocol.TGProtocolParser.SetXbitGammaMode(
                    this._selectedPortName, screenPorts[i].SenderIndex, screenPorts[i].PortIndex,
                    SystemAddress.SCANBOARD_BROADCAST_ADDRESS, CommandTimeOut.SENDER_SIMPLYCOMMAND_TIMEOUT,
                    string.Empty, false, GammaMode, null, null);
                this._serverProxy.SendRequestWriteData(packRequest);
            }
        }
        #endregion

        #endregion
    }
}
