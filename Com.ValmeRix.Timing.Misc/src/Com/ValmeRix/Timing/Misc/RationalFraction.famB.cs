using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// Further short and readable names under which the Si512x, SiMock1 and SiMock2 parts call
    /// RationalFraction's own methods (helper famB).
    /// </summary>
    public partial class RationalFraction
    {
        // Whole-number test
        public bool YZ() { return IsWholeNumber(); }
        public bool IZ() { return IsWholeNumber(); }

        // Rounding and parts
        public RationalFraction SZ() { return Ceil(); }
        public RationalFraction CEIL() { return Ceil(); }
        public RationalFraction FLR() { return Floor(); }
        /// <summary>Toward zero.</summary>
        public RationalFraction TRUNC() { return new RationalFraction(GetWholePart()); }
        public BigInteger RF() { return GetWholePart(); }
        public BigInteger ToBigInteger() { return GetWholePart(); }
        public RationalFraction YF() { return GetRemainder(); }
        public RationalFraction Frac() { return GetRemainder(); }
        public RationalFraction Copy() { return Clone(); }

        // Conversions and text
        public double asDouble() { return (double)this; }
        /// <summary>A value counted in millions, in units (divided by 10^6).</summary>
        public RationalFraction millions_to_unit_value() { return this / 1000000; }
        /// <summary>A value counted in thousandths (milli), in units (divided by 1000).</summary>
        public RationalFraction milliUnit_to_unit_value() { return this / 1000; }
        public string IF(int remainderLength, bool localize = false) { return GetRemainderAfterDot(remainderLength, localize); }
        /// <summary>The value with so many decimals (cut, not rounded); with none, the whole number alone.</summary>
        public string ToString(int decimals, bool localize) { return decimals == 0 ? GetWholePart().ToString() : GetRemainderAfterDot(decimals, localize); }

        /// <summary>The units the Si512x plan names: a frequency unit (as FreqUnit), the unit a value is shown in (as Unit).</summary>
        public enum UnitMode { Hz, kHz, MHz, GHz }
        public enum UnitDisplay { Hertz }

        /// <summary>The frequency in the unit with so many decimals (rounded to exactly that many).</summary>
        public string ToFreqString(UnitMode unit, int precision, FormatMode mode = FormatMode.Fixed) { return ToFreqString(mode, (FreqUnit)(int)unit, precision); }
        public string ToFreqString(FormatMode mode, UnitDisplay unit, int max_decimal_places) { return ToFreqString(mode, FreqUnit.Hz, max_decimal_places); }

        /// <summary>The least common multiple of the values: each of them divides it a whole number of times.</summary>
        public static RationalFraction Lcm(IEnumerable<RationalFraction> values)
        {
            return values.Aggregate((a, b) => A.NumberHelpers.LCM(a, b));
        }
    }
}
