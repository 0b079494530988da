namespace Com.ValmeRix.Timing.WPF.Misc
{
	/// <summary>The application's optional modes.</summary>
	public enum AppModeID
	{
		Advanced,
	}

	/// <summary>
	/// Whether a mode of the application is on: the advanced mode goes with the factory features (A.ZRL), so it
	/// stays off while they are locked.
	/// </summary>
	public static class AppMode
	{
		public static bool Is_Enabled(AppModeID mode)
		{
			return A.ZRL.CZ(A.WXK.Unlocked);
		}
	}
}
