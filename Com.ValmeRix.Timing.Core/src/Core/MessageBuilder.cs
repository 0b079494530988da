using System.Collections.Generic;

namespace Com.ValmeRix.Timing.Core
{
    /// <summary>A log message put together from parts, each a text or a format with its arguments; ToString joins them with spaces.</summary>
    public class MessageBuilder
    {
        readonly List<string> parts = new List<string>();

        public void Add(string text) { parts.Add(text); }

        public void Add(string format, object[] args)
        {
            parts.Add(args == null || args.Length == 0 ? format : string.Format(format, args));
        }

        public override string ToString() { return string.Join(" ", parts); }
    }
}
