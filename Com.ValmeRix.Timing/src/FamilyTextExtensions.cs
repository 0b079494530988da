using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Com.ValmeRix.Timing
{
	/// <summary>
	/// String and text-reader helpers under the names the Si5332 and Si535x device code calls them by.
	/// </summary>
	public static class FamilyTextExtensions
	{
		/// <summary>The format filled in with the arguments (invariant culture), as StringFormat.Invariant.</summary>
		public static string Frmt(this string format, params object[] args) { return StringFormat.Invariant(format, args); }
		public static string With(this string format, params object[] args) { return StringFormat.Invariant(format, args); }

		/// <summary>An enum value's short label (its first value label, A.DFL), else its name.</summary>
		public static string ToAbbrvString(this System.Enum value) { return A.ReflectionHelper.ValueLabel1(value) ?? value.ToString(); }

		/// <summary>The value stored under the key, or null when there is none.</summary>
		public static TValue Get_Nullable<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key) where TValue : class
		{
			TValue value;
			return dictionary.TryGetValue(key, out value) ? value : null;
		}

		/// <summary>The rest of the text, one list of comma-separated fields a line (quotes as the base library's CSV reader reads them).</summary>
		public static IEnumerable<List<string>> ReadRows(this TextReader reader)
		{
			string line;
			while ((line = reader.ReadLine()) != null)
				yield return A.CsvReader.ParseLine(',', line).ToList();
		}
	}
}
