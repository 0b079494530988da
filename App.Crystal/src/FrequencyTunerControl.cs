/*
 * Sets a programmable oscillator's output frequency from divider and RFREQ settings, and then
 * trims it in small ppm steps. btnApply_Click validates the start frequency and recalls the device
 * registers. It reads RFREQ back as the anchor, and only then are Go and the ppm buttons enabled.
 * btnGo_Click plans a move to the second frequency against a crystal frequency back-calculated
 * from the readback. It writes the first valid plan and offers the other divider combinations,
 * which Btn_ApplyCombination_Click can apply. The ppm buttons accumulate totalPpm and rewrite only
 * RFREQ from baseRfreq. IsLowPpmDevice decides which setting set every read and write uses, and
 * results are reported through StatusChanged.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;

using Com.ValmeRix.Timing.ProgOsc;
using Com.ValmeRix.Timing.ProgOsc.MCUInterface;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace App.Crystal
{
	/// <summary>
	/// The public methods and properties let a host drive connection state, device series, settings
	/// and opening. The menu items declared here are given text and check states in
	/// InitializeComponent, but no Click handlers.
	/// </summary>
	public class FrequencyTunerControl : UserControl
	{
		/// <summary>
		/// Receives one status line per operation. RaiseStatus invokes it only when at least one
		/// handler is attached.
		/// </summary>
		public delegate void StatusHandler(string message);
		public event StatusHandler StatusChanged;

		public static int StepCount;
		public static int RetryCount;

		/// <summary>
		/// Owns the main menu, tooltip and timer created in InitializeComponent. Dispose releases
		/// them through this container.
		/// </summary>
		private System.ComponentModel.IContainer components;
		internal System.Windows.Forms.MainMenu MainMenu;
		internal System.Windows.Forms.MenuItem mnuHelpMain;
		internal System.Windows.Forms.MenuItem mnuHelp;
		internal System.Windows.Forms.MenuItem mnuAbout;
		internal System.Windows.Forms.MenuItem mnuQuery;
		internal System.Windows.Forms.MenuItem mnuOptions;
		internal System.Windows.Forms.Label Label1;
		internal System.Windows.Forms.Button btnGo;
		internal System.Windows.Forms.TabControl TabControl;
		internal System.Windows.Forms.TabPage tpResults;
		internal System.Windows.Forms.TabPage tpCombos;
		internal System.Windows.Forms.RichTextBox rtbPlan;
		internal System.Windows.Forms.MenuItem mnuExit;
		internal System.Windows.Forms.MenuItem MenuItem2;
		internal System.Windows.Forms.TabPage tpProcedure;
		internal System.Windows.Forms.RichTextBox rtbProcedure;
		internal System.Windows.Forms.ToolTip ToolTip;
		internal System.Windows.Forms.Label lblCombo;
		internal System.Windows.Forms.Label Label4;
		internal System.Windows.Forms.Label Label5;
		internal System.Windows.Forms.Label Label6;
		/// <summary>
		/// Target frequency in MHz for btnGo_Click and Btn_ApplyCombination_Click. Its Maximum is
		/// overwritten in the constructor.
		/// </summary>
		internal System.Windows.Forms.NumericUpDown nudFout1;
		/// <summary>
		/// Start frequency in MHz. btnApply_Click reads it and converts it to Hz.
		/// </summary>
		internal System.Windows.Forms.NumericUpDown nudFout0;
		internal System.Windows.Forms.GroupBox gbxSetup;
		internal System.Windows.Forms.GroupBox GroupBox1;
		internal System.Windows.Forms.MenuItem mnuDisconnect;
		internal System.Windows.Forms.MenuItem mnuConnect;
		internal System.Windows.Forms.Label Label3;
		internal System.Windows.Forms.Label Label7;
		internal System.Windows.Forms.Panel Panel1;
		internal System.Windows.Forms.MenuItem mnuSelector;
		internal System.Windows.Forms.MenuItem MenuItem1;
		internal System.Windows.Forms.MenuItem mnuFxtal;
		internal System.Windows.Forms.TextBox tbxAnchorFreq;
		internal System.Windows.Forms.Label Label2;
		internal System.Windows.Forms.Label Label10;
		/// <summary>
		/// Step size in ppm for each Add or Subtract press. ShowSettingsDialog replaces its
		/// Maximum.
		/// </summary>
		internal System.Windows.Forms.NumericUpDown nudppm;
		internal System.Windows.Forms.Label Label11;
		internal System.Windows.Forms.Button btnAdd;
		internal System.Windows.Forms.Button btnSubtract;
		internal System.Windows.Forms.Button btnApply;
		internal System.Windows.Forms.RichTextBox rtbSmallFreqResults;
		internal System.Windows.Forms.Label Label9;
		internal System.Windows.Forms.TextBox tbxTotalPPM;
		internal System.Windows.Forms.Timer Timer1;
		internal System.Windows.Forms.MenuItem MenuItem3;
		internal System.Windows.Forms.MenuItem mnuPickDevice;
		internal System.Windows.Forms.ComboBox cbxSpeedGrade;
		internal System.Windows.Forms.Label lblSpeedGrade;
		internal System.Windows.Forms.GroupBox gbxSmallChange;
		internal System.Windows.Forms.DataGrid dgCombos;
		internal System.Windows.Forms.ListBox LB_dividerCombinations;
		internal System.Windows.Forms.Label Lbl_DivCombosHeading;
		internal System.Windows.Forms.Button Btn_ApplyCombination;

		public FrequencyTunerControl()
		{
			InitializeComponent();
			currentDirectory = Directory.GetCurrentDirectory();
			configDialog = new CrystalConfigDialog();
			device = new Si57x();
			frequencyPlan = new FrequencyPlan();
			// The oscillator range is in Hz, 4.85 GHz to 5.67 GHz. FreqRange derives the control
			// limits below from it.
			frequencyPlan.FoscMinHz = 4850000000L;
			frequencyPlan.FoscMaxHz = 5670000000L;
			// Default crystal frequency in Hz. It matches the value SetPackage gives for the Si57x
			// series.
			crystalHz = 114285000L;
			cbxSpeedGrade.SelectedIndex = 0;
			// The upper limit of the frequency controls follows the oscillator range set just
			// above. Changing FoscMinHz or FoscMaxHz later does not update this limit.
			nudFout0.Maximum = new decimal(FreqRange.CalculateRangeWith4(frequencyPlan.FoscMinHz, frequencyPlan.FoscMaxHz).FreqMax);
			nudFout1.Maximum = nudFout0.Maximum;
			// Passing false also clears device.Connected, so the control starts in simulation
			// until a host connects.
			SetConnectionState(false);
			// Go and both ppm buttons depend on startFrequencyHz and baseRfreq, which only a
			// successful btnApply_Click sets. That method re-enables them.
			btnGo.Enabled = false;
			btnAdd.Enabled = false;
			btnSubtract.Enabled = false;
			// With lowPpmChecked false, the first read of IsLowPpmDevice while connected will
			// probe the device.
			lowPpmDevice = false;
			lowPpmChecked = false;
		}

		/// <summary>
		/// Disposing the container releases the components it owns. Child controls are disposed by
		/// the base UserControl.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the layout. Every visible string and control name comes from ResourceStrings by
		/// numeric key. All three numeric controls share nudFrequency_ValueChanged for rounding.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.MainMenu = new System.Windows.Forms.MainMenu(this.components);
			this.mnuOptions = new System.Windows.Forms.MenuItem();
			this.mnuPickDevice = new System.Windows.Forms.MenuItem();
			this.MenuItem3 = new System.Windows.Forms.MenuItem();
			this.mnuConnect = new System.Windows.Forms.MenuItem();
			this.mnuDisconnect = new System.Windows.Forms.MenuItem();
			this.MenuItem1 = new System.Windows.Forms.MenuItem();
			this.mnuFxtal = new System.Windows.Forms.MenuItem();
			this.MenuItem2 = new System.Windows.Forms.MenuItem();
			this.mnuExit = new System.Windows.Forms.MenuItem();
			this.mnuHelpMain = new System.Windows.Forms.MenuItem();
			this.mnuQuery = new System.Windows.Forms.MenuItem();
			this.mnuSelector = new System.Windows.Forms.MenuItem();
			this.mnuHelp = new System.Windows.Forms.MenuItem();
			this.mnuAbout = new System.Windows.Forms.MenuItem();
			this.btnGo = new System.Windows.Forms.Button();
			this.nudFout1 = new System.Windows.Forms.NumericUpDown();
			this.Label1 = new System.Windows.Forms.Label();
			this.TabControl = new System.Windows.Forms.TabControl();
			this.tpProcedure = new System.Windows.Forms.TabPage();
			this.rtbProcedure = new System.Windows.Forms.RichTextBox();
			this.Label4 = new System.Windows.Forms.Label();
			this.tpCombos = new System.Windows.Forms.TabPage();
			this.Lbl_DivCombosHeading = new System.Windows.Forms.Label();
			this.Btn_ApplyCombination = new System.Windows.Forms.Button();
			this.LB_dividerCombinations = new System.Windows.Forms.ListBox();
			this.lblCombo = new System.Windows.Forms.Label();
			this.dgCombos = new System.Windows.Forms.DataGrid();
			this.tpResults = new System.Windows.Forms.TabPage();
			this.Label5 = new System.Windows.Forms.Label();
			this.rtbPlan = new System.Windows.Forms.RichTextBox();
			this.ToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.Label6 = new System.Windows.Forms.Label();
			this.nudFout0 = new System.Windows.Forms.NumericUpDown();
			this.Label2 = new System.Windows.Forms.Label();
			this.Label9 = new System.Windows.Forms.Label();
			this.lblSpeedGrade = new System.Windows.Forms.Label();
			this.Label10 = new System.Windows.Forms.Label();
			this.nudppm = new System.Windows.Forms.NumericUpDown();
			this.Label11 = new System.Windows.Forms.Label();
			this.btnAdd = new System.Windows.Forms.Button();
			this.btnSubtract = new System.Windows.Forms.Button();
			this.Label3 = new System.Windows.Forms.Label();
			this.Label7 = new System.Windows.Forms.Label();
			this.gbxSetup = new System.Windows.Forms.GroupBox();
			this.btnApply = new System.Windows.Forms.Button();
			this.cbxSpeedGrade = new System.Windows.Forms.ComboBox();
			this.GroupBox1 = new System.Windows.Forms.GroupBox();
			this.Panel1 = new System.Windows.Forms.Panel();
			this.gbxSmallChange = new System.Windows.Forms.GroupBox();
			this.tbxTotalPPM = new System.Windows.Forms.TextBox();
			this.tbxAnchorFreq = new System.Windows.Forms.TextBox();
			this.rtbSmallFreqResults = new System.Windows.Forms.RichTextBox();
			this.Timer1 = new System.Windows.Forms.Timer(this.components);
			((System.ComponentModel.ISupportInitialize)(this.nudFout1)).BeginInit();
			this.TabControl.SuspendLayout();
			this.tpProcedure.SuspendLayout();
			this.tpCombos.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgCombos)).BeginInit();
			this.tpResults.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudFout0)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudppm)).BeginInit();
			this.gbxSetup.SuspendLayout();
			this.GroupBox1.SuspendLayout();
			this.Panel1.SuspendLayout();
			this.gbxSmallChange.SuspendLayout();
			this.SuspendLayout();
			// 
			// MainMenu
			// 
			this.MainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { this.mnuOptions, this.mnuHelpMain });
			// 
			// mnuOptions
			// 
			this.mnuOptions.Index = 0;
			this.mnuOptions.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { this.mnuPickDevice, this.MenuItem3, this.mnuConnect, this.mnuDisconnect, this.MenuItem1, this.mnuFxtal, this.MenuItem2, this.mnuExit });
			this.mnuOptions.Text = ResourceStrings.GetString(4313);
			// 
			// mnuPickDevice
			// 
			this.mnuPickDevice.Index = 0;
			this.mnuPickDevice.Text = ResourceStrings.GetString(7878);
			// 
			// MenuItem3
			// 
			this.MenuItem3.Index = 1;
			this.MenuItem3.Text = ResourceStrings.GetString(7919);
			// 
			// mnuConnect
			// 
			this.mnuConnect.Index = 2;
			this.mnuConnect.RadioCheck = true;
			this.mnuConnect.Text = ResourceStrings.GetString(4428);
			// 
			// mnuDisconnect
			// 
			this.mnuDisconnect.Checked = true;
			this.mnuDisconnect.Index = 3;
			this.mnuDisconnect.RadioCheck = true;
			this.mnuDisconnect.Text = ResourceStrings.GetString(7922);
			// 
			// MenuItem1
			// 
			this.MenuItem1.Index = 4;
			this.MenuItem1.Text = ResourceStrings.GetString(7919);
			// 
			// mnuFxtal
			// 
			this.mnuFxtal.Index = 5;
			this.mnuFxtal.Text = ResourceStrings.GetString(7943);
			// 
			// MenuItem2
			// 
			this.MenuItem2.Index = 6;
			this.MenuItem2.Text = ResourceStrings.GetString(7919);
			// 
			// mnuExit
			// 
			this.mnuExit.Index = 7;
			this.mnuExit.Text = ResourceStrings.GetString(4547);
			// 
			// mnuHelpMain
			// 
			this.mnuHelpMain.Index = 1;
			this.mnuHelpMain.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { this.mnuQuery, this.mnuSelector, this.mnuHelp, this.mnuAbout });
			this.mnuHelpMain.Text = ResourceStrings.GetString(4599);
			// 
			// mnuQuery
			// 
			this.mnuQuery.Index = 0;
			this.mnuQuery.Text = ResourceStrings.GetString(12660);
			// 
			// mnuSelector
			// 
			this.mnuSelector.Index = 1;
			this.mnuSelector.Text = ResourceStrings.GetString(8148);
			// 
			// mnuHelp
			// 
			this.mnuHelp.Index = 2;
			this.mnuHelp.Text = ResourceStrings.GetString(8209);
			// 
			// mnuAbout
			// 
			this.mnuAbout.Index = 3;
			this.mnuAbout.Text = ResourceStrings.GetString(8224);
			// 
			// btnGo
			// 
			this.btnGo.Font = new System.Drawing.Font(ResourceStrings.GetString(5435), 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.btnGo.Location = new System.Drawing.Point(23, 103);
			this.btnGo.Name = ResourceStrings.GetString(12709);
			this.btnGo.Size = new System.Drawing.Size(135, 32);
			this.btnGo.TabIndex = 0;
			this.btnGo.Text = ResourceStrings.GetString(12720);
			this.ToolTip.SetToolTip(this.btnGo, ResourceStrings.GetString(12747));
			this.btnGo.Click += new System.EventHandler(this.btnGo_Click);
			// 
			// nudFout1
			// 
			this.nudFout1.DecimalPlaces = 9;
			this.nudFout1.Font = new System.Drawing.Font(ResourceStrings.GetString(5435), 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.nudFout1.Location = new System.Drawing.Point(23, 75);
			this.nudFout1.Maximum = new decimal(new int[] { 3000, 0, 0, 0 });
			this.nudFout1.Name = ResourceStrings.GetString(12862);
			this.nudFout1.Size = new System.Drawing.Size(152, 23);
			this.nudFout1.TabIndex = 1;
			this.nudFout1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.nudFout1.ThousandsSeparator = true;
			this.ToolTip.SetToolTip(this.nudFout1, ResourceStrings.GetString(12879));
			this.nudFout1.ValueChanged += new System.EventHandler(this.nudFrequency_ValueChanged);
			this.nudFout1.Value = new decimal(new int[] { 1944, 0, 0, 131072 });
			// 
			// Label1
			// 
			this.Label1.Font = new System.Drawing.Font(ResourceStrings.GetString(5435), 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.Label1.Location = new System.Drawing.Point(20, 28);
			this.Label1.Name = ResourceStrings.GetString(3834);
			this.Label1.Size = new System.Drawing.Size(196, 42);
			this.Label1.TabIndex = 2;
			this.Label1.Text = ResourceStrings.GetString(13009);
			this.Label1.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			this.ToolTip.SetToolTip(this.Label1, ResourceStrings.GetString(12879));
			// 
			// TabControl
			// 
			this.TabControl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.TabControl.Controls.Add(this.tpProcedure);
			this.TabControl.Controls.Add(this.tpCombos);
			this.TabControl.Controls.Add(this.tpResults);
			this.TabControl.Location = new System.Drawing.Point(8, 193);
			this.TabControl.Name = ResourceStrings.GetString(13080);
			this.TabControl.SelectedIndex = 0;
			this.TabControl.Size = new System.Drawing.Size(576, 318);
			this.TabControl.TabIndex = 4;
			// 
			// tpProcedure
			// 
			this.tpProcedure.Controls.Add(this.rtbProcedure);
			this.tpProcedure.Controls.Add(this.Label4);
			this.tpProcedure.Location = new System.Drawing.Point(4, 25);
			this.tpProcedure.Name = ResourceStrings.GetString(13101);
			this.tpProcedure.Size = new System.Drawing.Size(541, 304);
			this.tpProcedure.TabIndex = 2;
			this.tpProcedure.Text = ResourceStrings.GetString(13124);
			// 
			// rtbProcedure
			// 
			this.rtbProcedure.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.rtbProcedure.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.rtbProcedure.Font = new System.Drawing.Font(ResourceStrings.GetString(13143), 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.rtbProcedure.Location = new System.Drawing.Point(8, 40);
			this.rtbProcedure.Name = ResourceStrings.GetString(13166);
			this.rtbProcedure.ReadOnly = true;
			this.rtbProcedure.Size = new System.Drawing.Size(520, 252);
			this.rtbProcedure.TabIndex = 1;
			this.rtbProcedure.Text = "";
			// 
			// Label4
			// 
			this.Label4.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.Label4.Font = new System.Drawing.Font(ResourceStrings.GetString(5435), 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.Label4.Location = new System.Drawing.Point(8, 8);
			this.Label4.Name = ResourceStrings.GetString(3757);
			this.Label4.Size = new System.Drawing.Size(445, 32);
			this.Label4.TabIndex = 5;
			this.Label4.Text = ResourceStrings.GetString(13191);
			this.Label4.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// tpCombos
			// 
			this.tpCombos.Controls.Add(this.Lbl_DivCombosHeading);
			this.tpCombos.Controls.Add(this.Btn_ApplyCombination);
			this.tpCombos.Controls.Add(this.LB_dividerCombinations);
			this.tpCombos.Controls.Add(this.lblCombo);
			this.tpCombos.Controls.Add(this.dgCombos);
			this.tpCombos.Location = new System.Drawing.Point(4, 25);
			this.tpCombos.Name = ResourceStrings.GetString(15881);
			this.tpCombos.Size = new System.Drawing.Size(541, 304);
			this.tpCombos.TabIndex = 1;
			this.tpCombos.Text = ResourceStrings.GetString(15898);
			this.ToolTip.SetToolTip(this.tpCombos, ResourceStrings.GetString(15939));
			// 
			// Lbl_DivCombosHeading
			// 
			this.Lbl_DivCombosHeading.AutoSize = true;
			this.Lbl_DivCombosHeading.Font = new System.Drawing.Font(ResourceStrings.GetString(13143), 9.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.Lbl_DivCombosHeading.Location = new System.Drawing.Point(20, 97);
			this.Lbl_DivCombosHeading.Name = ResourceStrings.GetString(16089);
			this.Lbl_DivCombosHeading.Size = new System.Drawing.Size(120, 16);
			this.Lbl_DivCombosHeading.TabIndex = 5;
			this.Lbl_DivCombosHeading.Text = ResourceStrings.GetString(19078);
			this.Lbl_DivCombosHeading.Visible = false;
			// 
			// Btn_ApplyCombination
			// 
			this.Btn_ApplyCombination.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.Btn_ApplyCombination.Location = new System.Drawing.Point(359, 254);
			this.Btn_ApplyCombination.Name = ResourceStrings.GetString(16159);
			this.Btn_ApplyCombination.Size = new System.Drawing.Size(152, 32);
			this.Btn_ApplyCombination.TabIndex = 4;
			this.Btn_ApplyCombination.Text = ResourceStrings.GetString(16200);
			this.Btn_ApplyCombination.Click += new System.EventHandler(this.Btn_ApplyCombination_Click);
			// 
			// LB_dividerCombinations
			// 
			this.LB_dividerCombinations.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.LB_dividerCombinations.Font = new System.Drawing.Font(ResourceStrings.GetString(13143), 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.LB_dividerCombinations.ItemHeight = 16;
			this.LB_dividerCombinations.Location = new System.Drawing.Point(19, 116);
			this.LB_dividerCombinations.Name = ResourceStrings.GetString(16241);
			this.LB_dividerCombinations.Size = new System.Drawing.Size(503, 132);
			this.LB_dividerCombinations.TabIndex = 3;
			// 
			// lblCombo
			// 
			this.lblCombo.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.lblCombo.Font = new System.Drawing.Font(ResourceStrings.GetString(5435), 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.lblCombo.Location = new System.Drawing.Point(16, 8);
			this.lblCombo.Name = ResourceStrings.GetString(16286);
			this.lblCombo.Size = new System.Drawing.Size(506, 72);
			this.lblCombo.TabIndex = 1;
			this.lblCombo.Text = ResourceStrings.GetString(16303);
			this.lblCombo.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// dgCombos
			// 
			this.dgCombos.AllowSorting = false;
			this.dgCombos.AlternatingBackColor = System.Drawing.SystemColors.Info;
			this.dgCombos.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.dgCombos.CaptionVisible = false;
			this.dgCombos.DataMember = "";
			this.dgCombos.Font = new System.Drawing.Font(ResourceStrings.GetString(5435), 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.dgCombos.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgCombos.Location = new System.Drawing.Point(16, 80);
			this.dgCombos.Name = ResourceStrings.GetString(19107);
			this.dgCombos.PreferredColumnWidth = 130;
			this.dgCombos.ReadOnly = true;
			this.dgCombos.RowHeaderWidth = 15;
			this.dgCombos.Size = new System.Drawing.Size(389, 182);
			this.dgCombos.TabIndex = 0;
			this.dgCombos.Visible = false;
			// 
			// tpResults
			// 
			this.tpResults.Controls.Add(this.Label5);
			this.tpResults.Controls.Add(this.rtbPlan);
			this.tpResults.Location = new System.Drawing.Point(4, 25);
			this.tpResults.Name = ResourceStrings.GetString(13331);
			this.tpResults.Size = new System.Drawing.Size(568, 289);
			this.tpResults.TabIndex = 0;
			this.tpResults.Text = ResourceStrings.GetString(13350);
			// 
			// Label5
			// 
			this.Label5.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.Label5.Font = new System.Drawing.Font(ResourceStrings.GetString(5435), 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.Label5.Location = new System.Drawing.Point(8, 8);
			this.Label5.Name = ResourceStrings.GetString(11271);
			this.Label5.Size = new System.Drawing.Size(472, 32);
			this.Label5.TabIndex = 6;
			this.Label5.Text = ResourceStrings.GetString(13365);
			this.Label5.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// rtbPlan
			// 
			this.rtbPlan.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.rtbPlan.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.rtbPlan.Font = new System.Drawing.Font(ResourceStrings.GetString(13143), 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.rtbPlan.Location = new System.Drawing.Point(8, 40);
			this.rtbPlan.Name = ResourceStrings.GetString(13464);
			this.rtbPlan.ReadOnly = true;
			this.rtbPlan.Size = new System.Drawing.Size(552, 234);
			this.rtbPlan.TabIndex = 0;
			this.rtbPlan.Text = "";
			// 
			// Label6
			// 
			this.Label6.Font = new System.Drawing.Font(ResourceStrings.GetString(5435), 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.Label6.Location = new System.Drawing.Point(17, 19);
			this.Label6.Name = ResourceStrings.GetString(19124);
			this.Label6.Size = new System.Drawing.Size(202, 51);
			this.Label6.TabIndex = 6;
			this.Label6.Text = ResourceStrings.GetString(19137);
			this.Label6.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			this.ToolTip.SetToolTip(this.Label6, ResourceStrings.GetString(16711));
			// 
			// nudFout0
			// 
			this.nudFout0.DecimalPlaces = 9;
			this.nudFout0.Font = new System.Drawing.Font(ResourceStrings.GetString(5435), 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.nudFout0.Location = new System.Drawing.Point(23, 73);
			this.nudFout0.Maximum = new decimal(new int[] { 3000, 0, 0, 0 });
			this.nudFout0.Name = ResourceStrings.GetString(19218);
			this.nudFout0.Size = new System.Drawing.Size(152, 23);
			this.nudFout0.TabIndex = 5;
			this.nudFout0.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.nudFout0.ThousandsSeparator = true;
			this.ToolTip.SetToolTip(this.nudFout0, ResourceStrings.GetString(16711));
			this.nudFout0.ValueChanged += new System.EventHandler(this.nudFrequency_ValueChanged);
			this.nudFout0.Value = new decimal(new int[] { 1944, 0, 0, 131072 });
			// 
			// Label2
			// 
			this.Label2.Font = new System.Drawing.Font(ResourceStrings.GetString(5435), 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.Label2.Location = new System.Drawing.Point(25, 19);
			this.Label2.Name = ResourceStrings.GetString(3937);
			this.Label2.Size = new System.Drawing.Size(216, 31);
			this.Label2.TabIndex = 3;
			this.Label2.Text = ResourceStrings.GetString(13479);
			this.Label2.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			this.ToolTip.SetToolTip(this.Label2, ResourceStrings.GetString(12879));
			// 
			// Label9
			// 
			this.Label9.Font = new System.Drawing.Font(ResourceStrings.GetString(5435), 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.Label9.Location = new System.Drawing.Point(25, 82);
			this.Label9.Name = ResourceStrings.GetString(13528);
			this.Label9.Size = new System.Drawing.Size(281, 31);
			this.Label9.TabIndex = 16;
			this.Label9.Text = ResourceStrings.GetString(13541);
			this.Label9.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			this.ToolTip.SetToolTip(this.Label9, ResourceStrings.GetString(12879));
			// 
			// lblSpeedGrade
			// 
			this.lblSpeedGrade.Font = new System.Drawing.Font(ResourceStrings.GetString(5435), 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.lblSpeedGrade.Location = new System.Drawing.Point(8, 115);
			this.lblSpeedGrade.Name = ResourceStrings.GetString(16635);
			this.lblSpeedGrade.Size = new System.Drawing.Size(200, 24);
			this.lblSpeedGrade.TabIndex = 13;
			this.lblSpeedGrade.Text = ResourceStrings.GetString(16662);
			this.lblSpeedGrade.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			this.ToolTip.SetToolTip(this.lblSpeedGrade, ResourceStrings.GetString(16711));
			this.lblSpeedGrade.Visible = false;
			// 
			// Label10
			// 
			this.Label10.Font = new System.Drawing.Font(ResourceStrings.GetString(5435), 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.Label10.Location = new System.Drawing.Point(25, 156);
			this.Label10.Name = ResourceStrings.GetString(13688);
			this.Label10.Size = new System.Drawing.Size(329, 41);
			this.Label10.TabIndex = 12;
			this.Label10.Text = ResourceStrings.GetString(13703);
			this.Label10.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// nudppm
			// 
			this.nudppm.DecimalPlaces = 5;
			this.nudppm.Font = new System.Drawing.Font(ResourceStrings.GetString(5435), 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.nudppm.Location = new System.Drawing.Point(25, 200);
			this.nudppm.Maximum = new decimal(new int[] { 3500, 0, 0, 0 });
			this.nudppm.Name = ResourceStrings.GetString(13820);
			this.nudppm.Size = new System.Drawing.Size(120, 23);
			this.nudppm.TabIndex = 11;
			this.nudppm.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.nudppm.ThousandsSeparator = true;
			this.nudppm.ValueChanged += new System.EventHandler(this.nudFrequency_ValueChanged);
			// 
			// Label11
			// 
			this.Label11.Font = new System.Drawing.Font(ResourceStrings.GetString(5435), 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.Label11.Location = new System.Drawing.Point(25, 274);
			this.Label11.Name = ResourceStrings.GetString(13833);
			this.Label11.Size = new System.Drawing.Size(112, 29);
			this.Label11.TabIndex = 14;
			this.Label11.Text = ResourceStrings.GetString(13848);
			this.Label11.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// btnAdd
			// 
			this.btnAdd.Font = new System.Drawing.Font(ResourceStrings.GetString(5435), 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.btnAdd.Location = new System.Drawing.Point(28, 229);
			this.btnAdd.Name = ResourceStrings.GetString(13869);
			this.btnAdd.Size = new System.Drawing.Size(96, 32);
			this.btnAdd.TabIndex = 13;
			this.btnAdd.Text = ResourceStrings.GetString(13882);
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// btnSubtract
			// 
			this.btnSubtract.Font = new System.Drawing.Font(ResourceStrings.GetString(5435), 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.btnSubtract.Location = new System.Drawing.Point(130, 229);
			this.btnSubtract.Name = ResourceStrings.GetString(13897);
			this.btnSubtract.Size = new System.Drawing.Size(130, 32);
			this.btnSubtract.TabIndex = 14;
			this.btnSubtract.Text = ResourceStrings.GetString(13920);
			this.btnSubtract.Click += new System.EventHandler(this.btnSubtract_Click);
			// 
			// Label3
			// 
			this.Label3.Font = new System.Drawing.Font(ResourceStrings.GetString(5435), 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.Label3.ImageAlign = System.Drawing.ContentAlignment.BottomLeft;
			this.Label3.Location = new System.Drawing.Point(181, 75);
			this.Label3.Name = ResourceStrings.GetString(4036);
			this.Label3.Size = new System.Drawing.Size(39, 23);
			this.Label3.TabIndex = 9;
			this.Label3.Text = ResourceStrings.GetString(11162);
			// 
			// Label7
			// 
			this.Label7.Font = new System.Drawing.Font(ResourceStrings.GetString(5435), 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.Label7.Location = new System.Drawing.Point(181, 78);
			this.Label7.Name = ResourceStrings.GetString(13945);
			this.Label7.Size = new System.Drawing.Size(47, 23);
			this.Label7.TabIndex = 10;
			this.Label7.Text = ResourceStrings.GetString(11162);
			// 
			// gbxSetup
			// 
			this.gbxSetup.Controls.Add(this.btnApply);
			this.gbxSetup.Controls.Add(this.lblSpeedGrade);
			this.gbxSetup.Controls.Add(this.cbxSpeedGrade);
			this.gbxSetup.Controls.Add(this.Label3);
			this.gbxSetup.Controls.Add(this.Label6);
			this.gbxSetup.Controls.Add(this.nudFout0);
			this.gbxSetup.Font = new System.Drawing.Font(ResourceStrings.GetString(5435), 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.gbxSetup.Location = new System.Drawing.Point(15, 3);
			this.gbxSetup.Name = ResourceStrings.GetString(16871);
			this.gbxSetup.Size = new System.Drawing.Size(226, 169);
			this.gbxSetup.TabIndex = 10;
			this.gbxSetup.TabStop = false;
			this.gbxSetup.Text = ResourceStrings.GetString(19235);
			// 
			// btnApply
			// 
			this.btnApply.Font = new System.Drawing.Font(ResourceStrings.GetString(5435), 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.btnApply.Location = new System.Drawing.Point(23, 103);
			this.btnApply.Name = ResourceStrings.GetString(16989);
			this.btnApply.Size = new System.Drawing.Size(144, 32);
			this.btnApply.TabIndex = 11;
			this.btnApply.Text = ResourceStrings.GetString(17006);
			this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
			// 
			// cbxSpeedGrade
			// 
			this.cbxSpeedGrade.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbxSpeedGrade.Items.AddRange(new object[] { ResourceStrings.GetString(16953), ResourceStrings.GetString(16956), ResourceStrings.GetString(16959) });
			this.cbxSpeedGrade.Location = new System.Drawing.Point(168, 115);
			this.cbxSpeedGrade.Name = ResourceStrings.GetString(16962);
			this.cbxSpeedGrade.Size = new System.Drawing.Size(88, 24);
			this.cbxSpeedGrade.TabIndex = 12;
			this.cbxSpeedGrade.Visible = false;
			// 
			// GroupBox1
			// 
			this.GroupBox1.Controls.Add(this.Label7);
			this.GroupBox1.Controls.Add(this.Label1);
			this.GroupBox1.Controls.Add(this.nudFout1);
			this.GroupBox1.Controls.Add(this.btnGo);
			this.GroupBox1.Font = new System.Drawing.Font(ResourceStrings.GetString(5435), 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.GroupBox1.Location = new System.Drawing.Point(251, 3);
			this.GroupBox1.Name = ResourceStrings.GetString(5337);
			this.GroupBox1.Size = new System.Drawing.Size(230, 169);
			this.GroupBox1.TabIndex = 11;
			this.GroupBox1.TabStop = false;
			this.GroupBox1.Text = ResourceStrings.GetString(17039);
			// 
			// Panel1
			// 
			this.Panel1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.Panel1.AutoScroll = true;
			this.Panel1.Controls.Add(this.gbxSetup);
			this.Panel1.Controls.Add(this.GroupBox1);
			this.Panel1.Location = new System.Drawing.Point(8, 8);
			this.Panel1.Name = ResourceStrings.GetString(2891);
			this.Panel1.Size = new System.Drawing.Size(564, 179);
			this.Panel1.TabIndex = 12;
			// 
			// gbxSmallChange
			// 
			this.gbxSmallChange.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.gbxSmallChange.Controls.Add(this.Label9);
			this.gbxSmallChange.Controls.Add(this.tbxTotalPPM);
			this.gbxSmallChange.Controls.Add(this.btnSubtract);
			this.gbxSmallChange.Controls.Add(this.btnAdd);
			this.gbxSmallChange.Controls.Add(this.Label10);
			this.gbxSmallChange.Controls.Add(this.nudppm);
			this.gbxSmallChange.Controls.Add(this.Label2);
			this.gbxSmallChange.Controls.Add(this.tbxAnchorFreq);
			this.gbxSmallChange.Controls.Add(this.Label11);
			this.gbxSmallChange.Controls.Add(this.rtbSmallFreqResults);
			this.gbxSmallChange.Font = new System.Drawing.Font(ResourceStrings.GetString(5435), 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.gbxSmallChange.Location = new System.Drawing.Point(590, 7);
			this.gbxSmallChange.Name = ResourceStrings.GetString(14044);
			this.gbxSmallChange.Size = new System.Drawing.Size(386, 500);
			this.gbxSmallChange.TabIndex = 12;
			this.gbxSmallChange.TabStop = false;
			this.gbxSmallChange.Text = ResourceStrings.GetString(14073);
			// 
			// tbxTotalPPM
			// 
			this.tbxTotalPPM.Font = new System.Drawing.Font(ResourceStrings.GetString(5435), 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.tbxTotalPPM.Location = new System.Drawing.Point(25, 116);
			this.tbxTotalPPM.Name = ResourceStrings.GetString(14118);
			this.tbxTotalPPM.ReadOnly = true;
			this.tbxTotalPPM.Size = new System.Drawing.Size(160, 23);
			this.tbxTotalPPM.TabIndex = 15;
			this.tbxTotalPPM.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// tbxAnchorFreq
			// 
			this.tbxAnchorFreq.Font = new System.Drawing.Font(ResourceStrings.GetString(5435), 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.tbxAnchorFreq.Location = new System.Drawing.Point(25, 56);
			this.tbxAnchorFreq.Name = ResourceStrings.GetString(14141);
			this.tbxAnchorFreq.ReadOnly = true;
			this.tbxAnchorFreq.Size = new System.Drawing.Size(160, 23);
			this.tbxAnchorFreq.TabIndex = 0;
			this.tbxAnchorFreq.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// rtbSmallFreqResults
			// 
			this.rtbSmallFreqResults.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.rtbSmallFreqResults.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.rtbSmallFreqResults.Font = new System.Drawing.Font(ResourceStrings.GetString(13143), 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.rtbSmallFreqResults.Location = new System.Drawing.Point(28, 306);
			this.rtbSmallFreqResults.Name = ResourceStrings.GetString(14168);
			this.rtbSmallFreqResults.ReadOnly = true;
			this.rtbSmallFreqResults.Size = new System.Drawing.Size(326, 178);
			this.rtbSmallFreqResults.TabIndex = 13;
			this.rtbSmallFreqResults.Text = "";
			// 
			// FrequencyTunerControl
			// 
			this.Controls.Add(this.Panel1);
			this.Controls.Add(this.TabControl);
			this.Controls.Add(this.gbxSmallChange);
			this.Font = new System.Drawing.Font(ResourceStrings.GetString(5435), 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.Name = ResourceStrings.GetString(19256);
			this.Size = new System.Drawing.Size(1010, 526);
			((System.ComponentModel.ISupportInitialize)(this.nudFout1)).EndInit();
			this.TabControl.ResumeLayout(false);
			this.tpProcedure.ResumeLayout(false);
			this.tpCombos.ResumeLayout(false);
			this.tpCombos.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgCombos)).EndInit();
			this.tpResults.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.nudFout0)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudppm)).EndInit();
			this.gbxSetup.ResumeLayout(false);
			this.GroupBox1.ResumeLayout(false);
			this.Panel1.ResumeLayout(false);
			this.gbxSmallChange.ResumeLayout(false);
			this.gbxSmallChange.PerformLayout();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Clears every result view and the ppm total, then returns to the procedure tab. It leaves
		/// baseRfreq, the frequencies and the button Enabled flags as they were.
		/// </summary>
		public void ResetResults()
		{
			totalPpm = 0;
			rtbPlan.Text = "";
			rtbProcedure.Text = "";
			// Setting Value raises ValueChanged when the value actually changes, which runs the
			// rounding handler on 0.
			nudppm.Value = 0m;
			rtbSmallFreqResults.Text = "";
			tbxTotalPPM.Text = "";

			lblCombo.Visible = false;

			TabControl.SelectedTab = this.tpProcedure;
			// Detaching the data source empties the combination list before it is hidden.
			LB_dividerCombinations.DataSource = null;
			Btn_ApplyCombination.Visible = false;
			LB_dividerCombinations.Visible = false;
			Lbl_DivCombosHeading.Visible = false;

			SetSmallChangeEnabled(true);
		}


		/// <summary>
		/// Disabling the group box disables all its children together. The Add and Subtract buttons
		/// also carry their own Enabled flags, and both must be true for a button to work.
		/// </summary>
		private void SetSmallChangeEnabled(bool enabled)
		{
			gbxSmallChange.Enabled = enabled;
		}

		/// <summary>
		/// Called by btnAdd_Click and btnSubtract_Click after they update totalPpm. The subtract
		/// flag only chooses the sign of the step shown, because ppm already carries the sign of
		/// the total.
		/// </summary>
		private void ApplySmallFrequencyChange(double ppm, bool subtract)
		{
			try
			{
				// ppm here is the running total against baseRfreq, not the single step. Each press
				// therefore recomputes from the anchor instead of compounding earlier steps.
				long newRfreq = FrequencyPlan.CalculateSmallFrequencyChange(baseRfreq, ppm);

				// Holds the frequency to report for this step, either freshly computed or carried
				// over from the previous write.
				double F_min_new;
				// When the ppm step produces the same RFREQ as the last write, the previous
				// frequency is kept. This stops the displayed frequency from drifting while the
				// register value has not changed.
				if (newRfreq == lastRfreq)
				{
					F_min_new = lastFrequencyHz;
				}
				else
				{
					// Computed from targetFrequencyHz, the frequency set by the last Apply, Go or
					// combination. lastFrequencyHz is not used, so repeated presses do not
					// compound.
					F_min_new = FrequencyPlan.CalculateSmallFrequencyChangeDecimal(targetFrequencyHz, ppm);
					lastFrequencyHz = F_min_new;
					lastRfreq = newRfreq;
				}
				// RFREQ is written between Mode=1 and Mode=0. Keeping that bracket is required;
				// writing RFREQ outside it would change the order in which the device sees the
				// update.
				device.WriteSettingDecimalFormat(Si57xSettings.Si57xSettingType.Mode, 1m);
				device.WriteSetting(RfreqSetting, Convert.ToUInt64(newRfreq));
				device.WriteSettingDecimalFormat(Si57xSettings.Si57xSettingType.Mode, 0m);

				if (subtract == true)
				{
					// The step is negated for display only. totalPpm already includes the
					// subtraction.
					ShowSmallChangeResults(newRfreq, F_min_new, Convert.ToDouble(Decimal.Multiply(Decimal.MinusOne, nudppm.Value)));
				}
				else
				{
					ShowSmallChangeResults(newRfreq, F_min_new, Convert.ToDouble(nudppm.Value));
				}
				RaiseStatus("Small Frequency Change Succeeded!");
				return;
			}
			catch (Exception ex)
			{
				// The caller's change to totalPpm stays in place when any device write throws. The
				// error dialog shows the exception's message and stack trace.
				ProjectData.SetProjectError(ex);
				Exception exception1 = ex;
				ShowError("Update Frequency Failed", ref exception1);
				ProjectData.ClearProjectError();
			}
		}

		/// <summary>
		/// Appends one block per step to the results box. The block shows the anchor RFREQ with the
		/// running total, the new RFREQ and the approximate frequency, then scrolls to the end.
		/// </summary>
		private void ShowSmallChangeResults(long rfreq, double frequencyHz, double ppmChange)
		{
			RichTextBox richTextBox1;
			// This is only a warning. The write has already happened, and values beyond +/-3500
			// are still applied.
			if (totalPpm > 3500 | totalPpm < -3500)
			{
				richTextBox1 = rtbSmallFreqResults;
				richTextBox1.Text = richTextBox1.Text + "The Total PPM has exceeded +/- 3500 PPM.  Other modules with different crystals or voltages may be required." + "\n";
			}

			richTextBox1 = rtbSmallFreqResults;
			// For example, a step of -2.5 ppm appears as "(PPM Change: -2.50 PPM)".
			richTextBox1.Text = richTextBox1.Text + "(PPM Change: " + ppmChange.ToString("0.00") + " PPM)" + "\n";
			richTextBox1 = rtbSmallFreqResults;
			richTextBox1.Text = richTextBox1.Text + "(STARTING Fout Frequency)" + "\n";
			richTextBox1 = rtbSmallFreqResults;
			// X12 pads to at least 12 upper-case hex digits, so the anchor and the new RFREQ line
			// up.
			richTextBox1.Text = richTextBox1.Text + "HEX = " + baseRfreq.ToString("X12") + "h" + "   Total PPM = " + totalPpm.ToString("0.00") + " PPM" + "\n";
			richTextBox1 = rtbSmallFreqResults;
			richTextBox1.Text = richTextBox1.Text + "HEX = " + rfreq.ToString("X12") + "h" + "\n";
			richTextBox1 = rtbSmallFreqResults;
			// Hz is shown as MHz with nine decimals. For example, 19,440,000 Hz becomes
			// "19.440000000".
			richTextBox1.Text = richTextBox1.Text + "     ~" + (frequencyHz / 1000000.0).ToString("0.000000000") + " MHz" + "\n";
			richTextBox1 = rtbSmallFreqResults;
			// Moving the caret to the end and scrolling keeps the newest lines in view.
			richTextBox1.Focus();
			richTextBox1.SelectionStart = richTextBox1.Text.Length;
			richTextBox1.SelectionLength = 0;
			richTextBox1.ScrollToCaret();
			tbxTotalPPM.Text = totalPpm.ToString("0.00");
		}

		private void ShowMessage(string message)
		{
			// A modal information box. The result is not used.
			MsgBoxResult result = Interaction.MsgBox(message, MsgBoxStyle.Information, "Division Tool");
		}

		private void ShowError(string message, ref Exception exception)
		{
			// A modal dialog titled with the control's Text. The exception details are shown
			// expanded.
			MessageDialog messageDialog = new MessageDialog();
			messageDialog.Title = Text;
			messageDialog.Message = message;
			messageDialog.DetailsVisible = true;
			messageDialog.Details = exception.Message + exception.StackTrace;
			DialogResult result = messageDialog.ShowDialog();
		}

		/// <summary>
		/// Copying nothing to a local, the null check guards against an empty invocation list.
		/// </summary>
		public void RaiseStatus(string message)
		{
			if (this.StatusChanged != null)
			this.StatusChanged(message);
		}

		public void SetConnectionState(bool connected)
		{
			// Connecting only updates the UI. Disconnecting also clears device.Connected, so the
			// tool falls back to simulation.
			if (connected == true)
			{
				mnuDisconnect.Checked = false;
				mnuConnect.Checked = true;
				// The Go caption switches between "Go!" when connected and "Set Up" in simulation.
				btnGo.Text = "Go!";
				cbxSpeedGrade.Enabled = false;
				lblSpeedGrade.Text = "fxtal Freq. (MHz)";
				return;
			}

			((DUTBase)device).Connected = false;

			mnuDisconnect.Checked = true;
			mnuConnect.Checked = false;
			btnGo.Text = "Set Up";
			cbxSpeedGrade.Enabled = true;
			lblSpeedGrade.Text = "Speed Grade";
			RaiseStatus("To use Si57x, select Options/Connect.");
		}

		/// <summary>
		/// The dialog's outcome decides whether crystal, range, ppm limit and low-ppm choice
		/// change. On Cancel, only a status message is raised.
		/// </summary>
		public void ShowSettingsDialog()
		{
			// When a real device of this series is connected, the low-ppm box reflects the probed
			// result and is locked.
			if ((((DUTBase)device).Connected && deviceSeries == I2cAddressDialog.DeviceSeries.Si57x))
			{
				// Reading IsLowPpmDevice here can run the register probe the first time after
				// connecting.
				configDialog.CbxLowPPMDevice.Checked = IsLowPpmDevice;
				configDialog.CbxLowPPMDevice.Enabled = false;
				configDialog.Lbl_ReadFromDevice.Enabled = false;
				configDialog.Lbl_ReadFromDevice.Visible = true;
			}
			else
			{
				configDialog.CbxLowPPMDevice.Enabled = true;
				configDialog.Lbl_ReadFromDevice.Visible = false;
			}
			if ((configDialog.ShowDialog() == DialogResult.OK))
			{
				// The user's choice overwrites lowPpmDevice. The IsLowPpmDevice getter still
				// returns that value unless it has not yet probed a connected device.
				lowPpmDevice = configDialog.CbxLowPPMDevice.Checked;
				crystalHz = configDialog.CrystalHz;
				// Only the planner's range changes here. nudFout0 and nudFout1 keep the Maximum
				// computed in the constructor.
				frequencyPlan.FoscMinHz = configDialog.MinFreqHz;
				frequencyPlan.FoscMaxHz = configDialog.MaxFreqHz;
				nudppm.Value = 0m;
				// Resetting the value to 0 before lowering Maximum keeps Value within the new
				// range.
				nudppm.Maximum = new decimal(configDialog.PpmMax);
				RaiseStatus("The HP_BW and Minimum/Maximum Frequencies have been set.");
				return;
			}

			RaiseStatus("Please set the HP_BW and Minimum/Maximum Frequencies in Options/Device Options prior to entering a frequency.");
		}

		public void SetPackage(I2cAddressDialog.DeviceSeries series)
		{
			deviceSeries = series;
			if (deviceSeries == I2cAddressDialog.DeviceSeries.Si57x)
			{
				// Each series gets its own default crystal frequency, and any other series keeps
				// the previous value. This setting overrides a crystal frequency entered in the
				// settings dialog.
				crystalHz = 114285000;
			}
			else
			{
				if (deviceSeries == I2cAddressDialog.DeviceSeries.Si59x)
				{
					crystalHz = 39170000;
				}
			}
			// The dialog is told the series so it can adapt its own fields.
			configDialog.Device = series;
		}

		/// <summary>
		/// Opens the device with false and two values taken from FrequencyValidator. Connection
		/// state is then read through DUTBase.Connected.
		/// </summary>
		public void OpenDevice()
		{
			device.Open(false, FrequencyValidator.H, FrequencyValidator.E);
		}

		/// <summary>
		/// Reads or writes device.Connected directly. Unlike SetConnectionState, the setter does
		/// not update the menu checks, captions or status.
		/// </summary>
		public bool IsConnected
		{
			get
			{
				return ((DUTBase)device).Connected;
			}
			set
			{
				((DUTBase)device).Connected = value;
			}
		}

		/// <summary>
		/// This selector and the two below choose between the LP5fF and HP_BW setting sets by
		/// reading IsLowPpmDevice. Any of them can therefore trigger the device probe.
		/// </summary>
		public Si57xSettings.Si57xSettingType HsDivSetting
		{
			get
			{
				if (IsLowPpmDevice)
				{
					return Si57xSettings.Si57xSettingType.HSDIV_LP5fF;
				}
				else
				{
					return Si57xSettings.Si57xSettingType.HSDIV_HP_BW;
				}
			}
		}

		public Si57xSettings.Si57xSettingType N1Setting
		{
			get
			{
				if (IsLowPpmDevice)
				{
					return Si57xSettings.Si57xSettingType.N1_LP5fF;
				}
				else
				{
					return Si57xSettings.Si57xSettingType.N1_HP_BW;
				}
			}
		}

		public Si57xSettings.Si57xSettingType RfreqSetting
		{
			get
			{
				if (IsLowPpmDevice)
				{
					return Si57xSettings.Si57xSettingType.RFREQ_LP5fF;
				}
				else
				{
					return Si57xSettings.Si57xSettingType.RFREQ_HP_BW;
				}
			}
		}

		/// <summary>
		/// Cached detection of a low-ppm part, used to choose setting types and register addresses
		/// throughout the control.
		/// </summary>
		public bool IsLowPpmDevice
		{
			get
			{
				// The probe runs only once per session, because lowPpmChecked is set true here and
				// never cleared in the shown code. Afterwards the cached lowPpmDevice is returned.
				// Reading this property while connected therefore writes to the device the first
				// time.
				if (((DUTBase)device).Connected & !lowPpmChecked & deviceSeries == I2cAddressDialog.DeviceSeries.Si57x)
				{
					// The recall setting is written first, and there is a 15 ms wait before
					// reading, so that the registers hold their recalled contents before they are
					// compared.
					device.WriteSetting(Si57xSettings.Si57xSettingType.XO_FREQ_AMD, Convert.ToUInt64(1));
					Thread.Sleep(15);
					// The flag starts true and is cleared by either test below. lowPpmChecked is
					// set before any read, so a read that throws is not retried.
					lowPpmDevice = true;
					lowPpmChecked = true;
					// Registers 7 through 18 fill indices 0 through 11. Index 12 is never written.
					byte[] registers = new byte[13];
					int address = 7;
					do
					{
						registers[address - 7] = ((DUTBase)device).ReadRegister(Convert.ToByte(address));
						address++;
					}while (address <= 18);
					int index = 7;
					do
					{
						// Compares each byte of registers 7..12 with the byte six addresses later
						// (13..18), ignoring the low two bits (mask 252). Any mismatch means the
						// two register banks differ, and the device is treated as not low-ppm.
						if ((registers[index - 7] & 252) != (registers[index - 1] & 252))
						{
							lowPpmDevice = false;
							break;
						}
						index++;
					}while (index <= 12);
					// A set bit 4 in register 4 also clears the low-ppm flag, even if the two
					// banks matched.
					if ((((DUTBase)device).ReadRegister(4) & 16) != 0)
					{
						lowPpmDevice = false;
					}
				}
				return lowPpmDevice;
			}
			set
			{
				// The setter does not set lowPpmChecked. While connected and not yet probed, the
				// next get probes and overwrites this value.
				lowPpmDevice = value;
			}
		}

        /// <summary>
        /// Simulated unless connected. Every read and write goes through the setting types chosen
        /// by the selectors above.
        /// </summary>
        private Si57x device;
        private CrystalConfigDialog configDialog;
        private string currentDirectory;
        /// <summary>
        /// Used for simulated solutions and for the XX check. Go and the combination plan against
        /// the back-calculated crystal frequency instead.
        /// </summary>
        private long crystalHz;
        private FrequencyPlan frequencyPlan;
        /// <summary>
        /// Set only by btnApply_Click. Go and the combination use it as the frequency the device is
        /// moving from.
        /// </summary>
        private long startFrequencyHz;
        /// <summary>
        /// The frequency that ppm nudges are computed from. Apply, Go and the combination each set
        /// it.
        /// </summary>
        private long targetFrequencyHz;
        /// <summary>
        /// RFREQ read back after the last Apply, Go or combination. Every ppm step is computed from
        /// it.
        /// </summary>
        private long baseRfreq;
        /// <summary>
        /// Running ppm offset from baseRfreq. ResetResults clears it, and so does a successful
        /// combination.
        /// </summary>
        private double totalPpm;
        private I2cAddressDialog.DeviceSeries deviceSeries;
        /// <summary>
        /// Together with lastRfreq, this records the last written pair so that a repeated RFREQ
        /// reuses the same displayed frequency.
        /// </summary>
        private double lastFrequencyHz;
        private long lastRfreq;
        private bool lowPpmDevice;
        private bool lowPpmChecked;

		/// <summary>
		/// Sets the start frequency and captures the RFREQ anchor. It is the step that enables Go
		/// and the ppm buttons.
		/// </summary>
		private void btnApply_Click(object sender, System.EventArgs e)
		{
			string validationError;
			
			// ResetResults runs first, so any earlier ppm total is discarded even when validation
			// then fails.
			ResetResults();
			// MHz from the control is converted to whole Hz. For example, 19.44 MHz becomes
			// 19,440,000 Hz. Convert.ToInt64 rounds to even, so the sub-Hz part of the 9 decimal
			// places is lost.
			long newTargetHz = Convert.ToInt64(Decimal.Multiply(nudFout0.Value, 1000000m));
			if ((deviceSeries == I2cAddressDialog.DeviceSeries.Si57x))
			{
				// Both validators return an empty string when the frequency is accepted, or a
				// message to show otherwise.
				validationError = FrequencyValidator.AX(newTargetHz, true, frequencyPlan.FoscMinHz, frequencyPlan.FoscMaxHz);
			}
			else
			{
				validationError = FrequencyValidator.HX(newTargetHz, true);
			}
			if ((validationError.Length > 0))
			{
				RaiseStatus("Set Frequency Failed!");
				ShowMessage(validationError);
				SetSmallChangeEnabled(true);
				return;
			}
			targetFrequencyHz = newTargetHz;
			// Apply is the only place that sets the start frequency, and Go later moves away from
			// it.
			startFrequencyHz = targetFrequencyHz;
			
			try
			{
				// Without a device, the first computed solution is written into the simulated
				// settings so the following reads return plausible values. FindSolution must
				// return at least one item, otherwise Item(0) throws and the catch block reports
				// the failure.
				if ((!((DUTBase)device).Connected))
				{
					FrequencyPlanList solutions = frequencyPlan.FindSolution(targetFrequencyHz, crystalHz);
					
					device.WriteSettingDecimalFormat(HsDivSetting, Convert.ToDecimal(solutions.Item(0).hs_div));
					device.WriteSettingDecimalFormat(N1Setting, Convert.ToDecimal(solutions.Item(0).n1));
					device.WriteSettingDecimalFormat(RfreqSetting, Convert.ToDecimal(solutions.Item(0).rfreq));
				}
				// The same recall write and 15 ms wait used by the low-ppm probe happen before
				// RFREQ is read back.
				device.WriteSetting(Si57xSettings.Si57xSettingType.XO_FREQ_AMD, Convert.ToUInt64(1));
				Thread.Sleep(15);
				// The anchor text shows the control value with six decimals, not the rounded
				// whole-Hz value stored above.
				tbxAnchorFreq.Text = nudFout0.Value.ToString("0.000000") + " MHz";
				// The RFREQ read back here becomes the anchor for all later ppm nudges, and
				// lastRfreq is reset to it so the next nudge counts as a change.
				baseRfreq = Convert.ToInt64(device.ReadSetting(RfreqSetting));
				lastFrequencyHz = targetFrequencyHz;
				lastRfreq = baseRfreq;
				btnGo.Enabled = true;
				btnAdd.Enabled = true;
				btnSubtract.Enabled = true;
				RaiseStatus("Set Frequency Succeeded!");
				return;
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception exception1 = ex;
				ShowError("Set Frequency Failed", ref exception1);
				RaiseStatus("Si57x & Si514 Setup Failed");
				// The group is disabled, while btnGo, btnAdd and btnSubtract keep whatever Enabled
				// state they had.
				SetSmallChangeEnabled(false);
				ProjectData.ClearProjectError();
			}
		}


        /// <summary>
        /// Moves from startFrequencyHz to the nudFout1 frequency. It reads the current dividers and
        /// RFREQ, back-calculates the crystal, writes the first valid plan, fills the procedure and
        /// plan text, and lists any alternatives.
        /// </summary>
        private void btnGo_Click(object sender, System.EventArgs e)
        {
			int allOnesCount;
			string validationError;
			
			RaiseStatus("Processing Frequency Update Request...");
			rtbProcedure.Text = "";
			rtbPlan.Text = "";
			rtbSmallFreqResults.Text = "";
			TabControl.SelectedTab = tpProcedure;
			dgCombos.DataSource = null;
			// ResetResults also zeroes totalPpm, so earlier nudges are dropped before the new
			// plan.
			ResetResults();
			// Starts from the frequency set by Apply, not the current device output. Apply must
			// have run first, which is why btnGo stays disabled until then.
			long startHz = startFrequencyHz;
			// The target MHz is converted to whole Hz, as in Apply. For example, 100.0 MHz becomes
			// 100,000,000 Hz.
			long newHz = Convert.ToInt64(Decimal.Multiply(nudFout1.Value, 1000000m));
			FrequencyPlanList solutions = new FrequencyPlanList();
			FrequencyPlanList validSolutions = new FrequencyPlanList();
			TuningRecord record = new TuningRecord();
			FrequencyPlanValues currentPlan = new FrequencyPlanValues();
			int registerAddress = 7;
			if ((deviceSeries == I2cAddressDialog.DeviceSeries.Si57x))
			{
				validationError = FrequencyValidator.AX(newHz, false, frequencyPlan.FoscMinHz, frequencyPlan.FoscMaxHz);
			}
			else
			{
				validationError = FrequencyValidator.HX(newHz, false);
			}
			if ((validationError.Length > 0))
			{
				RaiseStatus("Update Frequency Failed!!");
				ShowMessage(validationError);
				// Unlike Apply, a rejected frequency leaves the small-change group disabled.
				SetSmallChangeEnabled(false);
				return;
			}
			targetFrequencyHz = newHz;
			lastFrequencyHz = targetFrequencyHz;
			tbxAnchorFreq.Text = (targetFrequencyHz / 1000000.0).ToString("0.000000") + " MHz";
			// DoEvents lets the anchor text repaint before the blocking device calls and waits
			// that follow.
			Application.DoEvents();
			Thread.Sleep(2);
			try
			{
				device.WriteSetting(Si57xSettings.Si57xSettingType.XO_FREQ_AMD, Convert.ToUInt64(1));
				Thread.Sleep(15);
				// In simulation, the start solution is rewritten so that the readback below
				// describes startHz.
				if ((!((DUTBase)device).Connected))
				{
					FrequencyPlanList startSolutions;
					startSolutions = frequencyPlan.FindSolution(startHz, crystalHz);
					
					device.WriteSettingDecimalFormat(HsDivSetting, Convert.ToDecimal(startSolutions.Item(0).hs_div));
					device.WriteSettingDecimalFormat(N1Setting, Convert.ToDecimal(startSolutions.Item(0).n1));
					device.WriteSettingDecimalFormat(RfreqSetting, Convert.ToDecimal(startSolutions.Item(0).rfreq));
				}
				// Each setting is captured both raw and in decimal form for the procedure and plan
				// text.
				record.U = device.ReadSetting(RfreqSetting);
				record.H = device.ReadSettingDecimalFormat(RfreqSetting);
				record.T = Convert.ToByte(Convert.ToInt32(device.ReadSetting(N1Setting)));
				record.Q = Convert.ToInt32(device.ReadSettingDecimalFormat(N1Setting));
				record.L = Convert.ToByte(Convert.ToInt32(device.ReadSetting(HsDivSetting)));
				record.K = Convert.ToInt32(device.ReadSettingDecimalFormat(HsDivSetting));
				if ((IsLowPpmDevice))
				{
					// Low-ppm devices keep their divider and RFREQ registers at 13..18, other
					// devices at 7..12. Both readbacks of six registers depend on this choice.
					registerAddress = 13;
				}
				else
				{
					registerAddress = 7;
				}
				int index = 0;
				while ((index <= 5))
				{
					record.J[index] = ((DUTBase)device).ReadRegister(Convert.ToByte(registerAddress));
					registerAddress++;
					index++;
				}
				// The crystal frequency is back-calculated from the known start output and the
				// dividers and RFREQ read back. The new plan is then computed against that
				// measured value rather than against crystalHz.
				currentPlan = frequencyPlan.FindSolution(startHz, record.K, record.Q, Convert.ToDouble(record.H));
				record.XM = currentPlan.fxtal;
				record.AM = lowPpmDevice;
				// XX compares the configured crystal frequency with the back-calculated one.
				// Answering No returns before any divider or RFREQ is written.
				if ((!FrequencyValidator.XX(crystalHz, record.XM)))
				{
					if ((Interaction.MsgBox("The " + deviceSeries.ToString() + "-bit cal time (" + (crystalHz / 1000000.0).ToString("0.000") + " ms) is not valid at an fxtal frequency of " + (record.XM / 1000000.0).ToString("0.000") + " MHz." + "\r\n" + "\r\n" + "Would you like to continue?", MsgBoxStyle.YesNo, "Change HP_BW") == MsgBoxResult.No))
					{
						RaiseStatus("Update Frequency stopped.");
						SetSmallChangeEnabled(false);
						return;
					}
				}
				// solutions must be kept in scope after the try block, because its Count (not
				// validSolutions.Count) decides whether the combinations list is shown.
				solutions = frequencyPlan.FindSolution(newHz, record.XM, Com.ValmeRix.Timing.ProgOsc.SpeedGrade.Unspecified);
				if ((solutions.Count == 0))
				{
					ShowMessage("No Solution Found");
					RaiseStatus("Update Frequency Failed");
					SetSmallChangeEnabled(false);
					return;
				}
				// solutions can be non-empty while every divider fails the speed-grade limits,
				// which is the case reported next.
				validSolutions = frequencyPlan.RemoveInvalidDividers(solutions, Com.ValmeRix.Timing.ProgOsc.SpeedGrade.Unspecified);
				if ((validSolutions.Count == 0))
				{
					ShowMessage("One or more divider(s) where out of range of the minimum/maximum for the specified speed grade and will not be used.");
					RaiseStatus("Update Frequency Failed");
					SetSmallChangeEnabled(false);
					return;
				}


				// The first valid solution is applied automatically. The other solutions are only
				// offered in the list for Btn_ApplyCombination.
				FrequencyPlanValues selectedPlan = validSolutions.Item(0);
				record.MM = selectedPlan.fosc;
				record.E = startHz;
				record.KX = newHz;
				record.QX = selectedPlan.hs_div;
				record.UX = selectedPlan.n1;
				record.YX = Convert.ToDecimal(selectedPlan.rfreq);
				selectedPlan = null;

				// Mode 1 precedes the divider and RFREQ writes, as in ApplySmallFrequencyChange.
				device.WriteSetting(Si57xSettings.Si57xSettingType.Mode, Convert.ToUInt64(1));

				device.WriteSettingDecimalFormat(HsDivSetting, Convert.ToDecimal(record.QX));
				device.WriteSettingDecimalFormat(N1Setting, Convert.ToDecimal(record.UX));
				device.WriteSettingDecimalFormat(RfreqSetting, record.YX);

				if ((((DUTBase)device).Connected))
				{
					// LX runs only against real hardware, after the three writes.
					FrequencyValidator.LX(deviceSeries);
				}
				record.w = Convert.ToByte(device.ReadSetting(HsDivSetting));
				record.JX = Convert.ToByte(device.ReadSetting(N1Setting));
				record.LX = device.ReadSetting(RfreqSetting);
				// The written RFREQ becomes the new anchor, and lastRfreq is reset so the first
				// nudge counts as a change.
				baseRfreq = Convert.ToInt64(device.ReadSetting(RfreqSetting));
				lastRfreq = baseRfreq;
				if ((IsLowPpmDevice))
				{
					registerAddress = 13;
				}
				else
				{
					registerAddress = 7;
				}
				// Counts how many of the six readback bytes are 255. The count is compared with
				// the array length below.
				allOnesCount = 0;
				index = 0;
				while ((index <= 5))
				{
					record.CX[index] = ((DUTBase)device).ReadRegister(Convert.ToByte(registerAddress));
					if ((record.CX[index] == 255))
					{
						allOnesCount++;
					}
					registerAddress++;
					index++;
				}
				// KM renders the step-by-step procedure and ToString renders the plan. Both use
				// the fields filled above.
				rtbProcedure.Text = record.KM();
				rtbPlan.Text = record.ToString();
				RaiseStatus("Procedure and plan for Si57x and Si514 device(s).");
				// All six readback bytes equal to 255 are taken to mean the device is in the mode
				// reported by the message. This is checked only when a real device is connected.
				if ((((DUTBase)device).Connected & allOnesCount == record.CX.Length))
				{
					ShowMessage("HTOL Mode!!! PLL Mode will not sweep from all 1s." + "\r\n" + "\r\n" + "(Please switch back to PLL mode)");
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception exception1 = ex;
				ShowError("Exception Caught", ref exception1);
				RaiseStatus("Si57x & Si514 Setup Failed");
				SetSmallChangeEnabled(false);
				ProjectData.ClearProjectError();
				return;
			}
			lblCombo.Visible = true;
			// The list is filled from validSolutions, so when solutions has more than one item but
			// only one is valid, a single-entry list is still shown.
			if (solutions.Count > 1)
			{
				ArrayList combinations = new ArrayList();
				// Column widths of 11, 8 and 8 characters roughly match FormatCombination's padded
				// fields under the monospaced list font.
				string heading = "Fout (GHz)".PadLeft(11, ' ') + "HSDIV".PadLeft(8, ' ') + "N1 Divider".PadLeft(8, ' ');
				Lbl_DivCombosHeading.Text = heading;
				Lbl_DivCombosHeading.Visible = true;
				// Every valid solution is listed, including the one already applied.
				for (int solutionIndex = 0; solutionIndex <= validSolutions.Count - 1; solutionIndex++)
				{
					string combination = FormatCombination(validSolutions.Item(solutionIndex));
					combinations.Add(combination);
				}
				LB_dividerCombinations.DataSource = combinations;
				lblCombo.Text = "Several solutions exist, please select one then click to update.";
				Btn_ApplyCombination.Visible = true;
				LB_dividerCombinations.Visible = true;
			}
			else
			{
				lblCombo.Text = "There is only one solution for this frequency!";
				LB_dividerCombinations.Visible = false;
				Btn_ApplyCombination.Visible = false;
				Lbl_DivCombosHeading.Visible = false;
			}

		}

		/// <summary>
		/// The fields are padded so that Btn_ApplyCombination_Click can split the text on spaces
		/// and read fout, hs_div and n1 in that order. Changing this layout or adding words before
		/// those numbers breaks that parsing.
		/// </summary>
		private string FormatCombination(FrequencyPlanValues plan)
		{
			string combinationString;
			double fosc;

			if ((plan.validDivider))
			{
				fosc = plan.fosc / 1000000000.0;
				// For example, fosc of 4,860,000,000 Hz gives "4.860000", which already fills 8
				// characters. hs_div 4 becomes seven spaces and "4", and n1 likewise.
				combinationString = fosc.ToString("0.000000").PadLeft(8, ' ') + plan.hs_div.ToString().PadLeft(8, ' ') + plan.n1.ToString().PadLeft(8, ' ');
			}
			else
			{
				fosc = plan.fosc / 1000000000.0;
				// This branch differs only by the trailing note. The parser in
				// Btn_ApplyCombination_Click ignores that note because it comes after the third
				// number.
				combinationString = fosc.ToString("0.000000").PadLeft(8, ' ') + plan.hs_div.ToString().PadLeft(8, ' ') + plan.n1.ToString().PadLeft(8, ' ') + "    (HS_DIV Goes Above 9.  Invalid Solution.)";
			}
			
			return combinationString;
		}

		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			// The total is accumulated before the call, so ApplySmallFrequencyChange receives the
			// cumulative offset. For example, +10 then +5 sends 15 ppm.
			totalPpm = totalPpm + Convert.ToDouble(nudppm.Value);
			ApplySmallFrequencyChange(totalPpm, false);
		}

		private void btnSubtract_Click(object sender, System.EventArgs e)
		{
			// The step is subtracted from the running total. For example, a total of 15 with a
			// step of 5 sends 10 ppm.
			totalPpm = totalPpm + Convert.ToDouble(Decimal.Multiply(Decimal.MinusOne, nudppm.Value));
			ApplySmallFrequencyChange(totalPpm, true);
		}

		/// <summary>
		/// Applies the hs_div and n1 from the selected list line at the nudFout1 frequency. It
		/// recomputes RFREQ against the back-calculated crystal, writes all three settings and
		/// resets the ppm anchor.
		/// </summary>
		private void Btn_ApplyCombination_Click(object sender, System.EventArgs e)
		{
			TabControl.SelectedTab = tpProcedure;
			nudppm.Value = 0m;
			rtbSmallFreqResults.Text = "";
			tbxTotalPPM.Text = "";

			TuningRecord record = new TuningRecord();

			int registerAddress = 0;
			string itemText = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(LB_dividerCombinations.SelectedItem);
			char[] divChar = { ' ' };

			// Empty pieces from runs of spaces are skipped. The first three non-empty tokens are
			// taken as fout, hs_div and n1, and anything after them is ignored.
			string[] dividerCombination = itemText.Split(divChar);

			// -1 marks a field not yet parsed. A line with fewer than three numbers leaves the
			// missing fields at -1.
			long fout = -1;
			int hs_div = -1;
			int n1 = -1;

			foreach (string divider in dividerCombination)
			{
				if (divider != "")
				{
					if (fout == -1)
					{
						// fout is shown in GHz with six decimals, such as "4.860000". ToLong on
						// that text rounds, so this value is not the oscillator frequency in Hz.
						// Only hs_div and n1 are used below.
						fout = Microsoft.VisualBasic.CompilerServices.Conversions.ToLong(divider);
					}
					else
					{
						if (hs_div == -1)
						{
							hs_div = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(divider);
						}
						else
						{
							if (n1 == -1)
							{
								n1 = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(divider);
							}

						}
					}
				}
			}

			// The target is re-read from nudFout1, so editing that control after Go changes the
			// frequency that the combination targets.
			targetFrequencyHz = Convert.ToInt64(Decimal.Multiply(nudFout1.Value, 1000000m));
			lastFrequencyHz = targetFrequencyHz;
			tbxAnchorFreq.Text = (targetFrequencyHz / 1000000.0).ToString("0.000000") + " MHz";
			Application.DoEvents();
			Thread.Sleep(2);
			try
			{
				// This path starts with a write to HS_N1_Register_Mode and a 15 ms wait, where Go
				// writes XO_FREQ_AMD.
				device.WriteSetting(Si57xSettings.Si57xSettingType.HS_N1_Register_Mode, Convert.ToUInt64(1));
				Thread.Sleep(15);
				if ((!((DUTBase)device).Connected))
				{
					FrequencyPlanList startSolutions;
					startSolutions = frequencyPlan.FindSolution(startFrequencyHz, crystalHz);
					
					device.WriteSettingDecimalFormat(HsDivSetting, Convert.ToDecimal(startSolutions.Item(0).hs_div));
					device.WriteSettingDecimalFormat(N1Setting, Convert.ToDecimal(startSolutions.Item(0).n1));
					device.WriteSettingDecimalFormat(RfreqSetting, Convert.ToDecimal(startSolutions.Item(0).rfreq));
				}
				record.U = device.ReadSetting(RfreqSetting);
				record.H = device.ReadSettingDecimalFormat(RfreqSetting);
				record.T = Convert.ToByte(Convert.ToInt32(device.ReadSetting(N1Setting)));
				record.Q = Convert.ToInt32(device.ReadSettingDecimalFormat(N1Setting));
				record.L = Convert.ToByte(Convert.ToInt32(device.ReadSetting(HsDivSetting)));
				record.K = Convert.ToInt32(device.ReadSettingDecimalFormat(HsDivSetting));
				// The setting getters used above have already called IsLowPpmDevice, so the cached
				// flag is current here.
				record.AM = lowPpmDevice;
				if ((IsLowPpmDevice))
				{
					registerAddress = 13;
				}
				else
				{
					registerAddress = 7;
				}
				int index = 0;
				while ((index <= 5))
				{
					record.J[index] = ((DUTBase)device).ReadRegister(Convert.ToByte(registerAddress));
					registerAddress++;
					index++;
				}

				// Back-calculates the crystal frequency from startFrequencyHz and the dividers and
				// RFREQ just read, as Go does.
				FrequencyPlanValues FPV = frequencyPlan.FindSolution(startFrequencyHz, record.K, record.Q, Convert.ToDouble(record.H));
				record.XM = FPV.fxtal;

				// The chosen dividers are applied to the same target frequency, and RFREQ is
				// recomputed against the back-calculated crystal frequency.
				FrequencyPlanValues DIVIDED = frequencyPlan.FindSolutionForDividerChange(targetFrequencyHz, hs_div, n1, record.XM);

				record.MM = DIVIDED.fosc;
				record.E = startFrequencyHz;
				record.KX = targetFrequencyHz;
				record.QX = DIVIDED.hs_div;
				record.UX = DIVIDED.n1;
				record.YX = Convert.ToDecimal(DIVIDED.rfreq);
				DIVIDED = null;

				device.WriteSetting(Si57xSettings.Si57xSettingType.Mode, Convert.ToUInt64(1));
				device.WriteSettingDecimalFormat(HsDivSetting, Convert.ToDecimal(record.QX));
				device.WriteSettingDecimalFormat(N1Setting, Convert.ToDecimal(record.UX));
				device.WriteSettingDecimalFormat(RfreqSetting, record.YX);
				if ((((DUTBase)device).Connected))
				{
					FrequencyValidator.LX(deviceSeries);
				}
				record.w = Convert.ToByte(device.ReadSetting(HsDivSetting));
				record.JX = Convert.ToByte(device.ReadSetting(N1Setting));
				record.LX = device.ReadSetting(RfreqSetting);
				baseRfreq = Convert.ToInt64(device.ReadSetting(RfreqSetting));
				lastRfreq = baseRfreq;
				// The anchor has just changed, so the running ppm total starts again from zero.
				totalPpm = 0;
				if ((IsLowPpmDevice))
				{
					registerAddress = 13;
				}
				else
				{
					registerAddress = 7;
				}
				// hs_div is reused here as the counter of bytes equal to 255. The parsed divider
				// value is no longer needed after FindSolutionForDividerChange.
				hs_div = 0;
                index = 0;
				while ((index <= 5))
				{
					record.CX[index] = ((DUTBase)device).ReadRegister(Convert.ToByte(registerAddress));
					if ((record.CX[index] == 255))
					{
						hs_div++;
					}
					registerAddress++;
					index++;
				}
				rtbProcedure.Text = record.KM();
				rtbPlan.Text = record.ToString();
				RaiseStatus("Procedure and plan for Si57x and Si514 device(s).");
				// The same all-255 check as in Go, counted here in hs_div.
				if ((((DUTBase)device).Connected & hs_div == record.CX.Length))
				{
					ShowMessage("HTOL Mode!!! PLL Mode will not sweep from all 1s." + "\r\n" + "\r\n" + "(Please switch back to PLL mode)");
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception exception1 = ex;
				ShowError("Exception Caught", ref exception1);
				RaiseStatus("Si57x & Si514 Setup Failed");
				SetSmallChangeEnabled(false);
				ProjectData.ClearProjectError();
				return;
			}
		}

		/// <summary>
		/// Shared by nudFout0, nudFout1 and nudppm. Each control is rounded to its own
		/// DecimalPlaces, which is 9 for the frequencies and 5 for ppm.
		/// </summary>
		private void nudFrequency_ValueChanged(object sender, System.EventArgs e)
		{
			NumericUpDown NUD = ((NumericUpDown)sender);

			// The handler detaches itself before rounding, because assigning Value would raise
			// ValueChanged again and re-enter this method. It reattaches afterwards so later edits
			// are still rounded. Any exception between the two lines would leave the control
			// permanently unhooked.
			NUD.ValueChanged -= new System.EventHandler(nudFrequency_ValueChanged);
			// Rounds to the control's own DecimalPlaces, away from zero. For example, with 9
			// places, 19.4400000005 MHz becomes 19.440000001.
			NUD.Value = Math.Round(NUD.Value, NUD.DecimalPlaces, MidpointRounding.AwayFromZero);
			NUD.ValueChanged += new System.EventHandler(nudFrequency_ValueChanged);
		}
	}
}
