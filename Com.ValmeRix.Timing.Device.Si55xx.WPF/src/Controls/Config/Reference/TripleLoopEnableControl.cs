/*
 * Offers the triple loop setting as a nullable bool with two radio choices: false for Disable and
 * true for Enable.
 */
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.Reference
{
    public class TripleLoopEnableControl : EnumRadioPopupEditControl<bool?>
    {
        public TripleLoopEnableControl()
        {
            Add(false, "Disable", "", "Enable during initialization only");
            Add(true, "Enable", "", "Enable during initialization only");
        }
    }
}
