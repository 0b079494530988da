using System;
using System.Globalization;

namespace Free.Misc
{
	/// <summary>Number conversions under the short names the importers call.</summary>
	public static class Conversion
	{
		/// <summary>A byte written as "0x.." (hexadecimal) or as a decimal number.</summary>
		public static byte MA(string text)
		{
			string value = text.Trim();
			if (value.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
				return byte.Parse(value.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			return byte.Parse(value, CultureInfo.InvariantCulture);
		}
	}
}
