using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using A;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Misc
{
    /// <summary>
    /// Accepts or refuses a common multiple that a multiple search found.
    /// </summary>
    public delegate bool DevDsg_MultipleOKTestDelegate(RationalFraction multiple);

    /// <summary>
    /// The frequency utilities' names for the base library's multiple and divider searches (NumberHelpers):
    /// common multiples of two frequencies, the whole multipliers of one, the common quotients of
    /// several, and the abort check the long searches make.
    /// </summary>
    public static class MultipleFinder
    {
        /// <summary>A common multiple of two frequencies and the multiplier of each.</summary>
        public class RangeMultiple
        {
            public BigInteger First_Multiplier;
            public BigInteger Second_Multiplier;
            public RationalFraction Multiple;
        }

        /// <summary>The whole multipliers that keep a frequency times the multiplier in range.</summary>
        public class Multiples
        {
            private readonly NumberHelpers.GC range;

            internal Multiples(NumberHelpers.GC range) { this.range = range; }

            public BigInteger Min { get { return range.Min; } }
            public BigInteger Max { get { return range.Max; } }

            public IEnumerable<BigInteger> Ascending(BigInteger step) { return range.U(step); }
            public IEnumerable<BigInteger> Descending(BigInteger step) { return range.L(step); }
        }

        public static void Check_Abort()
        {
            NumberHelpers.J();
        }

        /// <summary>
        /// Common multiples of the two frequencies inside min..max whose multipliers are multiples
        /// of modulo, lowest first for FindLeastCommonMultiple, else highest first; at most
        /// max_num_multiples of them (none or below zero: all).
        /// </summary>
        public static IEnumerable<RangeMultiple> Find_Range_Multiples(RationalFraction first, RationalFraction second, RationalFraction min, RationalFraction max, ulong modulo, int max_num_multiples, FidSolveOrder order, DevDsg_MultipleOKTestDelegate multiple_ok_test)
        {
            NumberHelpers.NC filter = null;
            if (multiple_ok_test != null)
            {
                filter = (value, product, multiplier) => multiple_ok_test(product);
            }
            return NumberHelpers.F(first, second, min, max, modulo, max_num_multiples, order == FidSolveOrder.FindLeastCommonMultiple ? YT.H : YT.E, filter)
                .Select(pair => new RangeMultiple { First_Multiplier = pair.E, Second_Multiplier = pair.H, Multiple = pair.K });
        }

        public static Multiples Find_Multiples(RationalFraction frequency, RationalFraction min, RationalFraction max, ulong modulo)
        {
            return new Multiples(NumberHelpers.V(frequency, min, max, modulo));
        }

        public static Quotients Find_Common_Quotients(IList<RationalFraction> frequencies, RationalFraction min, RationalFraction max)
        {
            return new Quotients(NumberHelpers.W(frequencies), min, max);
        }
    }

    /// <summary>
    /// The common quotients of a set of frequencies inside min..max: every frequency that each of
    /// them divides into by a whole number, that is their greatest common divisor over each whole
    /// divider that keeps it inside the range.
    /// </summary>
    public class Quotients
    {
        public RationalFraction Divisor { get; private set; }
        public RationalFraction Min { get; private set; }
        public RationalFraction Max { get; private set; }

        private readonly BigInteger first_divider;
        private readonly BigInteger last_divider;

        public Quotients(RationalFraction divisor, RationalFraction min, RationalFraction max)
        {
            Divisor = divisor;
            Min = min;
            Max = max;
            NumberHelpers.GC dividers = RationalFraction.TX(max, min) || divisor.N.IsZero ? null : NumberHelpers.I(divisor, min, max);
            if (dividers == null)
            {
                first_divider = BigInteger.One;
                last_divider = BigInteger.Zero;
            }
            else
            {
                first_divider = BigInteger.Max(BigInteger.One, dividers.Min);
                last_divider = dividers.Max;
            }
        }

        public Quotients(Quotients other)
        {
            Divisor = other.Divisor;
            Min = other.Min;
            Max = other.Max;
            first_divider = other.first_divider;
            last_divider = other.last_divider;
        }

        /// <summary>How many common quotients there are.</summary>
        public long Count
        {
            get { return last_divider < first_divider ? 0 : (long)(last_divider - first_divider + 1); }
        }

        public long WZ { get { return Count; } }

        /// <summary>
        /// The quotients, lowest first for Increasing, highest first for Descending, and in the
        /// order the dividers are found (highest quotient first) for the other orders.
        /// </summary>
        public IEnumerable<RationalFraction> Enumerate(FidSolveOrder order)
        {
            if (Count == 0) { yield break; }
            if (order == FidSolveOrder.Increasing)
            {
                for (BigInteger k = last_divider; k >= first_divider; k--)
                {
                    yield return RationalFraction.EX(Divisor, new RationalFraction(k));
                }
            }
            else
            {
                for (BigInteger k = first_divider; k <= last_divider; k++)
                {
                    yield return RationalFraction.EX(Divisor, new RationalFraction(k));
                }
            }
        }

        public IEnumerable<RationalFraction> At(FidSolveOrder order) { return Enumerate(order); }

        public override string ToString()
        {
            return string.Format("{0} quotients of {1} in {2}..{3}", Count, Divisor, Min, Max);
        }
    }
}

namespace Com.ValmeRix.Timing.Device.Misc
{
    /// <summary>The frequency utilities' messages.</summary>
    internal static partial class Strings
    {
        internal static class Exceptions
        {
            internal const string Cannot_Accept_Empty_List = "The list of clocks must not be empty.";
        }
    }

    public static class FreqRangeExtensions
    {
        /// <summary>
        /// Every pair of the frequencies, lower first: the ranges whose two ends the common
        /// multiple search joins.
        /// </summary>
        public static IEnumerable<Tuple<RationalFraction, RationalFraction>> Make_Freq_Ranges(this IList<RationalFraction> freqs)
        {
            for (int i = 0; i < freqs.Count; i++)
            {
                for (int j = i + 1; j < freqs.Count; j++)
                {
                    var a = freqs[i];
                    var b = freqs[j];
                    yield return RationalFraction.TX(b, a) ? Tuple.Create(b, a) : Tuple.Create(a, b);
                }
            }
        }
    }
}
