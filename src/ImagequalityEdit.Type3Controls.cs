/*
 * Runs the type-three image quality controls on this form. It decodes bytes read back from
 * hardware (an ABL flag and an edge strength), fills the gamma mode list and turns groups of
 * controls on or off from any thread. It keeps each slider in step with its numeric box, and sends
 * colour temperature, edge strength, correction type and gamma mode changes through other members
 * of the form. Each slider and box pair detaches the partner's ValueChanged handler while writing
 * to it, so the two handlers do not keep calling each other.
 */
using Nova.Control;
using Nova.LCT.GigabitSystem.Common;
using Nova.LCT.GigabitSystem.ImagequalityEngine.ImageHelper.InterfaceObject;
using Nova.LCT.GigabitSystem.ImagequalityEngine.ImageHelper.Utils;
using Nova.LCT.GigabitSystem.Interface;
using Nova.LCT.GigabitSystem.Structure.ScanBoardStructure;
using Nova.LCT.GigabitSystem.UI.BaseGammerSetCommon;
using Nova.LCT.GigabitSystem.UI.Calculate.SelfCorrectTempAdap;
using Nova.LCT.GigabitSystem.UI.Structure;
using Nova.LCT.GigabitSystem.UI.Util;
using Nova.LCT.GigabitSystem.Utility;
using System;
using System.Windows.Forms;
using static ImagequalityEngine.Functions.ImageQualityStrcut;

namespace ImagequalityEngine
{
    public partial class ImagequalityEdit : Form
    {
        /// <summary>
        /// Standard WinForms disposal: the designer's components are released only on an explicit
        /// Dispose, not from the finalizer path.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 获取abl的值  
        /// <summary>
        /// 获取abl的值  
        /// </summary>
        /// <param name="data">读取的返回数据</param>
        private bool GetABLState(byte[] data)
        {
            // Needs at least 8 bytes even though only byte 5 is read; null or short replies count
            // as false.
            if (data == null || data.Length < 8)
            {
                return false;
            }

            // A zero in byte 5 gives true and any other value gives false.
            if (data[5] == 0)
            {
                return true;
            }

            return false;
        }
        #endregion

        #region 获取edge的值 
        /// <summary>
        /// 获取Edge的值 
        /// </summary>
        /// <param name="data">读取的返回数据</param>
        private byte GetEDEData(byte[] data)
        {
            if (data == null || data.Length < 8)
            {
                return 0;
            }

            // Integer division by 8 undoes the scaling in strengthhScrollBar_Scroll: a stored 40
            // reads back as strength 5, and 47 also gives 5.
            return (byte)(data[4] / 8);
        }
        #endregion

        #region 读取gamma模式
        /// <summary>
        /// 读取gamma模式
        /// </summary>
        private void LoadGammaMode3()
        {
            // Clearing first keeps repeated loads from adding duplicate entries. The order of the
            // adds matters, because SetGammaMode treats index 2, the third entry, as a special
            // case.
            gammaModeComboBox.Items.Clear();
            gammaModeComboBox.Items.Add(GetLanguageInfo("GammaModeStandStr", "标准"));
            gammaModeComboBox.Items.Add(GetLanguageInfo("GammamodeGaryStr", "灰度优先"));
            gammaModeComboBox.Items.Add(GetLanguageInfo("GammamodeLowGaryStr", "低灰优化"));

            if (gammaModeComboBox.Items.Count > 0)
            {
                // If gammaModeComboBox_SelectedIndexChanged is already attached, this selection
                // change raises it and the mode is applied and saved.
                gammaModeComboBox.SelectedIndex = 0;
            }
        }
        #endregion

        #region 控件使能设置
        /// <summary>
        /// 无原画色温主动校正, 原画色温1/2/3
        /// </summary>
        private void SetOrinal3Enable(bool enable)
        {
            // The slider and its target box are always enabled or disabled together.
            if (enable)
            {
                trackBar_OrignalColorTemp3.Enabled = true;
                textBox_TargetColorTemp3.Enabled = true;
            }
            else
            {
                trackBar_OrignalColorTemp3.Enabled = false;
                textBox_TargetColorTemp3.Enabled = false;
            }
        }

