namespace A
{
	/// <summary>
	/// Blank placeholder for the hidden string table: every entry reads as empty.
	/// </summary>
	internal static class GQ
	{
		internal static string ZZ(int offset)
		{
			return string.Empty;
		}
	}
}
