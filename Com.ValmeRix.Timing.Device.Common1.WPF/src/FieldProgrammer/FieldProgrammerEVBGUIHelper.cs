/*
 * Builds the field-programmer GUI: the control panel, four main panels and status bar text, all
 * sharing this helper and its device API. Part-specific panels come from a per-family helper that
 * Part_EVB_GUI_Helper looks up from the preferences' current family. That helper is created
 * through a registered family UI service or, when none is registered, as a generic helper, and is
 * then cached.
 */
using System.Collections.Generic;
using System.Windows;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.FieldProgrammer {
	public class FieldProgrammerEVBGUIHelper : EVBGUIHelperWithPrefs<FieldProgrammerDeviceAPI> {
		// Fields 

		private Dictionary<PartFamilyID, EVBGUIHelperForFieldProgrammerPart> part_helpers = new Dictionary<PartFamilyID, EVBGUIHelperForFieldProgrammerPart>();

		// Constructors 

		public FieldProgrammerEVBGUIHelper(FieldProgrammerDeviceAPI api) : base(api) {
		}

		// Properties 

		public EVBGUIHelperForFieldProgrammerPart Part_EVB_GUI_Helper {
			get {
				// With no family chosen, the key falls back to Not_Specified, so that case also
				// gets one cached helper.
				PartFamilyID e = API.FP_Prefs.Family != null ? API.FP_Prefs.Family.Part_Family_ID : PartFamilyID.Not_Specified;

				// Each family's helper is made once, so switching families away and back returns
				// the same instance.
				if (!part_helpers.ContainsKey(e))
					part_helpers[e] = Create_FP_EVB_GUI_Helper(e);

				return part_helpers[e];
			}
		}

		// Methods 

		public override EVBGUIPanel Create_Control_Panel() => new EVBGUIPanel { Caption = "Control", Control = new FieldProgrammerControlControl(this, API, Prefs.Status_Registers), HAlignment = HorizontalAlignment.Center, Allow_DUT_Polling_When_Active = true };

		/// <summary>
		/// Panels are yielded lazily in this order; only the register map editor turns off DUT
		/// polling while active.
		/// </summary>
		public override IEnumerable<EVBGUIPanel> Create_Main_Panels() {
			yield return new EVBGUIPanel { Control = new FieldProgrammerInfoControl(this, API), Allow_DUT_Polling_When_Active = true, Caption = "Device Info" };

			yield return Create_Settings_Editor_Panel();

			yield return new EVBGUIPanel { Control = new Device.WPF.EngGUI.Controls.SimpleRegistorEditor(this, API.RP), Allow_DUT_Polling_When_Active = false, Caption = "Register Map Editor" };

			yield return new EVBGUIPanel { Control = new FieldProgrammerStatusRegistersControl(this, API), Allow_DUT_Polling_When_Active = true, Caption = "Status Registers" };
		}

		public override object Status_Bar_Panel_Content(StatusBarPanelID panel_id) {
			switch (panel_id) {
				case StatusBarPanelID.SPARE_2:
					// Only SPARE_2 gets programmer-specific text; every other panel uses the
					// shared EVB content.
					return "Target MCU: " + API.FP.Target_Label + " via " + API.FP_Prefs.ToString();

				default:
					return Generic.CommonEVB1GUI.Status_Bar_Panel_Content(panel_id, API);
			}
		}

		public override bool Show_Status_Bar_Panel(StatusBarPanelID panel_id) => true;

		public EVBGUIHelperForFieldProgrammerPart Create_FP_EVB_GUI_Helper(PartFamilyID family_id) => Device.WPF.Misc.PartFamilyUIServices.Services.ContainsKey(family_id) ? Device.WPF.Misc.PartFamilyUIServices.Service(family_id).Create_FP_EVB_GUI_Helper(API, this) : new EVBGUIHelperForFieldProgrammerPart(API, this);
	}
}
