namespace A
{
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    internal class IR : System.Windows.Forms.Form
    {
        public IR()
        {
            InitializeComponent();
        }

        //Form overrides dispose to clean up the component list.
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        //Required by the Windows Form Designer

        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IR));
            this.Panel1 = new System.Windows.Forms.Panel();
            this.Support = new System.Windows.Forms.PictureBox();
            this.OscillatorsLink = new System.Windows.Forms.LinkLabel();
            this.Panel2 = new System.Windows.Forms.Panel();
            this.Ll_I2cSearch = new System.Windows.Forms.LinkLabel();
            this.lbl_SerialNum = new System.Windows.Forms.Label();
            this.nudI2CAddr = new System.Windows.Forms.NumericUpDown();
            this.cmBx_SerialNum = new System.Windows.Forms.ComboBox();
            this.lbl_I2cAddr = new System.Windows.Forms.Label();
            this.MenuStrip1 = new System.Windows.Forms.MenuStrip();
            this.mnuFile = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSaveFile = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuExit = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuHelpOption = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuReadFirmwareVersion = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.SaveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.SearchI2CWorker = new System.ComponentModel.BackgroundWorker();
            this.StatusStrip1 = new System.Windows.Forms.StatusStrip();
            this.tsConnected = new System.Windows.Forms.ToolStripStatusLabel();
            this.sbpStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.Panel3 = new System.Windows.Forms.Panel();
            this.gbxColFormat = new System.Windows.Forms.GroupBox();
            this.rbDecimal = new System.Windows.Forms.RadioButton();
            this.rbHex = new System.Windows.Forms.RadioButton();
            this.btnReadAll = new System.Windows.Forms.Button();
            this.dgMap = new System.Windows.Forms.DataGrid();
            this.Panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.Support).BeginInit();
            this.Panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.nudI2CAddr).BeginInit();
            this.MenuStrip1.SuspendLayout();
            this.StatusStrip1.SuspendLayout();
            this.Panel3.SuspendLayout();
            this.gbxColFormat.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.dgMap).BeginInit();
            this.SuspendLayout();
            //
            //Panel1
            //
            this.Panel1.BackgroundImage = A.ViewerImages.header3;
            this.Panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Panel1.Controls.Add(this.Support);
            this.Panel1.Controls.Add(this.OscillatorsLink);
            this.Panel1.Location = new System.Drawing.Point(2, 33);
            this.Panel1.Name = "Panel1";
            this.Panel1.Size = new System.Drawing.Size(1024, 98);
            this.Panel1.TabIndex = 0;
            //
            //Support
            //
            this.Support.Cursor = System.Windows.Forms.Cursors.Hand;
            this.Support.Image = (System.Drawing.Image)resources.GetObject("Support.Image");
            this.Support.Location = new System.Drawing.Point(966, 11);
            this.Support.Margin = new System.Windows.Forms.Padding(4);
            this.Support.Name = "Support";
            this.Support.Size = new System.Drawing.Size(38, 33);
            this.Support.TabIndex = 42;
            this.Support.TabStop = false;
            //
            //OscillatorsLink
            //
            this.OscillatorsLink.ActiveLinkColor = System.Drawing.Color.Blue;
            this.OscillatorsLink.AutoSize = true;
            this.OscillatorsLink.BackColor = System.Drawing.Color.Transparent;
            this.OscillatorsLink.Font = new System.Drawing.Font("Arial", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.OscillatorsLink.LinkColor = System.Drawing.Color.Black;
            this.OscillatorsLink.Location = new System.Drawing.Point(800, 67);
            this.OscillatorsLink.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.OscillatorsLink.Name = "OscillatorsLink";
            this.OscillatorsLink.Size = new System.Drawing.Size(211, 20);
            this.OscillatorsLink.TabIndex = 41;
            this.OscillatorsLink.TabStop = true;
            this.OscillatorsLink.Text = "customer.support@oscillator-vendor.example";
            this.OscillatorsLink.VisitedLinkColor = System.Drawing.Color.Black;
            //
            //Panel2
            //
            this.Panel2.BackColor = System.Drawing.Color.FromArgb((int)(((byte)(11))), (int)(((byte)(72))), (int)(((byte)(107))));
            this.Panel2.Controls.Add(this.Ll_I2cSearch);
            this.Panel2.Controls.Add(this.lbl_SerialNum);
            this.Panel2.Controls.Add(this.nudI2CAddr);
            this.Panel2.Controls.Add(this.cmBx_SerialNum);
            this.Panel2.Controls.Add(this.lbl_I2cAddr);
            this.Panel2.Location = new System.Drawing.Point(2, 134);
            this.Panel2.Name = "Panel2";
            this.Panel2.Size = new System.Drawing.Size(172, 442);
            this.Panel2.TabIndex = 2;
            //
            //Ll_I2cSearch
            //
            this.Ll_I2cSearch.ActiveLinkColor = System.Drawing.Color.White;
            this.Ll_I2cSearch.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.Ll_I2cSearch.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Ll_I2cSearch.ForeColor = System.Drawing.Color.White;
            this.Ll_I2cSearch.LinkColor = System.Drawing.Color.White;
            this.Ll_I2cSearch.Location = new System.Drawing.Point(10, 302);
            this.Ll_I2cSearch.Name = "Ll_I2cSearch";
            this.Ll_I2cSearch.Size = new System.Drawing.Size(149, 55);
            this.Ll_I2cSearch.TabIndex = 55;
            this.Ll_I2cSearch.TabStop = true;
            this.Ll_I2cSearch.Text = "Click here to search the Device\'s I2C by clicking the h";
            this.Ll_I2cSearch.TextAlign = System.Drawing.ContentAlignment.TopRight;
            //
            //lbl_SerialNum
            //
            this.lbl_SerialNum.BackColor = System.Drawing.Color.FromArgb((int)(((byte)(11))), (int)(((byte)(72))), (int)(((byte)(107))));
            this.lbl_SerialNum.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2f, System.Drawing.FontStyle.Bold);
            this.lbl_SerialNum.ForeColor = System.Drawing.Color.White;
            this.lbl_SerialNum.Location = new System.Drawing.Point(7, 165);
            this.lbl_SerialNum.Name = "lbl_SerialNum";
            this.lbl_SerialNum.Size = new System.Drawing.Size(166, 28);
            this.lbl_SerialNum.TabIndex = 54;
            this.lbl_SerialNum.Text = "Serial Number";
            this.lbl_SerialNum.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            //nudI2CAddr
            //
            this.nudI2CAddr.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.nudI2CAddr.Hexadecimal = true;
            this.nudI2CAddr.Location = new System.Drawing.Point(32, 269);
            this.nudI2CAddr.Maximum = new decimal(new int[] { 127, 0, 0, 0 });
            this.nudI2CAddr.Name = "nudI2CAddr";
            this.nudI2CAddr.Size = new System.Drawing.Size(93, 30);
            this.nudI2CAddr.TabIndex = 58;
            this.nudI2CAddr.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.nudI2CAddr.Value = new decimal(new int[] { 85, 0, 0, 0 });
            //
            //cmBx_SerialNum
            //
            this.cmBx_SerialNum.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmBx_SerialNum.Font = new System.Drawing.Font("Arial", 8.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmBx_SerialNum.Location = new System.Drawing.Point(8, 197);
            this.cmBx_SerialNum.Margin = new System.Windows.Forms.Padding(4);
            this.cmBx_SerialNum.Name = "cmBx_SerialNum";
            this.cmBx_SerialNum.Size = new System.Drawing.Size(159, 25);
            this.cmBx_SerialNum.TabIndex = 56;
            //
            //lbl_I2cAddr
            //
            this.lbl_I2cAddr.BackColor = System.Drawing.Color.FromArgb((int)(((byte)(11))), (int)(((byte)(72))), (int)(((byte)(107))));
            this.lbl_I2cAddr.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2f, System.Drawing.FontStyle.Bold);
            this.lbl_I2cAddr.ForeColor = System.Drawing.Color.White;
            this.lbl_I2cAddr.Location = new System.Drawing.Point(28, 238);
            this.lbl_I2cAddr.Name = "lbl_I2cAddr";
            this.lbl_I2cAddr.Size = new System.Drawing.Size(106, 28);
            this.lbl_I2cAddr.TabIndex = 57;
            this.lbl_I2cAddr.Text = "I2C Address";
            this.lbl_I2cAddr.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            //MenuStrip1
            //
            this.MenuStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.MenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.mnuFile, this.mnuHelp });
            this.MenuStrip1.Location = new System.Drawing.Point(0, 0);
            this.MenuStrip1.Name = "MenuStrip1";
            this.MenuStrip1.Size = new System.Drawing.Size(1027, 28);
            this.MenuStrip1.TabIndex = 3;
            this.MenuStrip1.Text = "MenuStrip1";
            //
            //mnuFile
            //
            this.mnuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { this.mnuSaveFile, this.ToolStripSeparator1, this.mnuExit });
            this.mnuFile.Name = "mnuFile";
            this.mnuFile.Size = new System.Drawing.Size(44, 24);
            this.mnuFile.Text = "File";
            //
            //mnuSaveFile
            //
            this.mnuSaveFile.Name = "mnuSaveFile";
            this.mnuSaveFile.Size = new System.Drawing.Size(228, 24);
            this.mnuSaveFile.Text = "Save As";
            //
            //ToolStripSeparator1
            //
            this.ToolStripSeparator1.Name = "ToolStripSeparator1";
            this.ToolStripSeparator1.Size = new System.Drawing.Size(225, 6);
            //
            //mnuExit
            //
            this.mnuExit.Name = "mnuExit";
            this.mnuExit.Size = new System.Drawing.Size(228, 24);
            this.mnuExit.Text = "Exit";
            //
            //mnuHelp
            //
            this.mnuHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { this.mnuHelpOption, this.mnuReadFirmwareVersion, this.mnuAbout });
            this.mnuHelp.Name = "mnuHelp";
            this.mnuHelp.Size = new System.Drawing.Size(53, 24);
            this.mnuHelp.Text = "Help";
            //
            //mnuHelpOption
            //
            this.mnuHelpOption.Name = "mnuHelpOption";
            this.mnuHelpOption.Size = new System.Drawing.Size(260, 24);
            this.mnuHelpOption.Text = "Help";
            //
            //mnuReadFirmwareVersion
            //
            this.mnuReadFirmwareVersion.Name = "mnuReadFirmwareVersion";
            this.mnuReadFirmwareVersion.Size = new System.Drawing.Size(260, 24);
            this.mnuReadFirmwareVersion.Text = "Read Firmware Version";
            //
            //mnuAbout
            //
            this.mnuAbout.Name = "mnuAbout";
            this.mnuAbout.Size = new System.Drawing.Size(260, 24);
            this.mnuAbout.Text = "&About...";
            //
            //SaveFileDialog
            //
            this.SaveFileDialog.DefaultExt = "csv";
            this.SaveFileDialog.Filter = "csv files|*.csv|All files|*.*";
            this.SaveFileDialog.Title = "choose name file to save";
            //
            //StatusStrip1
            //
            this.StatusStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.StatusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.tsConnected, this.sbpStatus });
            this.StatusStrip1.Location = new System.Drawing.Point(0, 579);
            this.StatusStrip1.Name = "StatusStrip1";
            this.StatusStrip1.Size = new System.Drawing.Size(1027, 24);
            this.StatusStrip1.TabIndex = 6;
            this.StatusStrip1.Text = "StatusStrip1";
            //
            //tsConnected
            //
            this.tsConnected.AutoSize = false;
            this.tsConnected.Name = "tsConnected";
            this.tsConnected.Size = new System.Drawing.Size(180, 19);
            //
            //sbpStatus
            //
            this.sbpStatus.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left;
            this.sbpStatus.BorderStyle = System.Windows.Forms.Border3DStyle.Etched;
            this.sbpStatus.Name = "sbpStatus";
            this.sbpStatus.Size = new System.Drawing.Size(4, 19);
            //
            //Panel3
            //
            this.Panel3.Controls.Add(this.gbxColFormat);
            this.Panel3.Controls.Add(this.btnReadAll);
            this.Panel3.Controls.Add(this.dgMap);
            this.Panel3.Location = new System.Drawing.Point(180, 137);
            this.Panel3.Name = "Panel3";
            this.Panel3.Size = new System.Drawing.Size(846, 439);
            this.Panel3.TabIndex = 7;
            //
            //gbxColFormat
            //
            this.gbxColFormat.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.gbxColFormat.Controls.Add(this.rbDecimal);
            this.gbxColFormat.Controls.Add(this.rbHex);
            this.gbxColFormat.Font = new System.Drawing.Font("Microsoft Sans Serif", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.gbxColFormat.Location = new System.Drawing.Point(469, 336);
            this.gbxColFormat.Name = "gbxColFormat";
            this.gbxColFormat.Size = new System.Drawing.Size(136, 89);
            this.gbxColFormat.TabIndex = 21;
            this.gbxColFormat.TabStop = false;
            this.gbxColFormat.Text = "Column Format";
            //
            //rbDecimal
            //
            this.rbDecimal.Location = new System.Drawing.Point(10, 28);
            this.rbDecimal.Name = "rbDecimal";
            this.rbDecimal.Size = new System.Drawing.Size(104, 26);
            this.rbDecimal.TabIndex = 12;
            this.rbDecimal.Text = "Decimal";
            //
            //rbHex
            //
            this.rbHex.Checked = true;
            this.rbHex.Location = new System.Drawing.Point(10, 53);
            this.rbHex.Name = "rbHex";
            this.rbHex.Size = new System.Drawing.Size(61, 26);
            this.rbHex.TabIndex = 13;
            this.rbHex.TabStop = true;
            this.rbHex.Text = "Hex";
            //
            //btnReadAll
            //
            this.btnReadAll.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnReadAll.Font = new System.Drawing.Font("Microsoft Sans Serif", 9f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnReadAll.Location = new System.Drawing.Point(627, 363);
            this.btnReadAll.Name = "btnReadAll";
            this.btnReadAll.Size = new System.Drawing.Size(164, 36);
            this.btnReadAll.TabIndex = 20;
            this.btnReadAll.Text = "Read All";
            //
            //dgMap
            //
            this.dgMap.AllowSorting = false;
            this.dgMap.AlternatingBackColor = System.Drawing.SystemColors.Info;
            this.dgMap.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.dgMap.BackgroundColor = System.Drawing.SystemColors.ControlLightLight;
            this.dgMap.CaptionVisible = false;
            this.dgMap.DataMember = "";
            this.dgMap.Font = new System.Drawing.Font("Microsoft Sans Serif", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dgMap.HeaderFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dgMap.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dgMap.Location = new System.Drawing.Point(5, 6);
            this.dgMap.Name = "dgMap";
            this.dgMap.PreferredColumnWidth = 35;
            this.dgMap.ReadOnly = true;
            this.dgMap.RowHeadersVisible = false;
            this.dgMap.RowHeaderWidth = 15;
            this.dgMap.Size = new System.Drawing.Size(838, 321);
            this.dgMap.TabIndex = 19;
            //
            //IR
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(8.0f, 16.0f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1027, 603);
            this.Controls.Add(this.Panel3);
            this.Controls.Add(this.StatusStrip1);
            this.Controls.Add(this.Panel2);
            this.Controls.Add(this.Panel1);
            this.Controls.Add(this.MenuStrip1);
            this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            this.MainMenuStrip = this.MenuStrip1;
            this.Name = "IR";
            this.Text = "Evvador Si3523x-30/31/32 Inspection Release Viewer - VF8";
            this.Panel1.ResumeLayout(false);
            this.Panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this.Support).EndInit();
            this.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this.nudI2CAddr).EndInit();
            this.MenuStrip1.ResumeLayout(false);
            this.MenuStrip1.PerformLayout();
            this.StatusStrip1.ResumeLayout(false);
            this.StatusStrip1.PerformLayout();
            this.Panel3.ResumeLayout(false);
            this.gbxColFormat.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this.dgMap).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.ComponentModel.IContainer components;
        private global::System.Windows.Forms.Panel _Panel1;

        internal virtual global::System.Windows.Forms.Panel Panel1
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _Panel1;
            }

            [System.Diagnostics.DebuggerNonUserCode(), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _Panel1 = value;
            }
        }
        private global::System.Windows.Forms.Panel _Panel2;

        internal virtual global::System.Windows.Forms.Panel Panel2
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _Panel2;
            }

            [System.Diagnostics.DebuggerNonUserCode(), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _Panel2 = value;
            }
        }
        private global::System.Windows.Forms.LinkLabel _Ll_I2cSearch;

        internal virtual global::System.Windows.Forms.LinkLabel Ll_I2cSearch
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _Ll_I2cSearch;
            }

            [System.Diagnostics.DebuggerNonUserCode(), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _Ll_I2cSearch = value;
            }
        }
        private global::System.Windows.Forms.Label _lbl_SerialNum;

        internal virtual global::System.Windows.Forms.Label lbl_SerialNum
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _lbl_SerialNum;
            }

            [System.Diagnostics.DebuggerNonUserCode(), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _lbl_SerialNum = value;
            }
        }
        private global::System.Windows.Forms.NumericUpDown _nudI2CAddr;

        internal virtual global::System.Windows.Forms.NumericUpDown nudI2CAddr
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _nudI2CAddr;
            }

            [System.Diagnostics.DebuggerNonUserCode(), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _nudI2CAddr = value;
            }
        }
        private global::System.Windows.Forms.ComboBox _cmBx_SerialNum;

        internal virtual global::System.Windows.Forms.ComboBox cmBx_SerialNum
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _cmBx_SerialNum;
            }

            [System.Diagnostics.DebuggerNonUserCode(), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _cmBx_SerialNum = value;
            }
        }
        private global::System.Windows.Forms.Label _lbl_I2cAddr;

        internal virtual global::System.Windows.Forms.Label lbl_I2cAddr
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _lbl_I2cAddr;
            }

            [System.Diagnostics.DebuggerNonUserCode(), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _lbl_I2cAddr = value;
            }
        }
        private global::System.Windows.Forms.MenuStrip _MenuStrip1;

        internal virtual global::System.Windows.Forms.MenuStrip MenuStrip1
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _MenuStrip1;
            }

            [System.Diagnostics.DebuggerNonUserCode(), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _MenuStrip1 = value;
            }
        }
        private global::System.Windows.Forms.ToolStripMenuItem _mnuFile;

        internal virtual global::System.Windows.Forms.ToolStripMenuItem mnuFile
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _mnuFile;
            }

            [System.Diagnostics.DebuggerNonUserCode(), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _mnuFile = value;
            }
        }
        private global::System.Windows.Forms.ToolStripMenuItem _mnuSaveFile;

        internal virtual global::System.Windows.Forms.ToolStripMenuItem mnuSaveFile
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _mnuSaveFile;
            }

            [System.Diagnostics.DebuggerNonUserCode(), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _mnuSaveFile = value;
            }
        }
        private global::System.Windows.Forms.ToolStripSeparator _ToolStripSeparator1;

        internal virtual global::System.Windows.Forms.ToolStripSeparator ToolStripSeparator1
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _ToolStripSeparator1;
            }

            [System.Diagnostics.DebuggerNonUserCode(), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _ToolStripSeparator1 = value;
            }
        }
        private global::System.Windows.Forms.ToolStripMenuItem _mnuExit;

        internal virtual global::System.Windows.Forms.ToolStripMenuItem mnuExit
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _mnuExit;
            }

            [System.Diagnostics.DebuggerNonUserCode(), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _mnuExit = value;
            }
        }
        private global::System.Windows.Forms.ToolStripMenuItem _mnuHelp;

        internal virtual global::System.Windows.Forms.ToolStripMenuItem mnuHelp
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _mnuHelp;
            }

            [System.Diagnostics.DebuggerNonUserCode(), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _mnuHelp = value;
            }
        }
        private global::System.Windows.Forms.ToolStripMenuItem _mnuHelpOption;

        internal virtual global::System.Windows.Forms.ToolStripMenuItem mnuHelpOption
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _mnuHelpOption;
            }

            [System.Diagnostics.DebuggerNonUserCode(), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _mnuHelpOption = value;
            }
        }
        private global::System.Windows.Forms.ToolStripMenuItem _mnuReadFirmwareVersion;

        internal virtual global::System.Windows.Forms.ToolStripMenuItem mnuReadFirmwareVersion
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _mnuReadFirmwareVersion;
            }

            [System.Diagnostics.DebuggerNonUserCode(), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _mnuReadFirmwareVersion = value;
            }
        }
        private global::System.Windows.Forms.ToolStripMenuItem _mnuAbout;

        internal virtual global::System.Windows.Forms.ToolStripMenuItem mnuAbout
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _mnuAbout;
            }

            [System.Diagnostics.DebuggerNonUserCode(), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _mnuAbout = value;
            }
        }
        private global::System.Windows.Forms.PictureBox _Support;

        internal virtual global::System.Windows.Forms.PictureBox Support
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _Support;
            }

            [System.Diagnostics.DebuggerNonUserCode(), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _Support = value;
            }
        }
        private global::System.Windows.Forms.LinkLabel _OscillatorsLink;

        internal virtual global::System.Windows.Forms.LinkLabel OscillatorsLink
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _OscillatorsLink;
            }

            [System.Diagnostics.DebuggerNonUserCode(), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _OscillatorsLink = value;
            }
        }
        private global::System.Windows.Forms.SaveFileDialog _SaveFileDialog;

        internal virtual global::System.Windows.Forms.SaveFileDialog SaveFileDialog
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _SaveFileDialog;
            }

            [System.Diagnostics.DebuggerNonUserCode(), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _SaveFileDialog = value;
            }
        }
        private global::System.ComponentModel.BackgroundWorker _SearchI2CWorker;

        internal virtual global::System.ComponentModel.BackgroundWorker SearchI2CWorker
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _SearchI2CWorker;
            }

            [System.Diagnostics.DebuggerNonUserCode(), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _SearchI2CWorker = value;
            }
        }
        private global::System.Windows.Forms.StatusStrip _StatusStrip1;

        internal virtual global::System.Windows.Forms.StatusStrip StatusStrip1
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _StatusStrip1;
            }

            [System.Diagnostics.DebuggerNonUserCode(), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _StatusStrip1 = value;
            }
        }
        private global::System.Windows.Forms.ToolStripStatusLabel _tsConnected;

        internal virtual global::System.Windows.Forms.ToolStripStatusLabel tsConnected
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _tsConnected;
            }

            [System.Diagnostics.DebuggerNonUserCode(), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _tsConnected = value;
            }
        }
        private global::System.Windows.Forms.ToolStripStatusLabel _sbpStatus;

        internal virtual global::System.Windows.Forms.ToolStripStatusLabel sbpStatus
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _sbpStatus;
            }

            [System.Diagnostics.DebuggerNonUserCode(), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _sbpStatus = value;
            }
        }
        private global::System.Windows.Forms.Panel _Panel3;

        internal virtual global::System.Windows.Forms.Panel Panel3
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _Panel3;
            }

            [System.Diagnostics.DebuggerNonUserCode(), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _Panel3 = value;
            }
        }
        private global::System.Windows.Forms.GroupBox _gbxColFormat;

        internal virtual global::System.Windows.Forms.GroupBox gbxColFormat
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _gbxColFormat;
            }

            [System.Diagnostics.DebuggerNonUserCode(), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _gbxColFormat = value;
            }
        }
        private global::System.Windows.Forms.RadioButton _rbDecimal;

        internal virtual global::System.Windows.Forms.RadioButton rbDecimal
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _rbDecimal;
            }

            [System.Diagnostics.DebuggerNonUserCode(), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _rbDecimal = value;
            }
        }
        private global::System.Windows.Forms.RadioButton _rbHex;

        internal virtual global::System.Windows.Forms.RadioButton rbHex
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _rbHex;
            }

            [System.Diagnostics.DebuggerNonUserCode(), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _rbHex = value;
            }
        }
        private global::System.Windows.Forms.Button _btnReadAll;

        internal virtual global::System.Windows.Forms.Button btnReadAll
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _btnReadAll;
            }

            [System.Diagnostics.DebuggerNonUserCode(), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _btnReadAll = value;
            }
        }
        private global::System.Windows.Forms.DataGrid _dgMap;

        internal virtual global::System.Windows.Forms.DataGrid dgMap
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _dgMap;
            }

            [System.Diagnostics.DebuggerNonUserCode(), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _dgMap = value;
            }
        }
    }
}
