using System;
using System.Globalization;

namespace Com.ValmeRix.Timing.SiUtilities.Loaders
{
	/// <summary>
	/// Numbers as the loaders write them: invariant culture, up to 6 significant digits, with an
	/// exponent for very small or large values (2.5e-10 s prints as 2.5E-10).
	/// </summary>
	public static class LoadersToDouble
	{
		public static string ToString_Number(double value)
		{
			return value.ToString("G6", CultureInfo.InvariantCulture);
		}
	}
}
