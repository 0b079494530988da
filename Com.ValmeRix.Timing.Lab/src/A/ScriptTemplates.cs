namespace A
{
	/// <summary>
	/// The placeholders of the script template.
	/// </summary>
	public static class Wordy
	{
		public const string GS = "$IMPORTS$";
		public const string QDK = "$TYPE$";
		public const string BDK = "$CODE$";
	}

	/// <summary>
	/// The Visual Basic program a lab script runs in: its imports, a module named after the script
	/// type, and the script's code as the body of Main.
	/// </summary>
	public static class GHK
	{
		public const string VB_Template =
			"Imports System\n" +
			"Imports System.Collections.Generic\n" +
			Wordy.GS + "\n" +
			"Public Module " + Wordy.QDK + "\n" +
			"    Public Sub Main()\n" +
			Wordy.BDK + "\n" +
			"    End Sub\n" +
			"End Module\n";
	}

	/// <summary>
	/// The Lab API as its dialogs name it.
	/// </summary>
	public static class EMK
	{
		public const string BZ = "Timing Lab";

		/// <summary>
		/// The path of the Lab API installer of a version, as the app's tools menu runs it. Where the
		/// installer lies is not stated: none is named, and the menu reports that the version has none.
		/// </summary>
		public static string UZ(System.Version version)
		{
			return "";
		}
	}
}

namespace Com.ValmeRix.Timing.Misc
{
	/// <summary>
	/// Assembly names for compiling lab scripts: CHK is left out of the host's references, HZ is
	/// added to them.
	/// </summary>
	public static class DHK
	{
		public const string CHK = "PresentationFramework";
		public const string HZ = "TimingLab";
	}
}
