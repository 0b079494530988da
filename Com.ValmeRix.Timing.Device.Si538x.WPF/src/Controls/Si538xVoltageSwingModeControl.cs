/*
 * Offers a drop-down for choosing a voltage swing mode, with an extra "Same as Clock Output" entry
 * added through Add_None alongside the LVPECL and HCSL/CML choices.
 */
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
    public class Si538xVoltageSwingModeControl : EnumComboEditControl<Si538xVoltageSwingMode>
    {
        public Si538xVoltageSwingModeControl() : base()
        {
            base.Add_None(Si538xVoltageSwingMode.LVPECL, "Same as Clock Output");
            base.Add(Si538xVoltageSwingMode.LVPECL, "LVPECL");
            base.Add(Si538xVoltageSwingMode.HCSL, "HCSL/CML");
        }
    }
}
