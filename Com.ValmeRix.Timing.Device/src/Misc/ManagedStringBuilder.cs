using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Com.ValmeRix.Timing.Device.Misc
{
	/// <summary>
	/// Text of a design report or export, built line by line. A format with no arguments is taken
	/// as plain text, so braces in it stay as they are. L is the report code's short name for
	/// AppendLine, NL for an empty line.
	/// </summary>
	public class ManagedStringBuilder
	{
		private readonly StringBuilder sb = new StringBuilder();

		public int Length { get { return sb.Length; } }

		static string Format(string format, object[] args)
		{
			return args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args);
		}

		public ManagedStringBuilder Append(string format, params object[] args) { sb.Append(Format(format, args)); return this; }
		public ManagedStringBuilder Append(object value) { sb.Append(value); return this; }
		public ManagedStringBuilder AppendLine() { sb.AppendLine(); return this; }
		public ManagedStringBuilder AppendLine(string format, params object[] args) { sb.AppendLine(Format(format, args)); return this; }
		public ManagedStringBuilder AppendLine(object value) { sb.AppendLine(value == null ? "" : value.ToString()); return this; }

		public ManagedStringBuilder L(string format, params object[] args) { return AppendLine(format, args); }
		public ManagedStringBuilder Line(string format, params object[] args) { return AppendLine(format, args); }
		public ManagedStringBuilder Line() { return AppendLine(); }
		public ManagedStringBuilder Heading(string text) { return AppendLine(text); }
		public ManagedStringBuilder AppendFormatLine(string format, params object[] args) { return AppendLine(format, args); }
		public ManagedStringBuilder NL() { return AppendLine(); }

		public override string ToString() { return sb.ToString(); }
		/// <summary>The text written so far, as the StringBuilder it is kept in (writes to it add to this report).</summary>
		public static implicit operator StringBuilder(ManagedStringBuilder builder) { return builder.sb; }
	}

	/// <summary>
	/// Text where every Append or Add is one line (MStringBuilder in the baseline reports).
	/// </summary>
	public class LineStringBuilder
	{
		private readonly StringBuilder sb = new StringBuilder();

		public void Append(string format, params object[] args)
		{
			sb.AppendLine(args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args));
		}

		public void Add(string format, params object[] args) { Append(format, args); }
		public void Add() { sb.AppendLine(); }
		public void Append() { sb.AppendLine(); }

		public override string ToString() { return sb.ToString(); }
	}

	/// <summary>
	/// Parts of a one-line summary: WA adds a formatted part, LA joins them with a separator.
	/// </summary>
	public class StringsVB : List<string>
	{
		public StringsVB() { }

		public StringsVB(params string[] items) : base(items) { }

		/// <summary>Adds every part of another list.</summary>
		public void AA(IEnumerable<string> items) { AddRange(items); }

		public void WA(string format, params object[] args)
		{
			Add(args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args));
		}

		public string LA(string separator) { return string.Join(separator, this); }
	}

	/// <summary>
	/// Joins of text parts (the power estimates' footnotes): LA joins with a separator, and with a
	/// prefix and suffix around each part.
	/// </summary>
	public static class StringsVBExtensions
	{
		public static string LA(this IEnumerable<string> items, string separator)
		{
			return string.Join(separator, items);
		}

		public static string LA(this string prefix, string separator, string suffix, IEnumerable<string> items)
		{
			var parts = new List<string>();
			foreach (string item in items) parts.Add(prefix + item + suffix);
			return string.Join(separator, parts);
		}
	}
}
