namespace ImagequalityEngine
{
    partial class ImagequalityEdit
    {
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImagequalityEdit));
            this.crystalButton_start = new Nova.Control.CrystalButton();
            this.label_serport = new System.Windows.Forms.Label();
            this.comboBox_SerilPort = new System.Windows.Forms.ComboBox();
            this.comboBox_screenList = new System.Windows.Forms.ComboBox();
            this.label_Screenlist = new System.Windows.Forms.Label();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.colorGamutColorAdjust = new Nova.Control.ColorGamut.ColorGamut();
            this.groupBox_ComInfo = new System.Windows.Forms.GroupBox();
            this.listBox_communication = new System.Windows.Forms.ListBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.crystalButton_saveLog = new Nova.Control.CrystalButton();
            this.crystalButton_clearLog = new Nova.Control.CrystalButton();
            this.panel_draw = new System.Windows.Forms.Panel();
            this.panel_Ver3 = new System.Windows.Forms.Panel();
            this.gammaModeComboBox = new System.Windows.Forms.ComboBox();
            this.gammaLabel = new System.Windows.Forms.Label();
            this.radiobutton_Close = new System.Windows.Forms.RadioButton();
            this.radiobutton_brightness = new System.Windows.Forms.RadioButton();
            this.radiobutton_chroma = new System.Windows.Forms.RadioButton();
            this.radiobutton_multiLayer = new System.Windows.Forms.RadioButton();
            this.strengthhScrollBar = new System.Windows.Forms.HScrollBar();
            this.strengthUpDown = new System.Windows.Forms.NumericUpDown();
            this.strengthLabel = new System.Windows.Forms.Label();
            this.correctLabel = new System.Windows.Forms.Label();
            this.groupBox_ColorMar3 = new System.Windows.Forms.GroupBox();
            this.trackBar_OrignalColorTemp3 = new System.Windows.Forms.HScrollBar();
            this.textBox_TargetColorTemp3 = new System.Windows.Forms.NumericUpDown();
            this.label7 = new System.Windows.Forms.Label();
            this.ColorTemperature3label = new System.Windows.Forms.Label();
            this.Gamut3label = new System.Windows.Forms.Label();
            this.comboBox_colorManageType3 = new System.Windows.Forms.ComboBox();
            this.button_ImageQualityEn3 = new System.Windows.Forms.Button();
            this.button_SuperGray3 = new System.Windows.Forms.Button();
            this.ImageQualityEn3label = new System.Windows.Forms.Label();
            this.SuperGrayLable3 = new System.Windows.Forms.Label();
            this.panel_Ver2 = new System.Windows.Forms.Panel();
            this.comboBox_GammaMode = new System.Windows.Forms.ComboBox();
            this.GammaModeLabel = new System.Windows.Forms.Label();
            this.groupBox_ColorMar = new System.Windows.Forms.GroupBox();
            this.trackBar_OrignalColorTemp = new System.Windows.Forms.HScrollBar();
            this.textBox_TargetColorTemp = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.label_Temp = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.comboBox_colorManageType2 = new System.Windows.Forms.ComboBox();
            this.button_22bit2 = new System.Windows.Forms.Button();
            this.button_SGrayCoefficient2 = new System.Windows.Forms.Button();
            this.label_Xbit = new System.Windows.Forms.Label();
            this.label_gary = new System.Windows.Forms.Label();
            this.panel_Ver1 = new System.Windows.Forms.Panel();
            this.label_GrayCoefficient = new System.Windows.Forms.Label();
            this.comboBox_colorManageType = new System.Windows.Forms.ComboBox();
            this.label_Color = new System.Windows.Forms.Label();
            this.button_22bit = new System.Windows.Forms.Button();
            this.label_22bit = new System.Windows.Forms.Label();
            this.button_SGrayCoefficient = new System.Windows.Forms.Button();
            this.seperatePanel_correction = new Nova.Control.Panel.SeperatePanel();
            this.seperatePanel_enabel = new Nova.Control.Panel.SeperatePanel();
            this.seperatePanel_headText = new Nova.Control.Panel.SeperatePanel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.pBox_help = new System.Windows.Forms.PictureBox();
            this.pBox_close = new System.Windows.Forms.PictureBox();
            this.label_imagequalityEngine = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.groupBox_ComInfo.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel_Ver3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.strengthUpDown)).BeginInit();
            this.groupBox_ColorMar3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textBox_TargetColorTemp3)).BeginInit();
            this.panel_Ver2.SuspendLayout();
            this.groupBox_ColorMar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textBox_TargetColorTemp)).BeginInit();
            this.panel_Ver1.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pBox_help)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pBox_close)).BeginInit();
            this.SuspendLayout();
            // 
            // crystalButton_start
            // 
            this.crystalButton_start.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.crystalButton_start.AutoEllipsis = true;
            this.crystalButton_start.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(56)))));
            this.crystalButton_start.BottonActivatedColor = System.Drawing.Color.LimeGreen;
            this.crystalButton_start.ButtonBusyBorderColor = System.Drawing.Color.DimGray;
            this.crystalButton_start.ButtonClickColor = System.Drawing.Color.Green;
            this.crystalButton_start.ButtonCornorRadius = 5;
            this.crystalButton_start.ButtonFreeBorderColor = System.Drawing.Color.DimGray;
            this.crystalButton_start.ButtonSelectedColor = System.Drawing.Color.LimeGreen;
            this.crystalButton_start.Enabled = false;
            this.crystalButton_start.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.crystalButton_start.FlatAppearance.BorderSize = 0;
            this.crystalButton_start.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.crystalButton_start.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.crystalButton_start.ForeColor = System.Drawing.Color.Black;
            this.crystalButton_start.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.crystalButton_start.IsButtonFoucs = false;
            this.crystalButton_start.Location = new System.Drawing.Point(136, 439);
            this.crystalButton_start.Name = "crystalButton_start";
            this.crystalButton_start.Size = new System.Drawing.Size(87, 30);
            this.crystalButton_start.TabIndex = 16;
            this.crystalButton_start.Text = "校准";
            this.crystalButton_start.Transparency = 50;
            this.crystalButton_start.UseVisualStyleBackColor = false;
            this.crystalButton_start.Click += new System.EventHandler(this.crystalButton_start_Click);
            // 
            // label_serport
            // 
            this.label_serport.AutoEllipsis = true;
            this.label_serport.ForeColor = System.Drawing.Color.White;
            this.label_serport.Location = new System.Drawing.Point(17, 50);
            this.label_serport.Name = "label_serport";
            this.label_serport.Size = new System.Drawing.Size(65, 12);
            this.label_serport.TabIndex = 18;
            this.label_serport.Text = "通讯口：";
            // 
            // comboBox_SerilPort
            // 
            this.comboBox_SerilPort.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(56)))));
            this.comboBox_SerilPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_SerilPort.ForeColor = System.Drawing.Color.White;
            this.comboBox_SerilPort.FormattingEnabled = true;
            this.comboBox_SerilPort.Location = new System.Drawing.Point(127, 47);
            this.comboBox_SerilPort.Name = "comboBox_SerilPort";
            this.comboBox_SerilPort.Size = new System.Drawing.Size(171, 20);
            this.comboBox_SerilPort.TabIndex = 21;
            this.comboBox_SerilPort.SelectedIndexChanged += new System.EventHandler(this.comboBox_SerilPort_SelectedIndexChanged);
            // 
            // comboBox_screenList
            // 
            this.comboBox_screenList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_screenList.FormattingEnabled = true;
            this.comboBox_screenList.Location = new System.Drawing.Point(127, 94);
            this.comboBox_screenList.Name = "comboBox_screenList";
            this.comboBox_screenList.Size = new System.Drawing.Size(171, 20);
            this.comboBox_screenList.TabIndex = 26;
            this.comboBox_screenList.SelectedIndexChanged += new System.EventHandler(this.comboBox_screenList_SelectedIndexChanged);
            // 
            // label_Screenlist
            // 
            this.label_Screenlist.AutoEllipsis = true;
            this.label_Screenlist.ForeColor = System.Drawing.Color.White;
            this.label_Screenlist.Location = new System.Drawing.Point(17, 97);
            this.label_Screenlist.Name = "label_Screenlist";
            this.label_Screenlist.Size = new System.Drawing.Size(65, 12);
            this.label_Screenlist.TabIndex = 25;
            this.label_Screenlist.Text = "显示屏：";
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new System.Drawing.Point(12, 40);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.splitContainer2);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.panel_Ver3);
            this.splitContainer1.Panel2.Controls.Add(this.panel_Ver2);
            this.splitContainer1.Panel2.Controls.Add(this.panel_Ver1);
            this.splitContainer1.Panel2.Controls.Add(this.seperatePanel_correction);
            this.splitContainer1.Panel2.Controls.Add(this.seperatePanel_enabel);
            this.splitContainer1.Panel2.Controls.Add(this.seperatePanel_headText);
            this.splitContainer1.Panel2.Controls.Add(this.comboBox_screenList);
            this.splitContainer1.Panel2.Controls.Add(this.crystalButton_start);
            this.splitContainer1.Panel2.Controls.Add(this.label_serport);
            this.splitContainer1.Panel2.Controls.Add(this.label_Screenlist);
            this.splitContainer1.Panel2.Controls.Add(this.comboBox_SerilPort);
            this.splitContainer1.Size = new System.Drawing.Size(839, 489);
            this.splitContainer1.SplitterDistance = 405;
            this.splitContainer1.TabIndex = 27;
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.IsSplitterFixed = true;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.colorGamutColorAdjust);
            this.splitContainer2.Panel1.Controls.Add(this.groupBox_ComInfo);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.panel_draw);
            this.splitContainer2.Size = new System.Drawing.Size(405, 489);
            this.splitContainer2.SplitterDistance = 400;
            this.splitContainer2.TabIndex = 0;
            // 
            // colorGamutColorAdjust
            // 
            this.colorGamutColorAdjust.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.colorGamutColorAdjust.BigCircle = 12F;
            this.colorGamutColorAdjust.ChromaDistributionFiltrate = 2F;
            this.colorGamutColorAdjust.CommonColorT = new int[0];
            this.colorGamutColorAdjust.DragType = Nova.Control.ColorGamut.ColorGamut.ControlDragType.Wave;
            this.colorGamutColorAdjust.IsDrawBlackBodyLine = true;
            this.colorGamutColorAdjust.IsDrawColorTempertureValue = true;
            this.colorGamutColorAdjust.IsDrawRectCoordinateSystem = true;
            this.colorGamutColorAdjust.IsDrawWavelength = true;
            this.colorGamutColorAdjust.IsMouseOper = true;
            this.colorGamutColorAdjust.IsMoveWhite = false;
            this.colorGamutColorAdjust.ListLxy = null;
            this.colorGamutColorAdjust.Location = new System.Drawing.Point(0, 0);
            this.colorGamutColorAdjust.MagnificationTimes = 1F;
            this.colorGamutColorAdjust.MaxMultiple = 1F;
            this.colorGamutColorAdjust.MixMultiple = 0.5F;
            this.colorGamutColorAdjust.MouserHoverColor = System.Drawing.Color.White;
            this.colorGamutColorAdjust.MultiplyingPower = 0.1F;
            this.colorGamutColorAdjust.Name = "colorGamut_colorAdjustStr";
            this.colorGamutColorAdjust.SetFunctionKey = Nova.Control.ColorGamut.ColorGamut.FunctionKeyShortcuts.None;
            this.colorGamutColorAdjust.Size = new System.Drawing.Size(405, 388);
            this.colorGamutColorAdjust.SmallCircle = 6F;
            this.colorGamutColorAdjust.TabIndex = 12;
            this.colorGamutColorAdjust.XIndex = 0;
            this.colorGamutColorAdjust.YIndex = 0;
            // 
            // groupBox_ComInfo
            // 
            this.groupBox_ComInfo.Controls.Add(this.listBox_communication);
            this.groupBox_ComInfo.Controls.Add(this.panel1);
            this.groupBox_ComInfo.Location = new System.Drawing.Point(-30, 99);
            this.groupBox_ComInfo.Name = "groupBox_ComInfo";
            this.groupBox_ComInfo.Size = new System.Drawing.Size(436, 0);
            this.groupBox_ComInfo.TabIndex = 3;
            this.groupBox_ComInfo.TabStop = false;
            this.groupBox_ComInfo.Text = "通信信息";
            // 
            // listBox_communication
            // 
            this.listBox_communication.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBox_communication.FormattingEnabled = true;
            this.listBox_communication.ItemHeight = 12;
            this.listBox_communication.Location = new System.Drawing.Point(3, 17);
            this.listBox_communication.Name = "listBox_communication";
            this.listBox_communication.Size = new System.Drawing.Size(430, 0);
            this.listBox_communication.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.crystalButton_saveLog);
            this.panel1.Controls.Add(this.crystalButton_clearLog);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(3, -23);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(430, 40);
            this.panel1.TabIndex = 0;
            // 
            // crystalButton_saveLog
            // 
            this.crystalButton_saveLog.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.crystalButton_saveLog.AutoEllipsis = true;
            this.crystalButton_saveLog.BackColor = System.Drawing.Color.DodgerBlue;
            this.crystalButton_saveLog.BottonActivatedColor = System.Drawing.Color.LimeGreen;
            this.crystalButton_saveLog.ButtonBusyBorderColor = System.Drawing.Color.DimGray;
            this.crystalButton_saveLog.ButtonClickColor = System.Drawing.Color.Green;
            this.crystalButton_saveLog.ButtonCornorRadius = 5;
            this.crystalButton_saveLog.ButtonFreeBorderColor = System.Drawing.Color.DimGray;
            this.crystalButton_saveLog.ButtonSelectedColor = System.Drawing.Color.LimeGreen;
            this.crystalButton_saveLog.ForeColor = System.Drawing.Color.Black;
            this.crystalButton_saveLog.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.crystalButton_saveLog.IsButtonFoucs = false;
            this.crystalButton_saveLog.Location = new System.Drawing.Point(-39, 6);
            this.crystalButton_saveLog.Name = "crystalButton_saveLog";
            this.crystalButton_saveLog.Size = new System.Drawing.Size(87, 28);
            this.crystalButton_saveLog.TabIndex = 0;
            this.crystalButton_saveLog.Text = "导出日志";
            this.crystalButton_saveLog.Transparency = 50;
            this.crystalButton_saveLog.UseVisualStyleBackColor = false;
            this.crystalButton_saveLog.Click += new System.EventHandler(this.crystalButton_saveLog_Click);
            // 
            // crystalButton_clearLog
            // 
            this.crystalButton_clearLog.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.crystalButton_clearLog.AutoEllipsis = true;
            this.crystalButton_clearLog.BackColor = System.Drawing.Color.DodgerBlue;
            this.crystalButton_clearLog.BottonActivatedColor = System.Drawing.Color.LimeGreen;
            this.crystalButton_clearLog.ButtonBusyBorderColor = System.Drawing.Color.DimGray;
            this.crystalButton_clearLog.ButtonClickColor = System.Drawing.Color.Green;
            this.crystalButton_clearLog.ButtonCornorRadius = 5;
            this.crystalButton_clearLog.ButtonFreeBorderColor = System.Drawing.Color.DimGray;
            this.crystalButton_clearLog.ButtonSelectedColor = System.Drawing.Color.LimeGreen;
            this.crystalButton_clearLog.ForeColor = System.Drawing.Color.Black;
            this.crystalButton_clearLog.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.crystalButton_clearLog.IsButtonFoucs = false;
            this.crystalButton_clearLog.Location = new System.Drawing.Point(54, 6);
            this.crystalButton_clearLog.Name = "crystalButton_clearLog";
            this.crystalButton_clearLog.Size = new System.Drawing.Size(87, 28);
            this.crystalButton_clearLog.TabIndex = 1;
            this.crystalButton_clearLog.Text = "清空";
            this.crystalButton_clearLog.Transparency = 50;
            this.crystalButton_clearLog.UseVisualStyleBackColor = false;
            this.crystalButton_clearLog.Click += new System.EventHandler(this.crystalButton_clearLog_Click);
            // 
            // panel_draw
            // 
            this.panel_draw.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_draw.Location = new System.Drawing.Point(0, 0);
            this.panel_draw.Name = "panel_draw";
            this.panel_draw.Size = new System.Drawing.Size(405, 85);
            this.panel_draw.TabIndex = 0;
            this.panel_draw.Paint += new System.Windows.Forms.PaintEventHandler(this.panel_draw_Paint);
            // 
            // panel_Ver3
            // 
            this.panel_Ver3.Controls.Add(this.gammaModeComboBox);
            this.panel_Ver3.Controls.Add(this.gammaLabel);
            this.panel_Ver3.Controls.Add(this.radiobutton_Close);
            this.panel_Ver3.Controls.Add(this.radiobutton_brightness);
            this.panel_Ver3.Controls.Add(this.radiobutton_chroma);
            this.panel_Ver3.Controls.Add(this.radiobutton_multiLayer);
            this.panel_Ver3.Controls.Add(this.strengthhScrollBar);
            this.panel_Ver3.Controls.Add(this.strengthUpDown);
            this.panel_Ver3.Controls.Add(this.strengthLabel);
            this.panel_Ver3.Controls.Add(this.correctLabel);
            this.panel_Ver3.Controls.Add(this.groupBox_ColorMar3);
            this.panel_Ver3.Controls.Add(this.button_ImageQualityEn3);
            this.panel_Ver3.Controls.Add(this.button_SuperGray3);
            this.panel_Ver3.Controls.Add(this.ImageQualityEn3label);
            this.panel_Ver3.Controls.Add(this.SuperGrayLable3);
            this.panel_Ver3.Location = new System.Drawing.Point(8, 166);
            this.panel_Ver3.Name = "panel_Ver3";
            this.panel_Ver3.Size = new System.Drawing.Size(391, 229);
            this.panel_Ver3.TabIndex = 42;
            this.panel_Ver3.Visible = false;
            // 
            // gammaModeComboBox
            // 
            this.gammaModeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.gammaModeComboBox.Enabled = false;
            this.gammaModeComboBox.FormattingEnabled = true;
            this.gammaModeComboBox.Location = new System.Drawing.Point(245, 99);
            this.gammaModeComboBox.Name = "gammaModeComboBox";
            this.gammaModeComboBox.Size = new System.Drawing.Size(108, 20);
            this.gammaModeComboBox.TabIndex = 50;
            this.gammaModeComboBox.SelectedIndexChanged += new System.EventHandler(this.gammaModeComboBox_SelectedIndexChanged);
            // 
            // gammaLabel
            // 
            this.gammaLabel.AutoEllipsis = true;
            this.gammaLabel.ForeColor = System.Drawing.Color.White;
            this.gammaLabel.Location = new System.Drawing.Point(159, 103);
            this.gammaLabel.Name = "gammaLabel";
            this.gammaLabel.Size = new System.Drawing.Size(80, 16);
            this.gammaLabel.TabIndex = 49;
            this.gammaLabel.Text = "显示模式：";
            // 
            // radiobutton_Close
            // 
            this.radiobutton_Close.AutoEllipsis = true;
            this.radiobutton_Close.Checked = true;
            this.radiobutton_Close.ForeColor = System.Drawing.Color.White;
            this.radiobutton_Close.Location = new System.Drawing.Point(328, 192);
            this.radiobutton_Close.Name = "radiobutton_Close";
            this.radiobutton_Close.Size = new System.Drawing.Size(58, 20);
            this.radiobutton_Close.TabIndex = 48;
            this.radiobutton_Close.TabStop = true;
            this.radiobutton_Close.Tag = "3";
            this.radiobutton_Close.Text = "关闭";
            this.radiobutton_Close.UseVisualStyleBackColor = true;
            this.radiobutton_Close.Click += new System.EventHandler(this.radiobutton_correct_Click);
            // 
            // radiobutton_brightness
            // 
            this.radiobutton_brightness.AutoEllipsis = true;
            this.radiobutton_brightness.ForeColor = System.Drawing.Color.White;
            this.radiobutton_brightness.Location = new System.Drawing.Point(244, 192);
            this.radiobutton_brightness.Name = "radiobutton_brightness";
            this.radiobutton_brightness.Size = new System.Drawing.Size(58, 20);
            this.radiobutton_brightness.TabIndex = 47;
            this.radiobutton_brightness.Tag = "2";
            this.radiobutton_brightness.Text = "亮度";
            this.radiobutton_brightness.UseVisualStyleBackColor = true;
            this.radiobutton_brightness.Click += new System.EventHandler(this.radiobutton_correct_Click);
            // 
            // radiobutton_chroma
            // 
            this.radiobutton_chroma.AutoEllipsis = true;
            this.radiobutton_chroma.ForeColor = System.Drawing.Color.White;
            this.radiobutton_chroma.Location = new System.Drawing.Point(160, 192);
            this.radiobutton_chroma.Name = "radiobutton_chroma";
            this.radiobutton_chroma.Size = new System.Drawing.Size(58, 20);
            this.radiobutton_chroma.TabIndex = 46;
            this.radiobutton_chroma.Tag = "1";
            this.radiobutton_chroma.Text = "色度";
            this.radiobutton_chroma.UseVisualStyleBackColor = true;
            this.radiobutton_chroma.Click += new System.EventHandler(this.radiobutton_correct_Click);
            // 
            // radiobutton_multiLayer
            // 
            this.radiobutton_multiLayer.AutoEllipsis = true;
            this.radiobutton_multiLayer.ForeColor = System.Drawing.Color.White;
            this.radiobutton_multiLayer.Location = new System.Drawing.Point(76, 192);
            this.radiobutton_multiLayer.Name = "radiobutton_multiLayer";
            this.radiobutton_multiLayer.Size = new System.Drawing.Size(65, 20);
            this.radiobutton_multiLayer.TabIndex = 45;
            this.radiobutton_multiLayer.Tag = "0";
            this.radiobutton_multiLayer.Text = "全灰阶";
            this.radiobutton_multiLayer.UseVisualStyleBackColor = true;
            this.radiobutton_multiLayer.Click += new System.EventHandler(this.radiobutton_correct_Click);
            // 
            // strengthhScrollBar
            // 
            this.strengthhScrollBar.LargeChange = 1;
            this.strengthhScrollBar.Location = new System.Drawing.Point(202, 137);
            this.strengthhScrollBar.Maximum = 16;
            this.strengthhScrollBar.Name = "strengthhScrollBar";
            this.strengthhScrollBar.Size = new System.Drawing.Size(131, 18);
            this.strengthhScrollBar.TabIndex = 44;
            this.strengthhScrollBar.TabStop = true;
            this.strengthhScrollBar.Value = 8;
            this.strengthhScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.strengthhScrollBar_Scroll);
            // 
            // strengthUpDown
            // 
            this.strengthUpDown.Location = new System.Drawing.Point(351, 137);
            this.strengthUpDown.Maximum = new decimal(new int[] {
            16,
            0,
            0,
            0});
            this.strengthUpDown.Name = "strengthUpDown";
            this.strengthUpDown.Size = new System.Drawing.Size(38, 21);
            this.strengthUpDown.TabIndex = 43;
            this.strengthUpDown.Value = new decimal(new int[] {
            8,
            0,
            0,
            0});
            this.strengthUpDown.ValueChanged += new System.EventHandler(this.strengthUpDown_ValueChanged);
            // 
            // strengthLabel
            // 
            this.strengthLabel.AutoEllipsis = true;
            this.strengthLabel.ForeColor = System.Drawing.Color.White;
            this.strengthLabel.Location = new System.Drawing.Point(153, 142);
            this.strengthLabel.Name = "strengthLabel";
            this.strengthLabel.Size = new System.Drawing.Size(49, 12);
            this.strengthLabel.TabIndex = 42;
            this.strengthLabel.Text = "强度：";
            this.strengthLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // correctLabel
            // 
            this.correctLabel.AutoEllipsis = true;
            this.correctLabel.ForeColor = System.Drawing.Color.White;
            this.correctLabel.Location = new System.Drawing.Point(18, 172);
            this.correctLabel.Name = "correctLabel";
            this.correctLabel.Size = new System.Drawing.Size(80, 16);
            this.correctLabel.TabIndex = 40;
            this.correctLabel.Text = "校正：";
            // 
            // groupBox_ColorMar3
            // 
            this.groupBox_ColorMar3.Controls.Add(this.trackBar_OrignalColorTemp3);
            this.groupBox_ColorMar3.Controls.Add(this.textBox_TargetColorTemp3);
            this.groupBox_ColorMar3.Controls.Add(this.label7);
            this.groupBox_ColorMar3.Controls.Add(this.ColorTemperature3label);
            this.groupBox_ColorMar3.Controls.Add(this.Gamut3label);
            this.groupBox_ColorMar3.Controls.Add(this.comboBox_colorManageType3);
            this.groupBox_ColorMar3.Enabled = false;
            this.groupBox_ColorMar3.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.groupBox_ColorMar3.Location = new System.Drawing.Point(16, 3);
            this.groupBox_ColorMar3.Name = "groupBox_ColorMar3";
            this.groupBox_ColorMar3.Size = new System.Drawing.Size(369, 90);
            this.groupBox_ColorMar3.TabIndex = 39;
            this.groupBox_ColorMar3.TabStop = false;
            this.groupBox_ColorMar3.Text = "色彩管理";
            // 
            // trackBar_OrignalColorTemp3
            // 
            this.trackBar_OrignalColorTemp3.LargeChange = 1;
            this.trackBar_OrignalColorTemp3.Location = new System.Drawing.Point(63, 58);
            this.trackBar_OrignalColorTemp3.Maximum = 15000;
            this.trackBar_OrignalColorTemp3.Minimum = 1700;
            this.trackBar_OrignalColorTemp3.Name = "trackBar_OrignalColorTemp3";
            this.trackBar_OrignalColorTemp3.Size = new System.Drawing.Size(183, 18);
            this.trackBar_OrignalColorTemp3.TabIndex = 36;
            this.trackBar_OrignalColorTemp3.TabStop = true;
            this.trackBar_OrignalColorTemp3.Value = 1700;
            this.trackBar_OrignalColorTemp3.Scroll += new System.Windows.Forms.ScrollEventHandler(this.trackBar_OrignalColorTemp3_Scroll);
            // 
            // textBox_TargetColorTemp3
            // 
            this.textBox_TargetColorTemp3.Location = new System.Drawing.Point(249, 56);
            this.textBox_TargetColorTemp3.Maximum = new decimal(new int[] {
            15000,
            0,
            0,
            0});
            this.textBox_TargetColorTemp3.Minimum = new decimal(new int[] {
            1700,
            0,
            0,
            0});
            this.textBox_TargetColorTemp3.Name = "textBox_TargetColorTemp3";
            this.textBox_TargetColorTemp3.Size = new System.Drawing.Size(53, 21);
            this.textBox_TargetColorTemp3.TabIndex = 35;
            this.textBox_TargetColorTemp3.Value = new decimal(new int[] {
            1700,
            0,
            0,
            0});
            this.textBox_TargetColorTemp3.ValueChanged += new System.EventHandler(this.textBox_TargetColorTemp3_ValueChanged);
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(306, 58);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(10, 19);
            this.label7.TabIndex = 33;
            this.label7.Text = "K";
            // 
            // ColorTemperature3label
            // 
            this.ColorTemperature3label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ColorTemperature3label.AutoEllipsis = true;
            this.ColorTemperature3label.ForeColor = System.Drawing.Color.White;
            this.ColorTemperature3label.Location = new System.Drawing.Point(5, 62);
            this.ColorTemperature3label.Name = "ColorTemperature3label";
            this.ColorTemperature3label.Size = new System.Drawing.Size(57, 12);
            this.ColorTemperature3label.TabIndex = 6;
            this.ColorTemperature3label.Text = "色温：";
            // 
            // Gamut3label
            // 
            this.Gamut3label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Gamut3label.AutoEllipsis = true;
            this.Gamut3label.ForeColor = System.Drawing.Color.White;
            this.Gamut3label.Location = new System.Drawing.Point(4, 26);
            this.Gamut3label.Name = "Gamut3label";
            this.Gamut3label.Size = new System.Drawing.Size(65, 12);
            this.Gamut3label.TabIndex = 5;
            this.Gamut3label.Text = "色域选择：";
            // 
            // comboBox_colorManageType3
            // 
            this.comboBox_colorManageType3.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.comboBox_colorManageType3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_colorManageType3.FormattingEnabled = true;
            this.comboBox_colorManageType3.Location = new System.Drawing.Point(88, 22);
            this.comboBox_colorManageType3.Name = "comboBox_colorManageType3";
            this.comboBox_colorManageType3.Size = new System.Drawing.Size(135, 20);
            this.comboBox_colorManageType3.TabIndex = 4;
            this.comboBox_colorManageType3.SelectedIndexChanged += new System.EventHandler(this.comboBox_colorManageType3_SelectedIndexChanged);
            // 
            // button_ImageQualityEn3
            // 
            this.button_ImageQualityEn3.BackgroundImage = global::ImagequalityEngine.Properties.Resources.btnclose;
            this.button_ImageQualityEn3.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.button_ImageQualityEn3.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.button_ImageQualityEn3.FlatAppearance.BorderSize = 0;
            this.button_ImageQualityEn3.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.button_ImageQualityEn3.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.button_ImageQualityEn3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_ImageQualityEn3.Location = new System.Drawing.Point(106, 137);
            this.button_ImageQualityEn3.Name = "button_ImageQualityEn3";
            this.button_ImageQualityEn3.Size = new System.Drawing.Size(38, 21);
            this.button_ImageQualityEn3.TabIndex = 38;
            this.button_ImageQualityEn3.UseVisualStyleBackColor = true;
            this.button_ImageQualityEn3.Click += new System.EventHandler(this.button_ImageQualityEn3_Click);
            // 
            // button_SuperGray3
            // 
            this.button_SuperGray3.BackgroundImage = global::ImagequalityEngine.Properties.Resources.btnclose;
            this.button_SuperGray3.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.button_SuperGray3.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.button_SuperGray3.FlatAppearance.BorderSize = 0;
            this.button_SuperGray3.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.button_SuperGray3.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.button_SuperGray3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_SuperGray3.Location = new System.Drawing.Point(108, 99);
            this.button_SuperGray3.Name = "button_SuperGray3";
            this.button_SuperGray3.Size = new System.Drawing.Size(38, 20);
            this.button_SuperGray3.TabIndex = 37;
            this.button_SuperGray3.UseVisualStyleBackColor = true;
            this.button_SuperGray3.Click += new System.EventHandler(this.button_SuperGray3_Click);
            // 
            // ImageQualityEn3label
            // 
            this.ImageQualityEn3label.AutoEllipsis = true;
            this.ImageQualityEn3label.ForeColor = System.Drawing.Color.White;
            this.ImageQualityEn3label.Location = new System.Drawing.Point(18, 142);
            this.ImageQualityEn3label.Name = "ImageQualityEn3label";
            this.ImageQualityEn3label.Size = new System.Drawing.Size(78, 16);
            this.ImageQualityEn3label.TabIndex = 36;
            this.ImageQualityEn3label.Text = "画质增强：";
            // 
            // SuperGrayLable3
            // 
            this.SuperGrayLable3.AutoEllipsis = true;
            this.SuperGrayLable3.ForeColor = System.Drawing.Color.White;
            this.SuperGrayLable3.Location = new System.Drawing.Point(18, 102);
            this.SuperGrayLable3.Name = "SuperGrayLable3";
            this.SuperGrayLable3.Size = new System.Drawing.Size(75, 16);
            this.SuperGrayLable3.TabIndex = 35;
            this.SuperGrayLable3.Text = "超级灰度：";
            // 
            // panel_Ver2
            // 
            this.panel_Ver2.Controls.Add(this.comboBox_GammaMode);
            this.panel_Ver2.Controls.Add(this.GammaModeLabel);
            this.panel_Ver2.Controls.Add(this.groupBox_ColorMar);
            this.panel_Ver2.Controls.Add(this.button_22bit2);
            this.panel_Ver2.Controls.Add(this.button_SGrayCoefficient2);
            this.panel_Ver2.Controls.Add(this.label_Xbit);
            this.panel_Ver2.Controls.Add(this.label_gary);
            this.panel_Ver2.Location = new System.Drawing.Point(1, 164);
            this.panel_Ver2.Name = "panel_Ver2";
            this.panel_Ver2.Size = new System.Drawing.Size(410, 236);
            this.panel_Ver2.TabIndex = 33;
            // 
            // comboBox_GammaMode
            // 
            this.comboBox_GammaMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_GammaMode.Enabled = false;
            this.comboBox_GammaMode.FormattingEnabled = true;
            this.comboBox_GammaMode.Location = new System.Drawing.Point(104, 169);
            this.comboBox_GammaMode.Name = "comboBox_GammaMode";
            this.comboBox_GammaMode.Size = new System.Drawing.Size(135, 20);
            this.comboBox_GammaMode.TabIndex = 41;
            this.comboBox_GammaMode.SelectedIndexChanged += new System.EventHandler(this.comboBox_GammaMode_SelectedIndexChanged);
            // 
            // GammaModeLabel
            // 
            this.GammaModeLabel.AutoEllipsis = true;
            this.GammaModeLabel.ForeColor = System.Drawing.Color.White;
            this.GammaModeLabel.Location = new System.Drawing.Point(18, 173);
            this.GammaModeLabel.Name = "GammaModeLabel";
            this.GammaModeLabel.Size = new System.Drawing.Size(80, 16);
            this.GammaModeLabel.TabIndex = 40;
            this.GammaModeLabel.Text = "显示模式：";
            // 
            // groupBox_ColorMar
            // 
            this.groupBox_ColorMar.Controls.Add(this.trackBar_OrignalColorTemp);
            this.groupBox_ColorMar.Controls.Add(this.textBox_TargetColorTemp);
            this.groupBox_ColorMar.Controls.Add(this.label2);
            this.groupBox_ColorMar.Controls.Add(this.label_Temp);
            this.groupBox_ColorMar.Controls.Add(this.label4);
            this.groupBox_ColorMar.Controls.Add(this.comboBox_colorManageType2);
            this.groupBox_ColorMar.Enabled = false;
            this.groupBox_ColorMar.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.groupBox_ColorMar.Location = new System.Drawing.Point(16, 3);
            this.groupBox_ColorMar.Name = "groupBox_ColorMar";
            this.groupBox_ColorMar.Size = new System.Drawing.Size(319, 90);
            this.groupBox_ColorMar.TabIndex = 39;
            this.groupBox_ColorMar.TabStop = false;
            this.groupBox_ColorMar.Text = "色彩管理";
            // 
            // trackBar_OrignalColorTemp
            // 
            this.trackBar_OrignalColorTemp.LargeChange = 1;
            this.trackBar_OrignalColorTemp.Location = new System.Drawing.Point(63, 58);
            this.trackBar_OrignalColorTemp.Maximum = 15000;
            this.trackBar_OrignalColorTemp.Minimum = 1700;
            this.trackBar_OrignalColorTemp.Name = "trackBar_OrignalColorTemp";
            this.trackBar_OrignalColorTemp.Size = new System.Drawing.Size(183, 18);
            this.trackBar_OrignalColorTemp.TabIndex = 36;
            this.trackBar_OrignalColorTemp.TabStop = true;
            this.trackBar_OrignalColorTemp.Value = 1700;
            this.trackBar_OrignalColorTemp.Scroll += new System.Windows.Forms.ScrollEventHandler(this.trackBar_OrignalColorTemp_Scroll);
            // 
            // textBox_TargetColorTemp
            // 
            this.textBox_TargetColorTemp.Location = new System.Drawing.Point(249, 56);
            this.textBox_TargetColorTemp.Maximum = new decimal(new int[] {
            15000,
            0,
            0,
            0});
            this.textBox_TargetColorTemp.Minimum = new decimal(new int[] {
            1700,
            0,
            0,
            0});
            this.textBox_TargetColorTemp.Name = "textBox_TargetColorTemp";
            this.textBox_TargetColorTemp.Size = new System.Drawing.Size(53, 21);
            this.textBox_TargetColorTemp.TabIndex = 35;
            this.textBox_TargetColorTemp.Value = new decimal(new int[] {
            1700,
            0,
            0,
            0});
            this.textBox_TargetColorTemp.ValueChanged += new System.EventHandler(this.textBox_TargetColorTemp_TextChanged);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(306, 58);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(10, 19);
            this.label2.TabIndex = 33;
            this.label2.Text = "K";
            // 
            // label_Temp
            // 
            this.label_Temp.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label_Temp.AutoEllipsis = true;
            this.label_Temp.ForeColor = System.Drawing.Color.White;
            this.label_Temp.Location = new System.Drawing.Point(5, 62);
            this.label_Temp.Name = "label_Temp";
            this.label_Temp.Size = new System.Drawing.Size(57, 12);
            this.label_Temp.TabIndex = 6;
            this.label_Temp.Text = "色温：";
            // 
            // label4
            // 
            this.label4.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label4.AutoEllipsis = true;
            this.label4.ForeColor = System.Drawing.Color.White;
            this.label4.Location = new System.Drawing.Point(4, 26);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(65, 12);
            this.label4.TabIndex = 5;
            this.label4.Text = "色域选择：";
            // 
            // comboBox_colorManageType2
            // 
            this.comboBox_colorManageType2.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.comboBox_colorManageType2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_colorManageType2.FormattingEnabled = true;
            this.comboBox_colorManageType2.Location = new System.Drawing.Point(88, 22);
            this.comboBox_colorManageType2.Name = "comboBox_colorManageType2";
            this.comboBox_colorManageType2.Size = new System.Drawing.Size(135, 20);
            this.comboBox_colorManageType2.TabIndex = 4;
            this.comboBox_colorManageType2.SelectedIndexChanged += new System.EventHandler(this.comboBox_colorManageType2_SelectedIndexChanged);
            // 
            // button_22bit2
            // 
            this.button_22bit2.BackgroundImage = global::ImagequalityEngine.Properties.Resources.btnclose;
            this.button_22bit2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.button_22bit2.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.button_22bit2.FlatAppearance.BorderSize = 0;
            this.button_22bit2.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.button_22bit2.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.button_22bit2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_22bit2.Location = new System.Drawing.Point(110, 137);
            this.button_22bit2.Name = "button_22bit2";
            this.button_22bit2.Size = new System.Drawing.Size(38, 21);
            this.button_22bit2.TabIndex = 38;
            this.button_22bit2.UseVisualStyleBackColor = true;
            this.button_22bit2.Click += new System.EventHandler(this.button_22bit2_Click);
            // 
            // button_SGrayCoefficient2
            // 
            this.button_SGrayCoefficient2.BackgroundImage = global::ImagequalityEngine.Properties.Resources.btnclose;
            this.button_SGrayCoefficient2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.button_SGrayCoefficient2.Enabled = false;
            this.button_SGrayCoefficient2.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.button_SGrayCoefficient2.FlatAppearance.BorderSize = 0;
            this.button_SGrayCoefficient2.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.button_SGrayCoefficient2.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.button_SGrayCoefficient2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_SGrayCoefficient2.Location = new System.Drawing.Point(110, 99);
            this.button_SGrayCoefficient2.Name = "button_SGrayCoefficient2";
            this.button_SGrayCoefficient2.Size = new System.Drawing.Size(38, 20);
            this.button_SGrayCoefficient2.TabIndex = 37;
            this.button_SGrayCoefficient2.UseVisualStyleBackColor = true;
            this.button_SGrayCoefficient2.Click += new System.EventHandler(this.button_SGrayCoefficient2_Click);
            // 
            // label_Xbit
            // 
            this.label_Xbit.AutoEllipsis = true;
            this.label_Xbit.ForeColor = System.Drawing.Color.White;
            this.label_Xbit.Location = new System.Drawing.Point(20, 142);
            this.label_Xbit.Name = "label_Xbit";
            this.label_Xbit.Size = new System.Drawing.Size(80, 16);
            this.label_Xbit.TabIndex = 36;
            this.label_Xbit.Text = "22bit+：";
            // 
            // label_gary
            // 
            this.label_gary.AutoEllipsis = true;
            this.label_gary.ForeColor = System.Drawing.Color.White;
            this.label_gary.Location = new System.Drawing.Point(18, 102);
            this.label_gary.Name = "label_gary";
            this.label_gary.Size = new System.Drawing.Size(80, 16);
            this.label_gary.TabIndex = 35;
            this.label_gary.Text = "精细灰度：";
            // 
            // panel_Ver1
            // 
            this.panel_Ver1.Controls.Add(this.label_GrayCoefficient);
            this.panel_Ver1.Controls.Add(this.comboBox_colorManageType);
            this.panel_Ver1.Controls.Add(this.label_Color);
            this.panel_Ver1.Controls.Add(this.button_22bit);
            this.panel_Ver1.Controls.Add(this.label_22bit);
            this.panel_Ver1.Controls.Add(this.button_SGrayCoefficient);
            this.panel_Ver1.Location = new System.Drawing.Point(9, 167);
            this.panel_Ver1.Name = "panel_Ver1";
            this.panel_Ver1.Size = new System.Drawing.Size(391, 236);
            this.panel_Ver1.TabIndex = 32;
            // 
            // label_GrayCoefficient
            // 
            this.label_GrayCoefficient.AutoEllipsis = true;
            this.label_GrayCoefficient.ForeColor = System.Drawing.Color.White;
            this.label_GrayCoefficient.Location = new System.Drawing.Point(14, 88);
            this.label_GrayCoefficient.Name = "label_GrayCoefficient";
            this.label_GrayCoefficient.Size = new System.Drawing.Size(80, 16);
            this.label_GrayCoefficient.TabIndex = 26;
            this.label_GrayCoefficient.Text = "精细灰度：";
            // 
            // comboBox_colorManageType
            // 
            this.comboBox_colorManageType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_colorManageType.Enabled = false;
            this.comboBox_colorManageType.FormattingEnabled = true;
            this.comboBox_colorManageType.Location = new System.Drawing.Point(85, 29);
            this.comboBox_colorManageType.Name = "comboBox_colorManageType";
            this.comboBox_colorManageType.Size = new System.Drawing.Size(121, 20);
            this.comboBox_colorManageType.TabIndex = 4;
            this.comboBox_colorManageType.SelectedIndexChanged += new System.EventHandler(this.comboBox_colorManageType_SelectedIndexChanged);
            // 
            // label_Color
            // 
            this.label_Color.AutoEllipsis = true;
            this.label_Color.ForeColor = System.Drawing.Color.White;
            this.label_Color.Location = new System.Drawing.Point(14, 33);
            this.label_Color.Name = "label_Color";
            this.label_Color.Size = new System.Drawing.Size(65, 12);
            this.label_Color.TabIndex = 5;
            this.label_Color.Text = "色域选择：";
            // 
            // button_22bit
            // 
            this.button_22bit.BackgroundImage = global::ImagequalityEngine.Properties.Resources.btnclose;
            this.button_22bit.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.button_22bit.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.button_22bit.FlatAppearance.BorderSize = 0;
            this.button_22bit.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.button_22bit.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.button_22bit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_22bit.Location = new System.Drawing.Point(100, 123);
            this.button_22bit.Name = "button_22bit";
            this.button_22bit.Size = new System.Drawing.Size(38, 20);
            this.button_22bit.TabIndex = 29;
            this.button_22bit.UseVisualStyleBackColor = true;
            this.button_22bit.Click += new System.EventHandler(this.button_22bit_Click);
            // 
            // label_22bit
            // 
            this.label_22bit.AutoEllipsis = true;
            this.label_22bit.ForeColor = System.Drawing.Color.White;
            this.label_22bit.Location = new System.Drawing.Point(16, 128);
            this.label_22bit.Name = "label_22bit";
            this.label_22bit.Size = new System.Drawing.Size(80, 16);
            this.label_22bit.TabIndex = 27;
            this.label_22bit.Text = "22bit+：";
            // 
            // button_SGrayCoefficient
            // 
            this.button_SGrayCoefficient.BackgroundImage = global::ImagequalityEngine.Properties.Resources.btnclose;
            this.button_SGrayCoefficient.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.button_SGrayCoefficient.Enabled = false;
            this.button_SGrayCoefficient.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.button_SGrayCoefficient.FlatAppearance.BorderSize = 0;
            this.button_SGrayCoefficient.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.button_SGrayCoefficient.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.button_SGrayCoefficient.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_SGrayCoefficient.Location = new System.Drawing.Point(100, 85);
            this.button_SGrayCoefficient.Name = "button_SGrayCoefficient";
            this.button_SGrayCoefficient.Size = new System.Drawing.Size(38, 20);
            this.button_SGrayCoefficient.TabIndex = 28;
            this.button_SGrayCoefficient.UseVisualStyleBackColor = true;
            this.button_SGrayCoefficient.Click += new System.EventHandler(this.button_SGrayCoefficient_Click);
            // 
            // seperatePanel_correction
            // 
            this.seperatePanel_correction.BackColor = System.Drawing.Color.Transparent;
            this.seperatePanel_correction.ColorGradualType = Nova.Control.Panel.GradualColorPanel.GradualType.TopToBottom;
            this.seperatePanel_correction.ForeColor = System.Drawing.Color.White;
            this.seperatePanel_correction.GradualStartColor = System.Drawing.Color.Blue;
            this.seperatePanel_correction.GradualStopColor = System.Drawing.Color.LightBlue;
            this.seperatePanel_correction.Location = new System.Drawing.Point(9, 414);
            this.seperatePanel_correction.Name = "seperatePanel_correction";
            this.seperatePanel_correction.SeperateLineHeight = 2;
            this.seperatePanel_correction.Size = new System.Drawing.Size(407, 19);
            this.seperatePanel_correction.TabIndex = 31;
            this.seperatePanel_correction.Text = "显示屏校准";
            // 
            // seperatePanel_enabel
            // 
            this.seperatePanel_enabel.BackColor = System.Drawing.Color.Transparent;
            this.seperatePanel_enabel.ColorGradualType = Nova.Control.Panel.GradualColorPanel.GradualType.TopToBottom;
            this.seperatePanel_enabel.ForeColor = System.Drawing.Color.White;
            this.seperatePanel_enabel.GradualStartColor = System.Drawing.Color.Blue;
            this.seperatePanel_enabel.GradualStopColor = System.Drawing.Color.LightBlue;
            this.seperatePanel_enabel.Location = new System.Drawing.Point(3, 142);
            this.seperatePanel_enabel.Name = "seperatePanel_enabel";
            this.seperatePanel_enabel.SeperateLineHeight = 2;
            this.seperatePanel_enabel.Size = new System.Drawing.Size(413, 19);
            this.seperatePanel_enabel.TabIndex = 30;
            this.seperatePanel_enabel.Text = "画质开关";
            // 
            // seperatePanel_headText
            // 
            this.seperatePanel_headText.BackColor = System.Drawing.Color.Transparent;
            this.seperatePanel_headText.ColorGradualType = Nova.Control.Panel.GradualColorPanel.GradualType.TopToBottom;
            this.seperatePanel_headText.ForeColor = System.Drawing.Color.White;
            this.seperatePanel_headText.GradualStartColor = System.Drawing.Color.Blue;
            this.seperatePanel_headText.GradualStopColor = System.Drawing.Color.LightBlue;
            this.seperatePanel_headText.Location = new System.Drawing.Point(3, 14);
            this.seperatePanel_headText.Name = "seperatePanel_headText";
            this.seperatePanel_headText.SeperateLineHeight = 2;
            this.seperatePanel_headText.Size = new System.Drawing.Size(413, 19);
            this.seperatePanel_headText.TabIndex = 27;
            this.seperatePanel_headText.Text = "显示屏";
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(30)))), ((int)(((byte)(36)))));
            this.panel2.Controls.Add(this.pBox_help);
            this.panel2.Controls.Add(this.pBox_close);
            this.panel2.Controls.Add(this.label_imagequalityEngine);
            this.panel2.ForeColor = System.Drawing.Color.White;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(865, 35);
            this.panel2.TabIndex = 28;
            this.panel2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panel2_MouseDown);
            // 
            // pBox_help
            // 
            this.pBox_help.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pBox_help.Image = global::ImagequalityEngine.Properties.Resources.tittlebar_icon_help_hover;
            this.pBox_help.InitialImage = global::ImagequalityEngine.Properties.Resources.tittlebar_icon_help_normal;
            this.pBox_help.Location = new System.Drawing.Point(777, 3);
            this.pBox_help.Name = "pBox_help";
            this.pBox_help.Size = new System.Drawing.Size(41, 32);
            this.pBox_help.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pBox_help.TabIndex = 28;
            this.pBox_help.TabStop = false;
            this.pBox_help.Click += new System.EventHandler(this.pBox_help_Click);
            this.pBox_help.MouseLeave += new System.EventHandler(this.pBox_help_MouseLeave);
            this.pBox_help.MouseHover += new System.EventHandler(this.pBox_help_MouseHover);
            // 
            // pBox_close
            // 
            this.pBox_close.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pBox_close.Image = global::ImagequalityEngine.Properties.Resources.tittlebar_icon_close_hover;
            this.pBox_close.Location = new System.Drawing.Point(824, 2);
            this.pBox_close.Name = "pBox_close";
            this.pBox_close.Size = new System.Drawing.Size(41, 32);
            this.pBox_close.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pBox_close.TabIndex = 27;
            this.pBox_close.TabStop = false;
            this.pBox_close.Click += new System.EventHandler(this.pictureBox1_Click);
            this.pBox_close.MouseLeave += new System.EventHandler(this.pBox_close_MouseLeave);
            this.pBox_close.MouseHover += new System.EventHandler(this.pBox_close_MouseHover);
            // 
            // label_imagequalityEngine
            // 
            this.label_imagequalityEngine.AutoEllipsis = true;
            this.label_imagequalityEngine.ForeColor = System.Drawing.Color.White;
            this.label_imagequalityEngine.Location = new System.Drawing.Point(12, 11);
            this.label_imagequalityEngine.Name = "label_imagequalityEngine";
            this.label_imagequalityEngine.Size = new System.Drawing.Size(101, 15);
            this.label_imagequalityEngine.TabIndex = 26;
            this.label_imagequalityEngine.Text = "画质引擎";
            this.label_imagequalityEngine.MouseDown += new System.Windows.Forms.MouseEventHandler(this.label_imagequalityEngine_MouseDown);
            // 
            // label3
            // 
            this.label3.AutoEllipsis = true;
            this.label3.ForeColor = System.Drawing.Color.White;
            this.label3.Location = new System.Drawing.Point(18, 173);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(80, 16);
            this.label3.TabIndex = 40;
            this.label3.Text = "显示模式：";
            // 
            // label6
            // 
            this.label6.AutoEllipsis = true;
            this.label6.ForeColor = System.Drawing.Color.White;
            this.label6.Location = new System.Drawing.Point(18, 102);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(80, 16);
            this.label6.TabIndex = 35;
            this.label6.Text = "精细灰度：";
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label1.AutoEllipsis = true;
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(5, 62);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(57, 12);
            this.label1.TabIndex = 6;
            this.label1.Text = "色温：";
            // 
            // ImagequalityEdit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(56)))));
            this.ClientSize = new System.Drawing.Size(862, 540);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.splitContainer1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ImagequalityEdit";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "画质引擎";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ImagequalityEdit_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ImagequalityEdit_FormClosed);
            this.Load += new System.EventHandler(this.ImagequalityEdit_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this.groupBox_ComInfo.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel_Ver3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.strengthUpDown)).EndInit();
            this.groupBox_ColorMar3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.textBox_TargetColorTemp3)).EndInit();
            this.panel_Ver2.ResumeLayout(false);
            this.groupBox_ColorMar.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.textBox_TargetColorTemp)).EndInit();
            this.panel_Ver1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pBox_help)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pBox_close)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
