using System.Collections.Generic;
using System.Linq;

namespace Com.ValmeRix.Timing.Misc
{
	public static class StringCollectionExtensions
	{
		/// <summary>True when there are no items, or, with ignore_blank, when every item is blank.</summary>
		public static bool IsEmpty(this IEnumerable<string> items, bool ignore_blank)
		{
			return ignore_blank ? items.All(string.IsNullOrWhiteSpace) : !items.Any();
		}
	}

	/// <summary>The features that design code asks FeatureGate about.</summary>
	public enum FeatureID
	{
		Internal_Settings,
	}

	/// <summary>
	/// Whether a feature is open. The feature locker (A.FeatureLocker) lists no flag for these
	/// features, so no build unlocks them: every gate stays closed.
	/// </summary>
	public static class FeatureGate
	{
		public static bool Is_Enabled(FeatureID feature)
		{
			return false;
		}
	}
}

namespace Com.ValmeRix.Timing.Misc
{
	/// <summary>Text formatting of the register file headers.</summary>
	public static class TextFormatting
	{
		public static string Format(string format, params object[] args) { return A.TextFunctions.Format(format, args); }

		/// <summary>Each line of the text with the prefix before it.</summary>
		public static string Prefix_Lines(string text, string prefix)
		{
			var sb = new System.Text.StringBuilder();
			foreach (string line in (text ?? "").Replace("\r\n", "\n").Split('\n'))
				sb.Append(prefix).AppendLine(line);
			return sb.ToString();
		}

		/// <summary>The text as file comment lines ("// "), each wrapped to the given width.</summary>
		public static string FormatFileComment(this string text, int width)
		{
			var sb = new System.Text.StringBuilder();
			foreach (string paragraph in (text ?? "").Replace("\r\n", "\n").Split('\n'))
			{
				string line = "";
				foreach (string word in paragraph.Split(' '))
				{
					if (line.Length > 0 && 3 + line.Length + 1 + word.Length > width)
					{
						sb.Append("// ").AppendLine(line);
						line = "";
					}
					line = line.Length == 0 ? word : line + " " + word;
				}
				sb.Append("// ").AppendLine(line);
			}
			return sb.ToString().TrimEnd('\r', '\n');
		}
	}
}

namespace Com.ValmeRix.Timing.Misc
{
	public static class StringNameExtensions
	{
		/// <summary>The enum member of that name.</summary>
		public static T EnumFromString<T>(this string name) where T : struct
		{
			return (T)System.Enum.Parse(typeof(T), name);
		}

		/// <summary>The text with the prefix before it.</summary>
		public static string Prepend(this string text, string prefix)
		{
			return prefix + text;
		}
	}
}

namespace Com.ValmeRix.Timing.Misc
{
	/// <summary>RangeDouble under the short names its callers use: OZ tests a value, RZ writes the range with a separator.</summary>
	public static class RangeDoubleShortNames
	{
		public static bool OZ(this RangeDouble range, double value) { return range.Contains(value); }
		public static string RZ(this RangeDouble range, string separator) { return range.ToString(separator); }
	}
}
