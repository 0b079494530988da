using System;

namespace A
{
	/// <summary>
	/// The capture of the planner's input for the EVB's debug files (on while enabled): Captured_Text gives
	/// what was captured. Nothing in this code writes into it, so the capture is empty.
	/// </summary>
	public sealed class PlannerInputCapture : IDisposable
	{
		public PlannerInputCapture(bool start, bool enabled)
		{
			Enabled = enabled;
		}

		public bool Enabled { get; private set; }

		public string Captured_Text()
		{
			return string.Empty;
		}

		public void Dispose()
		{
		}
	}
}
