using System;
using Com.ValmeRix.Timing.Misc;

namespace A
{
	/// <summary>
	/// The frequency planner's texts and trace: TX gives the text as written (the number names it
	/// in the translation table, which ships no other language), TR traces, TE and TE_Exception
	/// log errors.
	/// </summary>
	public static class L
	{
		public static string TX(int id, string text)
		{
			return text;
		}

		public static void TR(int id, string format, params object[] args)
		{
			Log.Debug(format, args);
		}

		public static void TE(int id, string format, params object[] args)
		{
			Log.Error(format, args);
		}

		public static void TE_Exception(Exception ex, string message)
		{
			Log.Error(ex, "{0}", message);
		}
	}
}
