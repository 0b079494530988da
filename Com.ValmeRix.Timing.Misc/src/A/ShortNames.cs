using System;
using System.Collections;
using System.Collections.Generic;
using Com.ValmeRix.Timing.Misc;
using System.Reflection;

namespace A
{
	/// <summary>
	/// Equality helper: the same object is equal, a null or an object of another type is not,
	/// else same decides.
	/// </summary>
	public static class EqualityHelper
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
	/// <summary>
	/// A StringList under the short names of the base library: K joins, JX adds a formatted line.
	/// </summary>
	public class UZ : Com.ValmeRix.Timing.Misc.StringList
	{
		public UZ() { }
		public static IEnumerable<T> List_Enum_Items<T>() { return System.Linq.Enumerable.Cast<T>(Enum.GetValues(typeof(T))); }
		public UZ(IEnumerable<string> items) : base(items) { }
		public UZ(IEnumerable<object> items) : base(System.Linq.Enumerable.Select(items, o => o == null ? "" : o.ToString())) { }

		public string K(string separator) { return Join(separator); }
		public void OX(System.Collections.IEnumerable items) { foreach (object item in items) Add(item == null ? "" : item.ToString()); }

		/// <summary>Joins with separator, but with finalSeparator before the last item.</summary>
		public string K(string separator, string finalSeparator)
		{
			if (Count < 2)
				return Join(separator);
			return string.Join(separator, GetRange(0, Count - 1)) + finalSeparator + this[Count - 1];
		}

		public void JX(string format, params object[] args) { AddFormat(format, args); }
		public void Add(params string[] items) { AddRange(items); }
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
	/// <summary>
	/// Finds a bit of a buffer whose byte 0 is most significant: E is the byte index and H the bit within that byte.
	/// </summary>
	public class TA
	{
		public readonly int E;
		public readonly int H;

		public TA(int length, int bitoffset)
		{
			if (bitoffset < 0 || bitoffset / 8 >= length)
				throw new ArgumentOutOfRangeException("bitoffset", bitoffset, "bit offset outside the buffer");
			E = length - 1 - bitoffset / 8;
			H = bitoffset % 8;
		}
	}

	public static partial class QB
	{
		public static void TA(string text, string path) { System.IO.File.WriteAllText(path, text); }
		public static T XH<T>(bool ignoreCase, string text) where T : struct { return Util.Parse<T>(ignoreCase, text); }
		public static T XH<T>(string text) where T : struct { return Util.Parse<T>(false, text); }
		public static string YX(Exception ex) { return Com.ValmeRix.Timing.Core.Misc.Utils.Get_Inner_Exceptions_Messages(ex); }
	}

	/// <summary>File helpers of Binary_File.</summary>
	public static class FileX
	{
		public static void Delete_File(string path, bool quiet) { FileTools.J(path, quiet); }
	}

	/// <summary>Parsing helpers of Binary_File.</summary>
	public static class Util
	{
		public static string Get_Exception_Message(Exception exception) { return GeneralUtils.GetExceptionMessages(exception); }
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

namespace A
{
	public static partial class QB
	{
		/// <summary>The arguments as one command line, each quoted where it holds a space or a quote.</summary>
		public static string MX(string[] arguments)
		{
			return string.Join(" ", System.Linq.Enumerable.Select(arguments, a =>
				a.Length > 0 && a.IndexOfAny(new[] { ' ', '\t', '"' }) < 0 ? a : "\"" + a.Replace("\"", "\\\"") + "\""));
		}

		/// <summary>A version as text.</summary>
		public static string UM(Version version) { return version == null ? "" : version.ToString(); }

		/// <summary>A version with the date of its build.</summary>
		public static string TM(Version version, DateTime date) { return UM(version) + " (" + date.ToString("yyyy-MM-dd") + ")"; }

		/// <summary>The name of a value, as its description of last resort.</summary>
		public static string HH(object value) { return value == null ? "" : value.ToString(); }

		/// <summary>Queues the work on the thread pool.</summary>
		public static void EE(Action work) { System.Threading.ThreadPool.QueueUserWorkItem(_ => work()); }
	}
}

namespace A
{
	/// <summary>EncryptedStream under the short names Serialization_Helper uses: T opens for writing, J for reading, U is the data stream, O closes.</summary>
	public class JL : EncryptedStream
	{
		public JL(Stream_Mode mode, string password, string path, bool compress) : base(mode, password, path, compress) { }
		public JL(Stream_Mode mode, string password, System.IO.Stream stream, bool compress) : base(mode, password, stream, compress) { }

		public static JL T(string password, string path, bool compress) { return new JL(Stream_Mode.Write, password, path, compress); }
		public static JL T(string password, System.IO.Stream stream, bool compress) { return new JL(Stream_Mode.Write, password, stream, compress); }
		public static JL J(string password, string path, bool compress) { return new JL(Stream_Mode.Read, password, path, compress); }
		public static JL J(string password, System.IO.Stream stream, bool compress) { return new JL(Stream_Mode.Read, password, stream, compress); }

