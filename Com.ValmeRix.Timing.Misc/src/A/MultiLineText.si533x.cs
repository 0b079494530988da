namespace A
{
	public partial class MultiLineText
	{
		/// <summary>A StringList (the readable list of lines) taken as the same lines.</summary>
		public static implicit operator MultiLineText(Com.ValmeRix.Timing.Misc.StringList list)
		{
			return list == null ? null : new MultiLineText(list.ToArray());
		}

		/// <summary>Adds a formatted line (an error of a check list).</summary>
		public void E(string format, params object[] args) { WA(format, args); }

		/// <summary>The lines joined by new lines, each line after the first led by the prefix.</summary>
		public string ToStringNL(string prefix = "") { return string.Join(System.Environment.NewLine + prefix, this); }
	}
}
