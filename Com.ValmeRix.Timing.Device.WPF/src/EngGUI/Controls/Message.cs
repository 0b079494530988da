using System.Collections.Generic;

namespace Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls
{
    /// <summary>
    /// The register buttons' tooltip text: lines added one by one (formatted), read back one a line.
    /// </summary>
    public class Message
    {
        readonly List<string> lines = new List<string>();

        public void Add(string format, params object[] args)
        {
            lines.Add(args == null || args.Length == 0 ? format : string.Format(format, args));
        }

        public override string ToString()
        {
            return string.Join("\n", lines);
        }
    }
}
