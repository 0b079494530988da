namespace A
{
	/// <summary>
	/// The framework's hidden string table. The table itself is not part of the source: it ships as a blank
	/// placeholder, so every entry reads as an empty string.
	/// </summary>
	public static class HJL
	{
		public static string ZZ(int id)
		{
			return string.Empty;
		}
	}
}
