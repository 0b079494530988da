using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace Com.ValmeRix.Timing
{
    /// <summary>Text helpers of the device code's reports and messages.</summary>
    public static class StringUtils
    {
        public static string Repeat(string text, int count) { return A.TextFunctions.Repeat(text, count); }

        public static string Format(string format, params object[] args) { return string.Format(format, args); }

        /// <summary>The format filled in, or the format itself when the arguments don't fit it.</summary>
        public static string Safe_Format(string format, params object[] args)
        {
            if (args == null || args.Length == 0)
                return format;
            try
            {
                return string.Format(format, args);
            }
            catch (FormatException)
            {
                return format;
            }
        }

        public static string[] Split_Lines(string text) { return Regex.Split(text ?? "", "\r\n|\n|\r"); }

        /// <summary>The text cut to max_length characters, ending in "..." when cut.</summary>
        public static string Abbreviate(string text, int max_length)
        {
            if (text == null || text.Length <= max_length)
                return text;
            return text.Substring(0, Math.Max(0, max_length - 3)) + "...";
        }

        public static string Word_Wrap(string text, int width) { return Word_Wrap(text, "", width); }

        /// <summary>
        /// The text broken between words into lines of at most width characters (a longer word
        /// stands on a line of its own); every line after the first starts with indent.
        /// </summary>
        public static string Word_Wrap(this string text, string indent, int width)
        {
            StringBuilder sb = new StringBuilder();
            StringBuilder line = new StringBuilder();
            foreach (string word in (text ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (line.Length > 0 && line.Length + 1 + word.Length > width)
                {
                    sb.Append(line).Append(Environment.NewLine);
                    line.Clear().Append(indent);
                }
                else if (line.Length > 0 && line.ToString() != indent)
                {
                    line.Append(' ');
                }
                line.Append(word);
            }
            sb.Append(line);
            return sb.ToString();
        }

        /// <summary>The status indicator's tooltip form: lines of at most 80 characters.</summary>
        public static string Word_Wrap(this string text) { return Word_Wrap(text, "", 80); }

        /// <summary>The items' texts with the separator between them.</summary>
        public static string Join(IEnumerable<string> items, string separator) { return string.Join(separator, items); }
    }

    public static class StringHelper
    {
        public static string Format_Safe(string format, params object[] args) { return StringUtils.Safe_Format(format, args); }
        /// <summary>The items joined by ", " (e.g. "Total Power, Junction Temp").</summary>
        public static string List_With_Commas(IEnumerable<string> items) { return string.Join(", ", items); }
    }
}
