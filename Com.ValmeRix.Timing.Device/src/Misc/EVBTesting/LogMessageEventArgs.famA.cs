using System;
using Com.ValmeRix.Timing.Logging;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Misc.EVBTesting
{
	/// <summary>
	/// A line that the EVB tests log (their LogMessage event): a log entry of the given level, the message
	/// formatted once, at construction, as PromptMessageEventArgs does.
	/// </summary>
	public class LogMessageEventArgs : LogEntry
	{
		public LogMessageEventArgs(LogLevel level, string format, params object[] args)
		{
			this.Timestamp = DateTime.Now;
			this.Level = level;
			this.Message = args == null || args.Length == 0 ? format : StringFormat.Invariant(format, args);
		}
	}
}
