namespace A
{
	using System;
	using System.Diagnostics;

	/// <summary>The program's main window, as Windows knows it.</summary>
	public static class ARL
	{
		/// <summary>The handle of this process's main window (zero when it has none).</summary>
		public static IntPtr WZ()
		{
			return Process.GetCurrentProcess().MainWindowHandle;
		}
	}
}
