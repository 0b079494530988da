namespace A
{
	public partial class MultiLineText
	{
		/// <summary>The entries joined with separator, or the empty text (BZ) when there are none.</summary>
		public string ToXstrings(string separator) { return AZ(separator); }
		public string ZZ(string separator) { return AZ(separator); }

		/// <summary>Adds the formatted text (WA).</summary>
		public void AddFormat(string format, params object[] args) { WA(format, args); }

		public string AZ(string separator)
		{
			return Q(separator, BZ());
		}

		/// <summary>
		/// The entries as one cell of a table in the given format: HTML-encoded and broken by
		/// "&lt;br&gt;" for HTML, joined by "; " for CSV and tab output, one a line for text.
		/// </summary>
		public string As_Text(Com.ValmeRix.Timing.Misc.LineOutputFormat format)
		{
			switch (format)
			{
				case Com.ValmeRix.Timing.Misc.LineOutputFormat.HTML:
					return string.Join("<br>", System.Linq.Enumerable.Select(this, System.Net.WebUtility.HtmlEncode));
				case Com.ValmeRix.Timing.Misc.LineOutputFormat.Text:
					return string.Join(System.Environment.NewLine, this);
				default:
					return string.Join("; ", this);
			}
		}

		/// <summary>The text of an empty list.</summary>
		public string BZ()
		{
			return V();
		}
	}
}
