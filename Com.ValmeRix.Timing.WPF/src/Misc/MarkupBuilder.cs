using System.Globalization;
using System.Text;

namespace Com.ValmeRix.Timing.WPF.Misc
{
	/// <summary>
	/// Builds a view's notes text piece by piece: each Add appends its text with ^0, ^1, ... replaced by the
	/// arguments given. The notes' own markers (@b, @/, @li, @noteN, ...) stay in the text as written.
	/// </summary>
	public class MarkupBuilder
	{
		private readonly StringBuilder Text = new StringBuilder();

		public void Add(string text, params object[] args)
		{
			for (int i = args.Length - 1; i >= 0; i--)
				text = text.Replace("^" + i, System.Convert.ToString(args[i], CultureInfo.InvariantCulture));
			Text.Append(text);
		}

		public override string ToString()
		{
			return Text.ToString();
		}
	}
}
