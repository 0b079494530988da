using System;
using Com.ValmeRix.Timing.Logging;

namespace Com.ValmeRix.Timing.ClockBuilderApp.EngineeringGUI
{
	/// <summary>
	/// The EVB GUI's trace: LOG_TEXT writes a line to the app's log, LOG_EXCEPTION an error whose
	/// text takes the exception's message.
	/// </summary>
	public static class Debug
	{
		public static void LOG_TEXT(string format, params object[] args)
		{
			SimpleFileLog.Write(LogLevel.Debug, args == null || args.Length == 0 ? format : string.Format(format, args));
		}

		public static void LOG_EXCEPTION(Exception ex, string format)
		{
			SimpleFileLog.Write(LogLevel.Error, string.Format(format, ex.Message));
		}
	}
}
