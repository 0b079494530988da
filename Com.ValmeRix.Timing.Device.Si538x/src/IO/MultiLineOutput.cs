using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.IO
{
    /// <summary>
    /// The device dump's text (Si538xDUTDump.Save and its difference list): Add adds a formatted
    /// line, Append continues the last line; ToString joins the lines.
    /// </summary>
    internal class MultiLineOutput : MultiLineString
    {
        public void Append(string format, params object[] args)
        {
            string text = args == null || args.Length == 0 ? format : string.Format(format, args);
            if (Count == 0) base.Add(text);
            else this[Count - 1] += text;
        }
    }
}
