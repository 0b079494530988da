/*
 * Shows the info panel of the selected part family's helper once the DUT is identified, labelled
 * Device Info in the base class's waiting message.
 */
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.API;

namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.FieldProgrammer {
	public class FieldProgrammerInfoControl : FieldProgrammerFamilyCustomControl {
		// Constructors 

		public FieldProgrammerInfoControl(FieldProgrammerEVBGUIHelper helper, IDUTEVBDeviceAPI api) : base(helper, api) {
		}

		// Methods 

		protected override Control Create_Part_Control() => Helper.Part_EVB_GUI_Helper.Create_Info_Panel_Control();

		protected override string Get_Control_Label() => "Device Info";
	}
}
