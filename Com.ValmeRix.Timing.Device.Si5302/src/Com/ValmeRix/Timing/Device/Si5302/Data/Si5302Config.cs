/*
 * Holds the Si5302 design's input and output lists and checks both as a unit.
 */
using System;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si5302.IO;

namespace Com.ValmeRix.Timing.Device.Si5302.Data
{
    [Serializable]
    public class Si5302Config : DesignConfig<Si5302Design, Si5302ClockInputConfigList, Si5302ClockOutputConfigList>
    {
        public Si5302Config() { }

        public Si5302Config(Si5302Design design)
            : base(design)
        {
            // The design's Config is set before the lists are built, so their constructors can
            // reach it.
            design.Config = this;
            this.Inputs = new Si5302ClockInputConfigList(design);
            this.Outputs = new Si5302ClockOutputConfigList(design);
        }

        public override DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            DesignCheckResult result = new DesignCheckResult();
            // Gathers the results of both lists into one, with the incomplete-entry flag passed to
            // both.
            result.Add(ignore_incomplete_data_entry, this.Inputs, this.Outputs);
            return result;
        }
    }
}
