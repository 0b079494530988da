/*
 * Describes time spans in words, formats and parses dates in fixed or culture patterns, and maps a
 * date to its quarter or month. Describe collects one segment per nonzero unit and then joins them
 * in one of two layouts. Format strips fractional seconds by regex according to TimeSpanParts. The
 * culture date pattern is derived once and cached in a static field.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace A {
	public class DateUtil {
		[Flags]
		public enum TimeSpanParts {
			None = 0,
			Fraction = 1,
			Full = 2,
		}
		public enum SegmentLayout {
			Sentence = 0,
			Single_Line = 1,
		}

		// Dynamically from the current culture
		private static string culture_date_format;
		private static string default_format;
		private static string time_format;
		private static string date_format;

		/// <summary>
		/// Only positive day, hour and minute components add a segment; seconds are added when
		/// positive or when nothing else was, so a zero span still gives one seconds segment.
		/// </summary>
		public static string Describe(TimeSpan span, SegmentLayout layout) {
			string result = null;

			result = "";

			UZ segs = new UZ();
			if (span.Days > 0)
				segs.JX(TextFunctions.Pluralize(span.Days, "day", true));
			if (span.Hours > 0)
				segs.JX(TextFunctions.Pluralize((double)span.Hours, "hour", true));
			if (span.Minutes > 0)
				segs.JX(TextFunctions.Pluralize(span.Minutes, "minute", true));

			// If there are no other segments, or if the seconds are non-zero then show seconds
			if (segs.Count == 0 || span.Seconds > 0)
				segs.JX(TextFunctions.Pluralize(span.Seconds, "second", true));



			// *+ Combine the segments

			// All on the same line
			if (layout == SegmentLayout.Single_Line)
				return segs.K(", ");

			// Sentence layout: for segments A, B and C the loop appends "A, " and the last step
			// adds "B and C", giving "A, B and C"; two segments give "A and B".
			if (segs.Count == 1)
				return segs[0].ToString();

			int i, j;
			i = 0;
			j = segs.Count - 1;
			for (i = 0; i <= j - 2; i++) {
				result += segs[i] + ", ";
			}
			result += segs[j - 1] + " and " + segs[j];
			return result;
            
		}

		public static string Describe(System.TimeSpan span) {
			return DateUtil.Describe(span, DateUtil.SegmentLayout.Sentence);
		}

		public static string Format(TimeSpan span, TimeSpanParts parts) {
			// The fraction survives only when both Fraction and Full are set. Without Fraction
			// every dot-and-digits run is removed, and without Full the trailing one is. Example:
			// 00:05:30.2500000 gives 00:05:30 with the default of Full alone.
			string result = Regex.Replace(span.ToString(), @"^(.+?)(\.\d+)?$", "$1$2");
			if ((parts & TimeSpanParts.Fraction) == 0)
				result = Regex.Replace(result, @"\.\d+", "");
			if ((parts & TimeSpanParts.Full) == 0)
				result = Regex.Replace(result, @"^(.+?)(\.\d+)?$", "$1");
			return result;
		}
		public static string Format(TimeSpan span) {
			return DateUtil.Format(span, DateUtil.TimeSpanParts.Full);
		}

		public static DateTime Last_Day_Of_Month(DateTime date) {
			return new DateTime(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month));
		}

		public static DateTime First_Day_Of_Month(DateTime date) {
			return new DateTime(date.Year, date.Month, 1);
		}

		public static string Sortable(DateTime date) {
			// This is the ISO 8601:2004 format, also known as the "sortable format".  This is culturally neutral.
			return date.ToString("s");
		}
		public static string Sortable() {
			return Sortable(DateTime.Now);
		}

		public static string Time_String() {
			return Time_String(DateTime.Now);
		}

		// Returns the time encoded as HH:mm:ss
		public static string Time_String(DateTime date) {
			// The colons are escaped so they print literally instead of being replaced by the
			// culture's time separator.
			return date.ToString(@"HH\:mm\:ss");
		}

		public static string Date_String() {
			return Date_String(DateTime.Now);
		}

		// Encodes the input as a culture-neutral date string using the format MM-dd-yyyy.  Use Culture_Date_String to encode using the current culture
		public static string Date_String(DateTime date) {
			return date.ToString("MM-dd-yyyy");
		}

		// Encodes the input using the general date/time pattern
		public static string General_String(DateTime date) {
			return date.ToString("G");
		}

		public static string Short_Date(DateTime date) {
			// In a custom format the slash stands for the current culture's date separator, so the
			// output can contain dots or hyphens instead of slashes.
			return date.ToString("M/d/yyyy");
		}

		public static string Date_Format(CultureInfo culture) {

			// Strips a leading dddd with the spaces and commas after it, or a trailing dddd with
			// those before it; the pattern dddd, MMMM d, yyyy becomes MMMM d, yyyy.
			return Regex.Replace(culture.DateTimeFormat.LongDatePattern, @"^dddd[\s,]*|[\s,]*dddd$", "");
		}

		public static string Date_Format() {
			// Computed from CurrentCulture on the first call and then reused, even if the culture
			// changes later.
			if (culture_date_format == null)
				culture_date_format = Date_Format(CultureInfo.CurrentCulture);
			return culture_date_format;
		}

		// Returns a date string encoded with the current culture's date format.
		public static string Culture_Date_String(DateTime date) {
			return date.ToString(Date_Format());
		}

		// Attempt to parse the input into a DateTime struct using a variety of methods
		public static DateTime Parse(string text) {

			// First try DateTime.ParseExact()
			DateTime result;
			// The formats are tried in order with the invariant culture, and a time-only match
			// takes today's date. If none match, DateTime.Parse throws FormatException for
			// unparseable text.
			foreach (string format in new string[] {@"MM-dd-yyyy", "s", @"HH\:mm\:ss" }) {

				if (DateTime.TryParseExact(text, format, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out result))
					return result;
			}

			// Fall back to DateTime.Parse which uses the current culture
			return DateTime.Parse(text);
		}

        public static YearQuarter Quarter_Of(DateTime date) { // Year-Quarter
            return new YearQuarter(date);
        }
        public static YearMonth Month_Of(DateTime date) { // Year-Month
            return new YearMonth(date);
        }

        public struct YearQuarter : IComparable<YearQuarter> {
            public readonly DateTime Start;
            public readonly DateTime End;
            public readonly int Quarter;

            public YearQuarter(DateTime date) {
                // Example: month 11 gives (10 / 3) + 1 = 4, so Start is the first of month 10 and
                // End is the last day of month 12; the time of day is dropped.
                this.Quarter = (date.Month - 1) / 3 + 1;
                this.Start = new DateTime(date.Year, (this.Quarter - 1) * 3 + 1, 1);
                this.End = this.Start.AddMonths(3).AddDays(-1);
            }

            public int Year {
                get {
                    return this.Start.Year;
                }
            }

            public override string ToString() {
                // The year is followed directly by Q and the quarter number, with no separator.
                return string.Format(@"{0}Q{1}", this.Year, this.Quarter);
            }

            /// <summary>
            /// Orders by year, then by quarter; Start and End are not compared directly.
            /// </summary>
            public int CompareTo(YearQuarter other) {
                int value;
                value = this.Year;
                var cmp = value.CompareTo(other.Year);
                if (cmp != 0) {
                    return cmp;
                }
                value = this.Quarter;
                return value.CompareTo(other.Quarter);
            }
        }

        public struct YearMonth : IComparable<YearMonth> {
            public readonly DateTime Start;
            public readonly DateTime End;

            public YearMonth(DateTime date) {
                this.Start = new DateTime(date.Year, date.Month, 1);
                this.End = this.Start.AddMonths(1).AddDays(-1);
            }
            public int Year {
                get {
                    return this.Start.Year;
                }
            }
            public int Month {
                get {
                    return this.Start.Month;
                }
            }
            public override string ToString() {
                // The month is not zero-padded, so these strings do not sort in date order; use
                // CompareTo.
                return string.Format(@"{0}-{1}", this.Year, this.Month);
            }
            public int CompareTo(YearMonth other) {
                int value;
                value = this.Year;
                var cmp = value.CompareTo(other.Year);
                if (cmp != 0) {
                    return cmp;
                }
                value = this.Month;
                return value.CompareTo(other.Month);
            }
        }
    }
}
