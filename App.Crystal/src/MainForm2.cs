/*
 * Main window for working with an evaluation board. Shortly after loading, it asks the user
 * through I2cAddressDialog for a device series and, optionally, a board to connect to. It then
 * fills the form with one of three device controls, chosen by series, and can connect through
 * FrequencyValidator and a UniOscEVB object. deviceType, the three control fields and uniOscObject
 * are shared state that every later menu command reads. The Power Supply and Query commands only
 * reach hardware after a device pick has created uniOscObject. The Advanced and Disconnect
 * commands act on whichever control matches the current deviceType.
 */
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
namespace App.Crystal
{
	public class MainForm2 : System.Windows.Forms.Form
	{
		/// <summary>
		/// Owns the MainMenu, ToolTip and Timer created in InitializeComponent, so Dispose releases
		/// them together. The StatusBar is held through the form's Controls collection instead.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu _MainMenu;
		private System.Windows.Forms.MenuItem _mnuHelpMain;
		private System.Windows.Forms.MenuItem _mnuHelp;
		private System.Windows.Forms.MenuItem _mnuAbout;
		private System.Windows.Forms.MenuItem _mnuQuery;
		private System.Windows.Forms.MenuItem _mnuOptions;
		private System.Windows.Forms.MenuItem _mnuExit;
		private System.Windows.Forms.MenuItem _MenuItem2;
		private System.Windows.Forms.ToolTip _ToolTip;
		private System.Windows.Forms.MenuItem _mnuDisconnect;
		private System.Windows.Forms.MenuItem _mnuSelector;
		private System.Windows.Forms.Timer _Timer1;
		private System.Windows.Forms.MenuItem _MenuItem3;
		private System.Windows.Forms.MenuItem _mnuPickDevice;
		private System.Windows.Forms.StatusBar _StatusBar;
		private System.Windows.Forms.StatusBarPanel _sbpConnected;
		private System.Windows.Forms.StatusBarPanel _sbpStatus;
		private System.Windows.Forms.MenuItem _MenuItem9;
		private System.Windows.Forms.MenuItem _mnuVDDOff;
		private System.Windows.Forms.MenuItem _MnuVDD18;
		private System.Windows.Forms.MenuItem _mnuVDD25;
		private System.Windows.Forms.MenuItem _mnuVDD33;
		private System.Windows.Forms.MenuItem _mnuMeasureVDD;
		private System.Windows.Forms.MenuItem _mnuPowerSupply;
		private System.Windows.Forms.MenuItem _mnuAdvanced;

