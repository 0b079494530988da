namespace Com.ValmeRix.Timing.Device.Si535x.Data
{
    /// <summary>
    /// The name the Si535x reports and register files give the project's indented text builder,
    /// with the method names they call; a depth indents a line by the builder's indent size a level.
    /// </summary>
    public class IReportWriter : A.TextBuilder
    {
        public void Add()
        {
            AppendLine();
        }

        public void Add(string format, params object[] args)
        {
            AppendLine(format, args);
        }

        public void Add(int depth, string format, params object[] args)
        {
            AppendLine(depth, format, args);
        }

        public void Node_Label(int depth, string format, params object[] args)
        {
            AppendLine(depth, format, args);
        }

        public void AppendFormat(string format, params object[] args)
        {
            Append(format, args);
        }

        public void AppendFormatLine(string format, params object[] args)
        {
            AppendLine(format, args);
        }

        public void AppendNewLine()
        {
            AppendLine();
        }

        public void AppendNewLine(string text)
        {
            AppendLine(text);
        }
    }
}
