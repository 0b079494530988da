using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Com.ValmeRix.Timing.Device.Misc
{
    /// <summary>
    /// Text helpers of the device library: repeats, word wrap, formats that don't throw, line
    /// splits and abbreviations for reports and the planner's outputs.
    /// </summary>
    public static class StringUtils
    {
        public static string Repeat(string s, int count)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < count; i++) sb.Append(s);
            return sb.ToString();
        }

        public static string Word_Wrap(string text, int width)
        {
            return Word_Wrap(text, "", width);
        }

        /// <summary>
        /// Breaks text at spaces so no line is wider than width (a longer word keeps its own line);
        /// every line after the first starts with indent.
        /// </summary>
        public static string Word_Wrap(string text, string indent, int width)
        {
            if (string.IsNullOrEmpty(text)) return text ?? "";
            var lines = new List<string>();
            foreach (string paragraph in text.Replace("\r\n", "\n").Split('\n'))
            {
                var line = new StringBuilder();
                foreach (string word in paragraph.Split(' '))
                {
                    if (line.Length > 0 && line.Length + 1 + word.Length > width)
                    {
                        lines.Add(line.ToString());
                        line.Clear();
                    }
                    if (line.Length > 0) line.Append(' ');
                    line.Append(word);
                }
                lines.Add(line.ToString());
            }
            return string.Join(Environment.NewLine + (indent ?? ""), lines);
        }

        public static string Format(string format, params object[] args)
        {
            return string.Format(CultureInfo.InvariantCulture, format, args);
        }

        /// <summary>
        /// Text that holds braces of its own stays as it is when it can't be formatted.
        /// </summary>
        public static string Safe_Format(string format, params object[] args)
        {
            if (format == null || args == null || args.Length == 0) return format;
            try { return string.Format(CultureInfo.InvariantCulture, format, args); }
            catch (FormatException) { return format; }
        }

        public static IList<string> Split_Lines(string text)
        {
            return (text ?? "").Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
        }

        /// <summary>
        /// Text longer than max_length is cut to max_length characters ending in "...".
        /// </summary>
        public static string Abbreviate(string text, int max_length)
        {
            if (text == null || text.Length <= max_length) return text;
            if (max_length <= 3) return text.Substring(0, max_length);
            return text.Substring(0, max_length - 3) + "...";
        }
    }
}
