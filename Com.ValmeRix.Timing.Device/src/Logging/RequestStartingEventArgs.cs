/*
 * Signals that a request is starting and adds nothing to its base.
 */
namespace Com.ValmeRix.Timing.Device.Logging
{
	public class RequestStartingEventArgs : RequestEventArgs
	{
		public RequestStartingEventArgs() : base()
		{
		}
	}
}
