using System;
using Com.ValmeRix.Timing.Logging;

namespace Com.ValmeRix.Timing.Device.Misc.EVBTesting
{
  /// <summary>
  /// A line of an EVB test's log, with its level, as the tests send it to the test tool.
  /// </summary>
  public class LogMessageEventArgs : EventArgs
  {
    public LogLevel Level { get; set; }
    public string Message { get; set; }

    public LogMessageEventArgs(LogLevel level, string format, params object[] args)
    {
      Level = level;
      Message = args.Length == 0 ? format : string.Format(format, args);
    }

    public override string ToString() { return Message; }
  }
}
