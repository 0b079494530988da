/*
 * Reported before a pause; the base constructor builds its whole message.
 */
namespace Com.ValmeRix.Timing.Device.Logging
{
	public class PausingEventArgs : PauseEventArgsBase
	{
		public PausingEventArgs(int pause_msec, string explain_fmt, params object[] explain_args) : base(pause_msec, explain_fmt, explain_args)
		{
		}
	}
}
