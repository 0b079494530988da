namespace System.Threading.Tasks
{
	/// <summary>
	/// Stands in for TaskEx of Microsoft.Bcl.Async (the .NET 4.0 async pack, not served for net48): on
	/// .NET 4.5 and later its Run is Task.Run. The Si538x DUT dump report window calls it.
	/// </summary>
	internal static class TaskEx
	{
		public static Task Run(Action action) { return Task.Run(action); }
		public static Task<TResult> Run<TResult>(Func<TResult> function) { return Task.Run(function); }
	}
}
