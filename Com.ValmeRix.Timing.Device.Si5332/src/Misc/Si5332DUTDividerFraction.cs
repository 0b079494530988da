/*
 * Wraps a rational divider value in the scaled fraction base type, passing the fixed arguments 128
 * and 0.
 */
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si5332.Misc
{
    public class Si5332DUTDividerFraction : ScaledWNDFraction
    {
        public Si5332DUTDividerFraction (RationalFraction value) : base (128, 0, value)
        {
        }

    }
}
