using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Com.ValmeRix.Timing.Misc;

namespace A
{
	/// <summary>GeneralUtils under the short names the base library's files call.</summary>
	public static partial class IBL
	{
		/// <summary>The Si5332 family's name for GeneralUtils.Repo_Top_Dir.</summary>
		public static string Repo_Top_Dir { get { return GeneralUtils.Repo_Top_Dir; } }
		/// <summary>The text of an embedded resource, by name (the Si5332 LOL patch frames).</summary>
		public static string XL(string name) { return GeneralUtils.ReadResourceText(name); }
		public static bool PL(Type type, Type target) { return GeneralUtils.IsAssignableTo(type, target); }
		public static bool CL(Type type) { return type.IsEnum; }
		/// <summary>True when the two values differ.</summary>
		public static bool DA(object first, object second) { return !GeneralUtils.AreEqual(first, second); }
		public static AppDomain XF(string friendlyName) { return GeneralUtils.FindAppDomain(friendlyName); }
		public static Assembly FA() { return GeneralUtils.GetCallerAssembly(); }
		public static string XZ(Exception exception) { return GeneralUtils.GetExceptionMessages(exception); }
		public static string WA(Exception exception) { return GeneralUtils.GetExceptionDetails(exception); }
		public static string ZF(Version version) { return GeneralUtils.TrimVersion(version); }
		public static string FF(Version version, DateTime? date) { return GeneralUtils.FormatVersionInfo(version, date); }
		public static string KK(Assembly assembly, string resourceName, string fileName) { return GeneralUtils.ExtractResourceIfNewer(assembly, resourceName, fileName); }
		public static string HZ(params string[] arguments) { return GeneralUtils.QuoteArguments(arguments); }
		public static bool? CA(string text) { return GeneralUtils.ParseBoolean(text); }
		public static double? PA(string text) { return GeneralUtils.ParseDouble(text); }
		public static string VK(bool value) { return GeneralUtils.FormatYesNo(value); }
		public static IEnumerable<T> WF<T>() where T : struct { return GeneralUtils.GetEnumValues<T>(); }
		public static IEnumerable<VPK> YK(int start, int end, int chunkSize) { return GeneralUtils.SplitIntoChunks(start, end, chunkSize); }
		public static bool PZ() { return GeneralUtils.IsDebuggerAttached(); }
	}

	/// <summary>ReflectionHelper under the short names its callers use.</summary>
	public static class HRL
	{
		public static MemberInfo SZ(object instance, string name) { return ReflectionHelper.FindMember(instance, name); }
		public static Type HZ(object instance, string name) { return ReflectionHelper.MemberValueType(instance, name); }
		public static void XZ(object instance, string name, object value) { ReflectionHelper.SetMemberValue(instance, name, value); }
		public static object VZ(object instance, string name) { return ReflectionHelper.GetValue(instance, name); }
		public static T VZ<T>(object instance, string name) { return ReflectionHelper.GetValue<T>(instance, name); }
		/// <summary>The HResult of an exception (the member named, or HResult when no name is given).</summary>
		public static int VZ(Exception exception, string name)
		{
			if (string.IsNullOrEmpty(name))
				return exception.HResult;
			return ReflectionHelper.GetValue<int>(exception, name);
		}
		public static IEnumerable<MemberInfo> AZ(object instance, Type type) { return ReflectionHelper.DelegateMembers(instance, type); }
		public static object IA(Delegate handler) { return ReflectionHelper.ClosureTarget(handler); }
		public static bool MZ(Type type, Type attributeType) { return ReflectionHelper.HasAttribute(type, attributeType); }
		public static bool CZ(Type type) { return ReflectionHelper.HasFlags(type); }
		/// <summary>Where the caller of the caller stands (type, method).</summary>
		public static string WZ() { return GeneralUtils.GetCallerLocation(); }
		/// <summary>The label of an enum value (its first value label), as the Si55xx part writes it.</summary>
		public static string OA(object value) { return ReflectionHelper.ValueLabel1(value); }
		public static string GA(object value) { return ReflectionHelper.ValueLabel1(value); }
	}

