/*
 * Defines the Si5302 clock input and output entries and the lists that hold them. Each list builds
 * its entries through a Default override that passes the list's Design, the slot index and the
 * name. Output entries inherit the crosstalk-aware base but never count as LVCMOS. The
 * parameterless constructors serve serialization and leave the design link unset until it is
 * attached again.
 */
using System;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.Si5302.Data
{
    [Serializable]
    public class Si5302ClockInputConfig : DesignClockInputConfig<Si5302Design>
    {
        public Si5302ClockInputConfig() { }

        public Si5302ClockInputConfig(Si5302Design design, int index, string name)
            : base(design, index, name)
        {
            this.Name = name;
        }
    }

    [Serializable]
    public class Si5302ClockInputConfigList : DesignClockInputConfigList<Si5302ClockInputConfig, Si5302Design>
    {
        public Si5302ClockInputConfigList() { }

        public Si5302ClockInputConfigList(Si5302Design design)
            : base(design)
        {
        }

        /// <summary>
        /// Builds a new input entry for the given slot, bound to this list's Design.
        /// </summary>
        protected override Si5302ClockInputConfig Default(int index, string name)
        {
            return new Si5302ClockInputConfig(Design, index, name);
        }
    }

    [Serializable]
    public class Si5302ClockOutputFormat : ClockOutputFormat
    {
        public Si5302ClockOutputFormat() { }
    }

    [Serializable]
    public class Si5302ClockOutputConfig : DesignCrosstalkativeClockOutputConfig<Si5302Design, Si5302ClockOutputFormat, FixedPLLID>
    {
        /// <summary>
        /// Chains with no design, index 0 and a null name; the design link is restored after
        /// loading.
        /// </summary>
        public Si5302ClockOutputConfig()
            : this(null, 0, null)
        {
        }

        public Si5302ClockOutputConfig(Si5302Design design, int index, string name)
            : base(design, index, name)
        {
        }

        protected override bool Is_LVCMOS_For_Crosstalk_Check()
        {
            // Always false, so no Si5302 output is treated as LVCMOS when crosstalk is checked.
            return false;
        }
    }

    [Serializable]
    public class Si5302ClockOutputConfigList : DesignClockOutputConfigList<Si5302ClockOutputConfig, Si5302Design>
    {
        public Si5302ClockOutputConfigList() { }

        public Si5302ClockOutputConfigList(Si5302Design design)
            : base(design)
        {
        }

        protected override Si5302ClockOutputConfig Default(int index, string clock_name)
        {
            // Builds a new output entry for the given slot, bound to this list's Design.
            return new Si5302ClockOutputConfig(Design, index, clock_name);
        }
    }
}
