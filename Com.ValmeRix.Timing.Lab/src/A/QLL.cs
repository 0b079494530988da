namespace A
{
	/// <summary>
	/// A line output written to a file, made with its format first.
	/// </summary>
	public class QLL : Com.ValmeRix.Timing.Misc.LineOutput
	{
		public QLL(Com.ValmeRix.Timing.Misc.LineOutputFormat format, string path) : base(path, format)
		{
		}
	}
}
