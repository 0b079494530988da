/*
 * Three static classes pass each call on to EnumHelper, so every listing and parse here shares one
 * path: values come back distinct, in the order Enum.GetValues gives, and parsing is
 * case-sensitive unless To_Enum is told otherwise.
 */
using System.Collections.Generic;
using System.Linq;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>EnumHelper under the names the device library calls.</summary>
    public static class Enums
    {
        /// <summary>
        /// Aliased members share one number, so such a number appears only once in the list.
        /// </summary>
        public static List<T> Enum_Values<T>() where T : struct { return EnumHelper.Values<T>().ToList(); }
    }

    public static class EnumFramework
    {
        public static List<T> Get_IDs<T>() where T : struct { return EnumHelper.Values<T>().ToList(); }
        public static T Parse<T>(string text) where T : struct { return EnumHelper.Parse<T>(text); }
    }

    public static class EnumUtils
    {
        /// <summary>
        /// Enum.Parse throws when the text matches no member.
        /// </summary>
        public static T To_Enum<T>(bool ignore_case, string text) where T : struct { return EnumHelper.To_Enum<T>(ignore_case, text); }
        public static IEnumerable<T> Get_Values<T>() where T : struct { return EnumHelper.Get_Values<T>(); }
        public static IEnumerable<T> GetValues<T>() where T : struct { return Get_Values<T>(); }
        public static T To_Value<T>(string text) where T : struct { return EnumHelper.Parse<T>(text); }
        public static IEnumerable<T> Values<T>() where T : struct { return EnumHelper.Values<T>(); }
    }
}
