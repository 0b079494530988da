namespace A
{
	/// <summary>
	/// SiMock1's name for the plan printout's line breaking at a column (StringParser.Indent).
	/// </summary>
	internal static class CYL
	{
		internal static string KZ(string text, int column)
		{
			return Com.ValmeRix.Timing.Device.SiMock2.Parser.StringParser.Indent(text, column);
		}
	}
}
