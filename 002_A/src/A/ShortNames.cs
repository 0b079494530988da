using System;
using System.Collections;
using System.Collections.Generic;
using Com.ValmeRix.Timing.Misc;

namespace A
{
	/// <summary>
	/// TextFunctions under the short name and member names that the base library's files call.
	/// </summary>
	public static class GZ
	{
		public static string J(string format, params object[] args) { return TextFunctions.Format(format, args); }
		public static string MX(double amount, string unit, bool showAmount) { return TextFunctions.Pluralize(amount, unit, showAmount); }
		public static string MX(double amount, string unit) { return TextFunctions.Pluralize(amount, unit); }
		public static void HX(ref string text, string pattern, string replacement) { TextFunctions.RegexReplace(ref text, pattern, replacement); }
		public static string I(string text, int count) { return TextFunctions.Repeat(text, count); }
		public static string GM(long bytes, int decimals) { return TextFunctions.FormatBytes(bytes, decimals); }
		public static char AX(string hex) { return TextFunctions.HexToChar(hex); }
	}

	/// <summary>
	/// Equality helper: the same object is equal, a null or an object of another type is not,
	/// else same decides.
	/// </summary>
	public static class KM
	{
		public static bool Q<T>(T self, object other, Func<T, T, bool> same) where T : class
		{
			if (ReferenceEquals(self, other))
				return true;
			if (other == null || other.GetType() != self.GetType())
				return false;
			return same(self, (T)other);
		}
	}
}

namespace A
{
	/// <summary>RandomEx under the name TextFunctions uses for its generator.</summary>
	public class IH : RandomEx
	{
	}
}

namespace A
{
	/// <summary>BasicTypeEx under the short names its callers use.</summary>
	public static partial class OA
	{
		public static string U(params byte[] bytes) { return BasicTypeEx.ToHexString(bytes); }
		public static string U(HexFormat format, params byte[] bytes) { return BasicTypeEx.ToHexString(format, bytes); }
		public static ulong PM(byte[] data, int end, int start) { return BasicTypeEx.ReadBits(data, end, start); }
		public static void IM(byte[] data, int end, int start, ulong value) { BasicTypeEx.WriteField(data, end, start, value); }
		public static byte[] TM(string hex, bool returnEmptyOnEmptyValue, bool tagReturnOnAnyError) { return BasicTypeEx.HexStringToBytes(hex, returnEmptyOnEmptyValue, tagReturnOnAnyError); }
		public static ulong MX(params byte[] bytes) { return BasicTypeEx.ToUInt64(bytes); }
		public static ulong W(int bits) { return BasicTypeEx.MaxUnsigned(bits); }
		public static string U(params byte?[] bytes) { return BasicTypeEx.ToHexString(bytes); }
		public static long XX(string number) { return (long)BasicTypeEx.ParseUInt64(number); }
	}

	/// <summary>CsvWriter.PackLine under the name TextFunctions calls.</summary>
	public static class AI
	{
		public static string Q(char separator, IList values) { return CsvWriter.PackLine(separator, values); }
	}

	/// <summary>CsvReader.ParseLine under the name its callers use.</summary>
	public static class EI
	{
		public static string[] L(char separator, string line) { return CsvReader.ParseLine(separator, line); }
	}

	/// <summary>
	/// A StringList under the short names of the base library: K joins, JX adds a formatted line.
	/// </summary>
	public class UZ : Com.ValmeRix.Timing.Misc.StringList
	{
		public UZ() { }
		public UZ(IEnumerable<string> items) : base(items) { }
		public UZ(IEnumerable<object> items) : base(System.Linq.Enumerable.Select(items, o => o == null ? "" : o.ToString())) { }

		public string K(string separator) { return Join(separator); }

		/// <summary>Joins with separator, but with finalSeparator before the last item.</summary>
		public string K(string separator, string finalSeparator)
		{
			if (Count < 2)
				return Join(separator);
			return string.Join(separator, GetRange(0, Count - 1)) + finalSeparator + this[Count - 1];
		}

		public void JX(string format, params object[] args) { AddFormat(format, args); }
		public void J(string format, params object[] args) { AddFormat(format, args); }
		public int Length { get { return Count; } }
	}

	/// <summary>Enumerable helpers under their short names.</summary>
	public static class YV
	{
		public static string J(IEnumerable items, string separator)
		{
			return string.Join(separator, System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<object>(items), o => o == null ? "" : o.ToString()));
		}

