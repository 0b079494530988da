/*
 * A 300-wide radio popup for the dynamic delay direction that offers catch-up, either and backoff,
 * each added with three text arguments. Changing the selection makes the dynamic
 * DelayControlHelper refresh its actual value and error.
 */
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.WPF.Controls;
namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.OutputSkew {
    public class Si55xxPhaseDelayDynamicDirectionRadioPopupEditControl : EnumRadioPopupEditControl<Si55xxPhaseDelayForDivider.DynamicDirection> {
        public Si55xxPhaseDelayDynamicDirectionRadioPopupEditControl() {
            Popup_Width = 300;
            Add(Si55xxPhaseDelayForDivider.DynamicDirection.DelayCatchUp, A.YFK.ZZ(20447), A.YFK.ZZ(20462), A.YFK.ZZ(20507));
            Add(Si55xxPhaseDelayForDivider.DynamicDirection.Either, A.YFK.ZZ(20887), A.YFK.ZZ(20894), A.YFK.ZZ(20911));
            Add(Si55xxPhaseDelayForDivider.DynamicDirection.DelayBackoff, A.YFK.ZZ(21195), A.YFK.ZZ(21202), A.YFK.ZZ(21219));
        }
    }
}
