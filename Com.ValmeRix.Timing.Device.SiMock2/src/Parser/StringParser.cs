using System;
using System.Text;

namespace Com.ValmeRix.Timing.Device.SiMock2.Parser
{
    /// <summary>
    /// Text helpers of the simulated families' plan printouts.
    /// </summary>
    public static class StringParser
    {
        /// <summary>
        /// Breaks each line of the block at spaces so that no line runs past the column (a word
        /// longer than the column stays whole).
        /// </summary>
        public static string Indent(string s, int column)
        {
            var sb = new StringBuilder();
            foreach (var line in s.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None))
            {
                var current = new StringBuilder();
                foreach (var word in line.Split(' '))
                {
                    if (current.Length > 0 && current.Length + 1 + word.Length > column)
                    {
                        sb.AppendLine(current.ToString());
                        current.Clear();
                    }
                    else if (current.Length > 0)
                        current.Append(' ');
                    current.Append(word);
                }
                sb.AppendLine(current.ToString());
            }
            return sb.ToString().TrimEnd('\r', '\n');
        }
    }
}