		public System.IO.Stream U { get { return Data_Stream; } }
		public void O() { Close(); }
	}

	/// <summary>A stopwatch, started on creation when asked.</summary>
	public class AZ : System.Diagnostics.Stopwatch
	{
		public AZ() { }
		public AZ(bool start)
		{
			if (start)
				Start();
		}
	}

	/// <summary>A string writer that reports the given encoding, so that XML written to it declares that encoding.</summary>
	public class EncodingStringWriter : System.IO.StringWriter
	{
		readonly System.Text.Encoding encoding;
		public EncodingStringWriter(System.Text.Encoding encoding) { this.encoding = encoding; }
		public override System.Text.Encoding Encoding { get { return encoding; } }
	}

	/// <summary>Text to UTF-8 bytes (E) and back (K).</summary>
	public static class YK
	{
		public static byte[] E(string text) { return System.Text.Encoding.UTF8.GetBytes(text); }
		public static string K(byte[] bytes) { return System.Text.Encoding.UTF8.GetString(bytes); }

		/// <summary>Packs bytes for a text transfer (GZip); Q unpacks them.</summary>
		public static byte[] H(byte[] data)
		{
			var memory = new System.IO.MemoryStream();
			using (var zip = new System.IO.Compression.GZipStream(memory, System.IO.Compression.CompressionMode.Compress, true))
				zip.Write(data, 0, data.Length);
			return memory.ToArray();
		}

		public static byte[] Q(byte[] data)
		{
			using (var zip = new System.IO.Compression.GZipStream(new System.IO.MemoryStream(data), System.IO.Compression.CompressionMode.Decompress))
			{
				var memory = new System.IO.MemoryStream();
				zip.CopyTo(memory);
				return memory.ToArray();
			}
		}
	}
}

namespace A
{
	/// <summary>TextFunctions under the second set of short names the parts call.</summary>
	public static partial class HYL
	{
		public static string GZ(string format, params object[] args) { return TextFunctions.Format(format, args); }
		public static string BZ(this string format, params object[] args) { return TextFunctions.Format(format, args); }
		public static void EZ(ref string text, string pattern, string replacement) { TextFunctions.RegexReplace(ref text, pattern, replacement); }
		public static string JZ(double amount, string unit, bool showAmount) { return TextFunctions.Pluralize(amount, unit, showAmount); }
		public static string BF(long bytes, int decimals) { return TextFunctions.FormatBytes(bytes, decimals); }
		public static string IZ(string text, int count) { return TextFunctions.Repeat(text, count); }
		public static string PA(string text, int width) { return TextFunctions.WrapText(text, width); }
		public static string QA(string hex) { return TextFunctions.HexToChar(hex).ToString(); }
		public static string QZ(object value, string indent) { return TextFunctions.Indent(value, indent); }
		public static bool WA(string text) { return string.IsNullOrWhiteSpace(text); }
		// The Si5332 checks' forms.
		public static string JZ(double amount, string unit) { return TextFunctions.Pluralize(amount, unit); }
		public static string JZ(int amount, string singular, string plural) { return TextFunctions.Pluralize(amount, singular, plural); }
		public static string FA(System.Collections.IList values) { return TextFunctions.ListText(values); }
	}

	/// <summary>A message with its log level.</summary>
	public class AH : EventArgs
	{
		public string Message;
		public Com.ValmeRix.Timing.Logging.LogLevel Level;
		public override string ToString() { return Message; }
	}

	/// <summary>Names the item and the property of it that changed.</summary>
	public class CL : EventArgs
	{
		public readonly object Item;
		public readonly string Property_Name;
		public CL(object item, string propertyName)
		{
			Item = item;
			Property_Name = propertyName;
		}
	}

	/// <summary>Arguments of a Custom_Event_Handler.</summary>
	public class TE : EventArgs
	{
	}

	/// <summary>SerializableDictionary under its short name.</summary>
	[Serializable]
	public class FO<TKey, TValue> : SerializableDictionary<TKey, TValue>
	{
	}
}

namespace A
{
	/// <summary>ZG's reflection helpers under the short names their callers use.</summary>
	public static partial class ZG
	{
		public static object LX(object obj, string name) { return GetMemberValue(obj, name); }
		public static bool KX(Type type, Type attribute) { return IsDefinedAttribute(type, attribute); }
		public static MemberInfo XX(object obj, string name) { return GetMember(obj, name); }
		public static T QX<T>(object obj) where T : Attribute { return GetTypeAttribute<T>(obj); }
		public static IEnumerable<MemberInfo> Q(object obj, Type assignableTypeFilter) { return GetMembersInfo(obj, assignableTypeFilter); }
		public static object RX(Delegate source) { return GetMemberClosureCurrentObj(source); }
	}

