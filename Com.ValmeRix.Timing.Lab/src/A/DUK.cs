namespace A
{
	/// <summary>
	/// The lab helpers' hidden string table, shipped blank: every entry is empty.
	/// </summary>
	internal static class DUK
	{
		internal static string ZZ(int offset)
		{
			return string.Empty;
		}
	}
}
