/*
 * Collects the crystal or reference frequency, the oscillator frequency window and a ppm limit for
 * one device series, and returns them in Hz and whole ppm. Setting Device calls
 * btnSetDefaults_Click, which relabels the fields and loads that series' default numbers. Every
 * later edit passes through one shared ValueChanged handler that trims the entry to its control's
 * precision. OK closes the form only when the minimum is below the maximum. The public getters
 * read the controls at that point and scale them, so values should be read after the dialog closes
 * and before it is disposed.
 */
namespace App.Crystal
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using Microsoft.VisualBasic;
	
	/// <summary>
	/// Settings dialog for an oscillator device. The caller sets Device, shows the dialog, and
	/// reads CrystalHz, MinFreqHz, MaxFreqHz and PpmMax after it closes with OK.
	/// </summary>
	public class CrystalConfigDialog : Form
	{
		/// <summary>
		/// Holds non-control components for this form. Dispose releases it only when it is not
		/// null.
		/// </summary>
		private IContainer components;
		/// <summary>
		/// Each AccessedThroughProperty attribute ties a backing field to the property of that
		/// name. The property setter is the only place where event handlers are attached to or
		/// detached from the control.
		/// </summary>
		[System.Runtime.CompilerServices.AccessedThroughProperty("btnCancel")]
		private Button _btnCancel;
		[System.Runtime.CompilerServices.AccessedThroughProperty("btnOk")]
		private Button _btnOk;
		[System.Runtime.CompilerServices.AccessedThroughProperty("nudfxtal")]
		private NumericUpDown _nudfxtal;
		[System.Runtime.CompilerServices.AccessedThroughProperty("Label1")]
		private Label _Label1;
		[System.Runtime.CompilerServices.AccessedThroughProperty("Label2")]
		private Label _Label2;
		[System.Runtime.CompilerServices.AccessedThroughProperty("Label5")]
		private Label _Label5;
		[System.Runtime.CompilerServices.AccessedThroughProperty("nudFoscMin")]
		private NumericUpDown _nudFoscMin;
		[System.Runtime.CompilerServices.AccessedThroughProperty("nudFoscMax")]
		private NumericUpDown _nudFoscMax;
		[System.Runtime.CompilerServices.AccessedThroughProperty("nudPPMMax")]
		private NumericUpDown _nudPPMMax;
		[System.Runtime.CompilerServices.AccessedThroughProperty("btnSetDefaults")]
		private Button _btnSetDefaults;
		[System.Runtime.CompilerServices.AccessedThroughProperty("LbLFxtal")]
		private Label _LbLFxtal;
		[System.Runtime.CompilerServices.AccessedThroughProperty("GroupBox1")]
		private GroupBox _GroupBox1;
		[System.Runtime.CompilerServices.AccessedThroughProperty("lblCrystalFreq")]
		private Label _lblCrystalFreq;
		[System.Runtime.CompilerServices.AccessedThroughProperty("GroupBox2")]
		private GroupBox _GroupBox2;
		[System.Runtime.CompilerServices.AccessedThroughProperty("lblFreqRange")]
		private Label _lblFreqRange;
		[System.Runtime.CompilerServices.AccessedThroughProperty("Label8")]
		private Label _Label8;
		[System.Runtime.CompilerServices.AccessedThroughProperty("Lbl_ReadFromDevice")]
		private Label _Lbl_ReadFromDevice;
		[System.Runtime.CompilerServices.AccessedThroughProperty("CbxLowPPMDevice")]
		private CheckBox _CbxLowPPMDevice;
		/// <summary>
		/// Defaults to the first member of DeviceSeries until the Device property is set.
		/// </summary>
		private I2cAddressDialog.DeviceSeries _device;
		
		internal virtual Button btnCancel
		{
			// Synchronized makes the setter lock on the form instance, so two callers swapping the
			// control cannot interleave the unsubscribe with the subscribe.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				// Each control property is wired in its setter. Assigning a new control moves the
				// Click subscription from the old control to the new one, so one handler is never
				// left on two buttons.
				EventHandler value2 = new EventHandler(btnCancel_Click);
				// The old control is read before the field is overwritten, so the unsubscribe
				// reaches the control that actually holds the handler.
				Button button = this._btnCancel;
				if (button != null)
				{
					((Control) button).Click -= value2;
				}
				this._btnCancel = value;
				button = this._btnCancel;
				if (button != null)
				{
					((Control) button).Click += value2;
				}
			}
			[System.Diagnostics.DebuggerNonUserCode]
			get
			{
				return this._btnCancel;
			}
		}
		
		internal virtual Button btnOk
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				// Two delegates for the same method on the same instance compare equal. This fresh
				// delegate therefore removes the one added by an earlier assignment.
				EventHandler value2 = new EventHandler(btnOk_Click);
				if (this._btnOk != null)
				{
					((Control) this._btnOk).Click -= value2;
				}
				this._btnOk = value;
				if (this._btnOk != null)
				{
					((Control) this._btnOk).Click += value2;
				}
			}
			[System.Diagnostics.DebuggerNonUserCode]
			get
			{
				return this._btnOk;
			}
		}
		
		internal virtual NumericUpDown nudfxtal
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				// All three numeric fields share NumericUpDown_ValueChanged, which rounds each one
				// to its own DecimalPlaces.
				EventHandler value2 = new EventHandler(NumericUpDown_ValueChanged);
				if (this._nudfxtal != null)
				{
					this._nudfxtal.ValueChanged -= value2;
				}
				this._nudfxtal = value;
				if (this._nudfxtal != null)
				{
					this._nudfxtal.ValueChanged += value2;
				}
			}
			[System.Diagnostics.DebuggerNonUserCode]
			get
			{
				return this._nudfxtal;
			}
		}
		
		internal virtual Label Label1
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				// Label1 is the only label that gets a Click subscription. The other labels use
				// plain setters.
				EventHandler value2 = new EventHandler(Label1_Click);
				if (this._Label1 != null)
				{
					((Control) this._Label1).Click -= value2;
				}
				this._Label1 = value;
				if (this._Label1 != null)
				{
					((Control) this._Label1).Click += value2;
				}
			}
			[System.Diagnostics.DebuggerNonUserCode]
			get
			{
				return this._Label1;
			}
		}
		
		internal virtual Label Label2
		{
			[System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				// Controls without handlers keep a plain setter, so replacing one of them needs no
				// unsubscribe step.
				this._Label2 = value;
			}
			[System.Diagnostics.DebuggerNonUserCode]
			get
			{
				return this._Label2;
			}
		}
		
		internal virtual Label Label5
		{
			[System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				this._Label5 = value;
			}
			[System.Diagnostics.DebuggerNonUserCode]
			get
			{
				return this._Label5;
			}
		}
		
		internal virtual NumericUpDown nudFoscMin
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				EventHandler value2 = new EventHandler(NumericUpDown_ValueChanged);
				if (this._nudFoscMin != null)
				{
					this._nudFoscMin.ValueChanged -= value2;
				}
				this._nudFoscMin = value;
				if (this._nudFoscMin != null)
				{
					this._nudFoscMin.ValueChanged += value2;
				}
			}
			[System.Diagnostics.DebuggerNonUserCode]
			get
			{
				return this._nudFoscMin;
			}
		}
		
		internal virtual NumericUpDown nudFoscMax
		{
			[System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				EventHandler value2 = new EventHandler(NumericUpDown_ValueChanged);
				if (this._nudFoscMax != null)
				{
					this._nudFoscMax.ValueChanged -= value2;
				}
				this._nudFoscMax = value;
				if (this._nudFoscMax != null)
				{
					this._nudFoscMax.ValueChanged += value2;
				}
			}
			[System.Diagnostics.DebuggerNonUserCode]
			get
			{
				return this._nudFoscMax;
			}
		}
		
		internal virtual NumericUpDown nudPPMMax
		{
			[System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				EventHandler value2 = new EventHandler(NumericUpDown_ValueChanged);
				if (this._nudPPMMax != null)
				{
					this._nudPPMMax.ValueChanged -= value2;
				}
				this._nudPPMMax = value;
				if (this._nudPPMMax != null)
				{
					this._nudPPMMax.ValueChanged += value2;
				}
			}
			[System.Diagnostics.DebuggerNonUserCode]
			get
			{
				return this._nudPPMMax;
			}
		}
		
		internal virtual Button btnSetDefaults
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				// btnSetDefaults_Click is also called directly from the Device setter. Any change
				// to it affects both the button and the values the dialog starts with.
				EventHandler value2 = new EventHandler(this.btnSetDefaults_Click);
				Button button = this._btnSetDefaults;
				if (button != null)
				{
					((Control) button).Click -= value2;
				}
				this._btnSetDefaults = value;
				button = this._btnSetDefaults;
				if (button != null)
				{
					((Control) button).Click += value2;
				}
			}
			[System.Diagnostics.DebuggerNonUserCode]
			get
			{
				return this._btnSetDefaults;
			}
		}
		
		internal virtual Label LbLFxtal
		{
			[System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				this._LbLFxtal = value;
			}
			[System.Diagnostics.DebuggerNonUserCode]
			get
			{
				return this._LbLFxtal;
			}
		}
		
		internal virtual GroupBox GroupBox1
		{
			[System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				this._GroupBox1 = value;
			}
			[System.Diagnostics.DebuggerNonUserCode]
			get
			{
				return this._GroupBox1;
			}
		}
		
		internal virtual Label lblCrystalFreq
		{
			[System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				this._lblCrystalFreq = value;
			}
			[System.Diagnostics.DebuggerNonUserCode]
			get
			{
				return this._lblCrystalFreq;
			}
		}
		
		internal virtual GroupBox GroupBox2
		{
			[System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				this._GroupBox2 = value;
			}
			[System.Diagnostics.DebuggerNonUserCode]
			get
			{
				return this._GroupBox2;
			}
		}
		
		internal virtual Label lblFreqRange
		{
			[System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				this._lblFreqRange = value;
			}
			[System.Diagnostics.DebuggerNonUserCode]
			get
			{
				return this._lblFreqRange;
			}
		}
		
		internal virtual Label Label8
		{
			[System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				this._Label8 = value;
			}
			[System.Diagnostics.DebuggerNonUserCode]
			get
			{
				return this._Label8;
			}
		}
		
		internal virtual Label Lbl_ReadFromDevice
		{
			[System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				this._Lbl_ReadFromDevice = value;
			}
			[System.Diagnostics.DebuggerNonUserCode]
			get
			{
				return this._Lbl_ReadFromDevice;
			}
		}
		
		internal virtual CheckBox CbxLowPPMDevice
		{
			[System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				this._CbxLowPPMDevice = value;
			}
			[System.Diagnostics.DebuggerNonUserCode]
			get
			{
				return this._CbxLowPPMDevice;
			}
		}
		
		/// <summary>
		/// Setting the device resets every field to that family's defaults. Values the user entered
		/// before this call are lost.
		/// </summary>
		public I2cAddressDialog.DeviceSeries Device
		{
			set
			{
				// The field must be stored before the call, because btnSetDefaults_Click chooses
				// labels and defaults by reading _device.
				this._device = value;
				// Null sender and args are fine here because btnSetDefaults_Click never reads
				// them.
				this.btnSetDefaults_Click(null, null);
			}
		}
		
		/// <summary>
		/// nudFoscMax is in GHz, so it is scaled by 1e9. For example, 5.67 gives 5,670,000,000 Hz.
		/// </summary>
		public long MaxFreqHz
		{
			get
			{
				// The result is a long because the range of 2.5 to 7.0 GHz becomes 2,500,000,000
				// to 7,000,000,000 Hz, which is above the largest int.
				return Convert.ToInt64(decimal.Multiply(this.nudFoscMax.Value, new decimal((long)1000000000)));
			}
		}
		
		/// <summary>
		/// Uses the same GHz-to-Hz scaling as MaxFreqHz. For example, 4.85 gives 4,850,000,000 Hz.
		/// </summary>
		public long MinFreqHz
		{
			get
			{
				// With the control's range of 2.0 to 7.0 GHz, the result runs from 2,000,000,000
				// to 7,000,000,000 Hz.
				return Convert.ToInt64(decimal.Multiply(this.nudFoscMin.Value, new decimal((long)1000000000)));
			}
		}
		
		/// <summary>
		/// The control allows one decimal place, but Convert.ToInt64 rounds to the nearest whole
		/// ppm, with halves going to even. 3500.5 gives 3500, and 3501.5 gives 3502.
		/// </summary>
		public long PpmMax
		{
			get
			{
				// The control allows 0 to 10000, so the result always lies in that range.
				return Convert.ToInt64(this.nudPPMMax.Value);
			}
		}
		
		/// <summary>
		/// nudfxtal is in MHz, so it is scaled by 1e6. For example, 114.285 gives 114,285,000 Hz.
		/// Of its 9 decimal places, those below 1 Hz are rounded off here.
		/// </summary>
		public long CrystalHz
		{
			get
			{
				// The range of 10 to 400 MHz gives 10,000,000 to 400,000,000 Hz. For example,
				// 114.2850005 multiplies to 114,285,000.5, and the half rounds to the even value
				// 114,285,000.
				return Convert.ToInt64(decimal.Multiply(this.nudfxtal.Value, new decimal((long)1000000)));
			}
		}
		
		/// <summary>
		/// Load is subscribed before InitializeComponent, so the centering in Form_Load runs
		/// however the controls are built.
		/// </summary>
		public CrystalConfigDialog()
		{
			this.Load += new EventHandler(this.Form_Load);
			// InitializeComponent assigns each control through its property, and that assignment
			// is what subscribes the handlers. Storing a control straight into an underscored
			// field would leave it unwired.
			this.InitializeComponent();
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected override void Dispose(bool disposing)
		{
			// Components are released only on an explicit Dispose. The base class is disposed in
			// both cases.
			if (disposing)
			{
				IContainer icontainer = this.components;
				if (icontainer != null)
				{
					icontainer.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// Each decimal built from an int[4] carries its scale in bits 16 to 23 of the last
		/// element. 65536 means one decimal place, 131072 means two and 196608 means three. So
		/// {485,0,0,131072} is 4.85 and {70,0,0,65536} is 7.0. Every default Value must lie within
		/// its control's Minimum and Maximum, or NumericUpDown throws.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(CrystalConfigDialog));
			this.nudfxtal = new NumericUpDown();
			this.btnOk = new Button();
			this.btnCancel = new Button();
			this.Label1 = new Label();
			this.btnSetDefaults = new Button();
			this.Label2 = new Label();
			this.nudFoscMin = new NumericUpDown();
			this.Label5 = new Label();
			this.nudFoscMax = new NumericUpDown();
			this.nudPPMMax = new NumericUpDown();
			this.CbxLowPPMDevice = new CheckBox();
			this.LbLFxtal = new Label();
			this.GroupBox1 = new GroupBox();
			this.Lbl_ReadFromDevice = new Label();
			this.lblCrystalFreq = new Label();
			this.GroupBox2 = new GroupBox();
			this.Label8 = new Label();
			this.lblFreqRange = new Label();
			((ISupportInitialize) this.nudfxtal).BeginInit();
			((ISupportInitialize) this.nudFoscMin).BeginInit();
			((ISupportInitialize) this.nudFoscMax).BeginInit();
			((ISupportInitialize) this.nudPPMMax).BeginInit();
			this.GroupBox1.SuspendLayout();
			this.GroupBox2.SuspendLayout();
			base.SuspendLayout();
			this.nudfxtal.DecimalPlaces = 9;
			this.nudfxtal.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.nudfxtal.Location = new Point(134, 57);
			int[] array = new int[4];
			array[0] = 400;
			this.nudfxtal.Maximum = new decimal(array);
			int[] array2 = new int[4];
			array2[0] = 10;
			this.nudfxtal.Minimum = new decimal(array2);
			this.nudfxtal.Name = "nudfxtal";
			this.nudfxtal.Size = new Size(137, 23);
			this.nudfxtal.TabIndex = 4;
			this.nudfxtal.TextAlign = HorizontalAlignment.Center;
			int[] array3 = new int[4];
			array3[0] = 114285;
			array3[3] = 196608;
			this.nudfxtal.Value = new decimal(array3);
			this.btnOk.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.btnOk.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.btnOk.Location = new Point(170, 382);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new Size(75, 25);
			this.btnOk.TabIndex = 0;
			this.btnOk.Text = "Ok";
			this.btnCancel.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.btnCancel.Location = new Point(258, 382);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 25);
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = "Cancel";
			this.Label1.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.Label1.Location = new Point(277, 59);
			this.Label1.Name = "Label1";
			this.Label1.Size = new Size(56, 16);
			this.Label1.TabIndex = 15;
			this.Label1.Text = "(MHz)";
			this.btnSetDefaults.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.btnSetDefaults.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.btnSetDefaults.Location = new Point(346, 382);
			this.btnSetDefaults.Name = "btnSetDefaults";
			this.btnSetDefaults.Size = new Size(87, 25);
			this.btnSetDefaults.TabIndex = 16;
			this.btnSetDefaults.Text = "Set Defaults";
			this.Label2.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.Label2.ImageAlign = ContentAlignment.MiddleRight;
			this.Label2.Location = new Point(25, 57);
			this.Label2.Name = "Label2";
			this.Label2.Size = new Size(104, 16);
			this.Label2.TabIndex = 19;
			this.Label2.Text = "FOSCMin (GHz)";
			this.Label2.TextAlign = ContentAlignment.MiddleRight;
			this.nudFoscMin.DecimalPlaces = 3;
			this.nudFoscMin.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.nudFoscMin.Location = new Point(134, 54);
			int[] array4 = new int[4];
			array4[0] = 70;
			array4[3] = 65536;
			this.nudFoscMin.Maximum = new decimal(array4);
			int[] array5 = new int[4];
			array5[0] = 20;
			array5[3] = 65536;
			this.nudFoscMin.Minimum = new decimal(array5);
			this.nudFoscMin.Name = "nudFoscMin";
			this.nudFoscMin.Size = new Size(112, 23);
			this.nudFoscMin.TabIndex = 17;
			this.nudFoscMin.TextAlign = HorizontalAlignment.Center;
			int[] array6 = new int[4];
			array6[0] = 485;
			array6[3] = 131072;
			this.nudFoscMin.Value = new decimal(array6);
			this.Label5.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.Label5.ImageAlign = ContentAlignment.MiddleRight;
			this.Label5.Location = new Point(25, 88);
			this.Label5.Name = "Label5";
			this.Label5.Size = new Size(104, 16);
			this.Label5.TabIndex = 21;
			this.Label5.Text = "FOSCMax (GHz)";
			this.Label5.TextAlign = ContentAlignment.MiddleRight;
			this.nudFoscMax.DecimalPlaces = 3;
			this.nudFoscMax.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.nudFoscMax.Location = new Point(134, 86);
			int[] array7 = new int[4];
			array7[0] = 70;
			array7[3] = 65536;
			this.nudFoscMax.Maximum = new decimal(array7);
			int[] array8 = new int[4];
			array8[0] = 25;
			array8[3] = 65536;
			this.nudFoscMax.Minimum = new decimal(array8);
			this.nudFoscMax.Name = "nudFoscMax";
			this.nudFoscMax.Size = new Size(112, 23);
			this.nudFoscMax.TabIndex = 20;
			this.nudFoscMax.TextAlign = HorizontalAlignment.Center;
			int[] array9 = new int[4];
			array9[0] = 567;
			array9[3] = 131072;
			this.nudFoscMax.Value = new decimal(array9);
			this.nudPPMMax.DecimalPlaces = 1;
			this.nudPPMMax.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.nudPPMMax.Location = new Point(134, 149);
			int[] array10 = new int[4];
			array10[0] = 10000;
			this.nudPPMMax.Maximum = new decimal(array10);
			this.nudPPMMax.Name = "nudPPMMax";
			this.nudPPMMax.Size = new Size(112, 23);
			this.nudPPMMax.TabIndex = 22;
			this.nudPPMMax.TextAlign = HorizontalAlignment.Center;
			int[] array11 = new int[4];
			array11[0] = 3500;
			this.nudPPMMax.Value = new decimal(array11);
			this.CbxLowPPMDevice.AutoSize = true;
			this.CbxLowPPMDevice.CheckAlign = ContentAlignment.MiddleRight;
			this.CbxLowPPMDevice.Font = new Font("Microsoft Sans Serif", 9.75f);
			this.CbxLowPPMDevice.Location = new Point(33, 107);
			this.CbxLowPPMDevice.Name = "CbxLowPPMDevice";
			this.CbxLowPPMDevice.Size = new Size(115, 20);
			this.CbxLowPPMDevice.TabIndex = 24;
			this.CbxLowPPMDevice.Text = "Low PPM Device";
			this.CbxLowPPMDevice.UseVisualStyleBackColor = true;
			this.LbLFxtal.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.LbLFxtal.Location = new Point(73, 59);
			this.LbLFxtal.Name = "LbLFxtal";
			this.LbLFxtal.Size = new Size(56, 16);
			this.LbLFxtal.TabIndex = 25;
			this.LbLFxtal.Text = "Fxtal (MHz)";
			this.LbLFxtal.TextAlign = ContentAlignment.MiddleRight;
			this.GroupBox1.Controls.Add(this.Lbl_ReadFromDevice);
			this.GroupBox1.Controls.Add(this.lblCrystalFreq);
			this.GroupBox1.Controls.Add(this.LbLFxtal);
			this.GroupBox1.Controls.Add(this.Label1);
			this.GroupBox1.Controls.Add(this.nudfxtal);
			this.GroupBox1.Controls.Add(this.CbxLowPPMDevice);
			this.GroupBox1.Location = new Point(9, 0);
			this.GroupBox1.Name = "GroupBox1";
			this.GroupBox1.Size = new Size(425, 139);
			this.GroupBox1.TabIndex = 26;
			this.GroupBox1.TabStop = false;
			this.Lbl_ReadFromDevice.Enabled = false;
			this.Lbl_ReadFromDevice.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Italic, GraphicsUnit.Point, 0);
			this.Lbl_ReadFromDevice.Location = new Point(168, 110);
			this.Lbl_ReadFromDevice.Name = "Lbl_ReadFromDevice";
			this.Lbl_ReadFromDevice.Size = new Size(222, 20);
			this.Lbl_ReadFromDevice.TabIndex = 28;
			this.Lbl_ReadFromDevice.Text = "* Value read from the device";
			this.Lbl_ReadFromDevice.Visible = false;
			this.lblCrystalFreq.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.lblCrystalFreq.Location = new Point(13, 19);
			this.lblCrystalFreq.Name = "lblCrystalFreq";
			this.lblCrystalFreq.Size = new Size(360, 32);
			this.lblCrystalFreq.TabIndex = 26;
			this.lblCrystalFreq.Text = "For Si530, Si531, Si538, Si539, Si570, Si571, Si598, Si599: Frequency Range 10 MHz to 400 MHz.";
			this.lblCrystalFreq.TextAlign = ContentAlignment.BottomLeft;
			this.GroupBox2.Controls.Add(this.Label8);
			this.GroupBox2.Controls.Add(this.nudPPMMax);
			this.GroupBox2.Controls.Add(this.Label5);
			this.GroupBox2.Controls.Add(this.nudFoscMax);
			this.GroupBox2.Controls.Add(this.Label2);
			this.GroupBox2.Controls.Add(this.nudFoscMin);
			this.GroupBox2.Controls.Add(this.lblFreqRange);
			this.GroupBox2.Location = new Point(10, 141);
			this.GroupBox2.Name = "GroupBox2";
			this.GroupBox2.Size = new Size(424, 183);
			this.GroupBox2.TabIndex = 27;
			this.GroupBox2.TabStop = false;
			this.Label8.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.Label8.Location = new Point(12, 114);
			this.Label8.Name = "Label8";
			this.Label8.Size = new Size(368, 32);
			this.Label8.TabIndex = 24;
			this.Label8.Text = "PPMMax:  For UL012/LV012 parts is 1000 ppm. All of the  other  parts are 3500 ppm.";
			this.Label8.TextAlign = ContentAlignment.BottomLeft;
			this.lblFreqRange.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.lblFreqRange.Location = new Point(7, 14);
			this.lblFreqRange.Name = "lblFreqRange";
			this.lblFreqRange.Size = new Size(373, 29);
			this.lblFreqRange.TabIndex = 29;
			this.lblFreqRange.Text = "For Si530/1, Si533/4, Si534/5, Si536/7, Si560/1, Si598,  Si599, Si568/9: Frequency Range 12 kHz to 945 MHz.";
			this.lblFreqRange.TextAlign = ContentAlignment.MiddleLeft;
			this.AcceptButton = this.btnOk;
			this.AutoScaleBaseSize = new Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(450, 421);
			base.Controls.Add(this.GroupBox2);
			base.Controls.Add(this.GroupBox1);
			base.Controls.Add(this.btnSetDefaults);
			base.Controls.Add(this.btnCancel);
			base.Controls.Add(this.btnOk);
			this.Icon = ((Icon) componentResourceManager.GetObject("$this.Icon"));
			base.Name = "MX";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Device configuration";
			((ISupportInitialize) this.nudfxtal).EndInit();
			((ISupportInitialize) this.nudFoscMin).EndInit();
			((ISupportInitialize) this.nudFoscMax).EndInit();
			((ISupportInitialize) this.nudPPMMax).EndInit();
			this.GroupBox1.ResumeLayout(false);
			this.GroupBox1.PerformLayout();
			this.GroupBox2.ResumeLayout(false);
			base.ResumeLayout(false);
		}
		
		/// <summary>
		/// Changes the labels and loads default values for _device. Only Si57x, Si59x and Si514 get
		/// values. Any other series only has its labels changed and keeps its current numbers.
		/// </summary>
		private void btnSetDefaults_Click(object sender, EventArgs e)
		{
			// Si57x and Si59x take a crystal frequency. Every other series is labelled as taking a
			// reference frequency.
			if (this._device == I2cAddressDialog.DeviceSeries.Si57x | this._device == I2cAddressDialog.DeviceSeries.Si59x)
			{
				// Both labels are rewritten on every call, so switching between series always
				// leaves the texts matching the current _device.
				this.LbLFxtal.Text = "Fxtal (MHz)";
				this.lblFreqRange.Text = "For Si530/1, Si533/4, Si534/5, Si536/7, Si560/1, Si598,  Si599, Si568/9: Frequency Range 12 kHz to 945 MHz.";
			}
			else
			{
				this.LbLFxtal.Text = "FREF (MHz)";
				this.lblFreqRange.Text = "For Si534/5, Si536/7, Si598, Si599, Si57x, Si59x: Frequency Range 12 kHz to 945 MHz.";
			}
			// The low-ppm checkbox is shown only for Si57x.
			if (this._device == I2cAddressDialog.DeviceSeries.Si57x)
			{
				// Hiding the checkbox does not change its Checked state. The branches below set
				// Checked separately.
				this.CbxLowPPMDevice.Visible = true;
			}
			else
			{
				this.CbxLowPPMDevice.Visible = false;
			}
			if (this._device == I2cAddressDialog.DeviceSeries.Si57x)
			{
				// Every value set below must fit the control ranges from InitializeComponent:
				// fxtal 10 to 400, FoscMin 2.0 to 7.0, FoscMax 2.5 to 7.0, PPMMax 0 to 10000. A
				// value outside its range throws ArgumentOutOfRangeException.
				this.nudfxtal.Value = new decimal(114285, 0, 0, false, 3);
				// 114.285 MHz makes CrystalHz return 114,285,000. Each assignment raises
				// NumericUpDown_ValueChanged, but these defaults already fit their controls'
				// precision, so the rounding leaves them unchanged.
				this.nudFoscMin.Value = new decimal(485, 0, 0, false, 2);
				this.nudFoscMax.Value = new decimal(567, 0, 0, false, 2);
				// 3500 ppm lies within the control's range of 0 to 10000.
				this.nudPPMMax.Value = new decimal(3500);
				// The checkbox is cleared only while it is enabled. Either way, nothing else in
				// the method runs after this branch.
				if (this.CbxLowPPMDevice.Enabled)
				{
					this.CbxLowPPMDevice.Checked = false;
					return;
				}
			}
			else
			{
				if (this._device == I2cAddressDialog.DeviceSeries.Si59x)
				{
					// The crystal default is 39.17 MHz, so CrystalHz returns 39,170,000. The
					// window and ppm defaults are the same as in the Si57x branch.
					this.nudfxtal.Value = new decimal(3917, 0, 0, false, 2);
					this.nudFoscMin.Value = new decimal(485, 0, 0, false, 2);
					this.nudFoscMax.Value = new decimal(567, 0, 0, false, 2);
					this.nudPPMMax.Value = new decimal(3500);
					// The checkbox is hidden for this series but is still cleared here. A tick
					// left from an earlier Si57x selection is therefore removed.
					this.CbxLowPPMDevice.Checked = false;
					return;
				}
				if (this._device == I2cAddressDialog.DeviceSeries.Si514)
				{
					// 31.98 MHz makes CrystalHz return 31,980,000.
					this.nudfxtal.Value = new decimal(3198, 0, 0, false, 2);
					// 2.08 GHz lies within nudFoscMin's range of 2.0 to 7.0.
					this.nudFoscMin.Value = new decimal(208, 0, 0, false, 2);
					// 2.5 GHz is exactly nudFoscMax.Minimum, so any lower default here would
					// throw. FoscMin 2.08 stays below it, as the OK check requires.
					this.nudFoscMax.Value = new decimal(25, 0, 0, false, 1);
					// 1000 ppm becomes PpmMax 1000 after the dialog closes.
					this.nudPPMMax.Value = new decimal(1000);
					this.CbxLowPPMDevice.Checked = false;
				}
			}
		}
		
		/// <summary>
		/// FoscMin must be strictly below FoscMax. Equal values are rejected as well.
		/// </summary>
		private void btnOk_Click(object sender, EventArgs e)
		{
			// Compare returns a negative number, zero or a positive number. The defaults 4.85 and
			// 5.67 give a negative result and pass. 5.67 against 5.67 gives zero and is refused.
			if (decimal.Compare(this.nudFoscMin.Value, this.nudFoscMax.Value) >= 0)
			{
				// On rejection the message is the only action taken, and the fields keep what the
				// user entered.
				MsgBoxResult msgBoxResult = Interaction.MsgBox("FOSCMin value has to be set smaller than FOSCMax.", MsgBoxStyle.OkOnly, "Device configuration");
			}
			else
			{
				// btnOk has no DialogResult of its own, so the form ends with OK only through this
				// branch. Pressing Enter also arrives here, because btnOk is the form's
				// AcceptButton.
				this.DialogResult = DialogResult.OK;
				base.Close();
			}
		}
		
		private void btnCancel_Click(object sender, EventArgs e)
		{
			// Pressing Escape also arrives here, because btnCancel is the form's CancelButton.
			this.DialogResult = DialogResult.Cancel;
			base.Close();
		}
		
		private void Form_Load(object sender, EventArgs e)
		{
			// Centers on the owner when the form loads. This overrides the CenterScreen start
			// position set in InitializeComponent.
			base.CenterToParent();
		}
		
		private void Label1_Click(object sender, EventArgs e)
		{
		}
		
		/// <summary>
		/// Snaps a typed value to the control's DecimalPlaces, rounding halves away from zero. With
		/// 3 places, 4.8555 becomes 4.856.
		/// </summary>
		private void NumericUpDown_ValueChanged(object sender, EventArgs e)
		{
			// Only the four NumericUpDown properties subscribe this handler, so the sender is
			// always one of those controls and the cast succeeds.
			NumericUpDown numericUpDown = (NumericUpDown) sender;
			// Assigning Value raises ValueChanged again, so the handler is taken off first and put
			// back afterwards. Without this the handler would call itself.
			numericUpDown.ValueChanged -= new EventHandler(this.NumericUpDown_ValueChanged);
			// Every Minimum and Maximum has no more decimals than its control's DecimalPlaces, so
			// rounding a value that is in range cannot push it out of range. On nudPPMMax, which
			// has one place, 3500.25 becomes 3500.3.
			numericUpDown.Value = Math.Round(numericUpDown.Value, numericUpDown.DecimalPlaces, MidpointRounding.AwayFromZero);
			// The handler is added back only after the assignment. This keeps exactly one
			// subscription, since the removal above took out the one added by the property setter.
			numericUpDown.ValueChanged += new EventHandler(this.NumericUpDown_ValueChanged);
		}
	}
}
