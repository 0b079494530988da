namespace Com.ValmeRix.Timing.Device.Common1.IO
{
	/// <summary>
	/// Blank placeholder for the hidden strings of the V4 DUT board table (CommonEEVB1.DUT_Boards_V4:
	/// package and board names): every entry reads as empty.
	/// </summary>
	internal static class RS
	{
		internal static readonly string WK4 = string.Empty;
		internal static readonly string W2 = string.Empty;
		internal static readonly string Wx4_WK4_V4_WDA = string.Empty;
		internal static readonly string Wx4_W2_V4_WDK = string.Empty;
	}
}
