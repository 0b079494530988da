namespace Com.ValmeRix.Timing.WPF.Misc
{
	/// <summary>
	/// Application-wide view switches. AppearanceLimit shows the views' advanced panels whatever the design: it
	/// goes with the advanced mode (the factory features, A.ZRL), so it stays off while they are locked.
	/// </summary>
	public static class WPFGlobal
	{
		public static bool AppearanceLimit => AppMode.Is_Enabled(AppModeID.Advanced);
	}
}
