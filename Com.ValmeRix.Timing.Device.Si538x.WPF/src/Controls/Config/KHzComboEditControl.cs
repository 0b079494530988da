/*
 * Combo editor over integer values whose captions add " kHz" to the number in every caption mode;
 * for example, 100 shows as "100 kHz".
 */
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.DepProp;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config {
    class KHzComboEditControl : ComboEditControl<int> {
        protected override string Caption_Fixed(ComboEditCaptionMode mode, int item) {
            return item + " kHz";
        }
    }
}
