/*
 * Combo box of reference clock inputs. The design overload lists the enabled inputs plus Manual,
 * then binds. The base overload throws, so callers must pass the design.
 */
using System;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Clock = Com.ValmeRix.Timing.Device.Misc.Clock;
using InMode = Com.ValmeRix.Timing.Device.Data.ClockConfigMode;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls {
    public class Si538xRefClockComboEditControl : EnumComboEditControl<Si538xInputPortID> {

        public Si538xRefClockComboEditControl() {
            // Gives the designer one item to show.
            if (UIUtils.Is_Design_Time(this)) {
                Add(Si538xInputPortID.IN0);
            }
        }

        public override void Bind(object obj, string property) {
            throw new Exception("Please call " + nameof(Si538xRefClockComboEditControl) + ".Bind(IF_Designable_Part, " + nameof(Si538xInputPortID) + ") instead");
        }

        public void Bind(Si538xDesign design, object obj, string property) {
            // Clearing first stops items from being added twice when binding again.
            Clear_Items();
            for (int i = 0; i < design.Part.Num_Inputs; i++) {
                // The index is cast straight to a port ID. With four inputs and only IN1 disabled,
                // the items are IN0, IN2, IN3 and Manual.
                if (design.Config.Inputs[i].Mode != InMode.Disabled) {
                    Add((Si538xInputPortID) i, design.Part.Inputs[i].Name);
                }
            }
            Add(Si538xInputPortID.Manual, "Manual");
            base.Bind(obj, property);
        }

    }

}
