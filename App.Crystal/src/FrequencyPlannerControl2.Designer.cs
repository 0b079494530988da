using App.Crystal;
namespace App.Crystal
{
	public partial class FrequencyPlannerControl2 : System.Windows.Forms.UserControl
	{
		
		//UserControl overrides dispose to clean up the component list.
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if ((components != null)) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		//Required by the Windows Form Designer
		private System.ComponentModel.IContainer components;
		
		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		[System.Diagnostics.DebuggerStepThrough()]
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
			this.tpResults = new System.Windows.Forms.TabPage();
			this.Label5 = new System.Windows.Forms.Label();
			this.rtbPlan = new System.Windows.Forms.RichTextBox();
			this.tpCombos = new System.Windows.Forms.TabPage();
			this.Lbl_DivCombosHeading = new System.Windows.Forms.Label();
			this.Btn_ApplyCombination = new System.Windows.Forms.Button();
			this.LB_dividerCombinations = new System.Windows.Forms.ListBox();
			this.lblCombo = new System.Windows.Forms.Label();
			this.tpProcedure = new System.Windows.Forms.TabPage();
			this.rtbProcedure = new System.Windows.Forms.RichTextBox();
			this.Label4 = new System.Windows.Forms.Label();
			this.ToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.Label2 = new System.Windows.Forms.Label();
			this.Label9 = new System.Windows.Forms.Label();
			this.lblSpeedGrade = new System.Windows.Forms.Label();
			this.Label10 = new System.Windows.Forms.Label();
			this.nudppm = new System.Windows.Forms.NumericUpDown();
			this.Label11 = new System.Windows.Forms.Label();
			this.btnAdd = new System.Windows.Forms.Button();
			this.btnSubtract = new System.Windows.Forms.Button();
			this.Label7 = new System.Windows.Forms.Label();
			this.gbxSetup = new System.Windows.Forms.GroupBox();
			this.cbxSpeedGrade = new System.Windows.Forms.ComboBox();
			this.btnApply = new System.Windows.Forms.Button();
			this.GroupBox1 = new System.Windows.Forms.GroupBox();
			this.Panel1 = new System.Windows.Forms.Panel();
			this.gbxSmallChange = new System.Windows.Forms.GroupBox();
			this.tbxTotalPPM = new System.Windows.Forms.TextBox();
			this.tbxAnchorFreq = new System.Windows.Forms.TextBox();
			this.rtbSmallFreqResults = new System.Windows.Forms.RichTextBox();
			this.Timer1 = new System.Windows.Forms.Timer(this.components);
			((System.ComponentModel.ISupportInitialize)(this.nudFout1)).BeginInit();
			this.TabControl.SuspendLayout();
			this.tpResults.SuspendLayout();
			this.tpCombos.SuspendLayout();
			this.tpProcedure.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudppm)).BeginInit();
			this.gbxSetup.SuspendLayout();
			this.GroupBox1.SuspendLayout();
			this.Panel1.SuspendLayout();
			this.gbxSmallChange.SuspendLayout();
			this.SuspendLayout();
			//
			//MainMenu
			//
			this.MainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.mnuOptions,
				this.mnuHelpMain
			});
			//
			//mnuOptions
			//
			this.mnuOptions.Index = 0;
			this.mnuOptions.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.mnuPickDevice,
				this.MenuItem3,
				this.mnuConnect,
				this.mnuDisconnect,
				this.MenuItem1,
				this.mnuFxtal,
				this.MenuItem2,
				this.mnuExit
			});
			this.mnuOptions.Text = "&Options";
			//
			//mnuPickDevice
			//
			this.mnuPickDevice.Index = 0;
			this.mnuPickDevice.Text = "Pick Contoso Device...";
			//
			//MenuItem3
			//
			this.MenuItem3.Index = 1;
			this.MenuItem3.Text = "-";
			//
			//mnuConnect
			//
			this.mnuConnect.Index = 2;
			this.mnuConnect.RadioCheck = true;
			this.mnuConnect.Text = "Co&nnect to Device";
			//
			//mnuDisconnect
			//
			this.mnuDisconnect.Checked = true;
			this.mnuDisconnect.Index = 3;
			this.mnuDisconnect.RadioCheck = true;
			this.mnuDisconnect.Text = "&Disconnect (Control-D)";
			//
			//MenuItem1
			//
			this.MenuItem1.Index = 4;
			this.MenuItem1.Text = "-";
			//
			//mnuFxtal
			//
			this.mnuFxtal.Index = 5;
			this.mnuFxtal.Text = "Specify &Fxtal...";
			//
			//MenuItem2
			//
			this.MenuItem2.Index = 6;
			this.MenuItem2.Text = "-";
			//
			//mnuExit
			//
			this.mnuExit.Index = 7;
			this.mnuExit.Text = "E&xit";
			//
			//mnuHelpMain
			//
			this.mnuHelpMain.Index = 1;
			this.mnuHelpMain.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.mnuQuery,
				this.mnuSelector,
				this.mnuHelp,
				this.mnuAbout
			});
			this.mnuHelpMain.Text = "&Help";
			//
			//mnuQuery
			//
			this.mnuQuery.Index = 0;
			this.mnuQuery.Text = "Query &Capabilities";
			//
			//mnuSelector
			//
			this.mnuSelector.Index = 1;
			this.mnuSelector.Text = "Si514 Configuration Tool";
			//
			//mnuHelp
			//
			this.mnuHelp.Index = 2;
			this.mnuHelp.Text = "Help on Calculator";
			//
			//mnuAbout
			//
			this.mnuAbout.Index = 3;
			this.mnuAbout.Text = "&About Calculator...";
			//
			//btnGo
			//
			this.btnGo.Font = new System.Drawing.Font("Arial", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(0));
			this.btnGo.Location = new System.Drawing.Point(24, 85);
			this.btnGo.Name = "btnGo";
			this.btnGo.Size = new System.Drawing.Size(140, 32);
			this.btnGo.TabIndex = 0;
			this.btnGo.Text = "Go";
			this.ToolTip.SetToolTip(this.btnGo, "Go");
			this.btnGo.Click += new System.EventHandler(this.btnGo_Click);
			//
			//nudFout1
			//
			this.nudFout1.DecimalPlaces = 9;
			this.nudFout1.Font = new System.Drawing.Font("Arial", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(0));
			this.nudFout1.Increment = new decimal(new int[] {
				1,
				0,
				0,
				65536
			});
			this.nudFout1.Location = new System.Drawing.Point(24, 52);
			this.nudFout1.Maximum = new decimal(new int[] {
				2000,
				0,
				0,
				0
			});
			this.nudFout1.Name = "nudFout1";
			this.nudFout1.Size = new System.Drawing.Size(152, 23);
			this.nudFout1.TabIndex = 1;
			this.nudFout1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.nudFout1.ThousandsSeparator = true;
			this.ToolTip.SetToolTip(this.nudFout1, "This is the naked (no external spread) VCO frequency");
			this.nudFout1.Value = new decimal(new int[] {
				1944,
				0,
				0,
				131072
			});
			this.nudFout1.ValueChanged += new System.EventHandler(this.nudFout1_ValueChanged);
			//
			//Label1
			//
			this.Label1.Font = new System.Drawing.Font("Arial", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(0));
			this.Label1.Location = new System.Drawing.Point(3, 18);
			this.Label1.Name = "Label1";
			this.Label1.Size = new System.Drawing.Size(242, 24);
			this.Label1.TabIndex = 2;
			this.Label1.Text = "Fout1(MHz):";
			this.Label1.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			this.ToolTip.SetToolTip(this.Label1, "This is the naked (no external spread) VCO frequency");
			//
			//TabControl
			//
			this.TabControl.Anchor = (System.Windows.Forms.AnchorStyles.Left | (System.Windows.Forms.AnchorStyles.Right | (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Top)));
			this.TabControl.Controls.Add(this.tpResults);
			this.TabControl.Controls.Add(this.tpProcedure);
			this.TabControl.Controls.Add(this.tpCombos);
			this.TabControl.Location = new System.Drawing.Point(16, 176);
			this.TabControl.Name = "TabControl";
			this.TabControl.SelectedIndex = 0;
			this.TabControl.Size = new System.Drawing.Size(545, 311);
			this.TabControl.TabIndex = 4;
			//
			//tpResults
			//
			this.tpResults.Controls.Add(this.Label5);
			this.tpResults.Controls.Add(this.rtbPlan);
			this.tpResults.Location = new System.Drawing.Point(4, 25);
			this.tpResults.Name = "tpResults";
			this.tpResults.Size = new System.Drawing.Size(544, 338);
			this.tpResults.TabIndex = 0;
			this.tpResults.Text = "Results";
			//
			//Label5
			//
			this.Label5.Anchor = (System.Windows.Forms.AnchorStyles.Left | (System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Top));
			this.Label5.Font = new System.Drawing.Font("Arial", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(0));
			this.Label5.Location = new System.Drawing.Point(8, 8);
			this.Label5.Name = "Label5";
			this.Label5.Size = new System.Drawing.Size(448, 32);
			this.Label5.TabIndex = 6;
			this.Label5.Text = "Register and Device Settings";
			this.Label5.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			//
			//rtbPlan
			//
			this.rtbPlan.Anchor = (System.Windows.Forms.AnchorStyles.Left | (System.Windows.Forms.AnchorStyles.Right | (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Top)));
			this.rtbPlan.Font = new System.Drawing.Font("Courier New", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(0));
			this.rtbPlan.Location = new System.Drawing.Point(8, 40);
			this.rtbPlan.Name = "rtbPlan";
			this.rtbPlan.ReadOnly = true;
			this.rtbPlan.Size = new System.Drawing.Size(528, 292);
			this.rtbPlan.TabIndex = 0;
			this.rtbPlan.Text = "";
			//
			//tpCombos
			//
			this.tpCombos.Controls.Add(this.Lbl_DivCombosHeading);
			this.tpCombos.Controls.Add(this.Btn_ApplyCombination);
			this.tpCombos.Controls.Add(this.LB_dividerCombinations);
			this.tpCombos.Controls.Add(this.lblCombo);
			this.tpCombos.Location = new System.Drawing.Point(4, 22);
			this.tpCombos.Name = "tpCombos";
			this.tpCombos.Size = new System.Drawing.Size(537, 285);
			this.tpCombos.TabIndex = 1;
			this.tpCombos.Text = "Frequency Plan Options";
			this.ToolTip.SetToolTip(this.tpCombos, "Column Headings are for N, R1div, and R3div ");
			//
			//Lbl_DivCombosHeading
			//
			this.Lbl_DivCombosHeading.AutoSize = true;
			this.Lbl_DivCombosHeading.Font = new System.Drawing.Font("Courier New", 9.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(0));
			this.Lbl_DivCombosHeading.Location = new System.Drawing.Point(20, 79);
			this.Lbl_DivCombosHeading.Name = "Lbl_DivCombosHeading";
			this.Lbl_DivCombosHeading.Size = new System.Drawing.Size(120, 16);
			this.Lbl_DivCombosHeading.TabIndex = 6;
			this.Lbl_DivCombosHeading.Text = "x      -P         -P";
			this.Lbl_DivCombosHeading.Visible = false;
			//
			//Btn_ApplyCombination
			//
			this.Btn_ApplyCombination.Anchor = (System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Bottom);
			this.Btn_ApplyCombination.Location = new System.Drawing.Point(314, 236);
			this.Btn_ApplyCombination.Name = "Btn_ApplyCombination";
			this.Btn_ApplyCombination.Size = new System.Drawing.Size(196, 32);
			this.Btn_ApplyCombination.TabIndex = 4;
			this.Btn_ApplyCombination.Text = "Use Selected Frequency Plan";
			this.Btn_ApplyCombination.Click += new System.EventHandler(this.Btn_ApplyCombination_Click);
			//
			//LB_dividerCombinations
			//
			this.LB_dividerCombinations.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | (System.Windows.Forms.AnchorStyles.Top | (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.LB_dividerCombinations.Font = new System.Drawing.Font("Courier New", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(0));
			this.LB_dividerCombinations.ItemHeight = 16;
			this.LB_dividerCombinations.Location = new System.Drawing.Point(20, 98);
			this.LB_dividerCombinations.Name = "LB_dividerCombinations";
			this.LB_dividerCombinations.Size = new System.Drawing.Size(490, 132);
			this.LB_dividerCombinations.TabIndex = 3;
			//
			//lblCombo
			//
			this.lblCombo.Anchor = (System.Windows.Forms.AnchorStyles.Left | (System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Top));
			this.lblCombo.Font = new System.Drawing.Font("Arial", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(0));
			this.lblCombo.Location = new System.Drawing.Point(17, 9);
			this.lblCombo.Name = "lblCombo";
			this.lblCombo.Size = new System.Drawing.Size(493, 70);
			this.lblCombo.TabIndex = 1;
			this.lblCombo.Text = "The frequency plan selected on the Results tab has many possible divider combinat" + "ions. Alternative configurations result in different Si514 circuit current, per" + "iod jitter, and PVT stability.";
			this.lblCombo.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			//
			//tpProcedure
			//
			this.tpProcedure.Controls.Add(this.rtbProcedure);
			this.tpProcedure.Controls.Add(this.Label4);
			this.tpProcedure.Location = new System.Drawing.Point(4, 25);
			this.tpProcedure.Name = "tpProcedure";
			this.tpProcedure.Size = new System.Drawing.Size(537, 282);
			this.tpProcedure.TabIndex = 2;
			this.tpProcedure.Text = "Procedure";
			//
			//rtbProcedure
			//
			this.rtbProcedure.Anchor = (System.Windows.Forms.AnchorStyles.Left | (System.Windows.Forms.AnchorStyles.Right | (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Top)));
			this.rtbProcedure.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.rtbProcedure.Font = new System.Drawing.Font("Courier New", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(0));
			this.rtbProcedure.Location = new System.Drawing.Point(14, 27);
			this.rtbProcedure.Name = "rtbProcedure";
			this.rtbProcedure.ReadOnly = true;
			this.rtbProcedure.Size = new System.Drawing.Size(509, 238);
			this.rtbProcedure.TabIndex = 1;
			this.rtbProcedure.Text = "";
			//
			//Label4
			//
			this.Label4.Anchor = (System.Windows.Forms.AnchorStyles.Left | (System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Top));
			this.Label4.Font = new System.Drawing.Font("Arial", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(0));
			this.Label4.Location = new System.Drawing.Point(11, 3);
			this.Label4.Name = "Label4";
			this.Label4.Size = new System.Drawing.Size(441, 21);
			this.Label4.TabIndex = 5;
			this.Label4.Text = "Procedure to set the si514 replicating the current settings.";
			this.Label4.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			//
			//Label2
			//
			this.Label2.Font = new System.Drawing.Font("Arial", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(0));
			this.Label2.Location = new System.Drawing.Point(28, 19);
			this.Label2.Name = "Label2";
			this.Label2.Size = new System.Drawing.Size(216, 25);
			this.Label2.TabIndex = 3;
			this.Label2.Text = "EstimatedAnchorFrequency(MHz):";
			this.Label2.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			this.ToolTip.SetToolTip(this.Label2, "This is the naked (no external spread) VCO frequency");
			//
			//Label9
			//
			this.Label9.Font = new System.Drawing.Font("Arial", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(0));
			this.Label9.Location = new System.Drawing.Point(28, 69);
			this.Label9.Name = "Label9";
			this.Label9.Size = new System.Drawing.Size(267, 30);
			this.Label9.TabIndex = 16;
			this.Label9.Text = "Total Expected Frequency Change(ppm):";
			this.Label9.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			this.ToolTip.SetToolTip(this.Label9, "This is the naked (no external spread) VCO frequency");
			//
			//lblSpeedGrade
			//
			this.lblSpeedGrade.Font = new System.Drawing.Font("Arial", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(0));
			this.lblSpeedGrade.Location = new System.Drawing.Point(17, 23);
			this.lblSpeedGrade.Name = "lblSpeedGrade";
			this.lblSpeedGrade.Size = new System.Drawing.Size(168, 29);
			this.lblSpeedGrade.TabIndex = 13;
			this.lblSpeedGrade.Text = "Si514 speed grade:";
			this.lblSpeedGrade.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			this.ToolTip.SetToolTip(this.lblSpeedGrade, "Selection of Standard speed applies a newer factory setting for improved jitter");
			//
			//Label10
			//
			this.Label10.Font = new System.Drawing.Font("Arial", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(0));
			this.Label10.Location = new System.Drawing.Point(28, 128);
			this.Label10.Name = "Label10";
			this.Label10.Size = new System.Drawing.Size(295, 47);
			this.Label10.TabIndex = 12;
			this.Label10.Text = "Add/SubtractvalueDesiredPPMofchangefromthe Anchor Freq:";
			this.Label10.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			//
			//nudppm
			//
			this.nudppm.DecimalPlaces = 5;
			this.nudppm.Font = new System.Drawing.Font("Arial", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(0));
			this.nudppm.Location = new System.Drawing.Point(28, 178);
			this.nudppm.Maximum = new decimal(new int[] {
				1000,
				0,
				0,
				0
			});
			this.nudppm.Name = "nudppm";
			this.nudppm.Size = new System.Drawing.Size(120, 23);
			this.nudppm.TabIndex = 11;
			this.nudppm.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.nudppm.ThousandsSeparator = true;
			this.nudppm.ValueChanged += new System.EventHandler(this.nudFout1_ValueChanged);
			//
			//Label11
			//
			this.Label11.Font = new System.Drawing.Font("Arial", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(0));
			this.Label11.Location = new System.Drawing.Point(25, 242);
			this.Label11.Name = "Label11";
			this.Label11.Size = new System.Drawing.Size(99, 28);
			this.Label11.TabIndex = 14;
			this.Label11.Text = "Click this button to:";
			this.Label11.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			//
			//btnAdd
			//
			this.btnAdd.Font = new System.Drawing.Font("Arial", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(0));
			this.btnAdd.Location = new System.Drawing.Point(26, 207);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(96, 32);
			this.btnAdd.TabIndex = 13;
			this.btnAdd.Text = "<Add>";
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			//
			//btnSubtract
			//
			this.btnSubtract.Font = new System.Drawing.Font("Arial", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(0));
			this.btnSubtract.Location = new System.Drawing.Point(128, 207);
			this.btnSubtract.Name = "btnSubtract";
			this.btnSubtract.Size = new System.Drawing.Size(133, 32);
			this.btnSubtract.TabIndex = 14;
			this.btnSubtract.Text = "<Subtract>";
			this.btnSubtract.Click += new System.EventHandler(this.btnSubtract_Click);
			//
			//Label7
			//
			this.Label7.Font = new System.Drawing.Font("Arial", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(0));
			this.Label7.Location = new System.Drawing.Point(179, 54);
			this.Label7.Name = "Label7";
			this.Label7.Size = new System.Drawing.Size(47, 23);
			this.Label7.TabIndex = 10;
			this.Label7.Text = "MHz.";
			//
			//gbxSetup
			//
			this.gbxSetup.Controls.Add(this.lblSpeedGrade);
			this.gbxSetup.Controls.Add(this.cbxSpeedGrade);
			this.gbxSetup.Controls.Add(this.btnApply);
			this.gbxSetup.Font = new System.Drawing.Font("Arial", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(0));
			this.gbxSetup.Location = new System.Drawing.Point(298, 16);
			this.gbxSetup.Name = "gbxSetup";
			this.gbxSetup.Size = new System.Drawing.Size(196, 139);
			this.gbxSetup.TabIndex = 10;
			this.gbxSetup.TabStop = false;
			this.gbxSetup.Text = "Device Setup";
			this.gbxSetup.Visible = false;
			//
			//cbxSpeedGrade
			//
			this.cbxSpeedGrade.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbxSpeedGrade.Items.AddRange(new object[] {
				"Auto-Detect",
				"Standard",
				"Low Frequency"
			});
			this.cbxSpeedGrade.Location = new System.Drawing.Point(20, 55);
			this.cbxSpeedGrade.Name = "cbxSpeedGrade";
			this.cbxSpeedGrade.Size = new System.Drawing.Size(88, 24);
			this.cbxSpeedGrade.TabIndex = 12;
			//
			//btnApply
			//
			this.btnApply.Font = new System.Drawing.Font("Arial", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(0));
			this.btnApply.Location = new System.Drawing.Point(20, 85);
			this.btnApply.Name = "btnApply";
			this.btnApply.Size = new System.Drawing.Size(144, 32);
			this.btnApply.TabIndex = 11;
			this.btnApply.Text = "Apply Setup";
			//
			//GroupBox1
			//
			this.GroupBox1.Controls.Add(this.Label7);
			this.GroupBox1.Controls.Add(this.Label1);
			this.GroupBox1.Controls.Add(this.nudFout1);
			this.GroupBox1.Controls.Add(this.btnGo);
			this.GroupBox1.Font = new System.Drawing.Font("Arial", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(0));
			this.GroupBox1.Location = new System.Drawing.Point(18, 10);
			this.GroupBox1.Name = "GroupBox1";
			this.GroupBox1.Size = new System.Drawing.Size(274, 145);
			this.GroupBox1.TabIndex = 11;
			this.GroupBox1.TabStop = false;
			this.GroupBox1.Text = "Calculate";
			//
			//Panel1
			//
			this.Panel1.Anchor = (System.Windows.Forms.AnchorStyles.Left | (System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Top));
			this.Panel1.AutoScroll = true;
			this.Panel1.Controls.Add(this.gbxSetup);
			this.Panel1.Controls.Add(this.GroupBox1);
			this.Panel1.Location = new System.Drawing.Point(16, 7);
			this.Panel1.Name = "Panel1";
			this.Panel1.Size = new System.Drawing.Size(538, 163);
			this.Panel1.TabIndex = 12;
			//
			//gbxSmallChange
			//
			this.gbxSmallChange.Anchor = (System.Windows.Forms.AnchorStyles.Right | (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Top));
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
			this.gbxSmallChange.Font = new System.Drawing.Font("Arial", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(0));
			this.gbxSmallChange.Location = new System.Drawing.Point(567, 8);
			this.gbxSmallChange.Name = "gbxSmallChange";
			this.gbxSmallChange.Size = new System.Drawing.Size(346, 479);
			this.gbxSmallChange.TabIndex = 12;
			this.gbxSmallChange.TabStop = false;
			this.gbxSmallChange.Text = "Small Frequency Change";
			//
			//tbxTotalPPM
			//
			this.tbxTotalPPM.Font = new System.Drawing.Font("Arial", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(0));
			this.tbxTotalPPM.Location = new System.Drawing.Point(28, 102);
			this.tbxTotalPPM.Name = "tbxTotalPPM";
			this.tbxTotalPPM.ReadOnly = true;
			this.tbxTotalPPM.Size = new System.Drawing.Size(212, 23);
			this.tbxTotalPPM.TabIndex = 15;
			this.tbxTotalPPM.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			//
			//tbxAnchorFreq
			//
			this.tbxAnchorFreq.Font = new System.Drawing.Font("Arial", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(0));
			this.tbxAnchorFreq.Location = new System.Drawing.Point(28, 46);
			this.tbxAnchorFreq.Name = "tbxAnchorFreq";
			this.tbxAnchorFreq.ReadOnly = true;
			this.tbxAnchorFreq.Size = new System.Drawing.Size(212, 23);
			this.tbxAnchorFreq.TabIndex = 0;
			this.tbxAnchorFreq.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			//
			//rtbSmallFreqResults
			//
			this.rtbSmallFreqResults.Anchor = (System.Windows.Forms.AnchorStyles.Right | (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Top));
			this.rtbSmallFreqResults.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.rtbSmallFreqResults.Font = new System.Drawing.Font("Courier New", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(0));
			this.rtbSmallFreqResults.Location = new System.Drawing.Point(28, 273);
			this.rtbSmallFreqResults.Name = "rtbSmallFreqResults";
			this.rtbSmallFreqResults.ReadOnly = true;
			this.rtbSmallFreqResults.Size = new System.Drawing.Size(303, 188);
			this.rtbSmallFreqResults.TabIndex = 13;
			this.rtbSmallFreqResults.Text = "";
			//
			//FrequencyPlannerControl2
			//
			this.Controls.Add(this.Panel1);
			this.Controls.Add(this.TabControl);
			this.Controls.Add(this.gbxSmallChange);
			this.Font = new System.Drawing.Font("Arial", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(0));
			this.Name = "FrequencyPlannerControl2";
			this.Size = new System.Drawing.Size(932, 505);
			((System.ComponentModel.ISupportInitialize)(this.nudFout1)).EndInit();
			this.TabControl.ResumeLayout(false);
			this.tpResults.ResumeLayout(false);
			this.tpCombos.ResumeLayout(false);
			this.tpCombos.PerformLayout();
			this.tpProcedure.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.nudppm)).EndInit();
			this.gbxSetup.ResumeLayout(false);
			this.GroupBox1.ResumeLayout(false);
			this.Panel1.ResumeLayout(false);
			this.gbxSmallChange.ResumeLayout(false);
			this.gbxSmallChange.PerformLayout();
			this.ResumeLayout(false);

		}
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
		internal System.Windows.Forms.NumericUpDown nudFout1;
		internal System.Windows.Forms.GroupBox gbxSetup;
		internal System.Windows.Forms.GroupBox GroupBox1;
		internal System.Windows.Forms.MenuItem mnuDisconnect;
		internal System.Windows.Forms.MenuItem mnuConnect;
		internal System.Windows.Forms.Label Label7;
		internal System.Windows.Forms.Panel Panel1;
		internal System.Windows.Forms.MenuItem mnuSelector;
		internal System.Windows.Forms.MenuItem MenuItem1;
		internal System.Windows.Forms.MenuItem mnuFxtal;
		internal System.Windows.Forms.TextBox tbxAnchorFreq;
		internal System.Windows.Forms.Label Label2;
		internal System.Windows.Forms.Label Label10;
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
		internal System.Windows.Forms.ListBox LB_dividerCombinations;
		internal System.Windows.Forms.Label Lbl_DivCombosHeading;
		internal System.Windows.Forms.Button Btn_ApplyCombination;
	}
	
}
