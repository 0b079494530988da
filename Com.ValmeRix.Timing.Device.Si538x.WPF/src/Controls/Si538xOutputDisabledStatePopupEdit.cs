/*
 * Popup editor for one output clock's disabled state, which looks up the clock by name in the
 * design and hands the inherited editor two bindings plus the clock itself.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using System.Windows;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
    public class Si538xOutputDisabledStatePopupEdit : OutputDisabledStatePopupEdit, ISi538xBindClock
    {
        public void Bind(Si538xDesign design, string clock_name)
        {
            var clock = design.Config.Outputs[clock_name];
            // Each MultiBD pairs a source object with one property key.
            var binding_clock_config_bd = new MultiBD(clock, Si538xClockOutputConfig.Disabled_State_Key, null);
            // This binding follows the clock's format object and its mode key, not the clock.
            var binding_clock_format_bd = new MultiBD(clock.Format, ClockOutputFormat.Mode_Key, null);
            Bind(binding_clock_config_bd, binding_clock_format_bd, clock);
        }
    }
}
