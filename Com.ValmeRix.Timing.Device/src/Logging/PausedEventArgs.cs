/*
 * Reported after a pause, its message gets the lead text reserved for PausedEventArgs.
 */
namespace Com.ValmeRix.Timing.Device.Logging
{
	public class PausedEventArgs : PauseEventArgsBase
	{
		public PausedEventArgs(int pause_msec, string explain_fmt, params object[] explain_args) : base(pause_msec, explain_fmt, explain_args)
		{
		}
	}
}
