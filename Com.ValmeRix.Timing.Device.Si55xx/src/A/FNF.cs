/*
 * Declares the internal static class FNF in namespace A. It holds a set of string fields, all set
 * to string.Empty when the class is first used, and ZZ, which returns string.Empty. The fields are
 * static readonly, so every reader gets the same value and none can reassign it.
 */
namespace A
{
	/// <summary>
	/// Blank placeholder for this part's hidden string table: every entry, and every named
	/// string, reads as empty.
	/// </summary>
	internal static class FNF
	{
		internal static readonly string _2016_08_29 = string.Empty;
		internal static readonly string _2017_08_15_1554 = string.Empty;
		internal static readonly string _2017_08_21_1222 = string.Empty;
		internal static readonly string _2017_08_21_1227 = string.Empty;
		internal static readonly string _2017_08_28_1621 = string.Empty;
		internal static readonly string _2017_09_12_1231 = string.Empty;
		internal static readonly string _2017_09_12_1245 = string.Empty;
		internal static readonly string _2017_09_12_1246 = string.Empty;
		internal static readonly string _2017_09_12_1247 = string.Empty;
		internal static readonly string _2017_09_12_1343 = string.Empty;
		internal static readonly string _2017_09_12_1400 = string.Empty;
		internal static readonly string _2017_09_12_1404 = string.Empty;
		internal static readonly string _2017_09_12_1404b = string.Empty;
		internal static readonly string _2017_09_12_1408 = string.Empty;
		internal static readonly string _2018_07_23_1338 = string.Empty;
		internal static readonly string _2018_08_20_1024 = string.Empty;
		internal static readonly string _2018_08_20_1024b = string.Empty;
		internal static readonly string _2018_09_06_1342 = string.Empty;
		internal static readonly string _2018_10_17_1614 = string.Empty;
		internal static readonly string _2019_04_10_1010 = string.Empty;
		internal static readonly string _2019_04_17_1331 = string.Empty;
		internal static readonly string _2019_04_17_1333 = string.Empty;
		internal static readonly string _2019_04_17_1335 = string.Empty;

		/// <summary>
		/// offset is never read, so any int, negative or large, gives the same result and cannot
		/// throw.
		/// </summary>
		internal static string ZZ(int offset)
		{
			return string.Empty;
		}
	}
}
