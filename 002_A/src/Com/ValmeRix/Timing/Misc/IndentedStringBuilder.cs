using System.Text;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// Text of lines under a heading line: each Indent moves the lines that follow one step in.
    /// </summary>
    public class IndentedStringBuilder
    {
        private readonly StringBuilder sb = new StringBuilder();
        private int level;

        public IndentedStringBuilder(string first_line)
        {
            sb.AppendLine(first_line);
        }

        public void Indent()
        {
            level++;
        }

        public void AppendLine(string line)
        {
            sb.Append(' ', 2 * level).AppendLine(line);
        }

        public void AppendFormatLine(string format, params object[] args)
        {
            AppendLine(string.Format(format, args));
        }

        public string Build()
        {
            return sb.ToString().TrimEnd();
        }
    }
}
