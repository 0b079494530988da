/*
 * Holds the clock inputs of an Si5332 design. Default builds each new entry with this list's
 * Design, so Init applies the clock-buffer defaults. Check adds checks across the whole list: at
 * least one enabled input, and agreeing frequencies among the inputs that feed the PLL. Write
 * hands the same edut to each input in list order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si5332;
using Com.ValmeRix.Timing.Device.Si5332.IO;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using A;

namespace Com.ValmeRix.Timing.Device.Si5332.Data
{
    [A.VT]
    [Serializable]
    public class Si5332ClockInputConfigList : DesignClockInputConfigList<Si5332ClockInputConfig, Si5332Design>
    {
        public Si5332ClockInputConfigList()
            : base()
        { }

        public Si5332ClockInputConfigList(Si5332Design design)
            : base(design)
        { }

        protected override Si5332ClockInputConfig Default(int index, string name)
        {
            return new Si5332ClockInputConfig(Design, index, name);
        }

        /// <summary>
        /// Checks for all desired input clock data. If entries are missing, the result will be an indication
        /// that the data is not yet complete, rather than wrong. If no input is enabled, this is also marked an error.
        /// </summary>
        public override DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            // The no-enabled-input error is raised only when the design has frequency-plan inputs
            // and outputs, and only when incomplete entries are not being ignored.
            DesignCheckResult result = base.Check(ignore_incomplete_data_entry);

            if (!Design.Has_No_Freq_Plan_Inputs_And_Outputs)
            {
                if (Num_Enabled == 0)
                {
                    if (!ignore_incomplete_data_entry)
                        result.Add_Error(PlanCalc.Frequency, A.GFA.ZZ(76963));
                }
            }

            Items.ForEach((input) =>
            {
                input.Check(ignore_incomplete_data_entry);
            });

            if (!Design.Meta.Is_Clock_Buffer)
            {
                // Clock buffers skip this frequency comparison. Otherwise only enabled inputs that
                // feed PLL or Buffer_PLL take part.
                IEnumerable<Si5332ClockInputConfig> enabled_clocks = Items.Where((input) => input.Mode == Com.ValmeRix.Timing.Device.Data.ClockConfigMode.Enabled && (input.Input_Use == Si5332UseType.PLL || input.Input_Use == Si5332UseType.Buffer_PLL));

                // The first matching input sets base_freq, and each later one is tested against it
                // with LA. Every true result adds its own error, so one reference plus two flagged
                // inputs gives two errors.
                RationalFraction base_freq = null;
                foreach (Si5332ClockInputConfig enabled_clock in enabled_clocks)
                {
                    if (RationalFraction.KA(base_freq, null))
                        base_freq = enabled_clock.Frequency;
                    else
                        if (RationalFraction.LA(base_freq, enabled_clock.Frequency))
                            result.Add_Error(PlanCalc.Frequency, A.GFA.ZZ(77044));
                }
            }

            return result;
        }

        /// <summary>
        /// Each input writes into the same edut, so XAXB's fields and each IBUF's type all end up
        /// in one object.
        /// </summary>
        public void Write(Si5332EasyDUT edut)
        {
            Items.ForEach(input => input.Write(edut));
        }
    }
}
