/*
 * Holds the saved preferences of the EVB engineering GUI: the window settings inherited from
 * WindowPrefs, one preference object per tool control, and the state of the logger and quick
 * docking panels. The constructor fills every sub-preference property except C1, so a freshly
 * built object has no null members. XmlSerializer calls that constructor and then overwrites
 * whatever the XML holds. Only public fields and read/write properties take part, which is why the
 * private backing fields are paired with public properties. The IEVBGUIPrefs members are
 * implemented explicitly and forward to the inherited Window, Window_Bounds and Bind.
 */
using System.Xml.Serialization;

using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.ClockBuilderApp.EngineeringGUI
{

	public class EVBGUIPrefs : WindowPrefs, Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB.IEEVBGUIPrefs, IEVBGUIPrefs
	{
		/// <summary>
		/// Caption of the tab to reselect on reopen; EVBWindow compares it against the captions of
		/// visible tabs and falls back to the first tab when nothing matches.
		/// </summary>
		public string Selected_Tab;

		/// <summary>
		/// Public field serialized as element "C1", since the C1 property has no setter and
		/// XmlSerializer skips it. The constructor does not set this field, so it can be null until
		/// the C1 getter first creates it.
		/// </summary>
		[XmlElement(nameof(C1))]
		public Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls.C1ReadWriteControl.UserPrefs _C1;

		/// <summary>
		/// Private, so XmlSerializer ignores it; the I2C property below carries its value. The same
		/// holds for the other private fields in this class.
		/// </summary>
		private Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls.I2CReadWriteControl.UserPrefs I2C_;
		private Com.ValmeRix.Timing.Device.WPF.Controls.SPIReadWriteControl.UserPrefs SPI_;
		private Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB.CommonEEVB1SpareGPIOControl.UserPrefs Spare;
		private Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB.CommonEEVB1FGTMControl.UserPrefs FGTM_;
		public Com.ValmeRix.Timing.Device.WPF.Controls.TimingLoggerControlUserPrefs Logger = new Com.ValmeRix.Timing.Device.WPF.Controls.TimingLoggerControlUserPrefs();

		private Com.ValmeRix.Timing.Device.WPF.Controls.SettingsEditorControl.SettingsEditorControlPrefs Settings_Editor_;

		public Com.ValmeRix.Timing.WPF.Misc.DevExPanelState Panel_Logger = new Com.ValmeRix.Timing.WPF.Misc.DevExPanelState();

		public Com.ValmeRix.Timing.WPF.Misc.DevExPanelState Panel_Quick = new Com.ValmeRix.Timing.WPF.Misc.DevExPanelState();

		private A.HGL<Com.ValmeRix.Timing.Device.WPF.EngGUI.Generic.GenericAPICallControlPrefs> Generic_API_Call_;

		private Com.ValmeRix.Timing.Device.WPF.Misc.StatusRegisterFieldControlHelperUserPrefs Status_Registers_;

		private Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls.StatusSnapshotControl.UserPrefs _StatusSnapshot;

		/// <summary>
		/// Builds default preferences for each control so an XML file that lacks an element still
		/// leaves a usable object rather than a null.
		/// </summary>
		public EVBGUIPrefs() : base()
		{
			this.I2C = new Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls.I2CReadWriteControl.UserPrefs();
			this.SPI = new Com.ValmeRix.Timing.Device.WPF.Controls.SPIReadWriteControl.UserPrefs();
			this.Spare_GPIO = new Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB.CommonEEVB1SpareGPIOControl.UserPrefs();
			this.FGTM = new Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB.CommonEEVB1FGTMControl.UserPrefs();

			this.Status_Registers = new Com.ValmeRix.Timing.Device.WPF.Misc.StatusRegisterFieldControlHelperUserPrefs();

			this.Settings_Editor = new Com.ValmeRix.Timing.Device.WPF.Controls.SettingsEditorControl.SettingsEditorControlPrefs();
			this.Status_Snapshot = new Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls.StatusSnapshotControl.UserPrefs();

			this.Generic_API_Call = new A.HGL<Com.ValmeRix.Timing.Device.WPF.EngGUI.Generic.GenericAPICallControlPrefs>();
		}

		public Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls.I2CReadWriteControl.UserPrefs I2C { get => I2C_; set => I2C_ = value; }
		public Com.ValmeRix.Timing.Device.WPF.Controls.SPIReadWriteControl.UserPrefs SPI { get => SPI_; set => SPI_ = value; }
		public Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB.CommonEEVB1SpareGPIOControl.UserPrefs Spare_GPIO { get => Spare; set => Spare = value; }
		public Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB.CommonEEVB1FGTMControl.UserPrefs FGTM { get => FGTM_; set => FGTM_ = value; }
		public Com.ValmeRix.Timing.Device.WPF.Controls.SettingsEditorControl.SettingsEditorControlPrefs Settings_Editor { get => Settings_Editor_; set => Settings_Editor_ = value; }

		/// <summary>
		/// Serialized under "Generic_API_Call2", not the property name, so elements written under
		/// the old name are not read into this property.
		/// </summary>
		[XmlElement("Generic_API_Call2")]
		public A.HGL<Com.ValmeRix.Timing.Device.WPF.EngGUI.Generic.GenericAPICallControlPrefs> Generic_API_Call { get => Generic_API_Call_; set => Generic_API_Call_ = value; }


		public Com.ValmeRix.Timing.Device.WPF.Misc.StatusRegisterFieldControlHelperUserPrefs Status_Registers { get => Status_Registers_; set => Status_Registers_ = value; }
		public Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls.StatusSnapshotControl.UserPrefs Status_Snapshot { get => _StatusSnapshot; set => _StatusSnapshot = value; }
		public Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls.C1ReadWriteControl.UserPrefs C1
		{
			get
			{
				// Lazily creates default C1 preferences when neither the constructor nor the XML
				// supplied any; the getter therefore never returns null.
				if(_C1 == null) { _C1 = new Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls.C1ReadWriteControl.UserPrefs(); }
				return _C1;
			}
		}

		public void Enable_Standard_Warnings()
		{
		}


		/// <summary>
		/// Explicit interface members forward straight to the WindowPrefs members, so callers that
		/// use IEVBGUIPrefs share the same window state.
		/// </summary>
		System.Windows.Window IEVBGUIPrefs.Window { get=>Window; set => Window = value; }
		System.Windows.Rect IEVBGUIPrefs.Window_Bounds { get => Window_Bounds; set=>Window_Bounds=value; }

		void IEVBGUIPrefs.Bind(System.Windows.Window W1) { base.Bind(W1); }
		void IEVBGUIPrefs.Bind(System.Windows.Window W1, System.Windows.Window W2) { base.Bind(W1, W2); }
		void IEVBGUIPrefs.Bind(System.Windows.Window W1, System.Windows.Window W2, RestoreMode restore_mode) { base.Bind(W1, W2, restore_mode); }
	}

}
