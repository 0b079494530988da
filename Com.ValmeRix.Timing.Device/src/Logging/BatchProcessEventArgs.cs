/*
 * Describes a batch process for the start and end events; its public fields stay at their defaults
 * until set.
 */
using System;
using Com.ValmeRix.Timing.USBXp;

namespace Com.ValmeRix.Timing.Device.Logging
{
	public class BatchProcessEventArgs : EventArgs
	{
		public LogSource Source;

		public string Description;

		public bool Is_Polling_Process;

		public bool Quiet;

		public USBXpressDevice USB;

		public BatchProcessEventArgs() : base()
		{
		}
	}
}
