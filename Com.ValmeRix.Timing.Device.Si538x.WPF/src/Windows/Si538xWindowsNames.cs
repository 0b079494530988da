using System;
using System.Linq.Expressions;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Windows
{
    /// <summary>
    /// The NVM fix window's hidden strings (k) and their reader (AT.g). The maker's table is not in
    /// the code: every entry ships blank.
    /// </summary>
    internal static class k
    {
        internal const string _55C = "", _596 = "", _5EF = "", _5FC = "", _E75 = "", _616 = "", _635 = "", _654 = "",
            _673 = "", _6A4 = "", _7E2 = "", _6E3 = "", _71C = "", _7BB = "", _7EC = "", _856 = "";
    }

    internal static class AT
    {
        /// <summary>The text stored under key (the blank table's entry itself).</summary>
        internal static string g(string key) { return key; }
    }

    /// <summary>
    /// The windows' short names for PropertyUtils.Get, the name of the property an expression reads:
    /// ns.p (the NVM fix window's bindings) and F.N (the prefs' keys).
    /// </summary>
    internal static class ns
    {
        internal static string p<T>(Expression<Func<T>> property) { return PropertyUtils.Get(property); }
    }

    internal static class F
    {
        internal static string N<T>(Expression<Func<T>> property) { return PropertyUtils.Get(property); }
    }
}