	public static partial class ZG
	{
		public static Type HX(object instance, string name) { return ReflectionHelper.MemberValueType(instance, name); }
		public static void UX(object instance, string name, object value) { ReflectionHelper.SetMemberValue(instance, name, value); }
		public static T LX<T>(object instance, string name) { return ReflectionHelper.GetValue<T>(instance, name); }
	}

	public static partial class QB
	{
		public static string Repo_Top_Dir { get { return GeneralUtils.Repo_Top_Dir; } }
		/// <summary>True when the two values differ.</summary>
		public static bool WX(object first, object second) { return !GeneralUtils.AreEqual(first, second); }
		public static bool KH(string text) { return GeneralUtils.IsTrueText(text); }
		public static AppDomain AE(string friendlyName) { return GeneralUtils.FindAppDomain(friendlyName); }
		public static Assembly CX() { return GeneralUtils.GetCallerAssembly(); }
	}

	/// <summary>BasicTypeEx under the short names of the base library's files.</summary>
	public static partial class VXK
	{
		public static byte[] FF(string hex, bool returnEmptyOnEmptyValue, bool tagReturnOnAnyError) { return BasicTypeEx.HexStringToBytes(hex, returnEmptyOnEmptyValue, tagReturnOnAnyError); }
		public static ulong JZ(params byte[] bytes) { return BasicTypeEx.ToUInt64(bytes); }
		public static string KZ(params byte[] bytes) { return BasicTypeEx.ToHexString(bytes); }
		public static string KZ(HexFormat format, params byte[] bytes) { return BasicTypeEx.ToHexString(format, bytes); }
		public static string KZ(IList<byte> bytes) { return KZ(bytes.ToArray()); }
		public static byte[] XZ(int length, ulong value) { return BasicTypeEx.ToSizedBytes(length, value); }
		public static byte[] AA(ulong value) { return BasicTypeEx.UInt64ToBytes(value); }
		public static bool WZ(object value, object bits) { return BasicTypeEx.HasBits(value, bits); }
		public static ulong ZF(string number) { return BasicTypeEx.ParseUInt64(number); }
		public static bool TA(uint value, int offset) { return BasicTypeEx.IsBitSet(value, offset); }
		public static byte[] VZ(ushort value) { return BasicTypeEx.UInt16ToBytes(value); }
		public static byte IA(int index) { return BasicTypeEx.BitMask8(index); }
		public static byte[] PZ(short value) { return BasicTypeEx.Int16ToBytes(value); }
		public static short CZ(byte[] bytes) { return BasicTypeEx.ToInt16(bytes); }
		public static ulong DZ(int num_bits) { return BasicTypeEx.MaxUnsigned(num_bits); }
		public static int JA(long mask) { return BasicTypeEx.CountSetBits((ulong)mask); }
		// The Si5332 NVM file's names.
		public static byte[] ZA(uint value) { return BasicTypeEx.UInt32ToBytes(value); }
		public static byte[] NZ(int value) { return BasicTypeEx.Int32ToBytes(value); }
		public static byte[] KA(float value) { return BasicTypeEx.SingleToBytes(value); }
		public static int LA(byte[] bytes) { return BasicTypeEx.ToUInt16(bytes); }
		public static byte WF(string hex) { return Convert.ToByte(hex, 16); }
		/// <summary>The byte with the bits given set in its upper three bits (the PROG2 page marker).</summary>
		public static byte HA(int bits, byte value) { return (byte)(value | (bits << 5)); }
		/// <summary>The enum value with the given bits set (the Si535x output feature editor's).</summary>
		public static T ZZ<T>(T value, T bits) where T : struct, Enum { return ((Enum)(object)value).SetBits(bits, true); }
		/// <summary>Sets bit index of the byte to the check box's state (unchecked or unknown clears it); the Si5332 I2C address control's name.</summary>
		public static void UA(int index, ref byte value, bool? bit_value) { Com.ValmeRix.Timing.Misc.BitUtils.Set_Bit((byte)index, ref value, bit_value == true); }
	}