		public MainForm2()
		{
			// The Load handler is attached before InitializeComponent runs. It fires later, when
			// the form is first shown, so the order here does not matter for the menu wiring.
			Load += frmUniOscEvb_Load;
			InitializeComponent();
		}
		//Form overrides dispose to clean up the component list.
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Properties without a handler only store the field. Their setters still carry
		/// MethodImplOptions.Synchronized, which locks on the form instance for each assignment.
		/// </summary>
		internal virtual System.Windows.Forms.MainMenu MainMenu
		{
			get { return _MainMenu; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _MainMenu = value; }
		}
		internal virtual System.Windows.Forms.MenuItem mnuHelpMain
		{
			get { return _mnuHelpMain; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _mnuHelpMain = value; }
		}
		/// <summary>
		/// Each handler-bearing property uses the same setter pattern. It removes the handler from
		/// the previously stored item, stores the new item and adds the handler to it, so Click
		/// always follows whichever item is current. Removal works even though a new delegate is
		/// built each time, because delegates compare equal by target and method. Assigning null
		/// therefore just detaches the old item.
		/// </summary>
		internal virtual System.Windows.Forms.MenuItem mnuHelp
		{
			get { return _mnuHelp; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler = new EventHandler(mnuHelp_Click);
				System.Windows.Forms.MenuItem temp = _mnuHelp;
				if (temp != null)
				{
					temp.Click -= handler;
				}
				_mnuHelp = value;
				temp = _mnuHelp;
				if (temp != null)
				{
					temp.Click += handler;
				}
			}
		}
		internal virtual System.Windows.Forms.MenuItem mnuAbout
		{
			get { return _mnuAbout; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler = new EventHandler(mnuAbout_Click);
				System.Windows.Forms.MenuItem temp = _mnuAbout;
				if (temp != null)
				{
					temp.Click -= handler;
				}
				_mnuAbout = value;
				temp = _mnuAbout;
				if (temp != null)
				{
					temp.Click += handler;
				}
			}
		}
		internal virtual System.Windows.Forms.MenuItem mnuQuery
		{
			get { return _mnuQuery; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler = new EventHandler(mnuQuery_Click);
				System.Windows.Forms.MenuItem temp = _mnuQuery;
				if (temp != null)
				{
					temp.Click -= handler;
				}
				_mnuQuery = value;
				temp = _mnuQuery;
				if (temp != null)
				{
					temp.Click += handler;
				}
			}
		}
		internal virtual System.Windows.Forms.MenuItem mnuOptions
		{
			get { return _mnuOptions; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _mnuOptions = value; }
		}
		internal virtual System.Windows.Forms.MenuItem mnuExit
		{
			get { return _mnuExit; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler = new EventHandler(mnuExit_Click);
				System.Windows.Forms.MenuItem temp = _mnuExit;
				if (temp != null)
				{
					temp.Click -= handler;
				}
				_mnuExit = value;
				temp = _mnuExit;
				if (temp != null)
				{
					temp.Click += handler;
				}
			}
		}
		internal virtual System.Windows.Forms.MenuItem MenuItem2
		{
			get { return _MenuItem2; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _MenuItem2 = value; }
		}
		internal virtual System.Windows.Forms.ToolTip ToolTip
		{
			get { return _ToolTip; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _ToolTip = value; }
		}
		internal virtual System.Windows.Forms.MenuItem mnuDisconnect
		{
			get { return _mnuDisconnect; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler = new EventHandler(mnuDisconnect_Click);
				System.Windows.Forms.MenuItem temp = _mnuDisconnect;
				if (temp != null)
				{
					temp.Click -= handler;
				}
				_mnuDisconnect = value;
				temp = _mnuDisconnect;
				if (temp != null)
				{
					temp.Click += handler;
				}
			}
		}
		internal virtual System.Windows.Forms.MenuItem mnuSelector
		{
			get { return _mnuSelector; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler = new EventHandler(mnuSelector_Click);
				System.Windows.Forms.MenuItem temp = _mnuSelector;
				if (temp != null)
				{
					temp.Click -= handler;
				}
				_mnuSelector = value;
				temp = _mnuSelector;
				if (temp != null)
				{
					temp.Click += handler;
				}
			}
		}
		/// <summary>
		/// Same pattern for Tick. Assigning null, as Timer1_Tick does, unhooks Timer1_Tick from the
		/// old timer.
		/// </summary>
		internal virtual System.Windows.Forms.Timer Timer1
		{
			get { return _Timer1; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler = new EventHandler(Timer1_Tick);
				System.Windows.Forms.Timer temp = _Timer1;
				if (temp != null)
				{
					temp.Tick -= handler;
				}
				_Timer1 = value;
				temp = _Timer1;
				if (temp != null)
				{
					temp.Tick += handler;
				}
			}
		}
		internal virtual System.Windows.Forms.MenuItem MenuItem3
		{
			get { return _MenuItem3; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _MenuItem3 = value; }
		}
		internal virtual System.Windows.Forms.MenuItem mnuPickDevice
		{
			get { return _mnuPickDevice; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler = new EventHandler(mnuPickDevice_Click);
				System.Windows.Forms.MenuItem temp = _mnuPickDevice;
				if (temp != null)
				{
					temp.Click -= handler;
				}
				_mnuPickDevice = value;
				temp = _mnuPickDevice;
				if (temp != null)
				{
					temp.Click += handler;
				}
			}
		}
		internal virtual System.Windows.Forms.StatusBar StatusBar
		{
			get { return _StatusBar; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _StatusBar = value; }
		}
		internal virtual System.Windows.Forms.StatusBarPanel sbpConnected
		{
			get { return _sbpConnected; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _sbpConnected = value; }
		}
		internal virtual System.Windows.Forms.StatusBarPanel sbpStatus
		{
			get { return _sbpStatus; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _sbpStatus = value; }
		}
		internal virtual System.Windows.Forms.MenuItem MenuItem9
		{
			get { return _MenuItem9; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _MenuItem9 = value; }
		}
		internal virtual System.Windows.Forms.MenuItem mnuVDDOff
		{
			get { return _mnuVDDOff; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler = new EventHandler(mnuVDDOff_Click);
				System.Windows.Forms.MenuItem temp = _mnuVDDOff;
				if (temp != null)
				{
					temp.Click -= handler;
				}
				_mnuVDDOff = value;
				temp = _mnuVDDOff;
				if (temp != null)
				{
					temp.Click += handler;
				}
			}
		}
		internal virtual System.Windows.Forms.MenuItem MnuVDD18
		{
			get { return _MnuVDD18; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler = new EventHandler(MnuVDD18_Click);
				System.Windows.Forms.MenuItem temp = _MnuVDD18;
				if (temp != null)
				{
					temp.Click -= handler;
				}
				_MnuVDD18 = value;
				temp = _MnuVDD18;
				if (temp != null)
				{
					temp.Click += handler;
				}
			}
		}
		internal virtual System.Windows.Forms.MenuItem mnuVDD25
		{
			get { return _mnuVDD25; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler = new EventHandler(mnuVDD25_Click);
				System.Windows.Forms.MenuItem temp = _mnuVDD25;
				if (temp != null)
				{
					temp.Click -= handler;
				}
				_mnuVDD25 = value;
				temp = _mnuVDD25;
				if (temp != null)
				{
					temp.Click += handler;
				}
			}
		}
		internal virtual System.Windows.Forms.MenuItem mnuVDD33
		{
			get { return _mnuVDD33; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler = new EventHandler(mnuVDD33_Click);
				System.Windows.Forms.MenuItem temp = _mnuVDD33;
				if (temp != null)
				{
					temp.Click -= handler;
				}
				_mnuVDD33 = value;
				temp = _mnuVDD33;
				if (temp != null)
				{
					temp.Click += handler;
				}
			}
		}
		internal virtual System.Windows.Forms.MenuItem mnuMeasureVDD
		{
			get { return _mnuMeasureVDD; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler = new EventHandler(mnuMeasureVDD_Click);
				System.Windows.Forms.MenuItem temp = _mnuMeasureVDD;
				if (temp != null)
				{
					temp.Click -= handler;
				}
				_mnuMeasureVDD = value;
				temp = _mnuMeasureVDD;
				if (temp != null)
				{
					temp.Click += handler;
				}
			}
		}
		internal virtual System.Windows.Forms.MenuItem mnuPowerSupply
		{
			get { return _mnuPowerSupply; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _mnuPowerSupply = value; }
		}
		internal virtual System.Windows.Forms.MenuItem mnuAdvanced
		{
			get { return _mnuAdvanced; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler = new EventHandler(mnuAdvanced_Click);
				System.Windows.Forms.MenuItem temp = _mnuAdvanced;
				if (temp != null)
				{
					temp.Click -= handler;
				}
				_mnuAdvanced = value;
				temp = _mnuAdvanced;
				if (temp != null)
				{
					temp.Click += handler;
				}
			}
		}

