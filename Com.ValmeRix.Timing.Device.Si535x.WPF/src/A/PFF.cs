namespace A
{
	/// <summary>
	/// Blank placeholder for this part's hidden string table: every entry reads as empty.
	/// </summary>
	internal static class PFF
	{
		internal static string ZZ(int offset)
		{
			return string.Empty;
		}

		// the name the write wizard's file reads it by (StringTable.Get)
		internal static string Get(int offset)
		{
			return ZZ(offset);
		}
	}
}
