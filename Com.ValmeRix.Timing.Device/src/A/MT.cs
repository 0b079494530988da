namespace A
{
	/// <summary>
	/// WZ hands a decoded text on as it is, where the code names it (a parameter name of an
	/// argument exception, a template's resource text).
	/// </summary>
	public static class MT
	{
		public static string WZ(string text)
		{
			return text;
		}
	}
}
