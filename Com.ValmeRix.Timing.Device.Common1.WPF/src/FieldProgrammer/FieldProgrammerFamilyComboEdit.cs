/*
 * Fills an enum combo box with field-programmer device families and binds it to a property.
 */
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.FieldProgrammer {
	public class FieldProgrammerFamilyComboEdit : EnumComboEditControl<FieldProgrammerDeviceFamilyID> {
		// Constructors 

		public FieldProgrammerFamilyComboEdit() {
		}

		// Methods 

		public override void Bind(object obj, string property) => Bind(obj, property, FieldProgrammerUse.General);

		public void Bind(object obj, string property, FieldProgrammerUse use) {
			// Cleared first so re-binding does not duplicate items; for Device_Selection only
			// families that support NVM programming are listed.
			Clear_Items();

			foreach (var family in TimingDeviceGlobals.Field_Programmer_Device_Families.Values)
				if (use != FieldProgrammerUse.Device_Selection || family.Supports_NVM_Program)
					Add(family.ID, family.Label);

			base.Bind(obj, property);
		}
	}
}
