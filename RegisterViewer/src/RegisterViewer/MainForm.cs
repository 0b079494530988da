/*
 * Reads a block of 256 device registers through a low-level control object, shows them in a grid
 * and can save them to a text file. Load builds a 16-row, 32-column table whose even columns hold
 * fixed addresses. A one-shot timer then opens the device dialog, which stores the serial number,
 * I2C address and a found flag in fields. The read command writes a page select, reads registers
 * 0..255 into RegisterData, and UpdateDataGrid writes them into the odd columns in the format the
 * radio buttons choose. The save command and both format handlers work from that same
 * RegisterData, and the device fields gate the read, save and firmware commands.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.IO;
using Com.ValmeRix.Timing.ProgOsc.MCUInterface;
using Com.ValmeRix.Timing.ProgOsc;
using DateAndTime = Microsoft.VisualBasic.DateAndTime;
using Interaction = Microsoft.VisualBasic.Interaction;
using Conversion = Microsoft.VisualBasic.Conversion;
using MsgBoxResult = Microsoft.VisualBasic.MsgBoxResult;
using MsgBoxStyle = Microsoft.VisualBasic.MsgBoxStyle;


namespace RegisterViewer
{
    /// <summary>
    /// The main window and the program's entry point. Every device access goes through a new
    /// LowLevelControl that is closed before the handler returns, so no connection stays open
    /// between commands.
    /// </summary>
    public class MainForm : System.Windows.Forms.Form
    {
        private IContainer components;

        /// <summary>
        /// Backing fields for the designer controls. They are read and written through the internal
        /// virtual properties that follow.
        /// </summary>
        private DataGrid _dgMap;
        private StatusBar _StatusBar;
        private StatusBarPanel _sbpStatus;
        private Button _btnReadAll;
        private RadioButton _rbDecimal;
        private RadioButton _rbHex;
        private RadioButton _rbSPI;
        private RadioButton _rbOneWire;
        private GroupBox _gbxCommMode;
        private StatusBarPanel _sbpAddrCol;
        private SaveFileDialog _SaveFileDialog;
        private GroupBox _gbxColFormat;
        private ToolTip _ToolTip;
        private MainMenu _MainMenu;
        private MenuItem _mnuHelp;
        private MenuItem _mnuHelpOption;
        private MenuItem _mnuAbout;
        private Panel _MainPanel;
        private MenuItem _mnuSaveFile;
        private MenuItem _MenuItem3;
        private MenuItem _mnuFindEVB;
        private System.Windows.Forms.Timer _LoadFormTimer;
        private MenuItem _mnuFile;
        private MenuItem _mnuReadFirmwareVersion;
        private Label _lblPageBits;
        private NumericUpDown _nudPageBits;
        private MenuItem _mnuExit;


        /// <summary>
        /// Result of the last read, where index i is register i. It stays null until the first
        /// read, so the format handlers have nothing to redraw before then. Its length is the only
        /// signal btnReadAll_Click uses to judge the read.
        /// </summary>
        private byte[] RegisterData;
        /// <summary>
        /// The table bound to dgMap. Its 16 rows and 32 columns are built once in MainForm_Load.
        /// Even columns keep their addresses, and odd columns are rewritten on each read or format
        /// change.
        /// </summary>
        private DataTable RegMap;

        /// <summary>
        /// Set once in MainForm_Load and used only to build the help file path.
        /// </summary>
        string RootPath;
        /// <summary>
        /// Set by FindWrapperBoard. It is empty until a device is chosen and again after the dialog
        /// is cancelled. Both the register read and the firmware query pass it to Open.
        /// </summary>
        string Serial;
        /// <summary>
        /// Taken from the device dialog on OK and passed to Open only by ReadAllRegisters.
        /// </summary>
        byte I2CAddress;
        /// <summary>
        /// True only after the device dialog last closed with OK. The read, save and firmware
        /// commands check it before touching the device.
        /// </summary>
        bool DeviceFound;

        /// <summary>
        /// Created in MainForm_Load and shown modally by FindWrapperBoard.
        /// </summary>
        frmOpenDevice f;


        static string PublicSerialNo;
        static byte PublicI2CAddress;
        static byte PageBits;
        static short MessageCode;




        /// <summary>
        /// MainForm_Load is attached here rather than in InitializeComponent. Load fires when the
        /// form is first shown, which is after every control has been created.
        /// </summary>
        public MainForm()
        {

            Load += MainForm_Load;
            Serial = "";
            // This call is required by the Windows Form Designer.
            InitializeComponent();

        }

        /// <summary>
        /// Windows Forms and its common dialogs need the UI thread to run in a single-threaded
        /// apartment.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            // Must run before any window is created, or the process would be scaled as
            // DPI-unaware.
            AppNative.NativeMethods.SetProcessDPIAware();
            // Runs the message loop until this form closes, which mnuExit_Click triggers by
            // calling Close.
            Application.Run(new MainForm());
        }

        /// <summary>
        /// Standard dispose pattern. The container is released only on an explicit Dispose, not
        /// from a finalizer, and the base form then disposes its window and child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if ((components != null))
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        internal virtual DataGrid dgMap
        {
            get
            {
                return _dgMap;
            }
            // MethodImplOptions.Synchronized makes each setter hold a lock on the form instance
            // while it runs, so two setter calls on the same form cannot interleave.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _dgMap = value;
            }
        }
        internal virtual StatusBar StatusBar
        {
            get
            {
                return _StatusBar;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _StatusBar = value;
            }
        }
        internal virtual StatusBarPanel sbpStatus
        {
            get
            {
                return _sbpStatus;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _sbpStatus = value;
            }
        }
        /// <summary>
        /// Assigning these properties moves the event handler from the old control to the new one.
        /// The assignments in InitializeComponent are what wire the events. A plain field
        /// assignment would leave the control without a handler.
        /// </summary>
        internal virtual Button btnReadAll
        {
            get
            {
                return _btnReadAll;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                // Unhooks the handler from the previous button before storing the new one, so a
                // replaced button no longer starts a read. Assigning null leaves no handler
                // attached.
                EventHandler value_Click = btnReadAll_Click;
                Button value_btnReadAll = _btnReadAll;
                if (value_btnReadAll != null)
                {
                    value_btnReadAll.Click -= value_Click;
                }
                _btnReadAll = value;
                value_btnReadAll = _btnReadAll;
                if (value_btnReadAll != null)
                {
                    value_btnReadAll.Click += value_Click;
                }
            }
        }
        internal virtual RadioButton rbDecimal
        {
            get
            {
                return _rbDecimal;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                // Same pattern as btnReadAll: the CheckedChanged handler follows whichever
                // RadioButton is currently assigned.
                EventHandler value_CheckedChanged = rbDecimal_CheckedChanged;
                RadioButton value_rbDecimal = _rbDecimal;
                if (value_rbDecimal != null)
                {
                    value_rbDecimal.CheckedChanged -= value_CheckedChanged;
                }
                _rbDecimal = value;
                value_rbDecimal = _rbDecimal;
                if (value_rbDecimal != null)
                {
                    value_rbDecimal.CheckedChanged += value_CheckedChanged;
                }
            }
        }
        internal virtual RadioButton rbHex
        {
            get
            {
                return _rbHex;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                // rbHex is wired to RadioButton2_CheckedChanged.
                EventHandler value_CheckedChanged = RadioButton2_CheckedChanged;
                RadioButton value_rbHex = _rbHex;
                if (value_rbHex != null)
                {
                    value_rbHex.CheckedChanged -= value_CheckedChanged;
                }
                _rbHex = value;
                value_rbHex = _rbHex;
                if (value_rbHex != null)
                {
                    value_rbHex.CheckedChanged += value_CheckedChanged;
                }
            }
        }
        internal virtual RadioButton rbSPI
        {
            get
            {
                return _rbSPI;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _rbSPI = value;
            }
        }
        internal virtual RadioButton rbOneWire
        {
            get
            {
                return _rbOneWire;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _rbOneWire = value;
            }
        }
        internal virtual GroupBox gbxCommMode
        {
            get
            {
                return _gbxCommMode;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _gbxCommMode = value;
            }
        }
        internal virtual StatusBarPanel sbpAddrCol
        {
            get
            {
                return _sbpAddrCol;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _sbpAddrCol = value;
            }
        }
        internal virtual SaveFileDialog SaveFileDialog
        {
            get
            {
                return _SaveFileDialog;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _SaveFileDialog = value;
            }
        }
        internal virtual GroupBox gbxColFormat
        {
            get
            {
                return _gbxColFormat;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _gbxColFormat = value;
            }
        }
        internal virtual ToolTip ToolTip
        {
            get
            {
                return _ToolTip;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _ToolTip = value;
            }
        }
        internal virtual MainMenu MainMenu
        {
            get
            {
                return _MainMenu;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _MainMenu = value;
            }
        }
        internal virtual MenuItem mnuHelp
        {
            get
            {
                return _mnuHelp;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _mnuHelp = value;
            }
        }
        internal virtual MenuItem mnuHelpOption
        {
            get
            {
                return _mnuHelpOption;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value_Click = mnuHelpOption_Click;
                MenuItem value_mnuHelpOption = _mnuHelpOption;
                if (value_mnuHelpOption != null)
                {
                    value_mnuHelpOption.Click -= value_Click;
                }
                _mnuHelpOption = value;
                value_mnuHelpOption = _mnuHelpOption;
                if (value_mnuHelpOption != null)
                {
                    value_mnuHelpOption.Click += value_Click;
                }
            }
        }
        internal virtual MenuItem mnuAbout
        {
            get
            {
                return _mnuAbout;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value_Click = mnuAbout_Click;
                MenuItem value_mnuAbout = _mnuAbout;
                if (value_mnuAbout != null)
                {
                    value_mnuAbout.Click -= value_Click;
                }
                _mnuAbout = value;
                value_mnuAbout = _mnuAbout;
                if (value_mnuAbout != null)
                {
                    value_mnuAbout.Click += value_Click;
                }
            }
        }
        internal virtual Panel MainPanel
        {
            get
            {
                return _MainPanel;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _MainPanel = value;
            }
        }
        internal virtual MenuItem mnuSaveFile
        {
            get
            {
                return _mnuSaveFile;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value_Click = mnuSaveFile_Click;
                MenuItem value_mnuSaveFile = _mnuSaveFile;
                if (value_mnuSaveFile != null)
                {
                    value_mnuSaveFile.Click -= value_Click;
                }
                _mnuSaveFile = value;
                value_mnuSaveFile = _mnuSaveFile;
                if (value_mnuSaveFile != null)
                {
                    value_mnuSaveFile.Click += value_Click;
                }
            }
        }
        internal virtual MenuItem MenuItem3
        {
            get
            {
                return _MenuItem3;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _MenuItem3 = value;
            }
        }
        internal virtual MenuItem mnuFindEVB
        {
            get
            {
                return _mnuFindEVB;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value_Click = mnuFindEVB_Click;
                MenuItem value_mnuFindEVB = _mnuFindEVB;
                if (value_mnuFindEVB != null)
                {
                    value_mnuFindEVB.Click -= value_Click;
                }
                _mnuFindEVB = value;
                value_mnuFindEVB = _mnuFindEVB;
                if (value_mnuFindEVB != null)
                {
                    value_mnuFindEVB.Click += value_Click;
                }
            }
        }
        internal virtual System.Windows.Forms.Timer LoadFormTimer
        {
            get
            {
                return _LoadFormTimer;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value_Tick = LoadFormTimer_Tick;
                System.Windows.Forms.Timer value_LoadFormTimer = _LoadFormTimer;
                if (value_LoadFormTimer != null)
                {
                    value_LoadFormTimer.Tick -= value_Tick;
                }
                _LoadFormTimer = value;
                value_LoadFormTimer = _LoadFormTimer;
                if (value_LoadFormTimer != null)
                {
                    value_LoadFormTimer.Tick += value_Tick;
                }
            }
        }
        internal virtual MenuItem mnuFile
        {
            get
            {
                return _mnuFile;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _mnuFile = value;
            }
        }
        internal virtual MenuItem mnuReadFirmwareVersion
        {
            get
            {
                return _mnuReadFirmwareVersion;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value_Click = mnuReadFirmwareVersion_Click;
                MenuItem value_mnuReadFirmwareVersion = _mnuReadFirmwareVersion;
                if (value_mnuReadFirmwareVersion != null)
                {
                    value_mnuReadFirmwareVersion.Click -= value_Click;
                }
                _mnuReadFirmwareVersion = value;
                value_mnuReadFirmwareVersion = _mnuReadFirmwareVersion;
                if (value_mnuReadFirmwareVersion != null)
                {
                    value_mnuReadFirmwareVersion.Click += value_Click;
                }
            }
        }

        internal virtual Label lblPageBits
        {
            get
            {
                return _lblPageBits;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _lblPageBits = value;
            }
        }

        internal virtual NumericUpDown nudPageBits
        {
            get
            {
                return _nudPageBits;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _nudPageBits = value;
            }
        }

        internal virtual MenuItem mnuExit
        {
            get
            {
                return _mnuExit;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value_Click = mnuExit_Click;
                MenuItem value_mnuExit = _mnuExit;
                if (value_mnuExit != null)
                {
                    value_mnuExit.Click -= value_Click;
                }
                _mnuExit = value;
                value_mnuExit = _mnuExit;
                if (value_mnuExit != null)
                {
                    value_mnuExit.Click += value_Click;
                }
            }
        }

        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.dgMap = new System.Windows.Forms.DataGrid();
            this.btnReadAll = new System.Windows.Forms.Button();
            this.StatusBar = new System.Windows.Forms.StatusBar();
            this.sbpStatus = new System.Windows.Forms.StatusBarPanel();
            this.sbpAddrCol = new System.Windows.Forms.StatusBarPanel();
            this.rbDecimal = new System.Windows.Forms.RadioButton();
            this.rbHex = new System.Windows.Forms.RadioButton();
            this.gbxColFormat = new System.Windows.Forms.GroupBox();
            this.SaveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.ToolTip = new System.Windows.Forms.ToolTip();
            this.nudPageBits = new System.Windows.Forms.NumericUpDown();
            this.lblPageBits = new System.Windows.Forms.Label();
            this.MainMenu = new System.Windows.Forms.MainMenu();
            this.mnuFile = new System.Windows.Forms.MenuItem();
            this.mnuFindEVB = new System.Windows.Forms.MenuItem();
            this.mnuSaveFile = new System.Windows.Forms.MenuItem();
            this.MenuItem3 = new System.Windows.Forms.MenuItem();
            this.mnuExit = new System.Windows.Forms.MenuItem();
            this.mnuHelp = new System.Windows.Forms.MenuItem();
            this.mnuHelpOption = new System.Windows.Forms.MenuItem();
            this.mnuReadFirmwareVersion = new System.Windows.Forms.MenuItem();
            this.mnuAbout = new System.Windows.Forms.MenuItem();
            this.MainPanel = new System.Windows.Forms.Panel();
            this.LoadFormTimer = new System.Windows.Forms.Timer();
            ((System.ComponentModel.ISupportInitialize)(this.dgMap)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbpStatus)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbpAddrCol)).BeginInit();
            this.gbxColFormat.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudPageBits)).BeginInit();
            this.MainPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgMap
            // 
            this.dgMap.AllowSorting = false;
            this.dgMap.AlternatingBackColor = System.Drawing.SystemColors.Info;
            this.dgMap.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.dgMap.BackgroundColor = System.Drawing.SystemColors.ControlLightLight;
            this.dgMap.CaptionVisible = false;
            this.dgMap.DataMember = "";
            // an empty table rather than none: Mono's DataGrid throws when it loses the focus unbound
            this.dgMap.DataSource = new DataTable();
            this.dgMap.Font = new System.Drawing.Font("Courier New", 9.0F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dgMap.HeaderFont = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dgMap.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dgMap.Location = new System.Drawing.Point(8, 16);
            this.dgMap.Name = "dgMap";
            this.dgMap.PreferredColumnWidth = 35;
            this.dgMap.ReadOnly = true;
            this.dgMap.RowHeadersVisible = false;
            this.dgMap.RowHeaderWidth = 15;
            this.dgMap.Size = new System.Drawing.Size(1128, 336);
            this.dgMap.TabIndex = 1;
            // 
            // btnReadAll
            // 
            this.btnReadAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnReadAll.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnReadAll.Location = new System.Drawing.Point(992, 364);
            this.btnReadAll.Name = "btnReadAll";
            this.btnReadAll.Size = new System.Drawing.Size(137, 32);
            this.btnReadAll.TabIndex = 10;
            this.btnReadAll.Text = "Read Registers";
            // 
            // StatusBar
            // 
            this.StatusBar.Location = new System.Drawing.Point(0, 417);
            this.StatusBar.Name = "StatusBar";
            this.StatusBar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] { this.sbpStatus, this.sbpAddrCol });
            this.StatusBar.ShowPanels = true;
            this.StatusBar.Size = new System.Drawing.Size(1152, 20);
            this.StatusBar.TabIndex = 11;
            // 
            // sbpStatus
            // 
            this.sbpStatus.Name = "sbpStatus";
            this.sbpStatus.Width = 300;
            // 
            // sbpAddrCol
            // 
            this.sbpAddrCol.Name = "sbpAddrCol";
            this.sbpAddrCol.Text = "Firmware: N/A";
            this.sbpAddrCol.Width = 170;
            // 
            // rbDecimal
            // 
            this.rbDecimal.Location = new System.Drawing.Point(8, 16);
            this.rbDecimal.Name = "rbDecimal";
            this.rbDecimal.Size = new System.Drawing.Size(80, 16);
            this.rbDecimal.TabIndex = 12;
            this.rbDecimal.Text = "Decimal";
            // 
            // rbHex
            // 
            this.rbHex.Checked = true;
            this.rbHex.Location = new System.Drawing.Point(8, 32);
            this.rbHex.Name = "rbHex";
            this.rbHex.Size = new System.Drawing.Size(56, 16);
            this.rbHex.TabIndex = 13;
            this.rbHex.TabStop = true;
            this.rbHex.Text = "Hex";
            // 
            // gbxColFormat
            // 
            this.gbxColFormat.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.gbxColFormat.Controls.Add(this.rbDecimal);
            this.gbxColFormat.Controls.Add(this.rbHex);
            this.gbxColFormat.Font = new Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.gbxColFormat.Location = new System.Drawing.Point(872, 356);
            this.gbxColFormat.Name = "gbxColFormat";
            this.gbxColFormat.Size = new System.Drawing.Size(104, 56);
            this.gbxColFormat.TabIndex = 18;
            this.gbxColFormat.TabStop = false;
            this.gbxColFormat.Text = "Reg Format";
            // 
            // SaveFileDialog
            // 
            this.SaveFileDialog.DefaultExt = "txt";
            this.SaveFileDialog.Filter = "Text Files (*.txt)|*.txt|All files (*.*)|*.*";
            this.SaveFileDialog.Title = "Save Register Map";
            // 
            // nudPageBits
            // 
            this.nudPageBits.Location = new System.Drawing.Point(774, 382);
            this.nudPageBits.Maximum = new decimal(new int[] { 3, 0, 0, 0 });
            this.nudPageBits.Name = "nudPageBits";
            this.nudPageBits.Size = new System.Drawing.Size(69, 23);
            this.nudPageBits.TabIndex = 19;
            this.ToolTip.SetToolTip(this.nudPageBits, "Specify the page being read (H00-BFh). Bits 7-2 are ignored.");
            // 
            // lblPageBits
            // 
            this.lblPageBits.AutoSize = true;
            this.lblPageBits.Location = new System.Drawing.Point(771, 362);
            this.lblPageBits.Name = "lblPageBits";
            this.lblPageBits.Size = new System.Drawing.Size(87, 16);
            this.lblPageBits.TabIndex = 20;
            this.lblPageBits.Text = "PAGE[1:0]";
            this.ToolTip.SetToolTip(this.lblPageBits, "Specify the page being read (H00-BFh). Bits 7-2 are ignored.");
            // 
            // MainMenu
            // 
            this.MainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { this.mnuFile, this.mnuHelp });
            // 
            // mnuFile
            // 
            this.mnuFile.Index = 0;
            this.mnuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { this.mnuFindEVB, this.mnuSaveFile, this.MenuItem3, this.mnuExit });
            this.mnuFile.Text = "File";
            // 
            // mnuFindEVB
            // 
            this.mnuFindEVB.Index = 0;
            this.mnuFindEVB.Text = "Select Device";
            // 
            // mnuSaveFile
            // 
            this.mnuSaveFile.Index = 1;
            this.mnuSaveFile.Text = "Save Register Map To File";
            // 
            // MenuItem3
            // 
            this.MenuItem3.Index = 2;
            this.MenuItem3.Text = "-";
            // 
            // mnuExit
            // 
            this.mnuExit.Index = 3;
            this.mnuExit.Text = "Exit";
            // 
            // mnuHelp
            // 
            this.mnuHelp.Index = 1;
            this.mnuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { this.mnuHelpOption, this.mnuReadFirmwareVersion, this.mnuAbout });
            this.mnuHelp.Text = "Help";
            // 
            // mnuHelpOption
            // 
            this.mnuHelpOption.Index = 0;
            this.mnuHelpOption.Text = "Help Topics";
            // 
            // mnuReadFirmwareVersion
            // 
            this.mnuReadFirmwareVersion.Index = 1;
            this.mnuReadFirmwareVersion.Text = "Read Firmware Version";
            // 
            // mnuAbout
            // 
            this.mnuAbout.Index = 2;
            this.mnuAbout.Text = "About";
            // 
            // MainPanel
            // 
            this.MainPanel.AutoScroll = true;
            this.MainPanel.AutoScrollMinSize = new System.Drawing.Size(2, 2);
            this.MainPanel.Controls.Add(this.lblPageBits);
            this.MainPanel.Controls.Add(this.nudPageBits);
            this.MainPanel.Controls.Add(this.gbxColFormat);
            this.MainPanel.Controls.Add(this.btnReadAll);
            this.MainPanel.Controls.Add(this.dgMap);
            this.MainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainPanel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MainPanel.Location = new System.Drawing.Point(0, 0);
            this.MainPanel.Name = "MainPanel";
            this.MainPanel.Size = new System.Drawing.Size(1152, 417);
            this.MainPanel.TabIndex = 25;
            // 
            // LoadFormTimer
            // 
            this.LoadFormTimer.Enabled = true;
            this.LoadFormTimer.Interval = 200;
            // 
            // MainForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(1152, 437);
            this.Controls.Add(this.MainPanel);
            this.Controls.Add(this.StatusBar);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.MainMenu;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "RegisterViewer V2.0a";
            ((System.ComponentModel.ISupportInitialize)(this.dgMap)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbpStatus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbpAddrCol)).EndInit();
            this.gbxColFormat.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.nudPageBits)).EndInit();
            this.MainPanel.ResumeLayout(false);
            this.MainPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Builds the grid table. This must happen before any read, because UpdateDataGrid writes
        /// into the rows and columns created here.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {

            // The help file path is built from the working directory at load time, not from the
            // executable's folder.
            RootPath = Directory.GetCurrentDirectory();

            // Labels for datagrid columns
            string[] colNames = new string[32];
            // Counts column pairs, and so supplies the digit in each u/d name.
            int ranger = 0;
            int labeler;
            object[] values;


            // Create column labels
            for (labeler = 0; labeler <= colNames.Length - 1; labeler += 2)
            {
                // Names come in pairs, u0 d0 u1 d1 up to u15 d15, which gives 32 names for 16
                // pairs.
                colNames[labeler] = "u" + ranger.ToString();
                colNames[labeler + 1] = "d" + ranger.ToString();
                ranger += 1;
            }


            // Create DataTable to display register values
            RegMap = new DataTable();

            // Create columns for data table (32 total columns, 2 for each nibble from 0-F)
            for (int col = 0; col <= colNames.Length - 1; col++)
            {
                // A DataTable rejects duplicate column names, and the pair numbering keeps all 32
                // names distinct.
                DataColumn column = RegMap.Columns.Add(colNames[col]);
            }

            // Create 16 rows of dummy data
            values = new object[32];
            // Adds exactly 16 rows (q = 0..15) with all cells null. The address loop below and
            // UpdateDataGrid both assume this count.
            int q = 0;
            do
            {
                DataRow row = RegMap.Rows.Add(values);
                q += 1;
            }
            while (q <= 15);


            // Add the row headers (starting at 0)
            ranger = 0;
            // The outer loop visits only the even columns, and both loops stop at the last index.
            // Addresses therefore run from 0 in row 0 of the first pair to 255 in row 15 of the
            // last pair.
            for (int col = 0; col <= RegMap.Columns.Count - 1; col += 2)
            {
                for (int rows = 0; rows <= 15; rows++)
                {
                    // Even "u" columns hold the register address. Pair k, row r shows r + 16k, so
                    // row 3 of pair 5 shows 83, matching the data that UpdateDataGrid puts in the
                    // odd column beside it.
                    RegMap.Rows[rows][col] = rows + ranger * 16;
                }

                ranger += 1;
            }

            // A single dialog instance is created here and reused by every FindWrapperBoard call.
            // It must exist before the startup timer first ticks.
            f = new frmOpenDevice();

        }


        /// <summary>
        /// The timer is enabled with a 200 ms interval, so the device dialog opens after the main
        /// window is up instead of from inside Load.
        /// </summary>
        private void LoadFormTimer_Tick(object sender, EventArgs e)
        {
            // Stopping comes first because ShowDialog pumps messages. A timer that was still
            // running would tick again while the dialog is open.
            LoadFormTimer.Stop();
            // Setting the property to null runs its setter, which unhooks Tick from the old timer.
            // Together with Stop, this makes the device dialog open only once at startup.
            LoadFormTimer = null;
            FindWrapperBoard();
        }

        /// <summary>
        /// Reuses the same dialog. Picking again replaces Serial and I2CAddress, and cancelling
        /// clears the device fields even if a device had been chosen before.
        /// </summary>
        private void mnuFindEVB_Click(object sender, EventArgs e)
        {
            FindWrapperBoard();
        }

        /// <summary>
        /// On cancel DeviceFound is cleared, which turns the read, save and firmware commands into
        /// no-ops or a "not configured" message until a device is picked again.
        /// </summary>
        private void FindWrapperBoard()
        {
            if (f.ShowDialog() == DialogResult.OK)
            {
                // These values are copied only on OK. The next read opens the device with them.
                Serial = f.SerialNumber;
                DeviceFound = true;
                I2CAddress = (byte)f.I2CAddress;
                // The address is shown as two uppercase hex digits, e.g. 70h as "70".
                this.Text = "RegisterViewer V2.0   Device: " + f.SerialNumber + "   I2C Address (hex): " + f.I2CAddress.ToString("X2").PadLeft(2, '0');
                // A status line rather than a message box, so a successful pick needs no extra
                // click.
                UpdateFormByStatus("Ready");
            }
            else
            {
                // Cancelling also resets the title, so the previous device no longer appears
                // there.
                Serial = "";
                this.Text = "RegisterViewer ";
                DeviceFound = false;
                UpdateFormByStatus("No device selected.");
            }


        }

        /// <summary>
        /// Only the read button and the format group are affected. Menu items stay enabled.
        /// </summary>
        private void EnableControls(bool enable)
        {
            btnReadAll.Enabled = enable;
            gbxColFormat.Enabled = enable;
        }

        /// <summary>
        /// When no device is selected the click does nothing at all and shows no message, unlike
        /// the save command.
        /// </summary>
        private void btnReadAll_Click(object sender, EventArgs e)
        {
            if (DeviceFound)
            {
                // Read and format controls are disabled while the synchronous read runs and are
                // re-enabled after any of the three outcomes.
                this.EnableControls(false);
                RegisterData = this.ReadAllRegisters();
                // ReadAllRegisters returns an array in every path shown, so only its length is
                // checked. An empty result clears the grid. A short one is still drawn with blanks
                // for the missing addresses.
                if (RegisterData.Length == 0)
                {
                    MessageBox("No register data retrieved.");
                    UpdateFormByStatus("No register data retrieved.");
                    // Binding a fresh empty table hides RegMap, including its address columns. The
                    // next read that returns data rebinds RegMap in UpdateDataGrid.
                    dgMap.DataSource = new DataTable();

                }
                else if (RegisterData.Length < 256)
                {
                    MessageBox("Number of registers retrieved was only " + RegisterData.Length + ".  Regmap data not available.");
                    UpdateFormByStatus("Error: Number of registers retrieved: " + RegisterData.Length);
                    UpdateDataGrid();
                }
                else
                {
                    UpdateDataGrid();
                    UpdateFormByStatus("Register Map Updated");
                }
                this.EnableControls(true);
            }
        }


        /// <summary>
        /// Fills only the odd "d" columns. Column pair k holds addresses 16k..16k+15, so dataIndex
        /// is k*16 + row. With 200 bytes read, rows 8..15 of pair 12 (addresses 200..207) and all
        /// later pairs are left blank.
        /// </summary>
        private void UpdateDataGrid()
        {
            int dataIndex;
            int ranger = 0;
            // Starts at 1 and steps by 2, so only the odd "d" columns change. The addresses
            // written in MainForm_Load are left alone.
            for (int col = 1; col <= RegMap.Columns.Count - 1; col += 2)
            {
                dataIndex = ranger * 16;
                // The row count comes from RegMap, which is 16 as built in MainForm_Load, so each
                // pair covers 16 consecutive addresses.
                for (int row = 0, loopTo = RegMap.Rows.Count - 1; row <= loopTo; row++)
                {
                    // A short read shows blanks instead of indexing past the end of RegisterData.
                    if (dataIndex >= RegisterData.Length)
                        RegMap.Rows[row][col] = "";
                    else
                        RegMap.Rows[row][col] = FormatByte(RegisterData[dataIndex]);
                    dataIndex += 1;
                }

                ranger += 1;
            }
            // Rebinding here also restores RegMap after an empty read had bound a blank table.
            dgMap.DataSource = RegMap;
        }

        private string FormatByte(byte val)
        {
            // Formats byte with appropriate case and padding after check of radio buttons.
            string result;

            if (rbDecimal.Checked)
            {
                result = val.ToString().PadLeft(3);
            }
            else
            {
                // Conversion.Hex adds no leading zero. 0Ah becomes " Ah" and FFh becomes "FFh",
                // both three characters wide like the decimal form ("  7", "255").
                result = (Conversion.Hex(val) + "h").PadLeft(3);
            }

            return result;
        }

        /// <summary>
        /// Replaces the whole panel text, so only the latest status is visible. The second panel
        /// keeps its designer text.
        /// </summary>
        private void UpdateFormByStatus(string status)
        {
            // Each status line is prefixed with the current local time.
            sbpStatus.Text = DateAndTime.Now.ToLongTimeString() + "  " + status;
        }

        /// <summary>
        /// Inside this form the simple name MessageBox resolves to this method rather than the
        /// Windows Forms class. Every call shows an information box with a fixed title.
        /// </summary>
        private void MessageBox(string msg)
        {
            Interaction.MsgBox(msg, MsgBoxStyle.Information, "RegisterViewer ");
        }

        /// <summary>
        /// The grid is redrawn from the stored RegisterData, so changing the format never triggers
        /// a new device read.
        /// </summary>
        private void rbDecimal_CheckedChanged(object sender, EventArgs e)
        {
            if (RegisterData != null)
            {
                UpdateDataGrid();
            }
        }

        /// <summary>
        /// Switching format fires this handler and rbDecimal_CheckedChanged, so the grid is rebuilt
        /// twice. Both passes read rbDecimal.Checked, so the result is the same. Before the first
        /// read RegisterData is null and nothing is drawn.
        /// </summary>
        private void RadioButton2_CheckedChanged(object sender, EventArgs e)
        {
            if (RegisterData != null)
            {
                UpdateDataGrid();
            }
        }

        /// <summary>
        /// Uses the RootPath captured at load and joins it with a backslash. A later change of
        /// working directory does not move the help file lookup.
        /// </summary>
        private void mnuHelpOption_Click(object sender, EventArgs e)
        {
            Help.ShowHelp(this.Parent, RootPath + "\\RegViewer.chm");
        }

        private void mnuAbout_Click(object sender, EventArgs e)
        {
            // The version shown is that of the assembly that defines frmOpenDevice.
            string VersionNumber = System.Reflection.Assembly.GetAssembly(new frmOpenDevice().GetType()).GetName().Version.ToString();
            // The year shown is the current year at the moment the box opens.
            Interaction.MsgBox("RegisterViewer " + VersionNumber + "   Copyright " + DateAndTime.Now.Year.ToString() + " Northwind Devices." + '\n' + "All rights reserved.", MsgBoxStyle.Information, "About Register Viewer");
        }

        private void mnuSaveFile_Click(object sender, EventArgs e)
        {
            // The save command reports a missing device with a message. The read button does
            // nothing in the same case.
            if (!DeviceFound)
            {
                MessageBox("Device not configured.");
                return;
            }

            // Cancelling the dialog writes nothing and leaves the status unchanged. The same
            // dialog instance is reused, so its last file name is offered again.
            if (SaveFileDialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    // Always exports in hex, whatever the Reg Format buttons show. If no read has
                    // happened yet RegisterData is null, and the exception lands in the catch
                    // below as a save error after the file has already been created.
                    ExportDataToTextFile(SaveFileDialog.FileName, ref RegisterData, true);
                    UpdateFormByStatus("Register data saved to file.");
                }
                catch (Exception ex)
                {
                    // The exception text is shown on a new line after the fixed prefix.
                    MessageBox("There was an error while saving the data to the file: " + '\n' + ex.Message);
                    UpdateFormByStatus("An error occurred while saving the data to the file.");
                }
            }
        }

        /// <summary>
        /// Reads registers 0..255 one at a time after writing the page select, so index i of the
        /// result is register i. On a CommunicationException the result holds only the bytes read
        /// so far, which may be none.
        /// </summary>
        public byte[] ReadAllRegisters()
        {
            // The list grows by one entry per register read, so at any failure its count is
            // exactly the number of registers read so far.
            ArrayList regArrayList = new ArrayList();
            // A new control object is created for each read and closed in finally, so no
            // connection is held between reads.
            LowLevelControl WrapperControl = new LowLevelControl();
            // The mode is set before Open and is always SPI here.
            WrapperControl.CommunicationMode = F32xMCUCommunication.CommunicationModeType.SPI;
            try
            {
                // The read opens with the I2C address chosen in the device dialog. The firmware
                // query opens by serial number only.
                WrapperControl.Open(Serial, I2CAddress);

                // Select the page: keep bits 7-2 of register FFh, set PAGE[1:0]
                WrapperControl.SetAddress(255);
                byte page;
                // Bits 7-2 of FFh are kept and PAGE[1:0] is cleared with mask 252 (FCh). For
                // example, reading B6h gives B4h, and a page of 2 writes back B6h.
                page = (byte)((int)WrapperControl.Read() & 252);
                // The sum stays within 0..255 only because nudPageBits is capped at 3, so 252 + 3
                // = 255 at most. A larger value would carry into bit 2, or make Convert.ToByte
                // throw once the sum reaches 256.
                page = Convert.ToByte(page + nudPageBits.Value);
                WrapperControl.Write(page);

                // Read data
                for (int i = 0; i <= 255; i++)
                {
                    // The address is set before every single read. Because i never exceeds 255,
                    // the cast to byte is exact. The last pass reads FFh again, after the page
                    // write.
                    WrapperControl.SetAddress((byte)i);
                    regArrayList.Add(WrapperControl.Read());
                }

                // Type.GetType("System.Byte") is the same type as typeof(byte). On success the
                // array has 256 entries.
                return (byte[])regArrayList.ToArray(System.Type.GetType("System.Byte"));
            }
            catch (Com.ValmeRix.Timing.ProgOsc.MCUInterface.CommunicationException)
            {
                // Returns the partial list rather than throwing. Callers tell success from failure
                // only by the array length (0, under 256, or 256).
                return (byte[])regArrayList.ToArray(System.Type.GetType("System.Byte"));
            }
            finally
            {
                // Runs on success, on a communication error and on any other exception, so the
                // board is always closed after a read.
                WrapperControl.Close();
            }
        }

        /// <summary>
        /// Writes one line per byte: the index right-aligned to three places, two spaces, then the
        /// value. In hex mode, index 10 with value 0Ah gives " 10   Ah". In decimal mode, index 3
        /// with value 7 gives "  3    7". The StreamWriter constructor creates the file or
        /// overwrites an existing one.
        /// </summary>
        public static void ExportDataToTextFile(string filename, ref byte[] data, bool hexformat)
        {
            StreamWriter sw = null;

            try
            {
                sw = new StreamWriter(filename);
                string regVal;
                int i;
                // One line per element of data. A partial read therefore saves fewer than 256
                // lines, and an empty array gives an empty file.
                for (i = 0; i <= data.Length - 1; i++)
                {
                    if (hexformat)
                        regVal = (Conversion.Hex(data[i]).PadLeft(2) + "h");
                    else
                        regVal = data[i].ToString().PadLeft(3);
                    sw.WriteLine(i.ToString().PadLeft(3) + "  " + regVal);
                }
            }
            catch (Exception ex)
            {
                // Errors go back to the caller, and mnuSaveFile_Click reports them in a message
                // box and the status bar.
                throw ex;
            }
            finally
            {
                // Closes the writer on success and on error so the file handle is released. Lines
                // written before a failure stay in the file.
                if (sw != null)
                {
                    sw.Close();
                }
            }
        }

        /// <summary>
        /// Returns silently when no device is selected.
        /// </summary>
        private void mnuReadFirmwareVersion_Click(object sender, EventArgs e)
        {
            if (!DeviceFound)
                return;

            // As in ReadAllRegisters, a fresh control object is used for this single query and
            // closed in finally.
            LowLevelControl WrapperControlobj = new LowLevelControl();
            try
            {
                WrapperControlobj.Open(Serial);
                // The version is shown with two decimals, e.g. 1.5 as "1.50".
                double firmVersion = WrapperControlobj.QueryFirmwareVersion();
                // The status is updated before the message box appears, so it already shows while
                // the box is open.
                UpdateFormByStatus("Firmware version information read.");
                MsgBoxResult result = Interaction.MsgBox("Firmware Version: " + firmVersion.ToString("0.00"), MsgBoxStyle.Information, "RegisterViewer ");
            }
            catch (Exception ex)
            {
                // Any exception lands here, not only communication errors. Both the status bar and
                // a message box report it.
                UpdateFormByStatus("Error reading firmware version.");
                MessageBox(ex.Message);
            }
            finally
            {
                // Runs after success and after any exception, including one thrown by Open.
                WrapperControlobj.Close();
            }
        }

        /// <summary>
        /// Closing the main form ends the Application.Run loop started in Main, which exits the
        /// program.
        /// </summary>
        private void mnuExit_Click(object sender, EventArgs e)
        {
            Close();
        }
    }


}
