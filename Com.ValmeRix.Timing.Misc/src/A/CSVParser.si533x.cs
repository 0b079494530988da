using System.Collections.Generic;
using System.IO;

namespace A
{
	/// <summary>Comma-separated text read line by line into fields (TextFunctions.ParseCsv).</summary>
	public static class CSVParser
	{
		public static IEnumerable<List<string>> AllLines(TextReader reader)
		{
			return TextFunctions.ParseCsv(reader);
		}
	}
}
