namespace A
{
	/// <summary>
	/// The short name that the base library's files use for the log.
	/// </summary>
	public class YH : Com.ValmeRix.Timing.Misc.Log
	{
	}
}
