/*
 * Supplies the device control panel for the selected part family to the identification-aware base
 * control, which shows it only once the DUT is known.
 */
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.FieldProgrammer {
	public class FieldProgrammerControlControl : FieldProgrammerFamilyCustomControl {
		// Constructors 

		public FieldProgrammerControlControl(FieldProgrammerEVBGUIHelper helper, IDUTEVBDeviceAPI api, StatusRegisterFieldControlHelperUserPrefs prefs) : base(helper, api) {
		}

		// Methods 

		protected override Control Create_Part_Control() => Helper.Part_EVB_GUI_Helper.Create_Control_Panel_Control();

		/// <summary>
		/// Used as the prefix of the base class's not-identified message.
		/// </summary>
		protected override string Get_Control_Label() => "Device Control";
	}
}
