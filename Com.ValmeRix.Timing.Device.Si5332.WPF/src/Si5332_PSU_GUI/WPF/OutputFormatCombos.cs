using System;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Si5332_PSU_GUI.WPF {
    /// <summary>
    /// The termination of an output format (its resistor network).
    /// </summary>
    class OutputResCombo : ComboEditControl<Si5332ClockTerminationType> {
        public void Init(Si5332ClockOutputFormat format) {
            Bind(format, Si5332ClockOutputFormat.Termination_Key, (Si5332ClockTerminationType[])Enum.GetValues(typeof(Si5332ClockTerminationType)));
        }
    }

    /// <summary>
    /// The disabled state combo (OutputDisabledStateCombo) under the name the format control uses.
    /// </summary>
    class DisabledStateCombo : OutputDisabledStateCombo {
    }
}
