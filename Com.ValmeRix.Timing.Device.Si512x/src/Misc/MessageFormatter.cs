using System.Globalization;

namespace Com.ValmeRix.Timing.Device.Si512x.Misc
{
	/// <summary>
	/// Message text of the Si512x design, planner and exports: a format and its arguments.
	/// </summary>
	internal static class MessageFormatter
	{
		public static string Format(string format, params object[] args)
		{
			return args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args);
		}
	}
}
