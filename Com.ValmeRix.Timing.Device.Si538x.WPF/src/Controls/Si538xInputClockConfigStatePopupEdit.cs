/*
 * Input clock mode popup editor that adds nothing to its base control.
 */
using Com.ValmeRix.Timing.Device.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls {

    public class Si538xInputClockConfigStatePopupEdit : ClockInputConfigModeControl {

        public Si538xInputClockConfigStatePopupEdit() {
        }
        
    }

}
