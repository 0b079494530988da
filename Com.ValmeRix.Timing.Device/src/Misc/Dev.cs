namespace Com.ValmeRix.Timing.Device
{
	/// <summary>
	/// What the devices of this library support: the PLLs ramp on exit from holdover (the design
	/// offers that ramp), so its enable is not fixed.
	/// </summary>
	public static class Dev
	{
		public static bool Has_Exit_Holdover { get { return true; } }
	}
}