		/// <summary>
		/// Set once in the Load handler from the process's current directory. mnuHelp_Click uses
		/// its parent folder to locate the help file.
		/// </summary>
		private string ExecPath;
		//Execution directory

		private FrequencyTunerControl EVB3;
		/// <summary>
		/// Eval1 is built only for the Si514 series, and EVB only for Si544, Si549, Si564 and
		/// Si569. EVB3 is built for every other series. A new pick replaces only the field for the
		/// new series and leaves the other two fields holding any earlier control.
		/// </summary>
		private FrequencyPlannerControl2 Eval1;
		private FrequencyPlannerControl EVB;
		/// <summary>
		/// Null until a successful connect in mnuPickDevice_Click. It is reset to null at the start
		/// of every pick, and the query, title and voltage code calls through it.
		/// </summary>
		private Com.ValmeRix.Timing.ProgOsc.UniOscEVB uniOscObject;
		/// <summary>
		/// Set from the dialog on every pick. Nearly every method branches on it to decide which of
		/// Eval1, EVB or EVB3 to use.
		/// </summary>
		private I2cAddressDialog.DeviceSeries deviceType;

		/// <summary>
		/// Builds three top-level menus. Options holds pick device, disconnect, advanced and exit.
		/// Power Supply holds four radio items for off, 1.8, 2.5 and 3.3 and a measure command.
		/// Help holds query, selector, help and about. Each item is assigned through its property,
		/// so the setters hook up the Click handlers as the items are created. MnuVDD18 starts
		/// checked. The three unnamed items MenuItem3, MenuItem2 and MenuItem9 share one text
		/// resource. The status bar gets a 190-pixel connection panel and a 920-pixel message
		/// panel.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm2));

