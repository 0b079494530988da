/*
 * Marks the end of a batch process and adds nothing to its base.
 */
namespace Com.ValmeRix.Timing.Device.Logging
{
	public class EndBatchProcessEventArgs : BatchProcessEventArgs
	{
		public EndBatchProcessEventArgs() : base()
		{
		}
	}
}
