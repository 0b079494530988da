using System;
using System.Text;

namespace Com.ValmeRix.Timing.Device.Si535x.Data
{
    /// <summary>
    /// Builds the text of the Si535x reports and register files line by line; a depth indents a line by two spaces a level.
    /// </summary>
    public class IReportWriter
    {
        private readonly StringBuilder sb = new StringBuilder();

        private static string Format(string format, object[] args)
        {
            return (args == null || args.Length == 0) ? (format ?? "") : String.Format(format, args);
        }

        public void Add()
        {
            sb.AppendLine();
        }

        public void Add(string format, params object[] args)
        {
            sb.AppendLine(Format(format, args));
        }

        public void GZ(string format, params object[] args)
        {
            sb.AppendLine(Format(format, args));
        }

        public void GZ(int depth, string format, params object[] args)
        {
            sb.Append(' ', 2 * Math.Max(depth, 0)).AppendLine(Format(format, args));
        }

        public void Node_Label(int depth, string format, params object[] args)
        {
            GZ(depth, format, args);
        }

        public void AppendFormat(string format, params object[] args)
        {
            sb.Append(Format(format, args));
        }

        public void AppendFormatLine(string format, params object[] args)
        {
            sb.AppendLine(Format(format, args));
        }

        public void AppendNewLine()
        {
            sb.AppendLine();
        }

        public void AppendNewLine(string text)
        {
            sb.AppendLine(text);
        }

        public override string ToString()
        {
            return sb.ToString();
        }
    }
}
