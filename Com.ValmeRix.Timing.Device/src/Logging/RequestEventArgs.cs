/*
 * Common arguments for request start and end events, naming the log source, device and polling
 * flag.
 */
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.USBXp;

namespace Com.ValmeRix.Timing.Device.Logging
{
	public class RequestEventArgs : EventArgsBase
	{
		public LogSource Source
		{
			get;
			internal set;
		}

		public USBXpressDevice USB;

		public bool Is_Polling_Related
		{
			get;
			internal set;
		}

		public RequestEventArgs() : base()
		{
		}
	}
}
