namespace Com.ValmeRix.Timing.Device.Si535x.Data
{
	/// <summary>
	/// The keys of the design's miscellaneous settings (Si535xMiscConfig) under the names the
	/// clock configuration view compares property changes with.
	/// </summary>
	public static class Si535xDesignMisc
	{
		public static string FSEL0_ASSERTED_KEY { get { return Si535xMiscConfig.FSEL0_Asserted_Key; } }
		public static string FSEL1_ASSERTED_KEY { get { return Si535xMiscConfig.FSEL1_Asserted_Key; } }
		/// <summary>The optional frequency-select setting: no Si535x setting carries it, so no change names it.</summary>
		public static readonly string FSELX_OPTIONAL_KEY = "FSELX_Optional";
	}
}
