/*
 * Stores a step count and two frequency fractions, and derives the step values from those
 * fractions each time they are read; a range pairs two such values as Min and Max.
 */
using System.Numerics;

using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data {
    public class Si55xxDCOSteppedValue {
        public BigInteger Step_Count;
        public RationalFraction Base_Frequency;
        public RationalFraction New_Frequency;

        /// <summary>
        /// These getters keep no cached result, so changing either frequency field changes both
        /// derived values on the next read.
        /// </summary>
        public RationalFraction Step_Pct { get { return RationalFraction.HZ( Step_Frequency, Base_Frequency ); } }

        public RationalFraction Step_Frequency { get { return RationalFraction.PZ( New_Frequency, Base_Frequency ); } }

        public string Step_Pct_Formatted { get { return Units.FA( Step_Pct, 3 ); } }
    }

    public class Si55xxDCOSteppedRange {
        public Si55xxDCOSteppedValue Min;
        public Si55xxDCOSteppedValue Max;
    }
}
