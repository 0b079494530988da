using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace Com.ValmeRix.Timing
{
    /// <summary>
    /// Text and property helpers of the PTP module's configuration writer and the Si538x code.
    /// </summary>
    public static class TextAndPropertyExtensions
    {
        /// <summary>
        /// The text's lines, whatever line breaks it uses.
        /// </summary>
        public static List<string> To_Lines(this string text)
        {
            return new List<string>(text.Split(new[] { "\r\n", "\n", "\r" }, StringSplitOptions.None));
        }

        /// <summary>
        /// The format with its arguments filled in (string.Format), as the Si538x DUT dump builds its messages.
        /// </summary>
        public static string Build(this string format, params object[] args)
        {
            return string.Format(format, args);
        }

        /// <summary>
        /// Whether any of the items is missing (null), as the PTP module's object cache tests before use.
        /// </summary>
        public static bool Are_Any_Empty(this IEnumerable<object> items)
        {
            foreach (var item in items)
                if (item == null)
                    return true;
            return false;
        }

        /// <summary>
        /// Sets whether the grid shows the property read-only, on the ReadOnly attribute the
        /// descriptor carries. A descriptor without one of its own reads the framework's shared
        /// ReadOnly instances, which are left as they are (changing them would change every property).
        /// </summary>
        public static void Set_Read_Only(this PropertyDescriptor descriptor, bool read_only)
        {
            var attribute = descriptor.Attributes[typeof(ReadOnlyAttribute)] as ReadOnlyAttribute;
            if (attribute == null || attribute.IsReadOnly == read_only
                || ReferenceEquals(attribute, ReadOnlyAttribute.Yes) || ReferenceEquals(attribute, ReadOnlyAttribute.No))
                return;
            var field = typeof(ReadOnlyAttribute).GetField("isReadOnly", BindingFlags.NonPublic | BindingFlags.Instance)
                ?? typeof(ReadOnlyAttribute).GetField("read_only", BindingFlags.NonPublic | BindingFlags.Instance);
            if (field != null)
                field.SetValue(attribute, read_only);
        }

        /// <summary>
        /// The property's default argument: the value of its DefaultValue attribute (null without one).
        /// </summary>
        public static object To_Arg(this PropertyInfo property)
        {
            return global::A.ReflectionHelper.DefaultValue(property);
        }
    }

    /// <summary>
    /// Numbers written short for summaries: in engineering notation, with the metric prefix of
    /// the nearest lower power of a thousand (1500 with one decimal is "1.5k").
    /// </summary>
    public static class Pretty_Number
    {
        public static string Engineer_Notation(double value, int decimals)
        {
            string[] prefixes = { "p", "n", "\u00b5", "m", "", "k", "M", "G", "T" };
            int power = value == 0 ? 0 : (int)Math.Floor(Math.Log10(Math.Abs(value)) / 3);
            power = Math.Max(-4, Math.Min(4, power));
            double mantissa = value / Math.Pow(1000, power);
            return mantissa.ToString("F" + decimals, System.Globalization.CultureInfo.InvariantCulture) + prefixes[power + 4];
        }
    }
}