			MainMenu = new System.Windows.Forms.MainMenu(components);
			mnuOptions = new System.Windows.Forms.MenuItem();
			mnuPickDevice = new System.Windows.Forms.MenuItem();
			MenuItem3 = new System.Windows.Forms.MenuItem();
			mnuDisconnect = new System.Windows.Forms.MenuItem();
			mnuAdvanced = new System.Windows.Forms.MenuItem();
			MenuItem2 = new System.Windows.Forms.MenuItem();
			mnuExit = new System.Windows.Forms.MenuItem();
			mnuPowerSupply = new System.Windows.Forms.MenuItem();
			mnuVDDOff = new System.Windows.Forms.MenuItem();
			MnuVDD18 = new System.Windows.Forms.MenuItem();
			mnuVDD25 = new System.Windows.Forms.MenuItem();
			mnuVDD33 = new System.Windows.Forms.MenuItem();
			MenuItem9 = new System.Windows.Forms.MenuItem();
			mnuMeasureVDD = new System.Windows.Forms.MenuItem();
			mnuHelpMain = new System.Windows.Forms.MenuItem();
			mnuQuery = new System.Windows.Forms.MenuItem();
			mnuSelector = new System.Windows.Forms.MenuItem();
			mnuHelp = new System.Windows.Forms.MenuItem();
			mnuAbout = new System.Windows.Forms.MenuItem();
			ToolTip = new System.Windows.Forms.ToolTip(components);
			Timer1 = new System.Windows.Forms.Timer(components);
			StatusBar = new System.Windows.Forms.StatusBar();
			sbpConnected = new System.Windows.Forms.StatusBarPanel();
			sbpStatus = new System.Windows.Forms.StatusBarPanel();
			((System.ComponentModel.ISupportInitialize)sbpConnected).BeginInit();
			((System.ComponentModel.ISupportInitialize)sbpStatus).BeginInit();
			SuspendLayout();
			//
			//MainMenu
			//
			MainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {this.mnuOptions, this.mnuPowerSupply, this.mnuHelpMain});
			//
			//mnuOptions
			//
			mnuOptions.Index = 0;
			mnuOptions.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {mnuPickDevice, MenuItem3, mnuDisconnect, mnuAdvanced, MenuItem2, mnuExit});
			mnuOptions.Text = ResourceStrings.GetString(4313);
			//
			//mnuPickDevice
			//
			mnuPickDevice.Index = 0;
			mnuPickDevice.Text = ResourceStrings.GetString(7878);
			//
			//MenuItem3
			//
			MenuItem3.Index = 1;
			MenuItem3.Text = ResourceStrings.GetString(7919);
			//
			//mnuDisconnect
			//
			mnuDisconnect.Index = 2;
			mnuDisconnect.Text = ResourceStrings.GetString(7922);
			//
			//mnuAdvanced
			//
			mnuAdvanced.Index = 3;
			mnuAdvanced.Text = ResourceStrings.GetString(7943);
			//
			//MenuItem2
			//
			MenuItem2.Index = 4;
			MenuItem2.Text = ResourceStrings.GetString(7919);
			//
			//mnuExit
			//
			mnuExit.Index = 5;
			mnuExit.Text = ResourceStrings.GetString(4547);
			//
			//mnuPowerSupply
			//
			mnuPowerSupply.Index = 1;
			mnuPowerSupply.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {mnuVDDOff, MnuVDD18, mnuVDD25, mnuVDD33, MenuItem9, mnuMeasureVDD});
			mnuPowerSupply.Text = ResourceStrings.GetString(7966);
			//
			//mnuVDDOff
			//
			mnuVDDOff.Index = 0;
			mnuVDDOff.RadioCheck = true;
			mnuVDDOff.Text = ResourceStrings.GetString(8007);
			//
			//MnuVDD18
			//
			MnuVDD18.Checked = true;
			MnuVDD18.Index = 1;
			MnuVDD18.RadioCheck = true;
			MnuVDD18.Text = ResourceStrings.GetString(8028);
			//
			//mnuVDD25
			//
			mnuVDD25.Index = 2;
			mnuVDD25.RadioCheck = true;
			mnuVDD25.Text = ResourceStrings.GetString(8049);
			//
			//mnuVDD33
			//
			mnuVDD33.Index = 3;
			mnuVDD33.RadioCheck = true;
			mnuVDD33.Text = ResourceStrings.GetString(8070);
			//
			//MenuItem9
			//
			MenuItem9.Index = 4;
			MenuItem9.Text = ResourceStrings.GetString(7919);
			//
			//mnuMeasureVDD
			//
			mnuMeasureVDD.Index = 5;
			mnuMeasureVDD.Text = ResourceStrings.GetString(4470);
			//
			//mnuHelpMain
			//
			mnuHelpMain.Index = 2;
			mnuHelpMain.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {mnuQuery, mnuSelector, mnuHelp, mnuAbout});
			mnuHelpMain.Text = ResourceStrings.GetString(4599);
			//
			//mnuQuery
			//
			mnuQuery.Index = 0;
			mnuQuery.Text = ResourceStrings.GetString(8091);
			//
			//mnuSelector
			//
			mnuSelector.Index = 1;
			mnuSelector.Text = ResourceStrings.GetString(8148);
			//
			//mnuHelp
			//
			mnuHelp.Index = 2;
			mnuHelp.Text = ResourceStrings.GetString(8209);
			//
			//mnuAbout
			//
			mnuAbout.Index = 3;
			mnuAbout.Text = ResourceStrings.GetString(8224);
			//
			//StatusBar
			//
			StatusBar.Location = new System.Drawing.Point(0, 501);
			StatusBar.Margin = new System.Windows.Forms.Padding(2);
			StatusBar.Name = ResourceStrings.GetString(8241);
			StatusBar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {sbpConnected, sbpStatus});
			StatusBar.ShowPanels = true;
			StatusBar.Size = new System.Drawing.Size(956, 22);
			StatusBar.TabIndex = 4;
			//
			//sbpConnected
			//
			sbpConnected.Name = ResourceStrings.GetString(8260);
			sbpConnected.Width = 190;
			//
			//sbpStatus
			//
			sbpStatus.Name = ResourceStrings.GetString(8285);
			sbpStatus.Width = 920;
			//
			//MainForm2
			//
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(956, 523);
			this.Controls.Add(StatusBar);
			this.Font = new System.Drawing.Font(ResourceStrings.GetString(5435), 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject(ResourceStrings.GetString(4950))));
			this.Margin = new System.Windows.Forms.Padding(2);
			this.Menu = MainMenu;
			this.MinimumSize = new System.Drawing.Size(703, 557);
			this.Name = ResourceStrings.GetString(8304);
			this.Text = ResourceStrings.GetString(8315);
			((System.ComponentModel.ISupportInitialize)sbpConnected).EndInit();
			((System.ComponentModel.ISupportInitialize)sbpStatus).EndInit();
			ResumeLayout(false);

		}

		/// <summary>
		/// Rather than opening the device picker inside Load, it starts a 200 ms timer. The Load
		/// handler returns first, and the picker is raised later from the timer's Tick.
		/// </summary>
		private void frmUniOscEvb_Load(object sender, System.EventArgs e)
		{
			ExecPath = Directory.GetCurrentDirectory();
			sbpStatus.Text = "";
			Timer1.Interval = 200;
			Timer1.Start();
		}


		/// <summary>
		/// Stops the timer and assigns null, which through the Timer1 setter detaches this handler,
		/// so the automatic pick happens only once. Later picks come only from the menu item.
		/// </summary>
		private void Timer1_Tick(object sender, System.EventArgs e)
		{
			Timer1.Stop();
			Timer1 = null;
			mnuPickDevice_Click(sender, e);
		}

		/// <summary>
		/// Runs the device picker and rebuilds the form around the chosen series. It first clears
		/// all form state, then adds the matching control and wires its status event to NewStatus.
		/// If the user chose to connect, it locates the programmer and, on success, creates
		/// uniOscObject, opens the device and enables the power menu. Otherwise it opens the device
		/// offline and leaves uniOscObject null.
		/// </summary>
		private void mnuPickDevice_Click(object sender, EventArgs e)
		{

			I2cAddressDialog Selector = new I2cAddressDialog();
			DialogResult result = Selector.ShowDialog();
			deviceType = Selector.SelectedSeries;

			// Clearing Controls also removes the StatusBar, which is why each branch below adds it
			// back before the new device control.
			this.Controls.Clear();
			mnuPowerSupply.Enabled = false;
			uniOscObject = null;

			mnuDisconnect.Enabled = false;
			mnuAdvanced.Enabled = false;
			mnuAdvanced.Visible = true;
			// Clears the static address and serial number, so nothing from an earlier connection
			// survives if this pick does not connect.
			FrequencyValidator.I2cAddress = 0;
			FrequencyValidator.SerialNumber = "";
			this.Text = ResourceStrings.GetString(8315);

			bool ConnectWorked = false;

			// Three-way choice that must match ResetDeviceView, SetButtonStates and
			// mnuAdvanced_Click, which use the same series grouping. For example, Si569 builds
			// EVB, while Si57x falls to the final branch and builds EVB3.
			if (deviceType == I2cAddressDialog.DeviceSeries.Si514)
			{
				Eval1 = new FrequencyPlannerControl2();
				Eval1.SetDeviceInfo(deviceType);
				this.Controls.Add(StatusBar);
				this.Controls.Add(Eval1);
				Eval1.Anchor = AnchorStyles.Top | AnchorStyles.Left;
				Eval1.Dock = DockStyle.Fill;
				Eval1.Location = new System.Drawing.Point(0, 0);
				Eval1.Name = ResourceStrings.GetString(8384);
				((System.ComponentModel.ISupportInitialize)sbpConnected).EndInit();
				((System.ComponentModel.ISupportInitialize)sbpStatus).EndInit();
				ResumeLayout(false);
				// Routes the control's status text into the status bar through NewStatus, which
				// has the single-string signature these events use.
				Eval1.StatusMessage += NewStatus;
			}
			else if (deviceType == I2cAddressDialog.DeviceSeries.Si544 | deviceType == I2cAddressDialog.DeviceSeries.Si549 | deviceType == I2cAddressDialog.DeviceSeries.Si564 | deviceType == I2cAddressDialog.DeviceSeries.Si569)
			{
				EVB = new FrequencyPlannerControl();
				EVB.SetPartFamily(deviceType);
				// Advanced is hidden for this group, and mnuAdvanced_Click has no branch for it.
				mnuAdvanced.Visible = false;
				this.Controls.Add(StatusBar);
				this.Controls.Add(EVB);
				EVB.Anchor = AnchorStyles.Top | AnchorStyles.Left;
				EVB.Dock = DockStyle.Fill;
				EVB.Location = new System.Drawing.Point(0, 0);
				EVB.Name = ResourceStrings.GetString(8409);
				((System.ComponentModel.ISupportInitialize)sbpConnected).EndInit();
				((System.ComponentModel.ISupportInitialize)sbpStatus).EndInit();
				ResumeLayout(false);
				EVB.ResultReported += NewStatus;
			}
			else
			{
				EVB3 = new FrequencyTunerControl();
				EVB3.SetPackage(deviceType);
				this.Controls.Add(StatusBar);
				this.Controls.Add(EVB3);
				EVB3.Anchor = AnchorStyles.Top | AnchorStyles.Left;
				EVB3.Dock = DockStyle.Fill;
				EVB3.Location = new System.Drawing.Point(0, 0);
				EVB3.Name = ResourceStrings.GetString(8434);
				((System.ComponentModel.ISupportInitialize)sbpConnected).EndInit();
				((System.ComponentModel.ISupportInitialize)sbpStatus).EndInit();
				ResumeLayout(false);
				EVB3.StatusChanged += NewStatus;
			}

			//now find serial number string to use
			if ((Selector.rb_Connect.Checked))
			{
				// The address and serial number go into FrequencyValidator's static values before
				// FindProgrammer, which runs with those values set.
				FrequencyValidator.I2cAddress = Selector.SelectedI2cAddress;
				FrequencyValidator.SerialNumber = Selector.SelectedSerialNumber;
				ConnectionResult FindPgmConnect = FrequencyValidator.FindProgrammer();
				if ((FindPgmConnect.Failed))
				{
					SetStatus(ResourceStrings.GetString(8461));
					DisplayConnectFailure(FindPgmConnect.ErrorMessage);
				}
				else
				{
					ConnectWorked = true;
				}
			}

			// ConnectWorked is true only when the Connect option was chosen and FindProgrammer did
			// not fail. Every other case, including a failed connect, takes the offline branch
			// below.
			if (Selector.rb_Connect.Checked & ConnectWorked)
			{
				ResetDeviceView();
				mnuAdvanced.Enabled = true;
				uniOscObject = new Com.ValmeRix.Timing.ProgOsc.UniOscEVB(FrequencyValidator.SerialNumber);
				// Must run before SetTitle, which reads EVBModelName from this object.
				uniOscObject.DetectEVBModel();

				if (deviceType == I2cAddressDialog.DeviceSeries.Si57x)
				{
					SetTitle(ResourceStrings.GetString(8554));
					EVB3.OpenDevice();
				}
				else if (deviceType == I2cAddressDialog.DeviceSeries.Si59x)
				{
					SetTitle(ResourceStrings.GetString(8569));
					EVB3.OpenDevice();
				}
				else if (deviceType == I2cAddressDialog.DeviceSeries.Si544)
				{
					SetTitle(ResourceStrings.GetString(8584));
					EVB.OpenDevice();
				}
				else if (deviceType == I2cAddressDialog.DeviceSeries.Si549)
				{
					SetTitle(ResourceStrings.GetString(8595));
					EVB.OpenDevice();
				}
				else if (deviceType == I2cAddressDialog.DeviceSeries.Si564)
				{
					SetTitle(ResourceStrings.GetString(8606));
					EVB.OpenDevice();
				}
				else if (deviceType == I2cAddressDialog.DeviceSeries.Si569)
				{
					SetTitle(ResourceStrings.GetString(8617));
					EVB.OpenDevice();
				}
				else if (deviceType == I2cAddressDialog.DeviceSeries.Si514)
				{
					SetTitle(ResourceStrings.GetString(8628));
					Eval1.OpenDevice();
				}

				// Called before the control's own connected flag is set just below. The true
				// branch of SetButtonStates only updates the panel text and the Disconnect item
				// before forwarding the state to the control.
				SetButtonStates(true);

				if (deviceType == I2cAddressDialog.DeviceSeries.Si514)
				{
					Eval1.IsConnected = true;
				}
				else if (deviceType == I2cAddressDialog.DeviceSeries.Si544 | deviceType == I2cAddressDialog.DeviceSeries.Si549)
				{
					EVB.Connected = true;
				}
				else if (deviceType == I2cAddressDialog.DeviceSeries.Si564 | deviceType == I2cAddressDialog.DeviceSeries.Si569)
				{
					EVB.Connected = true;
				}
				else if (deviceType == I2cAddressDialog.DeviceSeries.Si57x | deviceType == I2cAddressDialog.DeviceSeries.Si59x)
				{
					EVB3.IsConnected = true;
				}

				mnuPowerSupply.Enabled = true;
				SetStatus(ResourceStrings.GetString(8639));
				mnuDisconnect.Enabled = true;
			}
			else
			{
				// Offline path. The window gets a fixed per-series title, the control is still
				// opened, and the power menu stays disabled because it was turned off at the top
				// of this method.
				if (deviceType == I2cAddressDialog.DeviceSeries.Si57x)
				{
					Text = ResourceStrings.GetString(8686);
					EVB3.OpenDevice();
				}
				else if (deviceType == I2cAddressDialog.DeviceSeries.Si59x)
				{
					this.Text = ResourceStrings.GetString(8775);
					EVB3.OpenDevice();
				}
				else if (deviceType == I2cAddressDialog.DeviceSeries.Si544)
				{
					Text = ResourceStrings.GetString(8864);
					EVB.OpenDevice();
				}
				else if (deviceType == I2cAddressDialog.DeviceSeries.Si549)
				{
					this.Text = ResourceStrings.GetString(8949);
					EVB.OpenDevice();
				}
				else if (deviceType == I2cAddressDialog.DeviceSeries.Si564)
				{
					this.Text = ResourceStrings.GetString(9038);
					EVB.OpenDevice();
				}
				else if (deviceType == I2cAddressDialog.DeviceSeries.Si569)
				{
					this.Text = ResourceStrings.GetString(9123);
					EVB.OpenDevice();
				}
				else if (deviceType == I2cAddressDialog.DeviceSeries.Si514)
				{
					this.Text = ResourceStrings.GetString(9208);
					Eval1.OpenDevice();
				}

				mnuAdvanced.Enabled = true;
				SetButtonStates(false);
				SetStatus(ResourceStrings.GetString(9293));
			}
		}

		/// <summary>
		/// Builds the window title by joining resource fragments with the board name, the detected
		/// model name, the serial number and the I2C address. The address is formatted with a
		/// format string taken from resources. It needs uniOscObject to be non-null, so it is only
		/// called on the connected path.
		/// </summary>
		private void SetTitle(string boardName)
		{
			Text = ResourceStrings.GetString(9306) + boardName + ResourceStrings.GetString(9381) + uniOscObject.EVBModelName() + ResourceStrings.GetString(9410) + FrequencyValidator.SerialNumber + ResourceStrings.GetString(9425) + FrequencyValidator.I2cAddress.ToString(ResourceStrings.GetString(9446));
		}

		/// <summary>
		/// Resets the active control's displayed results. Si514 and the four EVB series return
		/// early, and every other series, including Si57x and Si59x, falls through to EVB3,
		/// matching how the controls were built.
		/// </summary>
		private void ResetDeviceView()
		{
			if (deviceType == I2cAddressDialog.DeviceSeries.Si514)
			{
				Eval1.ResetDisplay();
				return;
			}
			if (deviceType == I2cAddressDialog.DeviceSeries.Si544 | deviceType == I2cAddressDialog.DeviceSeries.Si549 | deviceType == I2cAddressDialog.DeviceSeries.Si564 | deviceType == I2cAddressDialog.DeviceSeries.Si569)
			{
				EVB.ResetResults();
				return;
			}
			EVB3.ResetResults();
		}

		/// <summary>
		/// Reads the serial number back through FrequencyValidator and shows it, together with the
		/// model name, in the simple message box. An exception from either call gets the detailed
		/// dialog with stack trace instead. With no connected board, uniOscObject is null and only
		/// the no-device warning appears.
		/// </summary>
		private void mnuQuery_Click(object sender, EventArgs e)
		{

			if (uniOscObject != null)
			{
				try
				{
					SetStatus(ResourceStrings.GetString(9449));
					DisplayConnectFailure(ResourceStrings.GetString(9504) + uniOscObject.EVBModelName() + ResourceStrings.GetString(9527) + FrequencyValidator.ReadSerialNumber());
				}
				catch (Exception ex)
				{
					Exception qE = ex;
					SetStatus(ResourceStrings.GetString(9576));
					DisplayConnectFailure(ResourceStrings.GetString(9625), ref qE);
				}
			}
			else
			{
				ShowNoDeviceWarning();
			}
		}

		private void mnuExit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void mnuAbout_Click(object sender, System.EventArgs e)
		{

			// Version of the assembly containing this form, shown with the current year in the
			// About box.
			string temp = Assembly.GetAssembly(this.GetType()).GetName().Version.ToString();
			MsgBoxResult result = Interaction.MsgBox(ResourceStrings.GetString(9694) + temp + ResourceStrings.GetString(9733) + DateAndTime.Now.Year.ToString() + ResourceStrings.GetString(9895), MsgBoxStyle.Information, ResourceStrings.GetString(4784));

		}

		private void mnuHelp_Click(object sender, System.EventArgs e)
		{
			// ExecPath is the working directory captured at load time. The help file path is built
			// from its parent folder plus a resource string.
			System.Windows.Forms.Help.ShowHelp(this, Directory.GetParent(ExecPath).FullName + ResourceStrings.GetString(9938));
		}

		/// <summary>
		/// Plain information box. It is also used for non-failure messages such as the query result
		/// and the measured voltage.
		/// </summary>
		private void DisplayConnectFailure(string FailureMsg)
		{
			Interaction.MsgBox(FailureMsg, MsgBoxStyle.Information, ResourceStrings.GetString(9999));
		}

		/// <summary>
		/// Used when an exception is available. It opens MessageDialog with details turned on,
		/// filled with the exception message followed directly by its stack trace.
		/// </summary>
		private void DisplayConnectFailure(string DialogHeader, ref Exception exc)
		{
			MessageDialog MyError = new MessageDialog();

			MyError.Title = ResourceStrings.GetString(8315);
			MyError.Message = DialogHeader;
			MyError.DetailsVisible = true;
			MyError.Details = exc.Message + exc.StackTrace;

			DialogResult result = MyError.ShowDialog();

		}

		//Call to Disconnect
		private void mnuDisconnect_Click(object sender, System.EventArgs e)
		{
			SetButtonStates(false);

		}

		/// <summary>
		/// When connected, it sets the panel text and enables Disconnect. When not connected, it
		/// also clears the connected flag on the control matching deviceType and disables
		/// Disconnect. In both cases it then forwards the state to that control using the same
		/// series grouping as the construction code, falling through to EVB3 for any other series.
		/// </summary>
		private void SetButtonStates(bool connected)
		{
			if (connected)
			{
				sbpConnected.Text = ResourceStrings.GetString(10034);
				mnuDisconnect.Enabled = true;
			}
			else
			{
				sbpConnected.Text = ResourceStrings.GetString(10075);
				if (deviceType == I2cAddressDialog.DeviceSeries.Si514)
				{
					Eval1.IsConnected = false;
				}
				else if (deviceType == I2cAddressDialog.DeviceSeries.Si544 | deviceType == I2cAddressDialog.DeviceSeries.Si549)
				{
					EVB.Connected = false;
				}
				else if (deviceType == I2cAddressDialog.DeviceSeries.Si564 | deviceType == I2cAddressDialog.DeviceSeries.Si569)
				{
					EVB.Connected = false;
				}
				else
				{
					EVB3.IsConnected = false;
				}
				mnuDisconnect.Enabled = false;
			}
			if (deviceType == I2cAddressDialog.DeviceSeries.Si514)
			{
				Eval1.SetConnectionState(connected);
				return;
			}
			if (deviceType == I2cAddressDialog.DeviceSeries.Si544 | deviceType == I2cAddressDialog.DeviceSeries.Si549)
			{
				EVB.SetConnectedState(connected);
				return;
			}
			if (deviceType == I2cAddressDialog.DeviceSeries.Si564 | deviceType == I2cAddressDialog.DeviceSeries.Si569)
			{
				EVB.SetConnectedState(connected);
				return;
			}
			EVB3.SetConnectionState(connected);
		}

		/// <summary>
		/// Launches whatever the resource string names through Process.Start. A failure, such as a
		/// missing target, is reported in the status bar and a message box rather than thrown.
		/// </summary>
		private void mnuSelector_Click(object sender, System.EventArgs e)
		{
			try
			{
				System.Diagnostics.Process proc = Process.Start(ResourceStrings.GetString(10118));
			}
			catch (Exception ex)
			{
				Exception qE = ex;
				SetStatus(ResourceStrings.GetString(10272));
				DisplayConnectFailure(ResourceStrings.GetString(10339) + qE.Message);
			}
		}

		/// <summary>
		/// Only Si514 and the Si57x/Si59x series have an advanced action. For the other four series
		/// this does nothing, and the item is hidden for them anyway.
		/// </summary>
		private void mnuAdvanced_Click(object sender, System.EventArgs e)
		{
			if (deviceType == I2cAddressDialog.DeviceSeries.Si514)
			{
				Eval1.EditFrequencyPlan();
			}
			else if (deviceType == I2cAddressDialog.DeviceSeries.Si57x | deviceType == I2cAddressDialog.DeviceSeries.Si59x)
			{
				EVB3.ShowSettingsDialog();
			}
		}

		/// <summary>
		/// Prefixes every message with the current short time and a separator. An empty Msg, as
		/// passed after a voltage read, leaves just the time and separator in the panel.
		/// </summary>
		public void SetStatus(string Msg)
		{
			sbpStatus.Text = DateAndTime.Now.ToShortTimeString() + ResourceStrings.GetString(10509) + Msg;
		}

		/// <summary>
		/// Adapter attached to each device control's status event, so control messages reach the
		/// same timestamped panel.
		/// </summary>
		private void NewStatus(string Msg)
		{
			SetStatus(Msg);
		}

		//read VDD voltage on EVB and update user
		private void mnuMeasureVDD_Click(object sender, System.EventArgs e)
		{
			bool someDeviceRunning = true;
			if (Eval1 != null)
			{
				if (Eval1.IsConnected)
				{
					someDeviceRunning = true;
				}
			}
			if (EVB3 != null)
			{
				if (EVB3.IsConnected)
				{
					someDeviceRunning = true;
				}
			}
			if (EVB != null)
			{
				if (EVB.Connected)
				{
					someDeviceRunning = true;
				}
			}

			if (someDeviceRunning)
			{
				double VddVoltage = 0;

				// Any exception from the read is reported with the failure message and not
				// rethrown. This includes one raised when uniOscObject is null because no board
				// was connected.
				try
				{
					VddVoltage = uniOscObject.ReadVDD();

					// The voltage is formatted with a format string from resources, and the box's
					// caption is the same resource used as the default window title.
					MsgBoxResult NotConn = Interaction.MsgBox(ResourceStrings.GetString(10518) + VddVoltage.ToString(ResourceStrings.GetString(10531)) + ResourceStrings.GetString(10536), MsgBoxStyle.Information, ResourceStrings.GetString(8315));
					SetStatus("");
				}
				catch (Exception ex)
				{
					Exception qE = ex;
					DisplayConnectFailure(ResourceStrings.GetString(10539));
				}
			}
		}

		private void mnuVDDOff_Click(object sender, System.EventArgs e)
		{
			UpdateVDD(Com.ValmeRix.Timing.ProgOsc.UniOscEVB.VDDOptions.EVB_OFF);
		}

		private void MnuVDD18_Click(object sender, System.EventArgs e)
		{
			UpdateVDD(Com.ValmeRix.Timing.ProgOsc.UniOscEVB.VDDOptions.EVB_1p8);
		}

		private void mnuVDD25_Click(object sender, System.EventArgs e)
		{
			UpdateVDD(Com.ValmeRix.Timing.ProgOsc.UniOscEVB.VDDOptions.EVB_2p5);
		}

		private void mnuVDD33_Click(object sender, System.EventArgs e)
		{
			UpdateVDD(Com.ValmeRix.Timing.ProgOsc.UniOscEVB.VDDOptions.EVB_3p3);
		}

		/// <summary>
		/// Applies a supply setting only if at least one device control exists and reports itself
		/// connected. All three fields are checked, so a control left from an earlier pick also
		/// counts. It first moves the radio check to the chosen item, then calls SetVDD, so the
		/// check mark changes even if the board call fails. When no control is connected, the
		/// checks stay as they were and the warning is shown.
		/// </summary>
		private void UpdateVDD(Com.ValmeRix.Timing.ProgOsc.UniOscEVB.VDDOptions vddOption)
		{
			bool someDeviceRunning = false;
			if (Eval1 != null)
			{
				if (Eval1.IsConnected)
				{
					someDeviceRunning = true;
				}
			}
			if (EVB3 != null)
			{
				if (EVB3.IsConnected)
				{
					someDeviceRunning = true;
				}
			}
			if (EVB != null)
			{
				if (EVB.Connected)
				{
					someDeviceRunning = true;
				}
			}

			if (someDeviceRunning)
			{
				Com.ValmeRix.Timing.ProgOsc.UniOscEVB.VDDOptions localVDDOption = vddOption;
				// Sets every radio item explicitly so exactly one is checked. For example, EVB_2p5
				// leaves only mnuVDD25 checked and clears the other three.
				switch (localVDDOption)
				{
					case Com.ValmeRix.Timing.ProgOsc.UniOscEVB.VDDOptions.EVB_OFF:
						mnuVDD33.Checked = false; //first uncheck all 
						mnuVDD25.Checked = false;
						MnuVDD18.Checked = false;
						mnuVDDOff.Checked = true; //then check only one
						break;
					case Com.ValmeRix.Timing.ProgOsc.UniOscEVB.VDDOptions.EVB_1p8:
						mnuVDD33.Checked = false; //first uncheck all 
						mnuVDD25.Checked = false;
						MnuVDD18.Checked = true; //then check only one
						mnuVDDOff.Checked = false;
						break;
					case Com.ValmeRix.Timing.ProgOsc.UniOscEVB.VDDOptions.EVB_2p5:
						mnuVDD33.Checked = false; //first uncheck all 
						mnuVDD25.Checked = true; //then check only one
						MnuVDD18.Checked = false;
						mnuVDDOff.Checked = false;
						break;
					case Com.ValmeRix.Timing.ProgOsc.UniOscEVB.VDDOptions.EVB_3p3:
						mnuVDD33.Checked = true;
						mnuVDD25.Checked = false;
						MnuVDD18.Checked = false;
						mnuVDDOff.Checked = false;
						break;
				}
				// Success is noted in the status bar. Any exception from SetVDD, including one
				// from a null uniOscObject, shows a failure message instead.
				try
				{
					uniOscObject.SetVDD(vddOption);
					SetStatus(ResourceStrings.GetString(10701));
				}
				catch (Exception ex)
				{
					Exception qE = ex;
					DisplayConnectFailure(ResourceStrings.GetString(10726));
				}
			}
			else
			{
				ShowNoDeviceWarning();
			}
		}

		/// <summary>
		/// Shows the no-device message box first and then writes a matching status. It is used by
		/// the query and supply commands when no board is available.
		/// </summary>
		public void ShowNoDeviceWarning()
		{
			DisplayConnectFailure(ResourceStrings.GetString(10886));
			SetStatus(ResourceStrings.GetString(11092));
		}

	}

}
