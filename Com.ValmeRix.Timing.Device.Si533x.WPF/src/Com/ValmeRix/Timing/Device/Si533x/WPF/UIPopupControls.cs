/*
 * Holds two compact editors: a popup button that sums up an output clock's format, and a combo box
 * for I2C bus voltage. PopupClockOutput keeps the output config from Bind. A weak handler
 * refreshes its caption when the format or mode changes, and the popup's inner control is bound
 * just before each opening. UII2CBusVoltage offers two voltages on a chosen profile, each with a
 * fixed caption.
 */
using System;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si533x.Misc;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.Si533x.WPF {

	internal class PopupClockOutput
		: PopupEditControlWithManager<UIClockOutput> {

		private Si533xClockOutputConfig OClock;

		public PopupClockOutput () {
			// The handler passes OClock, so Bind must run before the popup can open.
			Manager.BeforePopup		+= Manager_BeforePopup;

			return;
		}

		public void Bind (Si533xClockOutputConfig clock) {
			OClock	= clock;

			OClock.Add_PropertyChanged_Weak_Handler(Format_OnPropertyChanged);

			UpdateCaption();

			return;
		}

		#region New event handlers

		private void Format_OnPropertyChanged (object sender, System.ComponentModel.PropertyChangedEventArgs args) {
			if (args.PropertyName == DesignClockOutputConfig<Si533xDesign, Si533xClockOutputFormat, FixedPLLID>.Format_Key || args.PropertyName == ClockConfig.Mode_Key) {
				UpdateCaption();
			}

			return;
		}

		#endregion

		private void Manager_BeforePopup (object sender, EventArgs e) {
			// The inner control is bound each time the popup opens, not once in Bind.
			Manager.Control.Bind(OClock);

			return;
		}

		private void UpdateCaption () {
			// A disabled output also disables the button, so its popup cannot be opened until the
			// mode changes.
			if (OClock.Mode == ClockConfigMode.Disabled) {
				Caption		= "Disabled";

				IsEnabled	= false;
			}
			else {
				IsEnabled	= true;

				string		text	= string.Empty;

				text			+= GenerateFormatSummaryText();

				Caption			= text;
			}

			return;
		}

		private string GenerateFormatSummaryText () {
			double			voltage				= OClock.Format.IO_Voltage;
			OutputModeID	mode				= OClock.Format.Mode;

			string			text				= string.Empty;

			// The P5338 check must come before the general HCSL100 check, or that part would show
			// "HCSL*". Example: CMOS at 3.3 gives "CMOS3.3V". Any mode not listed gives its enum
			// name, a space, then the voltage.
			if (mode == OutputModeID.CMOS) {
				text						= "CMOS";
			} else if (
				OClock.Design.Part_ID == PartID.P5338
				&& mode == OutputModeID.HCSL100)
			{
				text						= "HS*";
			}
			else if (mode == OutputModeID.HCSL100) {
				text						= "HCSL*";
			}
			else if (mode == OutputModeID.LVPECL) {
				text						= "3.3V LVPECL";
			}
			else if (mode == OutputModeID.LVDS) {
				text						= "2.5V LVDS";
			}
			else {
				text						= mode.ToString() + " ";
			}

			// double.ToString uses the current culture, so the decimal separator can vary by
			// locale.
			text		= text + voltage.ToString() + "V";

			return text;
		}

	}

	internal class UII2CBusVoltage
		: ComboEditControl<Si533xI2CBusVoltage> {

		public UII2CBusVoltage () {
		}

		public void Bind (Si533xDesign design, int num_profiles) {
			Si533xI2CBusVoltage[]	voltages		= new Si533xI2CBusVoltage[] {
				Si533xI2CBusVoltage.OneZeroEightV,
				Si533xI2CBusVoltage.Voltage_1p8
			};

			// The argument is used as an index into Profiles, so it must be a valid profile index.
			Bind(design.Config.Misc.Profiles[num_profiles], "I2C_Bus_Voltage", voltages);

			return;
		}

		protected override string Caption_Fixed (ComboEditCaptionMode mode, Si533xI2CBusVoltage item) {
			if (item == Si533xI2CBusVoltage.OneZeroEightV) {
				return "I2C Bus: 1.0V";
			}
			else if (item == Si533xI2CBusVoltage.Voltage_1p8) {
				return "I2C Bus: 1.8V";
			}
			else {
				// Any other value falls back to the base caption.
				return base.Caption_Fixed(mode, item);
			}
		}

	}

}