		public static IList O(IEnumerable items) { return items as IList ?? new ArrayList(System.Linq.Enumerable.ToList(System.Linq.Enumerable.Cast<object>(items))); }

		public static IEnumerable<T> XX<T, TKey>(IEnumerable<T> items, Func<T, TKey> key) { return System.Linq.Enumerable.OrderBy(items, key); }

		/// <summary>Index of the first item that matches, or -1.</summary>
		public static int E<T>(IEnumerable<T> items, Func<T, bool> match)
		{
			int i = 0;
			foreach (T item in items)
			{
				if (match(item))
					return i;
				i++;
			}
			return -1;
		}

		public static int U<T>(T[] items, T item) { return Array.IndexOf(items, item); }

		/// <summary>True for the primitive number, bool and char types and decimal.</summary>
		public static bool K(Type type) { return type.IsPrimitive || type == typeof(decimal); }
	}

	/// <summary>Items as strings.</summary>
	public static class EE
	{
		public static string[] E(IEnumerable items)
		{
			return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<object>(items), o => o == null ? null : o.ToString()));
		}

		public static string[] E(params object[] items) { return E((IEnumerable)items); }
	}

	public static partial class QB
	{
		/// <summary>Rounds to the given number of decimal places.</summary>
		public static double CH(double value, int digits) { return Math.Round(value, digits); }
		public static double CH(double value) { return Math.Round(value); }
	}
}

namespace A
{
	/// <summary>QueryUri.ParseQuery under the name TextFunctions' QueryString calls.</summary>
	public static class LA
	{
		public static Hashtable F(string query, bool lowerCaseKeys, bool extractFromUrl) { return QueryUri.ParseQuery(query, lowerCaseKeys, extractFromUrl); }
	}
}

namespace A
{
	/// <summary>
	/// Finds a bit of a little-endian buffer: E is the byte index and H the bit within that byte.
	/// </summary>
	public class TA
	{
		public readonly int E;
		public readonly int H;

		public TA(int length, int bitoffset)
		{
			if (bitoffset < 0 || bitoffset / 8 >= length)
				throw new ArgumentOutOfRangeException("bitoffset", bitoffset, "bit offset outside the buffer");
			E = bitoffset / 8;
			H = bitoffset % 8;
		}
	}

	/// <summary>Array helpers under their short names.</summary>
	public static class VT
	{
		/// <summary>A reversed copy.</summary>
		public static T[] U<T>(IEnumerable<T> items)
		{
			T[] copy = System.Linq.Enumerable.ToArray(items);
			Array.Reverse(copy);
			return copy;
		}
	}

	public static partial class QB
	{
		public static void TA(string text, string path) { System.IO.File.WriteAllText(path, text); }
		public static T XH<T>(bool ignoreCase, string text) where T : struct { return Util.Parse<T>(ignoreCase, text); }
		public static string YX(Exception ex) { return Com.ValmeRix.Timing.Core.Misc.Utils.Get_Inner_Exceptions_Messages(ex); }
	}

	public static partial class OA
	{
		public static byte[] LX(ushort value) { return BasicTypeEx.UInt16ToBytes(value); }
	}

	/// <summary>FileX under the short name its callers use.</summary>
	public static class DT
	{
		public static void J(string path) { FileX.Delete_File(path, false); }
		public static void J(string path, bool quiet) { FileX.Delete_File(path, quiet); }
	}

	/// <summary>File helpers of Binary_File.</summary>
	public static class FileX
	{
		/// <summary>
		/// Deletes the file if it exists; quiet also passes over an empty name and a file that
		/// cannot be deleted.
		/// </summary>
		public static void Delete_File(string path, bool quiet)
		{
			if (quiet)
			{
				if (string.IsNullOrEmpty(path))
					return;
				try { System.IO.File.Delete(path); } catch (Exception) { }
			}
			else
				System.IO.File.Delete(path);
		}
	}

	/// <summary>Parsing helpers of Binary_File.</summary>
	public static class Util
	{
		/// <summary>The enum member named text; ignoreCase false matches the letter case too.</summary>
		public static T Parse<T>(bool ignoreCase, string text) where T : struct
		{
			return (T)Enum.Parse(typeof(T), text, ignoreCase);
		}
	}
}

namespace A
{
	/// <summary>A register address and its byte under the name Binary_File uses.</summary>
	public class Addr_Data : RegisterData
	{
		public Addr_Data() { }
		public Addr_Data(uint address, byte value) : base(address, value) { }
	}
}
