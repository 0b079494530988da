namespace A
{
	/// <summary>
	/// Blank placeholder for this part's hidden string table: every entry, and every named
	/// string, reads as empty.
	/// </summary>
	internal static class FNF
	{
		internal static readonly string _2017_08_15_1554 = string.Empty;
		internal static readonly string _2018_08_20_1024 = string.Empty;
		internal static readonly string _2018_08_20_1024b = string.Empty;
		internal static readonly string _2018_09_06_1342 = string.Empty;

		internal static string ZZ(int offset)
		{
			return string.Empty;
		}
	}
}
