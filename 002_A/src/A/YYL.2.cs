namespace A
{
	public partial class YYL
	{
		/// <summary>The entries joined with separator, or the empty text (BZ) when there are none.</summary>
		public string ToXstrings(string separator) { return AZ(separator); }

		public string AZ(string separator)
		{
			return Q(separator, BZ());
		}

		/// <summary>The text of an empty list.</summary>
		public string BZ()
		{
			return V();
		}
	}
}