	/// <summary>
	/// File and stream helpers: GZ deletes a file, RZ makes a folder, XZ and VZ read a stream as
	/// text or bytes, MZ writes a stream to a file, PZ copies a file's text to a writer. Where a
	/// flag is given, true closes the stream read (XZ, VZ), ignores a failure to delete (GZ),
	/// appends (MZ) or flushes the writer (PZ).
	/// </summary>
	public static class FileAndStreamHelpers
	{
		public static void GZ(string path) { GZ(path, false); }

		public static void GZ(string path, bool ignoreErrors)
		{
			try
			{
				if (File.Exists(path))
					File.Delete(path);
			}
			catch (IOException)
			{
				if (!ignoreErrors) throw;
			}
			catch (UnauthorizedAccessException)
			{
				if (!ignoreErrors) throw;
			}
		}

		public static void RZ(string folder)
		{
			if (!Directory.Exists(folder))
				Directory.CreateDirectory(folder);
		}

		public static string XZ(Stream stream, bool close) { return XZ(stream, Encoding.UTF8, close); }

		public static string XZ(Stream stream, Encoding encoding, bool close)
		{
			var reader = new StreamReader(stream, encoding);
			string text = reader.ReadToEnd();
			if (close)
				reader.Dispose();
			return text;
		}

		public static byte[] VZ(Stream stream, bool close)
		{
			var memory = new MemoryStream();
			stream.CopyTo(memory);
			if (close)
				stream.Dispose();
			return memory.ToArray();
		}

		public static void MZ(Stream stream, string path, bool append)
		{
			using (var file = new FileStream(path, append ? FileMode.Append : FileMode.Create, FileAccess.Write))
				stream.CopyTo(file);
		}

		public static void PZ(string path, TextWriter writer, bool flush)
		{
			writer.Write(File.ReadAllText(path));
			if (flush)
				writer.Flush();
		}
	}

	/// <summary>Sequence helpers: LZ joins items as text, QZ orders by a key, WZ counts the items that match, RZ merges ranges.</summary>
	public static class QGL
	{
		/// <summary>The length of a text, 0 for none.</summary>
		public static int OZ(this string text) { return text == null ? 0 : text.Length; }

		/// <summary>The first item that matches, or the default.</summary>
		public static T ZZ<T>(IEnumerable<T> items, Func<T, bool> predicate) { return items.FirstOrDefault(predicate); }

		/// <summary>The position of the first item that matches, or -1.</summary>
		public static int IndexOf<T>(IEnumerable<T> items, Func<T, bool> predicate)
		{
			int i = 0;
			foreach (var item in items)
			{
				if (predicate(item)) return i;
				i++;
			}
			return -1;
		}

		public static string LZ(this IEnumerable items, string separator)
		{
			return string.Join(separator, items.Cast<object>().Select(x => x == null ? "" : x.ToString()));
		}

		public static IEnumerable<T> QZ<T, TKey>(IEnumerable<T> items, Func<T, TKey> key) { return items.OrderBy(key); }

		/// <summary>The item with the smallest key (the nearest of a set).</summary>
		public static T DZ<T>(IEnumerable<T> items, Func<T, double> key) { return items.OrderBy(key).First(); }

		/// <summary>The count items from start on, as a new array.</summary>
		public static T[] KZ<T>(T[] items, int start, int count) { return items.SubArray(start, count); }

		/// <summary>The number of leading items that match (the index of the first that does not).</summary>
		public static int WZ<T>(IEnumerable<T> items, Func<T, bool> predicate) { return items.TakeWhile(predicate).Count(); }

		/// <summary>The position of the item, -1 when it is not there.</summary>
		public static int AZ<T>(IEnumerable<T> items, T item) { return items.IndexOfItem(item); }

