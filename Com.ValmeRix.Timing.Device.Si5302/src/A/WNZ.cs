namespace A
{
	/// <summary>
	/// Blank placeholder for this part's hidden string table: every entry reads as empty.
	/// </summary>
	internal static class WNZ
	{
		internal static string ZZ(int offset)
		{
			return string.Empty;
		}
	}
}
