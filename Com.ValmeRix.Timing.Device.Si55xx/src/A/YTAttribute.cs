namespace A
{
	/// <summary>
	/// The long description of an enum value, beside its label (DFL). Named YTAttribute so that
	/// [A.YT(...)] finds it: A.YT itself is the divider-range order enum.
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = false)]
	public class YTAttribute : XM
	{
		public YTAttribute(string text) : base(text) { }
	}
}
