using System.Diagnostics;

namespace A
{
	public static partial class IBL
	{
		/// <summary>Starts a program or opens a file with its program (the app's tools menu runs the Lab API installer).</summary>
		public static void UZ(string path)
		{
			Process.Start(path);
		}
	}
}
