namespace Com.ValmeRix.Timing.Device.Si52200.Misc
{
	public static partial class Si52200RegmapDataConverter
	{
		/// <summary>
		/// Marks a read-only setting's name while the CSV is parsed; it is taken off again before
		/// the settings are written, so it only has to be text no register name holds.
		/// </summary>
		private const string Read_Only_Suffix = "~RO~";
	}
}
