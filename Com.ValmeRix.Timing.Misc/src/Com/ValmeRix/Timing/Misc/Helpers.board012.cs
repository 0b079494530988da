using System;

namespace Com.ValmeRix.Timing.Misc
{
	/// <summary>
	/// An error in what the user asked for (an unknown voltage, a part that is not ready), with a
	/// formatted message.
	/// </summary>
	[Serializable]
	public class UserException : FormattedException
	{
		public UserException(string message) : base(message) { }
		public UserException(string format, params object[] args) : base(format, args) { }
	}

	/// <summary>
	/// Formatted lines to the console.
	/// </summary>
	public static class FConsole
	{
		public static void WriteLine(string format, params object[] args)
		{
			Console.WriteLine(format, args);
		}
	}

	public static class StringFormatExtensions
	{
		/// <summary>
		/// string.Format with this string as the format.
		/// </summary>
		public static string Format(this string format, params object[] args)
		{
			return string.Format(format, args);
		}
	}
}
