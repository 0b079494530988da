using System;
using System.Collections.Generic;
using System.Linq;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>An enum type's values, and values parsed or converted to its members.</summary>
    public static class EnumHelper
    {
        public static IEnumerable<T> Values<T>() where T : struct
        {
            return Enum.GetValues(typeof(T)).Cast<T>().Distinct();
        }

        public static IEnumerable<T> Get_Values<T>() where T : struct { return Values<T>(); }

        /// <summary>The values of an enum type, as a list for a combo box.</summary>
        public static Array GetEnumSource(Type enum_type)
        {
            return Enum.GetValues(enum_type);
        }

        public static T Parse<T>(string text) where T : struct
        {
            return To_Enum<T>(false, text);
        }

        public static T To_Enum<T>(bool ignore_case, string text) where T : struct
        {
            return (T)Enum.Parse(typeof(T), text, ignore_case);
        }

        /// <summary>The member with the number; throws when the enum has none.</summary>
        public static T Convert<T>(ulong value) where T : struct
        {
            object member = Enum.ToObject(typeof(T), value);
            if (!Enum.IsDefined(typeof(T), member))
                throw new ArgumentOutOfRangeException("value", value, typeof(T).Name + " has no member with this value");
            return (T)member;
        }

        // The Si538x design meta's name (as EnumerationHelper).
        public static IEnumerable<T> Get_Enum_Values<T>() where T : struct { return Values<T>(); }
    }
}
