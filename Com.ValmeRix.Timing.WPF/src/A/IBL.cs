using System;
using System.Diagnostics;
using Com.ValmeRix.Timing.Core;

namespace A
{
	/// <summary>
	/// This assembly's own short-named helpers. Core has a class of the same name whose members mean
	/// other things (there DA is "values differ" and CL "is an enum"); these are private to 006.
	/// </summary>
	internal static class IBL
	{
		/// <summary>Whether the two values are equal (both null counts as equal).</summary>
		public static bool DA(object first, object second) { return GeneralUtils.AreEqual(first, second); }

		/// <summary>Whether the type is a Nullable&lt;T&gt;.</summary>
		public static bool CL(Type type) { return Nullable.GetUnderlyingType(type) != null; }

		/// <summary>A version as shown to the user ("" for none).</summary>
		public static string AF(Version version) { return version == null ? "" : version.ToString(); }

		/// <summary>Opens the url in the browser; false when that fails (the caller tells the user).</summary>
		public static bool CZ(string url)
		{
			try
			{
				Process.Start(url);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>Opens a file or folder with the shell (runs a downloaded installer).</summary>
		public static void IZ(string path) { Process.Start(path); }
	}
}
