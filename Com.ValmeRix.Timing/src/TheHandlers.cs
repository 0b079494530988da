using System;

namespace Com.ValmeRix.Timing
{
	/// <summary>The exception handler the EVB tool windows report a caught error to: it is logged as an error.</summary>
	public static class TheExceptionHandler
	{
		public static void Handle_Exception(Exception ex, string message)
		{
			A.EPK.DZ(ex, "{0}", message);
		}
	}

	/// <summary>Text of values as the EVB tool windows show them.</summary>
	public static class TheStringUtils
	{
		/// <summary>The messages of the exception and its inner ones.</summary>
		public static string ToString(Exception ex)
		{
			return A.GeneralUtils.GetExceptionMessages(ex);
		}
	}
}
