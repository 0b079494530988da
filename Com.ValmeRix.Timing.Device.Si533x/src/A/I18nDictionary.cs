namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan
{
	/// <summary>
	/// Blank placeholder for the part's localised string table (the output dividers' base names):
	/// every entry reads as empty.
	/// </summary>
	internal static class I18nDictionary
	{
		internal static string SION { get { return string.Empty; } }
		internal static string SIND { get { return string.Empty; } }
	}
}
