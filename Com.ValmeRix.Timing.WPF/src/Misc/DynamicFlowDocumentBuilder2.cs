using System;
using System.Text;

namespace Com.ValmeRix.Timing.WPF.Misc
{
    /// <summary>
    /// Builds plain text a line at a time (the design-check summary of the OPN wizard): Start_Line begins a new
    /// line with its text, Append continues the current one.
    /// </summary>
    public class DynamicFlowDocumentBuilder2
    {
        private readonly StringBuilder sb = new StringBuilder();

        public void Start_Line()
        {
            sb.Append(Environment.NewLine);
        }

        public void Start_Line(string format, params object[] args)
        {
            Start_Line();
            Append(format, args);
        }

        public void Append(string format, params object[] args)
        {
            sb.Append(args.Length == 0 ? format : string.Format(format, args));
        }

        public override string ToString()
        {
            return sb.ToString();
        }
    }
}
