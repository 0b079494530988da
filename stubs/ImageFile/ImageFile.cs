// Stands in for the image-file conversion tool that Binary_File (ImageFile.Convert) and Hex_Data
// (ST.H) call to convert a memory image between file formats: Intel HEX, S-records, raw binary,
// a hex dump and the Cosmac text that each of the two classes parses. It reads any of them
// (Cosmac in the dialects both classes write) and writes each, Cosmac in the dialect of the
// class that called.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace A
{
	public static partial class ImageFile
	{
		/// <summary>The formats, in the order of Binary_File.Format and Hex_Data.Format.</summary>
		public enum Kind { IntelHex = 0, SRecord = 1, Binary = 2, HexDump = 3, Cosmac = 4 }

		/// <summary>Which class reads the Cosmac text that is written.</summary>
		public enum Dialect { Binary_File, Hex_Data }

		public static void Convert(Kind from, string source, Kind to, string destination, Dialect dialect)
		{
			SortedDictionary<uint, byte> image = Read(from, source);
			Write(image, to, destination, dialect);
		}

		//---------------------------------------------------------------------------
		// Reading

		static SortedDictionary<uint, byte> Read(Kind kind, string path)
		{
			var image = new SortedDictionary<uint, byte>();
			if (kind == Kind.Binary)
			{
				byte[] bytes = File.ReadAllBytes(path);
				for (int i = 0; i < bytes.Length; i++)
					image[(uint)i] = bytes[i];
				return image;
			}
			string[] lines = File.ReadAllLines(path);
			switch (kind)
			{
				case Kind.IntelHex: ReadIntelHex(lines, image); break;
				case Kind.SRecord: ReadSRecord(lines, image); break;
				case Kind.Cosmac: ReadCosmac(lines, image); break;
				default: throw new NotSupportedException("A " + kind + " file cannot be read.");
			}
			return image;
		}

		static byte[] Hex(string text)
		{
			if (text.Length % 2 != 0)
				throw new FormatException("Odd number of hex digits: " + text);
			byte[] bytes = new byte[text.Length / 2];
			for (int i = 0; i < bytes.Length; i++)
				bytes[i] = byte.Parse(text.Substring(2 * i, 2), NumberStyles.HexNumber);
			return bytes;
		}

		static void Store(SortedDictionary<uint, byte> image, uint address, byte[] data)
		{
			for (int i = 0; i < data.Length; i++)
				image[address + (uint)i] = data[i];
		}

		static void ReadIntelHex(string[] lines, SortedDictionary<uint, byte> image)
		{
			uint upper = 0;
			foreach (string raw in lines)
			{
				string line = raw.Trim();
				if (line.Length == 0)
					continue;
				if (line[0] != ':')
					throw new FormatException("Not an Intel HEX record: " + line);
				byte[] rec = Hex(line.Substring(1));
				if (rec.Length < 5 || rec.Length != rec[0] + 5)
					throw new FormatException("Bad Intel HEX record length: " + line);
				if ((byte)rec.Sum(b => b) != 0)
					throw new FormatException("Bad Intel HEX checksum: " + line);
				uint offset = (uint)(rec[1] << 8 | rec[2]);
				byte[] data = rec.Skip(4).Take(rec[0]).ToArray();
				switch (rec[3])
				{
					case 0: Store(image, upper + offset, data); break;
					case 1: return;
					case 2: upper = (uint)(data[0] << 8 | data[1]) << 4; break;
					case 4: upper = (uint)(data[0] << 8 | data[1]) << 16; break;
				}
			}
		}

		static void ReadSRecord(string[] lines, SortedDictionary<uint, byte> image)
		{
			foreach (string raw in lines)
			{
				string line = raw.Trim();
				if (line.Length == 0)
					continue;
				if (line[0] != 'S' || line.Length < 4)
					throw new FormatException("Not an S-record: " + line);
				char type = line[1];
				byte[] rec = Hex(line.Substring(2));
				if (rec.Length != rec[0] + 1)
					throw new FormatException("Bad S-record length: " + line);
				if ((byte)~rec.Take(rec.Length - 1).Sum(b => b) != rec[rec.Length - 1])
					throw new FormatException("Bad S-record checksum: " + line);
				int address_bytes = type == '1' ? 2 : type == '2' ? 3 : type == '3' ? 4 : 0;
				if (address_bytes == 0)
					continue;
				uint address = 0;
				for (int i = 0; i < address_bytes; i++)
					address = address << 8 | rec[1 + i];
				Store(image, address, rec.Skip(1 + address_bytes).Take(rec.Length - 2 - address_bytes).ToArray());
			}
		}

		/// <summary>
		/// Cosmac text: "ADDR DATA = HEX", "ADDR: HEX" or "@ADDR HEX" lines (quotes, commas and a
		/// "DATA" header allowed), and lines of bytes alone that continue the previous line.
		/// </summary>
		static void ReadCosmac(string[] lines, SortedDictionary<uint, byte> image)
		{
			uint next = 0;
			Regex addressed = new Regex(@"^\s*""?\s*@?(?<a>[0-9A-Fa-f]{1,12})(?:\s+DATA\s*=|\s*:)?\s+(?<d>(?:[0-9A-Fa-f]{2})+)\s*""?\s*,?\s*$");
			Regex bytesOnly = new Regex(@"^\s*""?(?<d>(?:[0-9A-Fa-f]{2})+)""?\s*,?\s*$");
			foreach (string raw in lines)
			{
				string line = raw.Trim();
				int comment = line.IndexOf(" #");
				if (comment >= 0)
					line = line.Substring(0, comment).Trim();
				if (line.Length == 0 || line == "0" || line.Equals("DATA", StringComparison.OrdinalIgnoreCase) || line.StartsWith("Cosmac datafile"))
					continue;
				if (line.StartsWith("0") && line.Length > 1 && line[1] == '@')
					line = line.Substring(1);
				Match m = addressed.Match(line);
				if (m.Success)
				{
					next = uint.Parse(m.Groups["a"].Value, NumberStyles.HexNumber);
					byte[] data = Hex(m.Groups["d"].Value);
					Store(image, next, data);
					next += (uint)data.Length;
					continue;
				}
				m = bytesOnly.Match(line);
				if (!m.Success)
					throw new FormatException("Not a Cosmac line: " + raw);
				byte[] more = Hex(m.Groups["d"].Value);
				Store(image, next, more);
				next += (uint)more.Length;
			}
		}

		//---------------------------------------------------------------------------
		// Writing

		/// <summary>The image as runs of consecutive addresses, each cut into rows of at most 16 bytes.</summary>
		static IEnumerable<KeyValuePair<uint, byte[]>> Rows(SortedDictionary<uint, byte> image)
		{
			List<byte> row = new List<byte>();
			uint start = 0;
			uint expected = 0;
			foreach (var kv in image)
			{
				if (row.Count > 0 && (kv.Key != expected || row.Count == 16))
				{
					yield return new KeyValuePair<uint, byte[]>(start, row.ToArray());
					row.Clear();
				}
				if (row.Count == 0)
					start = kv.Key;
				row.Add(kv.Value);
				expected = kv.Key + 1;
			}
			if (row.Count > 0)
				yield return new KeyValuePair<uint, byte[]>(start, row.ToArray());
		}

		static string HexText(IEnumerable<byte> bytes)
		{
			StringBuilder sb = new StringBuilder();
			foreach (byte b in bytes)
				sb.Append(b.ToString("X2"));
			return sb.ToString();
		}

		static void Write(SortedDictionary<uint, byte> image, Kind kind, string path, Dialect dialect)
		{
			if (kind == Kind.Binary)
			{
				if (image.Count == 0)
				{
					File.WriteAllBytes(path, new byte[0]);
					return;
				}
				uint first = image.Keys.First(), last = image.Keys.Last();
				byte[] bytes = Enumerable.Repeat((byte)0xFF, (int)(last - first + 1)).ToArray();
				foreach (var kv in image)
					bytes[kv.Key - first] = kv.Value;
				File.WriteAllBytes(path, bytes);
				return;
			}
			var lines = new List<string>();
			var rows = Rows(image).ToList();
			switch (kind)
			{
				case Kind.IntelHex:
					uint upper = 0;
					foreach (var r in rows)
					{
						if ((r.Key >> 16) != upper)
						{
							upper = r.Key >> 16;
							lines.Add(IntelRecord(0, 4, new[] { (byte)(upper >> 8), (byte)upper }));
						}
						lines.Add(IntelRecord((ushort)r.Key, 0, r.Value));
					}
					lines.Add(IntelRecord(0, 1, new byte[0]));
					break;
				case Kind.SRecord:
					foreach (var r in rows)
						lines.Add(SRecord('3', r.Key, 4, r.Value));
					lines.Add(SRecord('7', 0, 4, new byte[0]));
					break;
				case Kind.HexDump:
					foreach (var r in rows)
						lines.Add(r.Key.ToString("X8") + ": " + string.Join(" ", r.Value.Select(b => b.ToString("X2"))));
					break;
				case Kind.Cosmac:
					if (dialect == Dialect.Hex_Data)
					{
						// COSMAC_Parser: a DATA header, then "AAAA: bytes," lines.
						lines.Add("DATA");
						foreach (var r in rows)
							lines.Add(r.Key.ToString("X4") + ": " + HexText(r.Value) + ",");
					}
					else
					{
						// Cosmac_Converter: quoted "address bytes" lines; the trailing 0x marker
						// tells it that the next line carries its own address too.
						foreach (var r in rows)
							lines.Add("\"" + r.Key.ToString("X6") + " " + HexText(r.Value) + "\" #0xFF");
					}
					break;
			}
			File.WriteAllLines(path, lines);
		}

		static string IntelRecord(ushort offset, byte type, byte[] data)
		{
			byte[] rec = new byte[] { (byte)data.Length, (byte)(offset >> 8), (byte)offset, type }.Concat(data).ToArray();
			byte check = (byte)(-rec.Sum(b => b));
			return ":" + HexText(rec) + check.ToString("X2");
		}

		static string SRecord(char type, uint address, int address_bytes, byte[] data)
		{
			var rec = new List<byte> { (byte)(address_bytes + data.Length + 1) };
			for (int i = address_bytes - 1; i >= 0; i--)
				rec.Add((byte)(address >> (8 * i)));
			rec.AddRange(data);
			byte check = (byte)~rec.Sum(b => b);
			return "S" + type + HexText(rec) + check.ToString("X2");
		}
	}

	/// <summary>ImageFile under the short name Hex_Data calls.</summary>
	public static class ST
	{
		public static void H(Hex_Data.Format from, string source, Hex_Data.Format to, string destination)
		{
			ImageFile.Convert((ImageFile.Kind)Enum.Parse(typeof(ImageFile.Kind), from.ToString()), source,
				(ImageFile.Kind)Enum.Parse(typeof(ImageFile.Kind), to.ToString()), destination, ImageFile.Dialect.Hex_Data);
		}
	}
}