		/// <summary>Merges overlapping or touching ranges into the fewest ranges that cover them.</summary>
		public static List<Range<T>> RZ<T>(IEnumerable<Range<T>> ranges) where T : struct, IComparable<T>
		{
			var result = new List<Range<T>>();
			foreach (var range in ranges.OrderBy(r => r.Min))
			{
				if (result.Count > 0 && range.Min.CompareTo(result[result.Count - 1].Max) <= 0)
				{
					var last = result[result.Count - 1];
					if (range.Max.CompareTo(last.Max) > 0)
						result[result.Count - 1] = new Range<T>(last.Min, range.Max);
				}
				else
				{
					result.Add(new Range<T>(range.Min, range.Max));
				}
			}
			return result;
		}
	}

	/// <summary>TextBuilder under the short names its callers use: OZ appends, GZ appends a line.</summary>
	public class MGL : TextBuilder
	{
		public MGL() { }

		public void OZ(string text) { Append(text); }
		public void OZ(string format, params object[] args) { Append(format, args); }
		public void AF(string text) { Append(text); }
		public void AF(string format, params object[] args) { Append(format, args); }
		public void GZ() { AppendLine(); }
		public void GZ(string text) { AppendLine(text); }
		public void GZ(string format, params object[] args) { AppendLine(format, args); }
		// The Si5332 NVM file's forms: a number on its own, and a fresh text.
		public void GZ(int value) { AppendLine(value); }
		public void OZ(int value) { Append(value); }
		public void BZ() { Clear(); }
		public void Log(string format, params object[] args) { AppendLine(format, args); }
		// The frequency plans' names for a line (I, Line, Lines, WriteLine, Add) and for text (Text, AppendText).
		public MGL I(string format, params object[] args) { AppendLine(format, args); return this; }
		public MGL Line() { AppendLine(); return this; }
		public MGL Line(string format, params object[] args) { AppendLine(format, args); return this; }
		public MGL Lines(string format, params object[] args) { AppendLine(format, args); return this; }
		public MGL WriteLine(string format, params object[] args) { AppendLine(format, args); return this; }
		public MGL Add(string text) { AppendLine(text); return this; }
		public MGL Text(string text) { Append(text); return this; }
		public MGL AppendText(string text) { Append(text); return this; }
		/// <summary>A section heading, underlined.</summary>
		public void DZ(string heading) { AppendUnderlined(heading); }
		// The Si538x plans' blank line.
		public MGL Lines() { AppendLine(); return this; }
		public MGL WriteLine() { AppendLine(); return this; }
	}

	/// <summary>BU.Q under the name its other callers use.</summary>
	public static class PZL
	{
		public static object FZ(object value, Type type) { return BU.Q(value, type); }
		public static T FZ<T>(object value) { return (T)BU.Q(value, typeof(T)); }
	}

	/// <summary>OZ clamps a value to a range.</summary>
	public static class KOL
	{
		// The smaller and the larger of two values (the Si538x phase noise simulator's bandwidth range).
		public static double KZ(double a, double b) { return Math.Min(a, b); }
		public static double LZ(double a, double b) { return Math.Max(a, b); }

		public static T OZ<T>(T minimum, T value, T maximum) where T : IComparable<T>
		{
			if (value.CompareTo(minimum) < 0) return minimum;
			if (value.CompareTo(maximum) > 0) return maximum;
			return value;
		}

		// The Si5332 solver's names for the least common multiple.
		public static Com.ValmeRix.Timing.Misc.RationalFraction LCM(Com.ValmeRix.Timing.Misc.RationalFraction a, Com.ValmeRix.Timing.Misc.RationalFraction b) { return Com.ValmeRix.Timing.Misc.RationalFraction.LCM(a, b); }
		public static Com.ValmeRix.Timing.Misc.RationalFraction LCM(System.Collections.Generic.IList<Com.ValmeRix.Timing.Misc.RationalFraction> values) { return Com.ValmeRix.Timing.Misc.RationalFraction.LCM(values); }
	}

	/// <summary>OrEmpty's filter: KZ leaves out the items equal to the one given.</summary>
	public static class UFL
	{
		/// <summary>Runs the action on each item.</summary>
		public static void WZ<T>(IEnumerable<T> items, Action<T> action)
		{
			foreach (T item in items) action(item);
		}

