using System;
using System.Diagnostics;

namespace Com.ValmeRix.Timing.USBXp
{
	/// <summary>Event data that carries a human-readable message.</summary>
	public class SiMessageEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	/// <summary>Result of a request that either succeeded or failed with an exception.</summary>
	public interface SiSuccessResult
	{
		bool Is_Success { get; }
		Exception Exception { get; }
	}

	/// <summary>Reports exceptions the USB layer catches and does not rethrow.</summary>
	public static class Programmer
	{
		public static void Report_Exception(string fmt, params object[] args) => Trace.WriteLine(string.Format(fmt, args), "USBXp exception");
	}
}
