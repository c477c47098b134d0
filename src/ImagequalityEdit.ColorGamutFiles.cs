/*
 * Reads and writes named color gamuts in an XML file at _colorPath and keeps them in _colorGamuts.
 * It also turns the gamuts found in _colorCoordinatesSource under _originalName and _targetName
 * into models for drawing, for resetting the overlay and for a nine-entry conversion coefficient
 * array. GetColorGamutInfo fills _colorGamuts from the file, and UpdateColorGamuts and
 * DeleteColorGamuts change that list and then rewrite the whole file through SaveColorGamutInfo.
 * The drawing paths use a gamut only when its item list has exactly four entries. The rest opens a
 * localized help file, moves control enabling onto the UI thread, fills the gamut combo box and
 * clamps color temperatures.
 */
using Nova.LCT.GigabitSystem.Common;
using Nova.LCT.GigabitSystem.Common.Extend;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace ImagequalityEngine
{
    public partial class ImagequalityEdit : Form
    {
        #region 工程文件目录地址

        private void pBox_help_MouseHover(object sender, EventArgs e)
        {
            pBox_help.Image = Properties.Resources.tittlebar_icon_help_normal;
        }

        private void pBox_help_MouseLeave(object sender, EventArgs e)
        {
            pBox_help.Image = Properties.Resources.tittlebar_icon_help_hover;
        }

        /// <summary>
        /// Picks the help subfolder from _testToolsLangFlag, compared case-insensitively. Both
        /// "zh-cn" and "zh-cht" open the zh folder, and any other value opens en only when that
        /// folder exists. Any exception is logged and not rethrown, including the
        /// NullReferenceException that ToLower raises on a null flag, so a failed help launch never
        /// reaches the form.
        /// </summary>
        private void pBox_help_Click(object sender, EventArgs e)
        {
            try
            {
                int fileEndPostion = Application.StartupPath.LastIndexOf("\\");
                // With a startup path of D:\Tool the help root becomes D:\Tool\ImageHelp\, and
                // StartHelpFile appends the language folder with its own trailing backslash,
                // giving for example D:\Tool\ImageHelp\zh\.
                String HELP_FILE_PATH = Application.StartupPath + "\\ImageHelp\\";
                if (_testToolsLangFlag.ToLower() == "zh-cn"
                    || _testToolsLangFlag.ToLower() == "zh-cht")
                {
                    StartHelpFile(HELP_FILE_PATH, "zh");
                }
                else
                {
                    if(Directory.Exists(HELP_FILE_PATH + "en\\"))
                    StartHelpFile(HELP_FILE_PATH, "en");
                }
            }
            catch (Exception ex)
            {
                Nova.LCT.GigabitSystem.Log.SystemLogCtrl.Error(ex.ToString());
            }
        }

        /// <summary>
        /// Opens whichever file GetFiles lists first in the language folder by handing it to
        /// Process.Start, so the shell's associated program shows it. A missing or empty folder
        /// launches nothing, and exceptions from Process.Start propagate to pBox_help_Click, which
        /// logs them.
        /// </summary>
        private static void StartHelpFile(string HELP_FILE_PATH, string language)
        {
            if (Directory.Exists(HELP_FILE_PATH + language + "\\"))
            {
                DirectoryInfo Dir = new DirectoryInfo(HELP_FILE_PATH + language + "\\");
                string SearchfileName = (Dir.GetFiles().Length > 0) ? Dir.GetFiles()[0].FullName : "";
                if (!string.IsNullOrEmpty(SearchfileName))
                {
                    System.Diagnostics.Process.Start(SearchfileName);
                }
            }

        }

        /// <summary>
        /// Turns the gamut group box, the gray coefficient button, the 22-bit button and the gamma
        /// mode combo box on or off together, and can be called from any thread.
        /// </summary>
        private void SetUIEnable(bool enable)
        {
            // Off the UI thread, Invoke runs this same method synchronously on the thread that
            // created the form. There InvokeRequired is false, so the recursion stops after one
            // hop, and the return keeps the worker thread from touching the controls itself.
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(delegate
                {
                    this.SetUIEnable(enable);
                }));
                return;
            }
            groupBox_ColorMar.Enabled = enable;
            button_SGrayCoefficient2.Enabled = enable;
            button_22bit2.Enabled = enable;

            SetComboBox_GammaModeEnable(enable);

        }

        private void SetGrayUIEnable(bool enable)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(delegate
                {
                    SetGrayUIEnable(enable);
                }));
                return;
            }
            button_SGrayCoefficient2.Enabled = enable;
        }

        private void  SetComboBox_GammaModeEnable(bool enable)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(delegate
                {
                    SetComboBox_GammaModeEnable(enable);
                }));
                return;
            }
            comboBox_GammaMode.Enabled = enable;
        }

        /// <summary>
        /// Applies hardware feature flags to the buttons and the bit-depth label. The indexer
        /// throws KeyNotFoundException for a missing key, so the dictionary must hold
        /// GammaLinkSupport and Expand22Support, and also Expand18Support whenever Expand22Support
        /// is false. It sets controls without an InvokeRequired check, so it has to run on the UI
        /// thread.
        /// </summary>
        private void SetUIShow(Dictionary<ScannerFunctionListEnum, bool> func)
        {            
            if (!func[ScannerFunctionListEnum.GammaLinkSupport])
            {
                button_SGrayCoefficient2.Enabled = false;
                button_SGrayCoefficient2.Image = Properties.Resources.btnclose;
            }
            else
            {
                button_SGrayCoefficient2.Enabled = true;
            }

            // With 22-bit support, _isSupport18Bit and the label keep their values. With only
            // 18-bit support the flag is set, the label reads "18bit+" and the button stays
            // usable. With neither, the flag is cleared, the label reads "22bit+" and the button
            // is disabled with the closed image. The gamma mode combo is disabled in both of those
            // cases.
            if (func[ScannerFunctionListEnum.Expand22Support])
            {
                button_22bit2.Enabled = true;
                SetComboBox_GammaModeEnable(true);
            }
            else
            {
                if (func[ScannerFunctionListEnum.Expand18Support])
                {
                    _isSupport18Bit = true;
                    label_Xbit.Text = "18bit+";
                    button_22bit2.Enabled = true;
                }
                else
                {
                    _isSupport18Bit = false;
                    label_Xbit.Text = "22bit+";
                    button_22bit2.Image = Properties.Resources.btnclose;
                    button_22bit2.Enabled = false;
                }
                SetComboBox_GammaModeEnable(false);
            }
        }

        #endregion

        #region 色域读取配置文件

        /// <summary>
        /// Parses a three-level tree. Each child of the root is one gamut named by its element
        /// name, each child of a gamut is one LED item, and each child of an item carries one
        /// value. _colorGamuts is cleared before the file check, so a missing file returns null and
        /// also leaves the field empty. The returned list is the field itself, not a copy. Nothing
        /// is caught here: malformed XML, a comment or text node where an element is expected, or
        /// an unparsable number all throw to the caller.
        /// </summary>
        List<ColorGamut> GetColorGamutInfo()
        {
            _colorGamuts.Clear();
            XmlDocument xmlDoc = new XmlDocument();
            string filePath = _colorPath;
            if (!File.Exists(filePath))
            {
                Nova.LCT.GigabitSystem.Log.SystemLogCtrl.Info("文件不存在");
                return null;
            }
            xmlDoc.Load(filePath);
            // SelectSingleNode with a bare name on the document matches only the root element. Any
            // other root name yields null, and the ChildNodes access then throws
            // NullReferenceException.
            var nodeList = xmlDoc.SelectSingleNode("ColorGamutInfo").ChildNodes;
            foreach (XmlNode item in nodeList) // item 属性ColorGamutInfo节点下的节点
            {
                ColorGamut gamut = new ColorGamut();
                gamut.ColorGamutName = ((XmlElement)item).Name;
                gamut.ColorItemList = new List<ColorItem>();
                foreach (XmlNode itemNode in ((XmlElement)item).ChildNodes)//itemNode 属于获取的RedItem节点
                {
                    ColorItem gItem = new ColorItem();
                    string cor = ((XmlElement)itemNode).Name;
                    // The LED type comes from the element name alone. An unknown name such as
                    // YellowItem leaves ColLedType as new ColorItem() set it, and the item is
                    // still added.
                    switch (cor)
                    {
                        case "RedItem":
                            gItem.ColLedType = LedType.RedLed;
                            break;
                        case "GreenItem":
                            gItem.ColLedType = LedType.GreenLed;
                            break;
                        case "BlueItem":
                            gItem.ColLedType = LedType.BlueLed;
                            break;
                        case "WhiteItem":
                            gItem.ColLedType = LedType.WhiteLed;
                            break;
                    }
                    // Only LedLum, LedCx and LedCy are read; the LedColor element written on save
                    // and any other child are ignored. Parse uses the current culture, as ToString
                    // does on save, so the file round-trips only between runs that use the same
                    // decimal separator.
                    foreach (XmlNode valueNode in itemNode)
                    {
                        string cnid = ((XmlElement)valueNode).Name;
                        if (cnid == "LedLum")
                        {
                            gItem.LedLum = Double.Parse(((XmlElement)valueNode).InnerText);
                        } 
                        else if (cnid == "LedCx")
                        {
                            gItem.LedCx = float.Parse(((XmlElement)valueNode).InnerText);
                        }
                        else if (cnid == "LedCy")
                        {
                            gItem.LedCy = float.Parse(((XmlElement)valueNode).InnerText);
                        }
                    }
                    gamut.ColorItemList.Add(gItem);
                }
                _colorGamuts.Add(gamut);
            }
            return _colorGamuts;
        }
        
        /// <summary>
        /// This rebuilds the whole file from _colorGamuts on every call and overwrites the previous
        /// content; an empty list leaves an empty root. A null list, or a failure while writing
        /// (such as a gamut name that is no valid element name), returns false.
        /// </summary>
        bool SaveColorGamutInfo()
        {
            if (_colorGamuts == null)
            {
                return false;
            }
            XmlDocument xmlDoc = new XmlDocument();
            if (!File.Exists(_colorPath))
            {
                // Close releases the FileStream that File.Create returns, so the file is not held
                // open when Save writes to it later.
                File.Create(_colorPath).Close();
            }
            XmlElement rootNode;
            try
            {
                rootNode = xmlDoc.CreateElement("ColorGamutInfo");

                _colorGamuts.ForEach(c =>
                {
                    XmlElement colorName = xmlDoc.CreateElement(c.ColorGamutName);

                    c.ColorItemList.ForEach(d =>
                    {
                        string elementName = "";

                        // Mirrors the names that GetColorGamutInfo switches on. RedLed and any
                        // type not listed fall to RedItem, so an unexpected type is read back as
                        // red.
                        switch (d.ColLedType)
                        {
                            case LedType.GreenLed:
                                elementName = "GreenItem";
                                break;
                            case LedType.BlueLed:
                                elementName = "BlueItem";
                                break;
                            case LedType.WhiteLed:
                                elementName = "WhiteItem";
                                break;
                            default:
                                elementName = "RedItem";
                                break;
                        }
                        /* 获取Item类型 */
                        XmlElement itemXml = xmlDoc.CreateElement(elementName);

                        // 定义颜色灯类型子节点标签
                        XmlElement xeLedType = xmlDoc.CreateElement("LedColor");
                        xeLedType.InnerText = d.ColLedType.ToString();

                        XmlElement xeLum = xmlDoc.CreateElement("LedLum");
                        xeLum.InnerText = d.LedLum.ToString();

                        XmlElement xeLedCx = xmlDoc.CreateElement("LedCx");
                        xeLedCx.InnerText = d.LedCx.ToString();

                        XmlElement xeLedCy = xmlDoc.CreateElement("LedCy");
                        xeLedCy.InnerText = d.LedCy.ToString();

                        itemXml.AppendChild(xeLedType);
                        itemXml.AppendChild(xeLum);
                        itemXml.AppendChild(xeLedCx);
                        itemXml.AppendChild(xeLedCy);

                        colorName.AppendChild(itemXml);
                    });
                    rootNode.AppendChild(colorName);
                });

                // The root is attached only after every gamut element is built. An exception while
                // building therefore skips Save, and the file on disk stays as it was, or stays
                // empty when File.Create made it above.
                xmlDoc.AppendChild(rootNode);

                xmlDoc.Save(_colorPath);
            }
            catch (Exception e)
            {
                e.ToString();
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Runs for each selection change; LoadColorManageType2 detaches it while it selects the
        /// first entry.
        /// </summary>
        private void comboBox_colorManageType2_SelectedIndexChanged(object sender, EventArgs e)
        {
            ColorTypeChangeByUI(ImageType.TypeTwo, true);
        }

        /// <summary>
        /// Shows the color temperature of the original gamut. It looks up _originalName in
        /// _colorCoordinatesSource, a different list from _colorGamuts, and passes the white item's
        /// x and y to the clamping SetColorTemperature overload. A missing gamut, an empty or null
        /// item list, or no white item changes nothing.
        /// </summary>
        private void SetOrginalTemp(ImageType type)
        {
            var originalInfo = _colorCoordinatesSource.Find(c => c.ColorGamutName== _originalName);
            if (originalInfo != null)
            {
                if (originalInfo.ColorItemList?.Count > 0)
                {
                    var item = originalInfo.ColorItemList.Find(c => c.ColLedType == LedType.WhiteLed);
                    if (item != null)
                    {
                        SetColorTemperature(item.LedCx, item.LedCy, type);
                    }
                }
            }
        }
        /// <summary>
        /// Builds a drawing model from the luminance and x, y of the red, green, blue and white
        /// items. It needs one item of each type, because Find returns null for a missing type and
        /// the LedLum read then throws NullReferenceException. When a type repeats, the first match
        /// is used.
        /// </summary>
        private ColorGamutMode GamutConvert(ColorGamut gamut)
        {
            ColorGamutMode colorMode = new ColorGamutMode
            {
                Rlum = gamut.ColorItemList.Find(c => c.ColLedType == LedType.RedLed).LedLum,
                Glum = gamut.ColorItemList.Find(c => c.ColLedType == LedType.GreenLed).LedLum,
                Blum = gamut.ColorItemList.Find(c => c.ColLedType == LedType.BlueLed).LedLum,
                Wlum = gamut.ColorItemList.Find(c => c.ColLedType == LedType.WhiteLed).LedLum,
                rp = new PointF(gamut.ColorItemList.Find(c => c.ColLedType == LedType.RedLed).LedCx, gamut.ColorItemList.Find(c => c.ColLedType == LedType.RedLed).LedCy),
                gp = new PointF(gamut.ColorItemList.Find(c => c.ColLedType == LedType.GreenLed).LedCx, gamut.ColorItemList.Find(c => c.ColLedType == LedType.GreenLed).LedCy),
                bp = new PointF(gamut.ColorItemList.Find(c => c.ColLedType == LedType.BlueLed).LedCx, gamut.ColorItemList.Find(c => c.ColLedType == LedType.BlueLed).LedCy),
                wp = new PointF(gamut.ColorItemList.Find(c => c.ColLedType == LedType.WhiteLed).LedCx, gamut.ColorItemList.Find(c => c.ColLedType == LedType.WhiteLed).LedCy)
            };
            return colorMode;
        }
        /// <summary>
        /// Draws both gamuts only when each is found by name and has exactly four items, building
        /// the models inline with the same mapping as GamutConvert; otherwise it passes two nulls.
        /// Unlike ResetColorGamut, it does not draw a complete original without a complete target.
        /// </summary>
        private void PanelDraw()
        {
            var originalInfo = _colorCoordinatesSource.Find(c => c.ColorGamutName == _originalName);
            var targetInfo = _colorCoordinatesSource.Find(c => c.ColorGamutName == _targetName);
            // A null item list makes ?.Count null, and null != 4 is true, so such a gamut falls
            // into the null branch instead of throwing.
            if (originalInfo==null||targetInfo==null||(originalInfo.ColorItemList?.Count != 4)|| (targetInfo.ColorItemList?.Count != 4))
            {
                this.PanelDraw(null, null, false);
            }
            else
            {
                ColorGamutMode tcolorMode = new ColorGamutMode
                {
                    Rlum = targetInfo.ColorItemList.Find(c => c.ColLedType == LedType.RedLed).LedLum,
                    Glum = targetInfo.ColorItemList.Find(c => c.ColLedType == LedType.GreenLed).LedLum,
                    Blum = targetInfo.ColorItemList.Find(c => c.ColLedType == LedType.BlueLed).LedLum,
                    Wlum = targetInfo.ColorItemList.Find(c => c.ColLedType == LedType.WhiteLed).LedLum,
                    rp = new PointF(targetInfo.ColorItemList.Find(c => c.ColLedType == LedType.RedLed).LedCx, targetInfo.ColorItemList.Find(c => c.ColLedType == LedType.RedLed).LedCy),
                    gp = new PointF(targetInfo.ColorItemList.Find(c => c.ColLedType == LedType.GreenLed).LedCx, targetInfo.ColorItemList.Find(c => c.ColLedType == LedType.GreenLed).LedCy),
                    bp = new PointF(targetInfo.ColorItemList.Find(c => c.ColLedType == LedType.BlueLed).LedCx, targetInfo.ColorItemList.Find(c => c.ColLedType == LedType.BlueLed).LedCy),
                    wp = new PointF(targetInfo.ColorItemList.Find(c => c.ColLedType == LedType.WhiteLed).LedCx, targetInfo.ColorItemList.Find(c => c.ColLedType == LedType.WhiteLed).LedCy)
                };

                ColorGamutMode ocolorMode = new ColorGamutMode
                {
                    Rlum = originalInfo.ColorItemList.Find(c => c.ColLedType == LedType.RedLed).LedLum,
                    Glum = originalInfo.ColorItemList.Find(c => c.ColLedType == LedType.GreenLed).LedLum,
                    Blum = originalInfo.ColorItemList.Find(c => c.ColLedType == LedType.BlueLed).LedLum,
                    Wlum = originalInfo.ColorItemList.Find(c => c.ColLedType == LedType.WhiteLed).LedLum,
                    rp = new PointF(originalInfo.ColorItemList.Find(c => c.ColLedType == LedType.RedLed).LedCx, originalInfo.ColorItemList.Find(c => c.ColLedType == LedType.RedLed).LedCy),
                    gp = new PointF(originalInfo.ColorItemList.Find(c => c.ColLedType == LedType.GreenLed).LedCx, originalInfo.ColorItemList.Find(c => c.ColLedType == LedType.GreenLed).LedCy),
                    bp = new PointF(originalInfo.ColorItemList.Find(c => c.ColLedType == LedType.BlueLed).LedCx, originalInfo.ColorItemList.Find(c => c.ColLedType == LedType.BlueLed).LedCy),
                    wp = new PointF(originalInfo.ColorItemList.Find(c => c.ColLedType == LedType.WhiteLed).LedCx, originalInfo.ColorItemList.Find(c => c.ColLedType == LedType.WhiteLed).LedCy)
                };
                PanelDraw(tcolorMode, ocolorMode,false);
            }
        }

        /// <summary>
        /// This resets the gamut overlay using the original gamut, together with the target gamut
        /// when both are complete; a complete original alone is drawn without the target.
        /// </summary>
        private void ResetColorGamut(bool isVisible)
        {
            var originalInfo = _colorCoordinatesSource.Find(c => c.ColorGamutName == _originalName);
            var targetInfo = _colorCoordinatesSource.Find(c => c.ColorGamutName == _targetName);

            if (originalInfo == null || originalInfo.ColorItemList?.Count != 4 || targetInfo == null || targetInfo.ColorItemList?.Count != 4)
            {
                // When the original is incomplete as well, no overload is called, and the previous
                // overlay stays as it is.
                if (originalInfo?.ColorItemList?.Count == 4)
                {
                    ColorGamutMode ocolorMode = new ColorGamutMode
                    {
                        Rlum = originalInfo.ColorItemList.Find(c => c.ColLedType == LedType.RedLed).LedLum,
                        Glum = originalInfo.ColorItemList.Find(c => c.ColLedType == LedType.GreenLed).LedLum,
                        Blum = originalInfo.ColorItemList.Find(c => c.ColLedType == LedType.BlueLed).LedLum,
                        Wlum = originalInfo.ColorItemList.Find(c => c.ColLedType == LedType.WhiteLed).LedLum,
                        rp = new PointF(originalInfo.ColorItemList.Find(c => c.ColLedType == LedType.RedLed).LedCx, originalInfo.ColorItemList.Find(c => c.ColLedType == LedType.RedLed).LedCy),
                        gp = new PointF(originalInfo.ColorItemList.Find(c => c.ColLedType == LedType.GreenLed).LedCx, originalInfo.ColorItemList.Find(c => c.ColLedType == LedType.GreenLed).LedCy),
                        bp = new PointF(originalInfo.ColorItemList.Find(c => c.ColLedType == LedType.BlueLed).LedCx, originalInfo.ColorItemList.Find(c => c.ColLedType == LedType.BlueLed).LedCy),
                        wp = new PointF(originalInfo.ColorItemList.Find(c => c.ColLedType == LedType.WhiteLed).LedCx, originalInfo.ColorItemList.Find(c => c.ColLedType == LedType.WhiteLed).LedCy)
                    };
                    // The visibility flag is passed as false here whatever isVisible says;
                    // isVisible reaches only the call in the else branch.
                    ResetColorGamut(null, ocolorMode, false);
                }
            }
            else
            {
                // Both gamuts have four items here.
                ColorGamutMode tcolorMode = new ColorGamutMode
                {
                    Rlum = targetInfo.ColorItemList.Find(c => c.ColLedType == LedType.RedLed).LedLum,
                    Glum = targetInfo.ColorItemList.Find(c => c.ColLedType == LedType.GreenLed).LedLum,
                    Blum = targetInfo.ColorItemList.Find(c => c.ColLedType == LedType.BlueLed).LedLum,
                    Wlum = targetInfo.ColorItemList.Find(c => c.ColLedType == LedType.WhiteLed).LedLum,
                    rp = new PointF(targetInfo.ColorItemList.Find(c => c.ColLedType == LedType.RedLed).LedCx, targetInfo.ColorItemList.Find(c => c.ColLedType == LedType.RedLed).LedCy),
                    gp = new PointF(targetInfo.ColorItemList.Find(c => c.ColLedType == LedType.GreenLed).LedCx, targetInfo.ColorItemList.Find(c => c.ColLedType == LedType.GreenLed).LedCy),
                    bp = new PointF(targetInfo.ColorItemList.Find(c => c.ColLedType == LedType.BlueLed).LedCx, targetInfo.ColorItemList.Find(c => c.ColLedType == LedType.BlueLed).LedCy),
                    wp = new PointF(targetInfo.ColorItemList.Find(c => c.ColLedType == LedType.WhiteLed).LedCx, targetInfo.ColorItemList.Find(c => c.ColLedType == LedType.WhiteLed).LedCy)
                };

                ColorGamutMode ocolorMode = new ColorGamutMode
                {
                    Rlum = originalInfo.ColorItemList.Find(c => c.ColLedType == LedType.RedLed).LedLum,
                    Glum = originalInfo.ColorItemList.Find(c => c.ColLedType == LedType.GreenLed).LedLum,
                    Blum = originalInfo.ColorItemList.Find(c => c.ColLedType == LedType.BlueLed).LedLum,
                    Wlum = originalInfo.ColorItemList.Find(c => c.ColLedType == LedType.WhiteLed).LedLum,
                    rp = new PointF(originalInfo.ColorItemList.Find(c => c.ColLedType == LedType.RedLed).LedCx, originalInfo.ColorItemList.Find(c => c.ColLedType == LedType.RedLed).LedCy),
                    gp = new PointF(originalInfo.ColorItemList.Find(c => c.ColLedType == LedType.GreenLed).LedCx, originalInfo.ColorItemList.Find(c => c.ColLedType == LedType.GreenLed).LedCy),
                    bp = new PointF(originalInfo.ColorItemList.Find(c => c.ColLedType == LedType.BlueLed).LedCx, originalInfo.ColorItemList.Find(c => c.ColLedType == LedType.BlueLed).LedCy),
                    wp = new PointF(originalInfo.ColorItemList.Find(c => c.ColLedType == LedType.WhiteLed).LedCx, originalInfo.ColorItemList.Find(c => c.ColLedType == LedType.WhiteLed).LedCy)
                };
                ResetColorGamut(tcolorMode, ocolorMode, isVisible);
            }

        }

        /// <summary>
        /// Removes the first gamut whose name matches exactly. An unknown name returns false
        /// without touching the file; otherwise the method returns the result of rewriting the
        /// file. The in-memory removal stays even when that write fails. A null _colorGamuts throws
        /// on Find.
        /// </summary>
        private bool DeleteColorGamuts(string deleName)
        {
            ColorGamut data = _colorGamuts.Find(c => c.ColorGamutName == deleName); 
            if (data==null)
            {
                return false;
            }
            _colorGamuts.Remove(data);
            return  SaveColorGamutInfo();
        }
        /// <summary>
        /// Gamuts are matched by name. An existing entry is overwritten in place through CopyTo, so
        /// other references to that instance see the new values. A new name is appended as a fresh
        /// copy. The file is rewritten in either case, and false is returned when that write fails.
        /// </summary>
        private bool UpdateColorGamuts(ColorGamut color)
        {
            if (_colorGamuts == null)
            {
                // Lets an update work before any load has filled the list; an update on a null
                // list writes a file holding only this gamut.
                _colorGamuts = new List<ColorGamut>();
            }
            var data = _colorGamuts.Find(c => c.ColorGamutName == color.ColorGamutName);
            if (data!=null)
            {
                color.CopyTo(data);
            }
            else
            {
                data = new ColorGamut();
                color.CopyTo(data);
                _colorGamuts.Add(data);
            }
            return SaveColorGamutInfo();
        }
        #endregion
        /// <summary>
        /// 初始化色域设置下拉框
        /// </summary>
        /// <param name="colors"></param>
        void LoadColorManageType2(List<ColorGamut> colors)
        {
            // The combo is cleared first, so null or empty input leaves it without entries and
            // skips drawing. Entry 0 is the localized original-gamut entry and gamut i gets index
            // i + 1. For [A, B] the items are original (0), A (1) and B (2), so an index maps back
            // to colors[index - 1].
            comboBox_colorManageType2.Items.Clear();
            if (colors == null || colors?.Count < 1)
            {
                return;
            }

            ColorGamutModel model0 = new ColorGamutModel();
            model0.index = 0;
            model0.name = GetLanguageInfo("OriginalColor", "原始色域");
            comboBox_colorManageType2.Items.Add(model0);
            for (int i = 0; i < colors.Count; i++)
            {
                ColorGamutModel model  = new ColorGamutModel();
                model.index = i+1;
                model.name = colors[i].ColorGamutName;
                comboBox_colorManageType2.Items.Add(model);
            }
            comboBox_colorManageType2.DisplayMember = "name";
            comboBox_colorManageType2.ValueMember = "index";
            // The handler is detached while entry 0 is selected, so ColorTypeChangeByUI does not
            // run for this change and the panel is cleared directly instead. Removing before
            // adding keeps repeated loads from stacking subscriptions, since -= on an unattached
            // handler does nothing.
            comboBox_colorManageType2.SelectedIndexChanged -= this.comboBox_colorManageType2_SelectedIndexChanged;
            comboBox_colorManageType2.SelectedIndex = 0;
            this.PanelDraw(null, null, false);
            comboBox_colorManageType2.SelectedIndexChanged += this.comboBox_colorManageType2_SelectedIndexChanged;
        }
        /// <summary>
        /// 获取到色域矩阵值
        /// </summary>
        /// <param name="originalInfo"></param>
        /// <param name="color"></param>
        /// <returns></returns>
        short[] GetCoefByColorGamut(ColorGamut originalInfo, ColorGamut color)
        {
            // Returns nine zeros when the target gamut is null or does not have exactly four
            // items. The original gamut is not checked, so it must hold one item of each type or
            // the Find calls below throw NullReferenceException.
            short[] coefTemp = new short[9];
            if (color==null||(color!=null&&color.ColorItemList.Count!=4))
            {
                return coefTemp;
            }
            // 近似色温比率系数
            double fRatio = 0;
            // Only the primaries' x and y go into the parameter sets; luminance is taken from the
            // white items alone.
            ColorGamutPARM color_new_gamma = new ColorGamutPARM
            {
                Red_x = color.ColorItemList.Find(c => c.ColLedType == LedType.RedLed).LedCx,
                Red_y = color.ColorItemList.Find(c => c.ColLedType == LedType.RedLed).LedCy,
                Green_x = color.ColorItemList.Find(c => c.ColLedType == LedType.GreenLed).LedCx,
                Green_y = color.ColorItemList.Find(c => c.ColLedType == LedType.GreenLed).LedCy,
                Blue_x = color.ColorItemList.Find(c => c.ColLedType == LedType.BlueLed).LedCx,
                Blue_y = color.ColorItemList.Find(c => c.ColLedType == LedType.BlueLed).LedCy,
            };
            OnePointLxy white_new = new OnePointLxy()
            {
                x = color.ColorItemList.Find(c => c.ColLedType == LedType.WhiteLed).LedCx,
                y = color.ColorItemList.Find(c => c.ColLedType == LedType.WhiteLed).LedCy,
                L = color.ColorItemList.Find(c => c.ColLedType == LedType.WhiteLed).LedLum
            };
            ColorGamutPARM color_ori_gamma = new ColorGamutPARM
            {
                Red_x = originalInfo.ColorItemList.Find(c => c.ColLedType == LedType.RedLed).LedCx,
                Red_y = originalInfo.ColorItemList.Find(c => c.ColLedType == LedType.RedLed).LedCy,
                Green_x = originalInfo.ColorItemList.Find(c => c.ColLedType == LedType.GreenLed).LedCx,
                Green_y = originalInfo.ColorItemList.Find(c => c.ColLedType == LedType.GreenLed).LedCy,
                Blue_x = originalInfo.ColorItemList.Find(c => c.ColLedType == LedType.BlueLed).LedCx,
                Blue_y = originalInfo.ColorItemList.Find(c => c.ColLedType == LedType.BlueLed).LedCy,
            };
            OnePointLxy white_ori = new OnePointLxy()
            {
                x = originalInfo.ColorItemList.Find(c => c.ColLedType == LedType.WhiteLed).LedCx,
                y = originalInfo.ColorItemList.Find(c => c.ColLedType == LedType.WhiteLed).LedCy,
                L = originalInfo.ColorItemList.Find(c => c.ColLedType == LedType.WhiteLed).LedLum
            };
            // 转换系数从Ori色坐标系到 NEW色坐标系 
            ConvertCoef(coefTemp, out fRatio, color_new_gamma, color_ori_gamma, white_new, white_ori);
            // An array is a reference type, so the coefficients that ConvertCoef writes into
            // coefTemp are what is returned; the fRatio it puts out is dropped.
            return coefTemp;
        }

        /// <summary>
        /// 是否可操作初始色温控件
        /// </summary>
        /// <param name="enable"></param>
        private void SetOrinalControlEnable(bool enable)
        {
            if (enable)
            {
                trackBar_OrignalColorTemp.Enabled = true;
                textBox_TargetColorTemp.Enabled = true;
            }
            else
            {
                trackBar_OrignalColorTemp.Enabled = false;
                textBox_TargetColorTemp.Enabled = false;
            }

        }
        #region 显示坐标值
        /// <summary>
        /// With isClose true, only the original gamut is drawn, with the flag true, and only when
        /// it is found and has four items; any other case passes two nulls. With isClose false, the
        /// overlay is first reset visibly and then both gamuts are drawn through the parameterless
        /// PanelDraw, which passes false.
        /// </summary>
        private void DrawPanle(bool isClose)
        {
            if (isClose)
            {
                var origGamut = _colorCoordinatesSource.Find(c => c.ColorGamutName == _originalName);
                if (origGamut!=null)
                {
                    if (origGamut.ColorItemList?.Count != 4)
                    {
                        PanelDraw(null, null, true);
                    }
                    else
                    {
                        PanelDraw(null, GamutConvert(origGamut), true);
                    }
                }
                else
                {
                    PanelDraw(null, null, true);
                }
                
            }
            else
            {
                ResetColorGamut(true);
               PanelDraw();
            }
        }

        /// <summary>
        /// 设置色温
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        private void SetColorTemperature(double x, double y, ImageType type)
        {
            // Converts chromaticity x and y to a color temperature through
            // GetColorTemperatureFromXY, clamps it to 1700–15000 and truncates toward zero for the
            // int overload. For example, 6504.7 becomes 6504, 20000 becomes 15000 and 1200 becomes
            // 1700.
            double dSensorTemp;
            GetColorTemperatureFromXY(x, y, out dSensorTemp);

            if (dSensorTemp < 1700)
            {
                dSensorTemp = 1700;
            }
            else if (dSensorTemp > 15000)
            {
                dSensorTemp = 15000;
            }

            SetColorTemperature((int)dSensorTemp, type);
        }
        #endregion
    }
}
