/*
 * Formats durations, time spans and dates as text, writes fixed-layout stamps and parses them
 * back, and groups dates into quarters and calendar months. The layouts written by ToDateStamp,
 * ToTimeStamp and ToMillisecondStamp are exactly the ones ParseStamp tries first. The culture date
 * pattern is computed once and then cached.
 */
namespace A {
	using System;
	using System.Globalization;
	using System.Text.RegularExpressions;

public class DateTimeHelper {
	public enum DurationFormat {
		Natural = 0,
		Compact = 1,
	}
	[Flags]
	public enum TimeSpanFormat {
		None = 0,
		KeepHours = 1,
		KeepLeadingZero = 2,
	}
	private static string datePattern = null;
	public DateTimeHelper () {
	}
	/// <summary>
	/// Only whole days, hours, minutes and seconds are used, and milliseconds are dropped. A
	/// component is listed only when it is positive, except that seconds are always listed when
	/// nothing else was, so a zero or negative span yields a single seconds part.
	/// </summary>
	public static string FormatDuration (TimeSpan duration, DurationFormat format) {
		string result = null;
		result = "";
		MultiLineText parts = new MultiLineText ();
		if (duration.Days > 0) {
			parts.WA (HYL.JZ (duration.Days, "day", true));
		}

		if (duration.Hours > 0) {
			parts.WA (HYL.JZ ((double) duration.Hours, "hour", true));
		}

		if (duration.Minutes > 0) {
			parts.WA (HYL.JZ ((double) duration.Minutes, "minute", true));
		}

		if (parts.Count == 0 || duration.Seconds > 0) {
			parts.WA (HYL.JZ (duration.Seconds, "second", true));
		}

		if (format == DurationFormat.Compact) {
			return parts.AZ (",");
		}

		// Natural layout: for parts A, B and C, the loop adds "A," and the tail adds "B and C",
		// giving A,B and C with no space after the comma.
		if (parts.Count == 1) {
			return parts[0].ToString();
		}

		int last = parts.Count - 1;
		for (int i = 0 ; i <= last - 2 ; i ++) {
			result = result + parts [i].ToString() + ",";
		}

		result = result + parts [last - 1].ToString() + " and " + parts [last].ToString();
		return result;
	}
	public static string FormatDuration (TimeSpan duration) {
		return FormatDuration (duration, DurationFormat.Natural);
	}
	public static string FormatTimeSpan (TimeSpan span, TimeSpanFormat format) {
		// span.ToString() gives [d.]hh:mm:ss[.fffffff]. The fractional seconds are cut first, then
		// a leading 00: unless KeepHours is set, then one leading zero unless KeepLeadingZero is
		// set. Example: 00:05:30.25 gives 05:30 by default and 5:30 with None.
		string result = Regex.Replace (span.ToString(), "\\.\\d+$", "");
		if ((format & TimeSpanFormat.KeepHours) == 0) {
			result = Regex.Replace(result, "^00:", "");
		}
		if ((format & TimeSpanFormat.KeepLeadingZero) == 0) {
			result = Regex.Replace (result, "^0", "");
		}
		return result;
	}
	public static string FormatTimeSpan (TimeSpan span) {
		return FormatTimeSpan (span, TimeSpanFormat.KeepLeadingZero);
	}
	/// <summary>
	/// The time of day is not kept; the result is midnight on the month's last day.
	/// </summary>
	public static DateTime EndOfMonth (DateTime date) {
		return new DateTime (date.Year, date.Month, DateTime.DaysInMonth (date.Year, date.Month));
	}
	public static DateTime StartOfMonth (DateTime date) {
		return new DateTime (date.Year, date.Month, 1);
	}
	public static string ToDateStamp (DateTime date) {
		return date.ToString ("yyyyMMdd");
	}
	public static string ToDateStamp () {
		return ToDateStamp (DateTime.Now);
	}
	public static string ToTimeStamp () {
		return ToTimeStamp (DateTime.Now);
	}
	public static string ToTimeStamp (DateTime date) {
		return date.ToString ("yyyyMMddHHmmss");
	}
	public static string ToMillisecondStamp () {
		return ToMillisecondStamp (DateTime.Now);
	}
	public static string ToMillisecondStamp (DateTime date) {
		return date.ToString ("yyyyMMddHHmmssfff");
	}

	public static string ToSortableDateTime (DateTime date) {
		return date.ToString ("yyyy-MM-dd HH:mm:ss");
	}

	public static string ToSortableDate (DateTime date) {
		return date.ToString ("yyyy-MM-dd");
	}

	public static string GetDatePattern (CultureInfo culture) {
		// Drops weekday tokens from the long date pattern; the regex matches ddd or dddd together
		// with any one character before and after it.
		return Regex.Replace (culture.DateTimeFormat.LongDatePattern, ".dddd.|.ddd.", "");
	}
	public static string GetDatePattern () {
		if (datePattern == null) {
			datePattern = GetDatePattern (CultureInfo.CurrentCulture);
		}
		return datePattern;
	}
	public static string FormatDate (DateTime date) {
		return date.ToString (GetDatePattern());
	}
	public static DateTime ParseStamp (string text) {
		// Tries the 17-, 8- and 14-digit layouts exactly with the invariant culture, then falls
		// back to DateTime.Parse in the current culture, which throws FormatException when nothing
		// fits.
		foreach (string F in new string[] {"yyyyMMddHHmmssfff", "yyyyMMdd", "yyyyMMddHHmmss"}) {
			DateTime DF;
			if (DateTime.TryParseExact (text, F, CultureInfo.InvariantCulture, DateTimeStyles.None, out DF)) {
				return DF;
			}
		}
		return DateTime.Parse (text);
	}

	public struct Quarter : IComparable<Quarter> {
		public readonly DateTime Start;
		public readonly DateTime End;
		public readonly int Number;
		public Quarter (DateTime date) {
			// Example: month 8 gives (7 / 3) + 1 = 3, so Start falls on day 1 of month 7 and End
			// is the day before month 10 begins.
			Number = (date.Month - 1) / 3 + 1;
			this.Start = new DateTime (date.Year, (Number - 1) * 3 + 1, 1);
			End = this.Start.AddMonths (3).AddDays(-1);
		}
		public int Year { get {
			return Start.Year;
			}
		}
		public override string ToString() {
			return string.Format ("{0}-Q{1}", Year, Number);
		}
		public int CompareTo (Quarter other) {
			var result = this.Year.CompareTo (other.Year);
			if (result != 0) {
				return result;
			}
			return Number.CompareTo (other.Number);
		}
	}

	public static Quarter GetQuarter (DateTime date) {
		return new Quarter (date);
	}

	public struct CalendarMonth : IComparable<CalendarMonth> {
		public readonly DateTime Start;
		public readonly DateTime End;
		public CalendarMonth (DateTime date) {
			this.Start = new DateTime (date.Year, date.Month, 1);
			End = this.Start.AddMonths (1).AddDays(-1);
		}
		public int Year { get {
			return Start.Year;
			}
		}
		public int Month { get {
			return Start.Month;
			}
		}
		public override string ToString() {
			// Year and month are separated by a space and the month is not zero-padded, so order
			// values with CompareTo, not by their strings.
			return string.Format ("{0} {1}", Year, Month);
		}
		public int CompareTo (CalendarMonth other) {
			var c = this.Year.CompareTo (other.Year);
			if (c != 0) {
				return c;
			}
			return this.Month.CompareTo (other.Month);
		}
	}

	public static CalendarMonth GetMonth (DateTime date) {
		return new CalendarMonth (date);
	}

}
}
