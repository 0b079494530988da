/*
 * Marks the start of a batch process and adds nothing to its base.
 */
namespace Com.ValmeRix.Timing.Device.Logging
{
	public class StartBatchProcessEventArgs : BatchProcessEventArgs
	{
		public StartBatchProcessEventArgs() : base()
		{
		}
	}
}
