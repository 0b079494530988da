/*
 * Offers the reference input mode as three radio choices. The enum is nullable so that null can
 * stand for Auto, where the device picks the mode from its register settings.
 */
using System.Linq;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.Reference
{
    public class Si55xxReferenceModeControl : EnumRadioPopupEditControl<Si55xxReferenceModeID?>
    {
        public Si55xxReferenceModeControl()
        {
            Add(null, "Auto", "", "Device will auto-detect based on register settings");
            Add(Si55xxReferenceModeID.XO, "XO", "Reference is single-ended, 3.3V, driving XA", "Choose XO to drive XA from an external low jitter reference source");
            Add(Si55xxReferenceModeID.DifferentialXO, "Differential XO", "Differential XA/XB pair", "Difference XO requires a low jitter, differential clock connected to XA and XB. This is useful for higher holdover performance");
        }
    }
}
