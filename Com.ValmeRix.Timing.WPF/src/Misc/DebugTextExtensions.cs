using System;
using System.Diagnostics;
using System.Reflection;

namespace Com.ValmeRix.Timing.WPF.Misc
{
    public static class DebugTextExtensions
    {
        /// <summary>
        /// Writes the text to the debug output, each @name in it replaced by the value of the
        /// property of that name on values (an anonymous object).
        /// </summary>
        public static void ST_DBG(this string text, object values = null)
        {
            if (values != null)
                foreach (PropertyInfo p in values.GetType().GetProperties())
                    text = text.Replace("@" + p.Name, Convert.ToString(p.GetValue(values, null)));
            Debug.WriteLine(text);
        }

        /// <summary>Writes the formatted text to the debug output.</summary>
        public static void echo(this string format, params object[] args)
        {
            Debug.WriteLine(string.Format(format, args));
        }
    }

    /// <summary>Debug output of several values on one line.</summary>
    public static class DebugValues
    {
        public static void WriteLine(params object[] values)
        {
            Debug.WriteLine(string.Join(" ", values));
        }
    }
}
