/*
 * Plain data holders for DCO frequency steps. A value pairs a step count and numerator with the
 * base and new frequencies, and derives the change between them and its fraction of the base. A
 * range pairs a minimum value with a maximum.
 */
using System.Numerics;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.Data {
    public class Si538xDCOSteppedValue {

        public BigInteger Step_Count;

        public RationalFraction Base_Frequency;
        /// <summary>
        /// New 101 on base 100 gives a step of 1 and 0.01. A zero base cannot be divided by.
        /// </summary>
        public RationalFraction Step_Pct => Step_Frequency / Base_Frequency; // Prop
        public string Step_Pct_Formatted => Formatter.Format(Step_Pct, 3); // Prop


        public BigInteger New_Num;
        public RationalFraction New_Frequency;
        public RationalFraction Step_Frequency => New_Frequency - Base_Frequency; // Prop
    } // Class

    public class Si538xDCOSteppedRange {
        public Si538xDCOSteppedValue Min;
        public Si538xDCOSteppedValue Max;
    } // Class
} // Namespace
