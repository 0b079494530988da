namespace AntiDebugging
{
	/// <summary>
	/// Writes the part's debug messages to the attached trace listeners.
	/// </summary>
	internal static class DebugLog
	{
		internal static void BZ(string format, params object[] args)
		{
			System.Diagnostics.Trace.WriteLine((args == null || args.Length == 0) ? format : string.Format(format, args));
		}
	}
}
