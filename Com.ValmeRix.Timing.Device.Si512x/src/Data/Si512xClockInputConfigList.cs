/*
 * Keeps the clock input configs of a Si512x design and adds one rule to the list check: unless
 * incomplete entry is ignored, at least one input must be enabled. Default builds each new entry
 * bound to the list's design, with the given index and name.
 */
using System;

namespace Com.ValmeRix.Timing.Device.Si512x.Data
{
    using AntiDebugging;
    using Com.ValmeRix.Timing.Misc;
    using Com.ValmeRix.Timing.Device.IO;
    using Com.ValmeRix.Timing.Device.Si512x.Misc;
    using Com.ValmeRix.Timing.Device.Misc;
    using Com.ValmeRix.Timing.Device.Data;
    using Com.ValmeRix.Timing.Device.Si512x.IO;

    [global::System.Serializable]
    [Design]
    public class Si512xClockInputConfigList : DesignClockInputConfigList<Si512xClockInputConfig, Si512xDesign>
    {
        public Si512xClockInputConfigList()
        {
        }

        public Si512xClockInputConfigList(Si512xDesign design )
            : base(design)
        {
        }

        protected override Si512xClockInputConfig Default( int index, string name )
        {
            return new Si512xClockInputConfig(base.Design, index, name);
        }

        /// <summary>
        /// The base check runs first so its findings are kept. The no-inputs error is added only
        /// for a full check, so a list with zero enabled inputs passes when
        /// ignore_incomplete_data_entry is true.
        /// </summary>
        public override DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            DesignCheckResult result = base.Check(ignore_incomplete_data_entry);

            if (ignore_incomplete_data_entry)
            {
                return result;
            }

            if (this.Num_Enabled == 0)
            {
                result.Add_Error(PlanCalc.System, Si512xMissingContent.This_Configuration_Contains_No_Input_Config_Records);
            }

            return result;
        }

        /// <summary>
        /// Forwards to each config's Write in list order.
        /// </summary>
        public void Write(Si512xEasyDUT edut)
        {
            foreach (Si512xClockInputConfig config in this)
            {
                config.Write(edut);
            }
        }
    }
}