        /// <summary>
        /// 除了设置图像质量增强界面ui使能
        /// </summary>
        private void SetUI3Enable(bool enable)
        {
            // Calls from a worker thread are marshalled to the UI thread with a synchronous
            // Invoke. The recursive call then takes the else branch.
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() => 
                {
                    SetUI3Enable(enable);
                }));
            }
            else
            {
                groupBox_ColorMar3.Enabled = enable;
                button_SuperGray3.Enabled = enable;

                // The gamma combo box goes through its own helper rather than a direct Enabled
                // assignment.
                GammaModeComboBoxEnable(enable);

                strengthhScrollBar.Enabled = enable;
                button_ImageQualityEn3.Enabled = enable;

                radiobutton_multiLayer.Enabled = enable;
                radiobutton_chroma.Enabled = enable;
                radiobutton_brightness.Enabled = enable;
                radiobutton_Close.Enabled = enable;
            }           
        }
        #endregion

        /// <summary>
        /// 设置校正强度是否可用
        /// </summary>
        private void SetstrengthEnable(bool enable)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    SetstrengthEnable(enable);
                }));
            }
            else
            {
                strengthhScrollBar.Enabled = enable;
            }
        }

        /// <summary>
        /// 自动检测控件状态
        /// </summary>
        private void SetCorrectUI(CorrectTypeInfo typeInfo)
        {
            // Setting Checked in code raises CheckedChanged but not Click, so this only updates
            // the display and does not call SetCorrectType. An unknown value leaves the current
            // selection as it is.
            switch (typeInfo)
            {
                case CorrectTypeInfo.close:
                    radiobutton_Close.Checked = true;
                    break;
                case CorrectTypeInfo.brightness:
                    radiobutton_brightness.Checked = true;
                    break;
                case CorrectTypeInfo.chroma:
                    radiobutton_chroma.Checked = true;
                    break;
                case CorrectTypeInfo.layer:
                    radiobutton_multiLayer.Checked = true;
                    break;
                default:
                    break;
            }
        }

        #region 改变色域目标色彩空间(色域)
        /// <summary>
        /// 改变色域目标色彩空间(色域)
        /// </summary>
        private void comboBox_colorManageType3_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A user's change of colour space is passed on with true, whereas the colour
            // temperature path below passes false.
            ColorTypeChangeByUI(ImageType.TypeThree, true);
        }
        #endregion

        #region 滑动条缩放
        /// <summary>
        ///  滑动条缩放
        /// </summary>
        private void trackBar_OrignalColorTemp3_Scroll(object sender, ScrollEventArgs e)
        {
            // Detached so that writing the box below does not re-enter
            // textBox_TargetColorTemp3_ValueChanged. It is re-attached only when the end-scroll
            // branch runs, so it stays detached during intermediate scroll events.
            this.textBox_TargetColorTemp3.ValueChanged -= new System.EventHandler(this.textBox_TargetColorTemp3_ValueChanged);

            int colorTemp3 = this.trackBar_OrignalColorTemp3.Value;
            this.textBox_TargetColorTemp3.Value = colorTemp3;
            // A null e means the call came from the box's handler, which commits at once.
            // Otherwise only EndScroll commits, so dragging does not send every step.
            if (e == null || e?.Type == ScrollEventType.EndScroll)
            {
                ColorGamutModel selectItem = (ColorGamutModel)comboBox_colorManageType3.SelectedItem;
                ColorGamut curColorGamut = _colorGamuts.Find(c => c.ColorGamutName == selectItem.name);
                if (curColorGamut != null)
                {
                    // Only the white LED entry of the selected gamut is changed, and its
                    // chromaticity is set from the chosen colour temperature.
                    ColorItem info = curColorGamut.ColorItemList.Find(c => c.ColLedType == LedType.WhiteLed);
                    double x = 0.0;
                    double y = 0.0;
                    GetXYFromTemperature(colorTemp3, out x, out y);
                    info.LedCx = (float)x;
                    info.LedCy = (float)y;

                    // The gamut is saved before it is sent, so the stored settings match what the
                    // hardware receives.
                    SaveColorGamutInfo();

                    //前端颜色改变要立即发送
                    ColorTypeChangeByUI(ImageType.TypeThree, false);
                }
                // This runs even when no gamut matched the selection, so the handler is always
                // restored once the commit branch runs.
                this.textBox_TargetColorTemp3.ValueChanged += new System.EventHandler(this.textBox_TargetColorTemp3_ValueChanged);
            }
        }
        #endregion

        /// <summary>
        /// 点击进入颜色校正软件任务
        /// </summary>
        private void button_ImageQualityEn3_Click(object sender, EventArgs e)
        {
            // When _ablState is false, the gray depth is read back first and a result of 0 leaves
            // the stored GrayDepth unchanged. Super gray is switched on if it is not already on,
            // and then the enhancement is applied in every case.
            if (!_ablState)
            {
                byte grayDepth = ReadGrayBitStatue();

                if (grayDepth != 0)
                {
                    if(_lastInfoList != null && _lastInfoList.ScanBdProp != null)
                    {
                        _lastInfoList.ScanBdProp.GrayDepth = grayDepth;
                    }
                }

                if (!_superGrayState)
                {
                    SetSuperGray3(); 
                }
            }

            SetImageQualityEn3();           
        }

        /// <summary>
        /// 超级灰度
        /// </summary>
        private void button_SuperGray3_Click(object sender, EventArgs e)
        { 
            SetSuperGray3();
        }

        /// <summary>
        /// 目标色温值
        /// </summary>
        private void textBox_TargetColorTemp3_ValueChanged(object sender, EventArgs e)
        {
            // Mirrors the box into the slider, then calls the scroll handler with null so that it
            // commits right away.
            this.trackBar_OrignalColorTemp3.Value = (int)this.textBox_TargetColorTemp3.Value;
            this.trackBar_OrignalColorTemp3_Scroll(null, null);
        }

        /// <summary>
        /// 强度调节值变化的时候，响应
        /// </summary>
        private void strengthUpDown_ValueChanged(object sender, EventArgs e)
        {
            // Same pattern for strength: the box value goes into the scrollbar and the null call
            // commits it at once.
            this.strengthhScrollBar.Value = (int)this.strengthUpDown.Value;
            strengthhScrollBar_Scroll(null,null);
        }

        /// <summary>
        /// 边缘增强值滚动的时候，响应强度
        /// </summary>
        private void strengthhScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            if (e == null || e.Type == ScrollEventType.EndScroll)
            {
                // Detached so that setting strengthUpDown.Value does not call
                // strengthUpDown_ValueChanged again.
                this.strengthUpDown.ValueChanged -= new System.EventHandler(this.strengthUpDown_ValueChanged);
                this.strengthUpDown.Value = this.strengthhScrollBar.Value;

                //设置增强
                SetEDEData(LEDDisplayInfoList[_curSelectScreenIndex], (byte)(this.strengthUpDown.Value * 8));

                this.strengthUpDown.ValueChanged += new System.EventHandler(this.strengthUpDown_ValueChanged);
            }
        }

        /// <summary>
        /// 单击切换矫正类型
        /// </summary>
        private void radiobutton_correct_Click(object sender, EventArgs e)
        {
            //1/2三合一优化（v2.2
            if (sender != null && sender is RadioButton)
            {
                CorrectTypeInfo info = CorrectTypeInfo.close;
                // The Tag strings "0" to "3" choose layer, chroma, brightness and close. A missing
                // or unknown tag falls back to close.
                string tagInfo = ((RadioButton)sender).Tag as string;

                switch (tagInfo)
                {
                    case "0":
                        info = CorrectTypeInfo.layer;
                        break;
                    case "1":
                        info = CorrectTypeInfo.chroma;
                        break;
                    case "2":
                        info = CorrectTypeInfo.brightness;
                        break;
                    case "3":
                        info = CorrectTypeInfo.close;
                        break;                
                    default:
                        break;
                }

                SetCorrectType(info);
            }
        }

        private void gammaModeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex is -1 while nothing is selected, for example after Items.Clear, and
            // then nothing is applied. A real selection is applied and saved.
            if (gammaModeComboBox.SelectedIndex > -1)
            {
                SetGammaMode(true);
            }
        }

        private void SetGammaMode(bool isSvae = false)
        {
            // Index 2 does nothing for the ICN2053 driver chip, and this branch never saves to
            // hardware.
            if (gammaModeComboBox.SelectedIndex == 2)
            {
                if (_lastInfoList?.ScanBdProp?.StandardLedModuleProp?.DriverChipType != ChipType.Chip_ICN2053)
                {
                    SetGrayFist();
                }
            }
            else
            {
                // For indexes 0 and 1 the index goes straight to Set18BitGamma2, followed by the
                // switch call. Saving to hardware with arguments 1 and 3 happens only when isSvae
                // is true.
                Set18BitGamma2(this.gammaModeComboBox.SelectedIndex);
                SetXbitSwitchStatue(101);
                if (isSvae)
                {
                    SaveToHardware(1);
                    SaveToHardware(3);
                }
            }
        }

        /// <summary>
        /// Works the same as SetGammaMode but takes the mode as an argument, so it does not depend
        /// on what the combo box currently shows.
        /// </summary>
        private void SetGammaMode3(int gammaMode, bool isSvae = false)
        {
            if (gammaMode == 2)
            {
                if (_lastInfoList?.ScanBdProp?.StandardLedModuleProp?.DriverChipType != ChipType.Chip_ICN2053)
                {
                    SetGrayFist();
                }
            }
            else
            {
                Set18BitGamma2(gammaMode);
                SetXbitSwitchStatue(101);
                if (isSvae)
                {
                    SaveToHardware(1);
                    SaveToHardware(3);
                }
            }
        }
    }
}
