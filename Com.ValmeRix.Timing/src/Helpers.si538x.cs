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
        /// The property's default argument: the value of its DefaultValue attribute (null without one).
        /// </summary>
        public static object To_Arg(this PropertyInfo property)
        {
            return global::A.ReflectionHelper.DefaultValue(property);
        }
    }
}
