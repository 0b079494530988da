/*
 * Combo editor for the nullable pad I/O power setting, offering two choices captioned 1.8V and
 * 3.3V; the casts match the nullable item type.
 */
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config {
    public class Si538xPadPowerIOComboEdit : EnumComboEditControl<Si538xPadPowerIO?>  {
        public Si538xPadPowerIOComboEdit() {
            Add((Si538xPadPowerIO?)Si538xPadPowerIO.VddCore, "1.8V");
            Add((Si538xPadPowerIO?)Si538xPadPowerIO.V3P3, "3.3V");
        }
    }
}
