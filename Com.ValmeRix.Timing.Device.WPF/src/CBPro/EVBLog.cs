using System;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.WPF.CBPro
{
	/// <summary>The part wizard engine's log of EVB and plan work (to the program log).</summary>
	public static class EVBLog
	{
		/// <summary>Logs an error with its exception.</summary>
		public static void More(Exception ex, string message)
		{
			Log.Error(ex, "{0}", message);
		}

		/// <summary>Logs a progress line.</summary>
		public static void Console(string format, params object[] args)
		{
			Log.Info(format, args);
		}
	}

	/// <summary>The text of an exception as a plan's error shows it.</summary>
	public static class EVBException
	{
		public static string Stringify(Exception ex)
		{
			return BravorioUtils.Exception_Messages(ex);
		}
	}
}