	public static partial class QB
	{
		/// <summary>True when a value of type can be used as a target.</summary>
		public static bool KA(Type type, Type target) { return type != null && target.IsAssignableFrom(type); }

		/// <summary>True for the number types.</summary>
		public static bool EA(Type type)
		{
			type = Nullable.GetUnderlyingType(type) ?? type;
			switch (Type.GetTypeCode(type))
			{
				case TypeCode.Byte: case TypeCode.SByte: case TypeCode.Int16: case TypeCode.UInt16:
				case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
				case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal:
					return true;
				default:
					return false;
			}
		}
	}

	/// <summary>Value conversion.</summary>
	public static class BU
	{
		/// <summary>value converted to type (enums from their name or number, nullables to their underlying type).</summary>
		public static object Q(object value, Type type)
		{
			if (value == null || type.IsInstanceOfType(value))
				return value;
			Type target = Nullable.GetUnderlyingType(type) ?? type;
			if (target.IsEnum)
				return value is string ? Enum.Parse(target, (string)value) : Enum.ToObject(target, value);
			return Convert.ChangeType(value, target, System.Globalization.CultureInfo.InvariantCulture);
		}

		public static T Q<T>(object value) { return (T)Q(value, typeof(T)); }
	}

	/// <summary>Serialization_Helper under its short name; SZ is its XmlSerializer.</summary>
	public class UYL<T> : Serialization_Helper<T>
	{
		public UYL(bool Auto_Serialize_Exported_Types) : base(Auto_Serialize_Exported_Types) { }
		public System.Xml.Serialization.XmlSerializer SZ { get { return XmlSerializer; } }
		public T DZ(System.IO.Stream stream) { return Restore(stream); }
		public T DZ(string filename) { return Restore(filename); }
		public string EZ(T item) { return Save_To_String(item); }
		public void IZ(T item, string filename) { Save(item, filename); }
		public T CZ(string xml) { return Restore_From_String(xml); }
		/// <summary>Whether plain (unencrypted) XML is read too.</summary>
		public bool KZ { get { return Allow_Unencrypted_On_Restore; } set { Allow_Unencrypted_On_Restore = value; } }
	}
}

namespace A
{
	/// <summary>An item of a collection and the property of it that changed.</summary>
	public class CAL : CL
	{
		public CAL(object item, string propertyName) : base(item, propertyName) { }
	}

	/// <summary>A collection that reports changes of its items' properties.</summary>
	public interface DNK
	{
	}

	/// <summary>A file's version and date (AssemblyFileInfo).</summary>
	public interface VKL : IVersion_Info
	{
	}
}

namespace A
{
	/// <summary>ExtendedListLogger under a short name: MZ writes the header, XZ a row, NZ closes.</summary>
	public partial class ELL : ExtendedListLogger
	{
		public ELL(LineOutputFormat format) : base(format) { }
		public ELL(string path, LineOutputFormat format) : base(path, format) { }

		public void MZ(params object[] items) { WriteHeader(items); }
		public void XZ(params object[] items) { Row(items); }
		public void NZ() { Close(); }
	}

	/// <summary>ExtendedListLogger under another short name: AX writes the header, QX a row.</summary>
	public class JC : ExtendedListLogger
	{
		public JC(LineOutputFormat format) : base(format) { }
		public JC(string path, LineOutputFormat format) : base(path, format) { }

		public void AX(params object[] items) { WriteHeader(items); }
		public void QX(params object[] items) { Row(items); }
		public void LX() { Close(); }
	}

	/// <summary>An exception whose message is built from a format and its arguments.</summary>
	public class AGL : FormattedException
	{
		public AGL(string format, params object[] args) : base(format, args) { }
		public AGL(Exception innerException, string format, params object[] args) : base(innerException, format, args) { }
	}

	/// <summary>An access override of FeatureLocker: E grants, K refuses, H leaves it to the unlocked features.</summary>
	public enum BH
	{
		E,
		K,
		H,
	}

	/// <summary>Event arguments that carry a message.</summary>
	public interface MC : IMessage
	{
	}
}

namespace Com.ValmeRix.Timing.Misc
{
	/// <summary>The extension forms of the hex text and list message helpers that the USB layer calls.</summary>
	public static class ShortNameExtensions
	{
		public static string U(this byte[] bytes) { return A.BasicTypeEx.ToHexString(bytes); }
		public static string U(this byte[] bytes, HexFormat format, int count) { return A.BasicTypeEx.ToHexString(format, count, bytes); }
		public static void AddObj(this PelsaRel<string> list, string format, object arg) { list.Add(string.Format(format, arg)); }
	}
}
