using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.WPF.Misc
{
    /// <summary>Lines of text, each after the indentation in force when it was added (the crosstalk tooltip).</summary>
    public class IndentedStringBuilder
    {
        readonly StringBuilder sb = new StringBuilder();
        int level;

        public IndentedStringBuilder(string first_line)
        {
            AppendLine(first_line);
        }

        /// <summary>The lines added after this are indented one step more.</summary>
        public void Indent() { level++; }

        public void AppendLine(string line)
        {
            sb.Append(' ', 4 * level).AppendLine(line);
        }

        public void AppendFormatLine(string format, params object[] args)
        {
            AppendLine(string.Format(format, args));
        }

        /// <summary>The text built so far.</summary>
        public StringBuilder Build() { return sb; }
    }

    /// <summary>Values as people read them (the percent entry).</summary>
    public static class Human
    {
        /// <summary>A part of one in the largest of %, ppm, ppb and ppt that leaves a number of at least 1: 0.00005 gives "50ppm".</summary>
        public static string Rationalfraction_To_Formatted_Percent(RationalFraction rf)
        {
            var units = TimingDeviceGlobals.Percentages.OrderByDescending(p => p.Value).ToList();
            foreach (var u in units)
            {
                var scale = new RationalFraction(u.Value);
                if (RationalFraction.Abs(rf) >= scale || u.Equals(units.Last()))
                {
                    return (rf / scale).Format(100) + u.Key;
                }
            }
            return rf.Format(100);
        }
    }
}
