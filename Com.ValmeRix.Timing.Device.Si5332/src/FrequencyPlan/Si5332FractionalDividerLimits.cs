/*
 * Sets fractional divider limits for the Si5332. It passes fixed constants, together with the
 * caller's min and max, to the base limits, and adds an Fid frequency range with a check against
 * it.
 */
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.FrequencyPlan;

namespace Com.ValmeRix.Timing.Device.Si5332.FrequencyPlan
{
    public class Si5332FractionalDividerLimits : FractionalWNDDividerLimits
    {
        /// <summary>
        /// Tunable value for Fid range.
        /// </summary>
        public HertzRangeDouble Fid_Range = new HertzRangeDouble(1e7, 250e6);

        public Si5332FractionalDividerLimits(RationalFraction min, RationalFraction max) :
            base(128, 0,15, 15, 15, min, max)
        {
        }

        public bool Fid_Within_Limits(RationalFraction Fid)
        {
            // Both bounds are inclusive, so an Fid of exactly 1e7 or exactly 250e6 passes.
            return Fid >= this.Fid_Range.Min && Fid <= this.Fid_Range.Max;
        }
    }

}
