using System;
using System.Linq;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
    /// <summary>How an output is linked to an N divider: not at all, or to the N0 divider's group.</summary>
    public enum LinkConfigType
    {
        None,
        N0,
    }

    public struct LinkConfig
    {
        public LinkConfigType Type;
    }

    // The output's members the frequency planners read under these names.
    public partial class Si538xClockOutputConfig
    {
        public RationalFraction Fout => Frequency;

        // The output with its label (name and frequency), as the planners' messages list it.
        public string FullName => ToStringWithLabel();

        // Hitless switching is set per PLL.
        public bool Hitless_Switch_Enabled => PLL_Config?.Hitless_Switching ?? false;

        // No N0 link is stated by the configuration.
        public LinkConfig Link_Config_Struct => new LinkConfig { Type = LinkConfigType.None };

        public bool Is_SYSREF => JESD204?.Is_SYSREF ?? false;

        // The frequency needs a fractional N (it is not a whole number of hertz).
        public bool Use_FracN => Frequency != null && !Frequency.Is_Integer_Frequency();

        // The lowest intermediate frequency a divider group can give this output (R = 1).
        public RationalFraction Divider_Group_Min_Fid => Frequency;

        /// <summary>The output with the highest frequency of those on its N divider in the design's plan.</summary>
        public bool Is_Highest_Value_In_Divider
        {
            get
            {
                var n = Design?.Plan?.N?.Find(this);
                return n == null || !n.Outputs.Any(o => o.Frequency > Frequency);
            }
        }
    }

    public partial class Si538xClockInputConfig
    {
        // The part's input channel this input is on.
        public Com.ValmeRix.Timing.Device.ClockInput Channel => Design.Part.Inputs[Index];
    }
}
