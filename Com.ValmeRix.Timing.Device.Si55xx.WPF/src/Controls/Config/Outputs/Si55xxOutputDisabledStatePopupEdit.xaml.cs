/*
 * Adapts the shared disabled-state popup editor to a Si55xx design by looking up the named output
 * and giving the base class two bindables: one for that output's disabled-state value and one for
 * its format mode.
 */
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Device.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.Outputs
{
    public class Si55xxOutputDisabledStatePopupEdit : OutputDisabledStatePopupEdit, Si55xx.WPF.Misc.ISi55xxBindClock, IBindClock<Si55xxDesign>
    {
        public Si55xxOutputDisabledStatePopupEdit()
        {
           
        }
        public void Bind(Si55xxDesign design, string clock_name)
        {
            Si55xxOutputConfig output = design.Config.Outputs[clock_name];
            WPFBindable state = new WPFBindable(output, Si55xxOutputConfig.Disabled_State_Key, null);
            WPFBindable fmt = new WPFBindable(
                output.Format, nameof(Si55xxOutputFormat.Mode), null);
            Bind(state, fmt, output);
        }
        /// <summary>
        /// The explicit interface member forwards to the control's own Tag, so both views read and
        /// write one value.
        /// </summary>
        object IBindClock<Si55xxDesign>.Tag { get => Tag; set => Tag = value; }
    }
}
