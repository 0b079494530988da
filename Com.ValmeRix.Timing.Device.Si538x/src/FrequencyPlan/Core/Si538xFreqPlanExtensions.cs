using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si538x.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x
{
    /// <summary>The helpers the Si538x plans call as extension methods.</summary>
    public static class Si538xFreqPlanExtensions
    {
        /// <summary>The dividers grouped by the same intermediate frequency (Fid).</summary>
        public static IEnumerable<List<NDivider>> Group_When_Same(this IEnumerable<NDivider> dividers)
        {
            return dividers.GroupBy(n => n.Fid).Select(g => g.ToList());
        }

        /// <summary>A P divider uses the hardware divider unless it divides by 1.</summary>
        public static bool Uses_Hardware(this RationalFraction p) { return p != null && p != 1; }

        /// <summary>A whole number equal to the fraction (a tone table's denominator against a divider's).</summary>
        public static bool NE(this int value, RationalFraction fraction) { return fraction != null && fraction == value; }

        /// <summary>The quotient at the index in the order.</summary>
        public static RationalFraction Get(this ClockCommonQuotients quotients, A.FidSolveOrder order, long index) { return quotients.Get_Quotient(order, index); }

        /// <summary>The average of the values that are set (null when none is).</summary>
        public static RationalFraction BZ(this RationalFractionList values)
        {
            var set = values.Where(v => v != null).ToList();
            if (set.Count == 0) return null;
            RationalFraction sum = new RationalFraction(0);
            foreach (var v in set) sum = sum + v;
            return sum / new RationalFraction(set.Count);
        }

        /// <summary>The text of the values, joined by the separator.</summary>
        public static string JoinToString(this IEnumerable<string> values, string separator) { return string.Join(separator, values); }

        /// <summary>The architecture's name.</summary>
        public static string Name(this Si538xArchID arch) { return arch.ToString(); }
    }
}
