namespace A
{
	/// <summary>
	/// The device UI's hidden string table. The table itself is not part of the source: it ships as a blank
	/// placeholder, so every entry reads as an empty string, by number or by its encoded key.
	/// </summary>
	internal static class JEK
	{
		public static string ZZ(int id)
		{
			return string.Empty;
		}

		public static string BHJ(string a, string b, string c, string d, byte[] data)
		{
			return string.Empty;
		}
	}
}
