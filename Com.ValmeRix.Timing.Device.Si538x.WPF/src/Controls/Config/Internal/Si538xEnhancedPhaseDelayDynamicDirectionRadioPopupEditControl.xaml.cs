/*
 * A popup radio editor for the enhanced phase delay's DynamicDirection setting, offering three
 * choices. All of its setup happens in the constructor, which sets the popup width and registers
 * each choice with its captions.
 */
namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal
{
    using System.Windows;
    using System.Windows.Controls;

    using Com.ValmeRix.Timing.Device.Si538x.Properties;
    using Com.ValmeRix.Timing.WPF.Controls;

    using DevExpress.Xpf.Core;
    using Com.ValmeRix.Timing.Device.Si538x.Data;

    public class Si538xEnhancedPhaseDelayDynamicDirectionRadioPopupEditControl : EnumRadioPopupEditControl<Si538xEnhancedPhaseDelayForDivider.DynamicDirection>
    {
        public Si538xEnhancedPhaseDelayDynamicDirectionRadioPopupEditControl()
        {
            // The width is a fixed value rather than one derived from the captions, so longer
            // localized text must fit within 300.
            this.Popup_Width = 300;

            // Each enum value gets its own caption resource. All three share the
            // DevelopmentModeOnly resource as the third argument and null as the last.
            this.Add(Si538xEnhancedPhaseDelayForDivider.DynamicDirection.IncOnly, AMF_Resources.Common.PhaseShifting__EnhancedMode.Dynamic_AdvanceOnly, AMF_Resources.Common.PhaseShifting__EnhancedMode.DevelopmentModeOnly, null);
            this.Add(Si538xEnhancedPhaseDelayForDivider.DynamicDirection.DecOnly, AMF_Resources.Common.PhaseShifting__EnhancedMode.Dynamic_DelayOnly, AMF_Resources.Common.PhaseShifting__EnhancedMode.DevelopmentModeOnly, null);
            this.Add(Si538xEnhancedPhaseDelayForDivider.DynamicDirection.Either, AMF_Resources.Common.PhaseShifting__EnhancedMode.Dynamic_BiDirectional, AMF_Resources.Common.PhaseShifting__EnhancedMode.DevelopmentModeOnly, null);
        }
    }
}
