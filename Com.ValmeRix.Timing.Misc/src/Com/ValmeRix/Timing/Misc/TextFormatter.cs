/*
 * Splits text into lines, normalising CRLF first, and breaks each line longer than width at its
 * last space, or mid-word when there is none.
 */
using System.Text;

namespace Com.ValmeRix.Timing.Misc
{
    public static class TextFormatter
    {
        /// <summary>The text broken into lines of at most width characters, at spaces where it has them.</summary>
        public static string Wrap(string text, int width)
        {
            var result = new StringBuilder();
            foreach (string source_line in text.Replace("\r\n", "\n").Split('\n'))
            {
                string line = source_line;
                while (line.Length > width)
                {
                    // The search runs back from index width, so "ab cd ef" at width 5 finds the
                    // space at 5, giving "ab cd" and then "ef".
                    int cut = line.LastIndexOf(' ', width);
                    // With no space, or one only at the start, the line is cut at exactly width
                    // characters.
                    if (cut <= 0) cut = width;
                    result.AppendLine(line.Substring(0, cut).TrimEnd());
                    line = line.Substring(cut).TrimStart();
                }
                result.AppendLine(line);
            }
            return result.ToString();
        }
    }
}
