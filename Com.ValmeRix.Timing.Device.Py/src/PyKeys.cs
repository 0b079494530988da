namespace Com.ValmeRix.Timing.Device.Py
{
	/// <summary>
	/// Pieces of the planner's names of its internal variables (a PLL's ramp settings: Internal +
	/// PLL + "_" + ramp + suffix). The prefix of the internal variables is not stated in this code
	/// and reads as empty; the suffixes are their own names.
	/// </summary>
	public static class PyKeys
	{
		public static readonly string Internal = string.Empty;
		public static readonly string _disable = "_disable";
		public static readonly string _ppm_per_s = "_ppm_per_s";
	}
}
