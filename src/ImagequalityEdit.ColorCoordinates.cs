/*
 * Converts between a 256-byte color-management buffer and the form's original and target color
 * gamuts, and drives the color-temperature and 22-bit/gray-coefficient controls.
 * SetColorCoordinatesSource parses a buffer into _colorCoordinatesSource, which ends up holding
 * one gamut named _originalName and one named _targetName. It also records the flag bytes through
 * SetTag. The GetDataBy methods write the same layout back, so read and write offsets must stay in
 * step: flag bytes 0-2, original red/green/blue/white at 16/24/32/40, a 16-byte UTF-8 name at 48,
 * and target LEDs at 64/72/80/88, 8 bytes each. The temperature handlers write white-point
 * chromaticity into _colorGamuts and save it, and the toggle buttons update the shared switch
 * fields and call SaveToHardware.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ImagequalityEngine.Plugin.ClosedView;
using Newtonsoft.Json;
using Nova.Control;
using Nova.LCT.GigabitSystem.CommandClass;
using Nova.LCT.GigabitSystem.Common;
using Nova.LCT.GigabitSystem.DAO;
using Nova.LCT.GigabitSystem.DataClass;
using Nova.LCT.GigabitSystem.Log;
using Nova.LCT.GigabitSystem.SupperDisplayConstruct;
using Nova.Resource.Language;
using ImagequalityEngine.ColorAdjustment;

namespace ImagequalityEngine
{
    public partial class ImagequalityEdit : Form
    {
        /// <summary>
        /// Rebuilds _colorCoordinatesSource from a buffer. data must hold at least 96 bytes, since
        /// indexes reach 95, or indexing throws. Each LED occupies 8 bytes: a cx pair, a cy pair, a
        /// 16-bit little-endian integer luminance, then a fractional luminance pair. Each pair is
        /// passed to CovertToDouble with the higher offset first.
        /// </summary>
        private void SetColorCoordinatesSource(byte[] data)
        {
            // Any earlier gamut objects in the list are dropped. Both gamuts are added before
            // being filled, so afterward the list holds exactly the two entries named
            // _originalName and _targetName.
            _colorCoordinatesSource.Clear();
            ColorGamut colorGamutOriginal = new ColorGamut();
            colorGamutOriginal.ColorGamutName = _originalName;
            colorGamutOriginal.ColorItemList = new List<ColorItem>();

            ColorGamut colorGamutTarget = new ColorGamut();
            colorGamutTarget.ColorGamutName = _targetName;
            colorGamutTarget.ColorItemList = new List<ColorItem>();

            _colorCoordinatesSource.Add(colorGamutOriginal);
            _colorCoordinatesSource.Add(colorGamutTarget);


            // Original red: cx comes from bytes 16-17, cy from 18-19, and luminance from low byte
            // 20 and high byte 21 plus the fraction from 22-23. Example: data[20]=44 and
            // data[21]=1 give 44 + 256 = 300 before the fraction is added.
            colorGamutOriginal.ColorItemList.Add(new ColorItem()
            {
                ColLedType = LedType.RedLed,
                LedCx = (float)ColorManageConvert.CovertToDouble(data[17], data[16]),
                LedCy = (float)ColorManageConvert.CovertToDouble(data[19], data[18]),
                LedLum = data[20] + (data[21] << 8) + ColorManageConvert.CovertToDouble(data[23], data[22])
            });

            // Original green uses the same 8-byte layout shifted to bytes 24-31.
            colorGamutOriginal.ColorItemList.Add(new ColorItem()
            {
                ColLedType = LedType.GreenLed,
                LedCx = (float)ColorManageConvert.CovertToDouble(data[25], data[24]),
                LedCy = (float)ColorManageConvert.CovertToDouble(data[27], data[26]),
                LedLum = data[28] + (data[29] << 8) + ColorManageConvert.CovertToDouble(data[31], data[30])
            });

            // Original blue sits at bytes 32-39.
            colorGamutOriginal.ColorItemList.Add(new ColorItem()
            {
                ColLedType = LedType.BlueLed,
                LedCx = (float)ColorManageConvert.CovertToDouble(data[33], data[32]),
                LedCy = (float)ColorManageConvert.CovertToDouble(data[35], data[34]),
                LedLum = data[36] + (data[37] << 8) + ColorManageConvert.CovertToDouble(data[39], data[38])
            });

            // Original white sits at bytes 40-47, which ends the original block just before the
            // name bytes at 48.
            colorGamutOriginal.ColorItemList.Add(new ColorItem()
            {
                ColLedType = LedType.WhiteLed,
                LedCx = (float)ColorManageConvert.CovertToDouble(data[41], data[40]),
                LedCy = (float)ColorManageConvert.CovertToDouble(data[43], data[42]),
                LedLum = data[44] + (data[45] << 8) + ColorManageConvert.CovertToDouble(data[47], data[46])
            });


            // The target gamut uses the identical layout starting at 64, so each target LED sits
            // 48 bytes after its original counterpart; bytes 48-63 between the two blocks hold the
            // name.
            colorGamutTarget.ColorItemList.Add(new ColorItem()
            {
                ColLedType = LedType.RedLed,
                LedCx = (float)ColorManageConvert.CovertToDouble(data[65], data[64]),
                LedCy = (float)ColorManageConvert.CovertToDouble(data[67], data[66]),
                LedLum = data[68] + (data[69] << 8) + ColorManageConvert.CovertToDouble(data[71], data[70])
            });

            colorGamutTarget.ColorItemList.Add(new ColorItem()
            {
                ColLedType = LedType.GreenLed,
                LedCx = (float)ColorManageConvert.CovertToDouble(data[73], data[72]),
                LedCy = (float)ColorManageConvert.CovertToDouble(data[75], data[74]),
                LedLum = data[76] + (data[77] << 8) + ColorManageConvert.CovertToDouble(data[79], data[78])
            });

            colorGamutTarget.ColorItemList.Add(new ColorItem()
            {
                ColLedType = LedType.BlueLed,
                LedCx = (float)ColorManageConvert.CovertToDouble(data[81], data[80]),
                LedCy = (float)ColorManageConvert.CovertToDouble(data[83], data[82]),
                LedLum = data[84] + (data[85] << 8) + ColorManageConvert.CovertToDouble(data[87], data[86])
            });

            colorGamutTarget.ColorItemList.Add(new ColorItem()
            {
                ColLedType = LedType.WhiteLed,
                LedCx = (float)ColorManageConvert.CovertToDouble(data[89], data[88]),
                LedCy = (float)ColorManageConvert.CovertToDouble(data[91], data[90]),
                LedLum = data[92] + (data[93] << 8) + ColorManageConvert.CovertToDouble(data[95], data[94])
            });


            // SetTag reads only flag bytes 0-2 and touches none of the LED fields parsed above.
            SetTag(data);

            // Bytes 48-63 are decoded as UTF-8 with NUL characters trimmed from both ends. A name
            // shorter than 16 bytes therefore round-trips with GetDataByCoord, which pads with
            // zeros.
            _curOriginalName = System.Text.Encoding.UTF8.GetString(data, 48, 16).Trim('\0');
            // Looks up the decoded name in the persisted _colorGamuts list by exact,
            // case-sensitive string equality.
            var originalInfo = _colorGamuts.Find((ColorGamut c) => { return c.ColorGamutName == _curOriginalName; });
            // When the buffer carries a name not yet in _colorGamuts, a new entry is filled from
            // the just-parsed target gamut through CopyTo, renamed, appended and saved, so later
            // lookups by that name succeed.
            if (originalInfo == null)
            {   //增加当前原始颜色空间
                originalInfo = new ColorGamut();
                colorGamutTarget.CopyTo(originalInfo);
                originalInfo.ColorGamutName = _curOriginalName;
                _colorGamuts.Add(originalInfo);
                SaveColorGamutInfo();
                // The combo box reload is marshalled through Invoke when this runs off the UI
                // thread; Invoke waits until the reload has finished.
                if (this.InvokeRequired)
                {
                    this.Invoke(new Action(() => { LoadColorManageType2(_colorGamuts); }));
                }
                else
                {
                    LoadColorManageType2(_colorGamuts);
                }
            }
        }

        /// <summary>
        /// Maps bytes 0, 1 and 2 each to a flag. Exactly 5 means on; any other value, including 0,
        /// means off. The GetDataBy methods write these flags back as 5 or 0, so the mapping
        /// round-trips.
        /// </summary>
        private void SetTag(byte[] data)
        {
            if (data[0] == 5)
            {
                _haveColorGamut = true;
            }
            else
            {
                _haveColorGamut = false;
            }
            if (data[1] == 5)
            {
                _haveGary = true;
            }
            else
            {
                _haveGary = false;
            }
            if (data[2] == 5)
            {
                _haveMG = true;
            }
            else
            {
                _haveMG = false;
            }
        }

        /// <summary>
        /// Builds a fresh 256-byte buffer from the flags, both gamuts in _colorCoordinatesSource
        /// and _curOriginalName, using the offsets SetColorCoordinatesSource reads. Bytes that are
        /// never written stay zero.
        /// </summary>
        private byte[] GetDataByCoord()
        {
            byte[] data = new byte[256];
            data[0] = _haveColorGamut ? (byte)5 : (byte)0;
            data[1] = _haveGary ? (byte)5 : (byte)0;
            data[2] = _haveMG ? (byte)5 : (byte)0;
            // Requires an entry named _originalName in _colorCoordinatesSource; otherwise Find
            // returns null and the ColorItemList access throws. Each item writes only its own
            // 8-byte slot, chosen by LedType, and the return just ends that item's lambda. Items
            // of other LED types are skipped, and a repeated type overwrites the earlier item's
            // slot.
            _colorCoordinatesSource.Find((ColorGamut c) => { return c.ColorGamutName == _originalName; }).ColorItemList.ForEach((ColorItem c) =>
            {
                if (c.ColLedType == LedType.RedLed)
                {
                    Array.Copy(ColorManageConvert.CovertDoubleToBtye(c.LedCx), 0, data, 16, 2);
                    Array.Copy(ColorManageConvert.CovertDoubleToBtye(c.LedCy), 0, data, 18, 2);
                    // Luminance is split into integer and fraction. Example: 300.25 gives integer
                    // 300, written as low byte 44 and high byte 1, and 0.25 is passed to
                    // CovertDoubleToBtye for bytes 22-23. The byte casts keep only the low 16
                    // bits, so values of 65536 or more wrap.
                    int integer = (int)c.LedLum;
                    data[20] = (byte)(integer);
                    data[21] = (byte)(integer >> 8);
                    Array.Copy(ColorManageConvert.CovertDoubleToBtye(c.LedLum - integer), 0, data, 22, 2);
                    return;
                }
                // Green goes to bytes 24-31 with the same integer/fraction split.
                if (c.ColLedType == LedType.GreenLed)
                {
                    Array.Copy(ColorManageConvert.CovertDoubleToBtye(c.LedCx), 0, data, 24, 2);
                    Array.Copy(ColorManageConvert.CovertDoubleToBtye(c.LedCy), 0, data, 26, 2);
                    int integer = (int)c.LedLum;
                    data[28] = (byte)(integer);
                    data[29] = (byte)(integer >> 8);
                    Array.Copy(ColorManageConvert.CovertDoubleToBtye(c.LedLum - integer), 0, data, 30, 2);
                    return;
                }
                // Blue goes to bytes 32-39.
                if (c.ColLedType == LedType.BlueLed)
                {
                    Array.Copy(ColorManageConvert.CovertDoubleToBtye(c.LedCx), 0, data, 32, 2);
                    Array.Copy(ColorManageConvert.CovertDoubleToBtye(c.LedCy), 0, data, 34, 2);
                    int integer = (int)c.LedLum;
                    data[36] = (byte)(integer);
                    data[37] = (byte)(integer >> 8);
                    Array.Copy(ColorManageConvert.CovertDoubleToBtye(c.LedLum - integer), 0, data, 38, 2);
                    return;
                }
                // White goes to bytes 40-47.
                if (c.ColLedType == LedType.WhiteLed)
                {
                    Array.Copy(ColorManageConvert.CovertDoubleToBtye(c.LedCx), 0, data, 40, 2);
                    Array.Copy(ColorManageConvert.CovertDoubleToBtye(c.LedCy), 0, data, 42, 2);
                    int integer = (int)c.LedLum;
                    data[44] = (byte)(integer);
                    data[45] = (byte)(integer >> 8);
                    Array.Copy(ColorManageConvert.CovertDoubleToBtye(c.LedLum - integer), 0, data, 46, 2);
                    return;
                }
            });
            // The target gamut is looked up separately. If it is absent, an entry carrying only
            // its name is created and added to _colorCoordinatesSource, where later calls will
            // find it.
            var targetInfo = _colorCoordinatesSource.Find((ColorGamut c) => { return c.ColorGamutName == _targetName; });
            if (targetInfo == null)
            {
                targetInfo = new ColorGamut();
                targetInfo.ColorGamutName = _targetName;
                _colorCoordinatesSource.Add(targetInfo);
            }
            // Any exception from the target pass is logged with its message and the method carries
            // on. Target bytes not yet written stay zero.
            try
            {
                targetInfo.ColorItemList.ForEach((ColorItem c) =>
                {
                    // Target slots sit 48 bytes after the matching original slots: red at 64,
                    // green at 72, blue at 80, white at 88.
                    if (c.ColLedType == LedType.RedLed)
                    {
                        Array.Copy(ColorManageConvert.CovertDoubleToBtye(c.LedCx), 0, data, 64, 2);
                        Array.Copy(ColorManageConvert.CovertDoubleToBtye(c.LedCy), 0, data, 66, 2);
                        int integer = (int)c.LedLum;
                        data[68] = (byte)(integer);
                        data[69] = (byte)(integer >> 8);
                        Array.Copy(ColorManageConvert.CovertDoubleToBtye(c.LedLum - integer), 0, data, 70, 2);
                        return;
                    }
                    if (c.ColLedType == LedType.GreenLed)
                    {
                        Array.Copy(ColorManageConvert.CovertDoubleToBtye(c.LedCx), 0, data, 72, 2);
                        Array.Copy(ColorManageConvert.CovertDoubleToBtye(c.LedCy), 0, data, 74, 2);
                        int integer = (int)c.LedLum;
                        data[76] = (byte)(integer);
                        data[77] = (byte)(integer >> 8);
                        Array.Copy(ColorManageConvert.CovertDoubleToBtye(c.LedLum - integer), 0, data, 78, 2);
                        return;
                    }
                    if (c.ColLedType == LedType.BlueLed)
                    {
                        Array.Copy(ColorManageConvert.CovertDoubleToBtye(c.LedCx), 0, data, 80, 2);
                        Array.Copy(ColorManageConvert.CovertDoubleToBtye(c.LedCy), 0, data, 82, 2);
                        int integer = (int)c.LedLum;
                        data[84] = (byte)(integer);
                        data[85] = (byte)(integer >> 8);
                        Array.Copy(ColorManageConvert.CovertDoubleToBtye(c.LedLum - integer), 0, data, 86, 2);
                        return;
                    }
                    if (c.ColLedType == LedType.WhiteLed)
                    {
                        Array.Copy(ColorManageConvert.CovertDoubleToBtye(c.LedCx), 0, data, 88, 2);
                        Array.Copy(ColorManageConvert.CovertDoubleToBtye(c.LedCy), 0, data, 90, 2);
                        int integer = (int)c.LedLum;
                        data[92] = (byte)(integer);
                        data[93] = (byte)(integer >> 8);
                        Array.Copy(ColorManageConvert.CovertDoubleToBtye(c.LedLum - integer), 0, data, 94, 2);
                        return;
                    }
                });
            }
            catch (Exception ex)
            {
                SystemLogCtrl.Error(string.Format("Error:{0}", ex.Message));
            }

            // Name bytes are written only when _curOriginalName has text; otherwise bytes 48-63
            // stay zero.
            if (!string.IsNullOrEmpty(_curOriginalName))
            {
                byte[] OriginName = System.Text.Encoding.UTF8.GetBytes(_curOriginalName);
                // Array.Resize fixes the name at 16 bytes: shorter names are zero-padded and
                // longer ones are cut at 16 bytes. The copy therefore always fills exactly bytes
                // 48-63 and never reaches the target block at 64.
                Array.Resize(ref OriginName, 16);
                Array.Copy(OriginName, 0, data, 48, OriginName.Length);
            }

            return data;
        }

        /// <summary>
        /// Writes the flags and the original gamut exactly as the first pass of GetDataByCoord
        /// does. Target bytes 64-95 and name bytes 48-63 stay zero.
        /// </summary>
        private byte[] GetDataByOriginalCoord()
        {
            byte[] data = new byte[256];
            data[0] = _haveColorGamut ? (byte)5 : (byte)0;
            data[1] = _haveGary ? (byte)5 : (byte)0;
            data[2] = _haveMG ? (byte)5 : (byte)0;
            // Like GetDataByCoord, this needs an entry named _originalName, or the ColorItemList
            // access throws.
            _colorCoordinatesSource.Find((ColorGamut c) => { return c.ColorGamutName == _originalName; }).ColorItemList.ForEach((ColorItem c) =>
            {
                if (c.ColLedType == LedType.RedLed)
                {
                    Array.Copy(ColorManageConvert.CovertDoubleToBtye(c.LedCx), 0, data, 16, 2);
                    Array.Copy(ColorManageConvert.CovertDoubleToBtye(c.LedCy), 0, data, 18, 2);
                    int integer = (int)c.LedLum;
                    data[20] = (byte)(integer);
                    data[21] = (byte)(integer >> 8);
                    Array.Copy(ColorManageConvert.CovertDoubleToBtye(c.LedLum - integer), 0, data, 22, 2);
                    return;
                }
                if (c.ColLedType == LedType.GreenLed)
                {
                    Array.Copy(ColorManageConvert.CovertDoubleToBtye(c.LedCx), 0, data, 24, 2);
                    Array.Copy(ColorManageConvert.CovertDoubleToBtye(c.LedCy), 0, data, 26, 2);
                    int integer = (int)c.LedLum;
                    data[28] = (byte)(integer);
                    data[29] = (byte)(integer >> 8);
                    Array.Copy(ColorManageConvert.CovertDoubleToBtye(c.LedLum - integer), 0, data, 30, 2);
                    return;
                }
                if (c.ColLedType == LedType.BlueLed)
                {
                    Array.Copy(ColorManageConvert.CovertDoubleToBtye(c.LedCx), 0, data, 32, 2);
                    Array.Copy(ColorManageConvert.CovertDoubleToBtye(c.LedCy), 0, data, 34, 2);
                    int integer = (int)c.LedLum;
                    data[36] = (byte)(integer);
                    data[37] = (byte)(integer >> 8);
                    Array.Copy(ColorManageConvert.CovertDoubleToBtye(c.LedLum - integer), 0, data, 38, 2);
                    return;
                }
                if (c.ColLedType == LedType.WhiteLed)
                {
                    Array.Copy(ColorManageConvert.CovertDoubleToBtye(c.LedCx), 0, data, 40, 2);
                    Array.Copy(ColorManageConvert.CovertDoubleToBtye(c.LedCy), 0, data, 42, 2);
                    int integer = (int)c.LedLum;
                    data[44] = (byte)(integer);
                    data[45] = (byte)(integer >> 8);
                    Array.Copy(ColorManageConvert.CovertDoubleToBtye(c.LedLum - integer), 0, data, 46, 2);
                    return;
                }
            });

            return data;
        }

        /// <summary>
        /// Fills a caller-supplied buffer from two given gamuts and a name, rather than from
        /// _colorCoordinatesSource. Bytes 0-2 and everything outside 16-95 are left as the caller
        /// set them, so the flags must already be in place. The buffer must be at least 96 bytes
        /// long.
        /// </summary>
        private void GetDataByCoord(ref byte[] data, ColorGamut originalInfo, ColorGamut targetNameInfo, string originalName)
        {
            // All four LED types must be present in both gamuts. Find returns null for a missing
            // one, and the following property access throws after the earlier slots have already
            // been written.
            var originalRed = originalInfo.ColorItemList.Find((ColorItem c) => { return c.ColLedType == LedType.RedLed; });
            Array.Copy(ColorManageConvert.CovertDoubleToBtye(originalRed.LedCx), 0, data, 16, 2);
            Array.Copy(ColorManageConvert.CovertDoubleToBtye(originalRed.LedCy), 0, data, 18, 2);
            // integer is reused for all eight LEDs; each assignment replaces the previous value
            // before its bytes are written.
            int integer = (int)originalRed.LedLum;
            data[20] = (byte)(integer);
            data[21] = (byte)(integer >> 8);
            Array.Copy(ColorManageConvert.CovertDoubleToBtye(originalRed.LedLum - integer), 0, data, 22, 2);

            var originalGreen = originalInfo.ColorItemList.Find((ColorItem c) => { return c.ColLedType == LedType.GreenLed; });
            Array.Copy(ColorManageConvert.CovertDoubleToBtye(originalGreen.LedCx), 0, data, 24, 2);
            Array.Copy(ColorManageConvert.CovertDoubleToBtye(originalGreen.LedCy), 0, data, 26, 2);
            integer = (int)originalGreen.LedLum;
            data[28] = (byte)(integer);
            data[29] = (byte)(integer >> 8);
            Array.Copy(ColorManageConvert.CovertDoubleToBtye(originalGreen.LedLum - integer), 0, data, 30, 2);

            var originalBlue = originalInfo.ColorItemList.Find((ColorItem c) => { return c.ColLedType == LedType.BlueLed; });
            Array.Copy(ColorManageConvert.CovertDoubleToBtye(originalBlue.LedCx), 0, data, 32, 2);
            Array.Copy(ColorManageConvert.CovertDoubleToBtye(originalBlue.LedCy), 0, data, 34, 2);
            integer = (int)originalBlue.LedLum;
            data[36] = (byte)(integer);
            data[37] = (byte)(integer >> 8);
            Array.Copy(ColorManageConvert.CovertDoubleToBtye(originalBlue.LedLum - integer), 0, data, 38, 2);

            var originalWhite = originalInfo.ColorItemList.Find((ColorItem c) => { return c.ColLedType == LedType.WhiteLed; });
            Array.Copy(ColorManageConvert.CovertDoubleToBtye(originalWhite.LedCx), 0, data, 40, 2);
            Array.Copy(ColorManageConvert.CovertDoubleToBtye(originalWhite.LedCy), 0, data, 42, 2);
            integer = (int)originalWhite.LedLum;
            data[44] = (byte)(integer);
            data[45] = (byte)(integer >> 8);
            Array.Copy(ColorManageConvert.CovertDoubleToBtye(originalWhite.LedLum - integer), 0, data, 46, 2);


            // Target LEDs go to 64, 72, 80 and 88 with the same 8-byte layout as the original
            // block.
            var targetRed = targetNameInfo.ColorItemList.Find((ColorItem c) => { return c.ColLedType == LedType.RedLed; });
            Array.Copy(ColorManageConvert.CovertDoubleToBtye(targetRed.LedCx), 0, data, 64, 2);
            Array.Copy(ColorManageConvert.CovertDoubleToBtye(targetRed.LedCy), 0, data, 66, 2);
            integer = (int)targetRed.LedLum;
            data[68] = (byte)(integer);
            data[69] = (byte)(integer >> 8);
            Array.Copy(ColorManageConvert.CovertDoubleToBtye(targetRed.LedLum - integer), 0, data, 70, 2);

            var targetGreen = targetNameInfo.ColorItemList.Find((ColorItem c) => { return c.ColLedType == LedType.GreenLed; });
            Array.Copy(ColorManageConvert.CovertDoubleToBtye(targetGreen.LedCx), 0, data, 72, 2);
            Array.Copy(ColorManageConvert.CovertDoubleToBtye(targetGreen.LedCy), 0, data, 74, 2);
            integer = (int)targetGreen.LedLum;
            data[76] = (byte)(integer);
            data[77] = (byte)(integer >> 8);
            Array.Copy(ColorManageConvert.CovertDoubleToBtye(targetGreen.LedLum - integer), 0, data, 78, 2);

            var targetBlue = targetNameInfo.ColorItemList.Find((ColorItem c) => { return c.ColLedType == LedType.BlueLed; });
            Array.Copy(ColorManageConvert.CovertDoubleToBtye(targetBlue.LedCx), 0, data, 80, 2);
            Array.Copy(ColorManageConvert.CovertDoubleToBtye(targetBlue.LedCy), 0, data, 82, 2);
            integer = (int)targetBlue.LedLum;
            data[84] = (byte)(integer);
            data[85] = (byte)(integer >> 8);
            Array.Copy(ColorManageConvert.CovertDoubleToBtye(targetBlue.LedLum - integer), 0, data, 86, 2);

            var targetWhite = targetNameInfo.ColorItemList.Find((ColorItem c) => { return c.ColLedType == LedType.WhiteLed; });
            Array.Copy(ColorManageConvert.CovertDoubleToBtye(targetWhite.LedCx), 0, data, 88, 2);
            Array.Copy(ColorManageConvert.CovertDoubleToBtye(targetWhite.LedCy), 0, data, 90, 2);
            integer = (int)targetWhite.LedLum;
            data[92] = (byte)(integer);
            data[93] = (byte)(integer >> 8);
            Array.Copy(ColorManageConvert.CovertDoubleToBtye(targetWhite.LedLum - integer), 0, data, 94, 2);

            // Unlike the parameterless overload, this writes the name unconditionally. The resize
            // to 16 bytes pads or truncates it the same way.
            byte[] OriginName = System.Text.Encoding.UTF8.GetBytes(originalName);
            Array.Resize(ref OriginName, 16);
            Array.Copy(OriginName, 0, data, 48, OriginName.Length);
        }

        /// <summary>
        /// Pushes a temperature into a track bar and its matching numeric box through Invoke, so it
        /// can be called from a worker thread; Invoke waits for the UI thread. TypeThree uses the
        /// "3" controls, and every other ImageType uses the default pair.
        /// </summary>
        private void SetColorTemperature(int temp, ImageType type)
        {
            this.Invoke(new Action(() =>
            {
                if (type == ImageType.TypeThree)
                {
                    trackBar_OrignalColorTemp3.Value = temp;
                    // The ValueChanged handler is detached around the assignment. Otherwise
                    // setting the displayed value would run the handler, which rewrites the white
                    // point, saves and reapplies the settings.
                    textBox_TargetColorTemp3.ValueChanged -= textBox_TargetColorTemp3_ValueChanged;
                    textBox_TargetColorTemp3.Value = temp;
                    textBox_TargetColorTemp3.ValueChanged += textBox_TargetColorTemp3_ValueChanged;
                }
                else
                {
                    trackBar_OrignalColorTemp.Value = temp;
                    textBox_TargetColorTemp.ValueChanged -= textBox_TargetColorTemp_TextChanged;
                    textBox_TargetColorTemp.Value = temp;
                    textBox_TargetColorTemp.ValueChanged += textBox_TargetColorTemp_TextChanged;
                }
            }));

        }

        /// <summary>
        /// On every scroll event the numeric box follows the track bar with its handler detached.
        /// The temperature is applied only on EndScroll, or when e is null as in the call from
        /// textBox_TargetColorTemp_TextChanged. Applying means converting it to chromaticity
        /// through GetXYFromTemperature, storing it on the white LED of the gamut selected in
        /// comboBox_colorManageType2, saving, and pushing it through ColorTypeChangeByUI.
        /// </summary>
        private void trackBar_OrignalColorTemp_Scroll(object sender, ScrollEventArgs e)
        {
            // Removing a handler that is not attached does nothing. Repeated scroll events before
            // EndScroll therefore leave it detached once, and the single re-attach restores
            // exactly one subscription.
            textBox_TargetColorTemp.ValueChanged -= textBox_TargetColorTemp_TextChanged;
            int temp = trackBar_OrignalColorTemp.Value;
            textBox_TargetColorTemp.Value = temp;
            // e == null is tested first, so e?.Type is read only for real scroll events.
            if (e == null || e?.Type == ScrollEventType.EndScroll)
            {
                ColorGamutModel mode = (ColorGamutModel)comboBox_colorManageType2.SelectedItem;
                // If no saved gamut has the selected model's name, nothing is written or applied,
                // but the handler is still re-attached.
                var origin = _colorGamuts.Find((ColorGamut c) => { return c.ColorGamutName == mode.name; });
                if (origin != null)
                {
                    // The selected gamut must contain a white LED item; otherwise Find returns
                    // null and the assignment below throws.
                    var white = origin.ColorItemList.Find((ColorItem c) => { return c.ColLedType == LedType.WhiteLed; });
                    double xx = 0;
                    double yy = 0;
                    // Only the white chromaticity changes. The doubles from GetXYFromTemperature
                    // are narrowed to float, and LedLum keeps its value.
                    GetXYFromTemperature((double)temp, out xx, out yy);
                    white.LedCx = (float)xx;
                    white.LedCy = (float)yy;
                    SaveColorGamutInfo();
                    // Failures while applying the change are logged and shown by ColorTypeChangeByUI,
                    // and the saved gamut data stays updated.
                    try
                    {
                        ColorTypeChangeByUI(ImageType.TypeTwo, false);
                    }
                    catch
                    {

                    }
                }
                // The handler is re-attached only on the apply path, so during a drag the box's
                // handler stays off until EndScroll arrives.
                textBox_TargetColorTemp.ValueChanged += textBox_TargetColorTemp_TextChanged;
            }
        }

        /// <summary>
        /// Typing a value moves the track bar, then calls the scroll handler with null arguments so
        /// it takes the apply path at once. That call detaches this handler before setting the
        /// box's value, so the box update does not recurse.
        /// </summary>
        private void textBox_TargetColorTemp_TextChanged(object sender, EventArgs e)
        {
            trackBar_OrignalColorTemp.Value = (int)textBox_TargetColorTemp.Value;
            trackBar_OrignalColorTemp_Scroll(null, null);
        }

        /// <summary>
        /// Accepts 1700 to 15000 inclusive. Example: 6500 moves the track bar and returns true,
        /// while 16000 or 1000 returns false and leaves the track bar unchanged. An exception while
        /// reading or assigning also yields false.
        /// </summary>
        private bool textBox_TargetColorTempValidating()
        {
            try
            {
                int temp = (int)textBox_TargetColorTemp.Value;
                if (temp > 15000)
                {
                    temp = 15000;
                    return false;
                }
                else if (temp < 1700)
                {
                    temp = 1700;
                    return false;
                }
                trackBar_OrignalColorTemp.Value = temp;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Rebuilds the gamma mode list with three localized entries and selects one by index.
        /// Their order therefore matters: index 2 is the entry keyed GammamodeLowGaryStr.
        /// </summary>
        private void LoadGammaMode()
        {
            this.comboBox_GammaMode.Items.Clear();
            this.comboBox_GammaMode.Items.Add(GetLanguageInfo("GammaModeStandStr", "标准"));
            this.comboBox_GammaMode.Items.Add(GetLanguageInfo("GammamodeGaryStr", "灰度优先"));
            this.comboBox_GammaMode.Items.Add(GetLanguageInfo("GammamodeLowGaryStr", "低灰优化"));

            if (this.comboBox_GammaMode.Items.Count > 0)
            {
                this.comboBox_GammaMode.SelectedIndex = 2;
            }
        }

        #region 512-192-768

        /// <summary>
        /// Toggles the gray coefficient switch. Turning it on while 22-bit is off first opens
        /// 22-bit with xbitdata 101 (0x65, the open value button_22bit2_Click uses), enables the
        /// gamma mode box and saves with SaveToHardware(3). The coefficient is therefore never
        /// switched on without 22-bit. Turning it off leaves 22-bit as it is, and SaveToHardware(1)
        /// runs in both cases.
        /// </summary>
        private void button_SGrayCoefficient2_Click(object sender, EventArgs e)
        {
            if (!_isopenSGrayCoefficient2)
            {
                if (!_isopen22bit2)
                {
                    Set22bitOpen();
                    xbitdata = 101;
                    SetXbitSwitchStatue(xbitdata);

                    SetComboBox_GammaModeEnable(true);
                    //勾选自动开启22bit,保存22bit参数
                    SaveToHardware(3);
                }

                // Both coefficient buttons get the same image, so the two views of the switch stay
                // in step with _isopenSGrayCoefficient2.
                button_SGrayCoefficient.Image = ImagequalityEngine.Properties.Resources.btnopen;
                button_SGrayCoefficient2.Image = ImagequalityEngine.Properties.Resources.btnopen;
                SetGrayCoeffSwitchStatue(true);
                _isopenSGrayCoefficient2 = true;

            }
            else
            {
                SetGrayCoeffSwitchStatue(false);
                button_SGrayCoefficient.Image = ImagequalityEngine.Properties.Resources.btnclose;
                button_SGrayCoefficient2.Image = ImagequalityEngine.Properties.Resources.btnclose;
                _isopenSGrayCoefficient2 = false;
            }
            SaveToHardware(1);
        }

        /// <summary>
        /// 22BIT
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_22bit2_Click(object sender, EventArgs e)
        {
            // When _isSupport18Bit is set, this button toggles 18-bit instead. It saves with
            // SaveToHardware(1) and returns, leaving the 22-bit, gray coefficient and gamma state
            // untouched.
            if (_isSupport18Bit)
            {
                _is18bit = !_is18bit;
                if (_is18bit)
                {
                    button_22bit2.Image =  ImagequalityEngine.Properties.Resources.btnopen;
                }
                else
                {
                    button_22bit2.Image =  ImagequalityEngine.Properties.Resources.btnclose;
                }
                Set18bitSwitchStatue(_is18bit);
                SaveToHardware(1);
                return;
            }

            // Opening sets xbitdata to 0x65 after Set22bitOpen, and closing sets it to 0x64.
            // _isopen22bit2 is cleared here only on the close path, and
            // SetComboBox_GammaModeEnable reads it after the branch.
            if (!_isopen22bit2)
            {
                Set22bitOpen();

                xbitdata = (byte)0x65;

            }
            else
            {
                // Closing 22-bit first switches the gray coefficient off, keeping the rule from
                // button_SGrayCoefficient2_Click that the coefficient is on only together with
                // 22-bit.
                if (_isopenSGrayCoefficient2)
                {
                    SetGrayCoeffSwitchStatue(false);

                    button_SGrayCoefficient.Image =  ImagequalityEngine.Properties.Resources.btnclose;
                    button_SGrayCoefficient2.Image =  ImagequalityEngine.Properties.Resources.btnclose;
                    _isopenSGrayCoefficient2 = false;
                }

                xbitdata = (byte)0x64;
                this._isopen22bit2 = false;
                button_22bit2.Image =  ImagequalityEngine.Properties.Resources.btnclose;
            }
            SetComboBox_GammaModeEnable(_isopen22bit2);
            // The switch status is set before both saves, and SaveToHardware(1) runs before
            // SaveToHardware(3).
            SetXbitSwitchStatue(xbitdata);
            SaveToHardware(1);
            //打开22bit 保存22bit参数
            SaveToHardware(3);
            //如果关闭bits，恢复linearGamma 
            if (!_isopen22bit2)
            {
                recoveryGamma();
            }
        }
        #endregion
    }
}
