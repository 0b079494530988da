/*
 * Fills an enum combo box with only the part IDs that a design reports as OPN-only derivatives,
 * then calls Finished_Adding once after all of them are added.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.WPF.OPN {
    internal class PartIDComboEditControl : EnumComboEditControl<PartID> {
        public PartIDComboEditControl() {
        }

        public void Add_Part_IDs(ISingleDeviceDesign design) {
            foreach (PartID part in design.OPN_Only_Derivative_Part_IDs()) {
                Add(part);
            }
            Finished_Adding();
        }
    }
}
