/*
 * Holds shared frequency-planning limits: a VCO range of 2.2 to 2.84 GHz and output divider
 * choices from 32 down to 1. The other fields read as zero unless set.
 */
using System;

namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
{
    public class Common
    {
        public static long MAXIMUM_FVCO_HZ = 2840000000;
        public static long MINIMUM_FVCO_HZ = 2200000000;
        public static readonly int[] ODs = { 32, 16, 8, 4, 2, 1 };
        public static byte MAX_OUTPUT_CLKS;
        public static Int32 MINIMUM_INTDIV;
        public static Int32 MAXIMUM_INTDIV;
        public static Int64 MAXIMUM_PFD_INPUT;
    }
}
