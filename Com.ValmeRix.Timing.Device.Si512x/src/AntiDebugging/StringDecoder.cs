namespace AntiDebugging
{
	/// <summary>
	/// The part's hidden string table, addressed by offset. It ships as a blank placeholder: every
	/// entry is empty.
	/// </summary>
	internal static class StringDecoder
	{
		internal static string GetString(int offset)
		{
			return string.Empty;
		}
	}
}
