using System;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.SiMock2.Parser
{
    /// <summary>
    /// Text helpers of the SiMock2 plan printout.
    /// </summary>
    public static class StringParser
    {
        /// <summary>
        /// Starts every line of the block at the given column.
        /// </summary>
        public static string Indent(string s, int column)
        {
            var pad = new string(' ', column);
            return string.Join(Environment.NewLine, s.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None).Select(line => pad + line));
        }
    }
}