		public static IEnumerable<T> KZ<T>(IEnumerable<T> items, T value)
		{
			return items.Where(x => !EqualityComparer<T>.Default.Equals(x, value));
		}

		/// <summary>The count items from start on, as a new array.</summary>
		public static T[] RZ<T>(T[] items, int start, int count) { return items.SubArray(start, count); }
	}

	/// <summary>A dictionary's value for a key, or the default given (SX, SZ).</summary>
	public static class GA
	{
		public static TValue SX<TKey, TValue>(IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue)
		{
			TValue value;
			return dictionary.TryGetValue(key, out value) ? value : defaultValue;
		}
	}

	public static class ZVK
	{
		public static TValue SZ<TKey, TValue>(IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue) { return GA.SX(dictionary, key, defaultValue); }
		/// <summary>The stack's top, if it has one (the app's wizard window's stack of wizards).</summary>
		public static bool OZ<T>(Stack<T> stack, out T top)
		{
			top = stack.Count > 0 ? stack.Peek() : default(T);
			return stack.Count > 0;
		}
		/// <summary>The stack's top, or the default when it is empty.</summary>
		public static T OZ<T>(Stack<T> stack) { return stack.Count > 0 ? stack.Peek() : default(T); }
	}

	/// <summary>YK under the short names of its other callers.</summary>
	public static class JVK
	{
		public static byte[] WZ(string text) { return YK.E(text); }
		public static string AZ(byte[] bytes) { return YK.K(bytes); }
		public static byte[] ZZ(byte[] data) { return YK.H(data); }
		public static byte[] FZ(byte[] data) { return YK.Q(data); }
	}

	/// <summary>WZ: the items as an array of their texts.</summary>
	public static class SUK
	{
		public static string[] WZ(IEnumerable items)
		{
			return items.Cast<object>().Select(x => x == null ? null : x.ToString()).ToArray();
		}
	}

	/// <summary>Timestamps in file names and log lines: BZ now, RZ a given time.</summary>
	public static class BAL
	{
		public static string BZ() { return RZ(DateTime.Now); }
		public static string BZ(DateTime time) { return RZ(time); }
		public static string RZ(DateTime time) { return time.ToString("yyyyMMdd_HHmmss_fff", System.Globalization.CultureInfo.InvariantCulture); }
		// In a report's text (the Si538x DUT analyzer's and FOTF's): YZ now, or a given time.
		public static string YZ() { return YZ(DateTime.Now); }
		public static string YZ(DateTime time) { return time.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture); }
	}

	/// <summary>KZ: the base folder of the application's data (the user's local application data).</summary>
	public static class HZL
	{
		public static string KZ
		{
			get { return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + Path.DirectorySeparatorChar; }
		}
	}

	/// <summary>EncryptedStream under the short names XmlFileSerializer uses: OZ opens a file for writing, GZ a stream for reading, KZ is the data stream, BZ closes.</summary>
	public class HAL : EncryptedStream
	{
		public HAL(Stream_Mode mode, string password, string path, bool compress) : base(mode, password, path, compress) { }
		public HAL(Stream_Mode mode, string password, Stream stream, bool compress) : base(mode, password, stream, compress) { }

		public static HAL OZ(string password, string path, bool compress) { return new HAL(Stream_Mode.Write, password, path, compress); }
		public static HAL GZ(string password, Stream stream, bool compress) { return new HAL(Stream_Mode.Read, password, stream, compress); }

		public Stream KZ { get { return Data_Stream; } }
		public void BZ() { Close(); }
	}
}

namespace A
{
	/// <summary>Queue forms of PelsaRel: MZ takes the first item off, UZ the last.</summary>
	public static class PelsaRelQueue
	{
		public static T MZ<T>(this PelsaRel<T> list) { return list.KX(); }
		public static T UZ<T>(this PelsaRel<T> list) { return list.YX(); }
	}

	public partial class ELL
	{
		/// <summary>The file extension of format, with its dot.</summary>
		public static string TA(LineOutputFormat format) { return GetExtension(format); }

		/// <summary>A log at path in the format its extension names (tab-separated for another extension).</summary>
		public static ELL AA(string path) { return new ELL(path, FormatFromExtensionOrTab(System.IO.Path.GetExtension(path))); }

