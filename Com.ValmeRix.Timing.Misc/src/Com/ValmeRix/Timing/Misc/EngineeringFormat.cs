using System;
using System.Globalization;
using System.Linq.Expressions;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>Numbers in engineering form, as the Si538x PLL view shows its I/O delays.</summary>
    public static class EngineeringFormat
    {
        /// <summary>The value scaled to its metric prefix (the Units table) with the given decimals and the prefix, no unit: 1500 gives "1.5k".</summary>
        public static string GetEnggMagHzStringInSerial(double value, int decimals)
        {
            Units.DKL scaled = Units.GetPrefix(value);
            return scaled.Value.ToString("F" + decimals, CultureInfo.InvariantCulture) + scaled.Prefix.Name;
        }
    }

    /// <summary>Names of members, taken from a lambda that reads them.</summary>
    public static class TypeSupport
    {
        /// <summary>The name of the property or field that the lambda reads: (Config x) => x.Name gives "Name".</summary>
        public static string GetMemberName<T, TValue>(Expression<Func<T, TValue>> member)
        {
            Expression body = member.Body;
            if (body is UnaryExpression unary)
                body = unary.Operand;
            return ((MemberExpression)body).Member.Name;
        }
    }
}
