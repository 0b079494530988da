namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
{
	/// <summary>
	/// Blank placeholder for the hidden string table of the legacy frequency-plan loader (its data
	/// table's field names): every entry reads as empty.
	/// </summary>
	internal static class XZBMBA
	{
		internal static string ZN(int offset)
		{
			return string.Empty;
		}
	}
}