		/// <summary>Whether each line goes to the file at once (AutoFlush).</summary>
		public bool KZ { get { return AutoFlush; } set { AutoFlush = value; } }

		/// <summary>A line of text built from format and its arguments.</summary>
		public void BA(string format, params object[] args) { WriteFormat(format, args); }

		// The Si538x divider bug report's names: a table kept as a string (TLL the output target),
		// GA a line across the table, JLL a row of cells whose ZZ adds a cell (its ZZ the back
		// color), PZ writes the row.
		public enum TLL { StringResult, StandardOutput, StandardError }
		public ELL(TLL target, LineOutputFormat format) : base((OutputTarget)target, format) { }
		public void GA(string text) { WriteNote(text); }
		public void PZ(JLL row) { WriteCells(row); }
		/// <summary>A row of the texts of a list (the FOTF comparison sheets).</summary>
		public void UZ(MultiLineText row) { Row(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Cast<object>(row))); }

		public class JLL : CellList
		{
			public KLL ZZ(string text)
			{
				var cell = new KLL { Text = text };
				Add(cell);
				return cell;
			}
		}

		public class KLL : Cell
		{
			public System.Drawing.Color? ZZ { get { return BackColor; } set { BackColor = value; } }
		}
	}
}

namespace A
{
	/// <summary>E: the name of an argument as the exceptions about it show it.</summary>
	public static class TM
	{
		public static string E(string name) { return name; }
	}

	/// <summary>
	/// The embedded Python engine as the engine hosts reach it: H its extra search paths, K starts
	/// it, E its home folder.
	/// </summary>
	public static class RY
	{
		public static List<string> H { get { return Com.ValmeRix.Timing.Misc.Python.AdditionalSitePackages; } }
		public static void K() { Com.ValmeRix.Timing.Misc.Python.Init(); }
		public static string E { get { return Com.ValmeRix.Timing.Misc.Python.PythonHome; } }
	}

	/// <summary>EX: set when the engine must not be loaded into this process.</summary>
	public static class FG
	{
		public static bool EX;
	}

	/// <summary>Marks the assembly of the main timing application (TimingToolVersion.FromAssembly).</summary>
	[AttributeUsage(AttributeTargets.Assembly)]
	public class BA : AssemblyMarkerAttribute
	{
	}
}

namespace A
{
	/// <summary>The text forms Binary_File uses for its hex data, numbers and addresses.</summary>
	public static class HexTextExtensions
	{
		public static string F(this string format, params object[] args) { return string.Format(format, args); }
		public static string To_Hex(this byte?[] bytes) { return BasicTypeEx.ToHexString(bytes); }
		public static string To_Hex(this byte[] bytes) { return BasicTypeEx.ToHexString(bytes); }
		public static string To_Hex(this HexFormat format, params byte[] bytes) { return BasicTypeEx.ToHexString(format, bytes); }
		public static byte[] Get_BPHex_Bytes(this string hex, bool returnEmptyOnEmptyValue, bool tagReturnOnAnyError) { return BasicTypeEx.HexStringToBytes(hex, returnEmptyOnEmptyValue, tagReturnOnAnyError); }

		/// <summary>A hex number, with or without its 0x: "1A0" and "0x1A0" give 416.</summary>
		public static long To_Integer_Parse(this string text)
		{
			text = text.Trim();
			if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
				text = text.Substring(2);
			return long.Parse(text, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
		}

		public static string Format_Number(this double value, string format) { return value.ToString(format, System.Globalization.CultureInfo.CurrentCulture); }
	}

	/// <summary>The characters Binary_File builds its text from.</summary>
	public static class FCode
	{
		public const string Period = ".";
		public const string Blank = " ";
		public const string OB = "(";
		public const string CB = ")";
	}

	/// <summary>Lines of text, one per AddF, joined with line breaks (MultiLineText).</summary>
	public class MString : MultiLineText
	{
		public void AddF(string format, params object[] args) { WA(format, args); }
	}
}
