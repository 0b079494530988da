/*
 * Sets the SiMock2 fractional divider limits. Only the min and max fractions change from one
 * instance to the next; the other five base arguments are always 128, 0, 15, 15 and 15.
 */
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.SiMock2.FrequencyPlan
{
    public class SiMock2FractionalDividerLimits : FractionalWNDDividerLimits
    {
        public SiMock2FractionalDividerLimits(RationalFraction min, RationalFraction max)
            : base(128, 0,
            15,
            15,
            15,
            min, max)
        {

        }
    }
}
