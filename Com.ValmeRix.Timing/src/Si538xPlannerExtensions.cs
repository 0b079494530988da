using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing
{
    /// <summary>The general helpers the Si538x frequency planners call as extension methods.</summary>
    public static class Si538xPlannerExtensions
    {
        public static bool IsTrue(this bool value) { return value; }

        /// <summary>The clock with its label (name and frequency).</summary>
        public static string To_String(this IClockConfig clock) { return clock == null ? "" : clock.ToStringWithLabel(); }

        /// <summary>A frequency with addl_digits decimals more than the planners' usual six.</summary>
        public static string ToFreqString(this RationalFraction f, int addl_digits)
        {
            return Device.Misc.DeviceExtensionMethods.ToFreqString(f, RationalFraction.FormatMode.Verbose, RationalFraction.HOL.Limit_To_Max_Decimal_Places, 6 + addl_digits);
        }

        /// <summary>A frequency's text (the tone trace's short name).</summary>
        public static string T(this double value) { return value.ToFreqString(); }

        /// <summary>A tone score with two decimals; "-" for none.</summary>
        public static string ToScoreString(this double? value)
        {
            return value.HasValue ? value.Value.ToString("F2", CultureInfo.InvariantCulture) : "-";
        }

        /// <summary>The value's Description attribute, else its name.</summary>
        public static string ToDisplayString(this Enum value)
        {
            var field = value.GetType().GetFields().FirstOrDefault(f => f.IsLiteral && f.GetValue(null).Equals(value));
            var description = field == null ? null : (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
            return description != null ? description.Description : value.ToString();
        }
    }
}
