using System.Text;

namespace Com.ValmeRix.Timing.WPF.Misc
{
	/// <summary>
	/// Collects the lines of a markup text (a view's XAML help document), one line per L call; ToString gives them
	/// joined by new lines.
	/// </summary>
	public class MarkupCollector
	{
		private readonly StringBuilder Text = new StringBuilder();

		public void L(string line)
		{
			Text.AppendLine(line);
		}

		public override string ToString()
		{
			return Text.ToString();
		}
	}
}
