/*
 * Pause event arguments whose log message is built once, in the constructor, from string-table
 * text.
 */
namespace Com.ValmeRix.Timing.Device.Logging
{
	using Com.ValmeRix.Timing.Core;
	using StringTable = global::A.StringTable;

	public abstract class PauseEventArgsBase : EventArgsBase
	{
		public int Milliseconds;

		public PauseEventArgsBase(int pause_msec, string explain_fmt, params object[] explain_args)
		{
			this.Milliseconds = pause_msec;
			MessageBuilder message = new MessageBuilder();
			// Only PausedEventArgs takes the first entry, and PausingEventArgs and any other
			// subclass take the second.
			message.Add(this is PausedEventArgs ? StringTable.Get(1514) : StringTable.Get(1499));
			message.Add(StringTable.Get(1527), new object[] { this.Milliseconds });
			// With a null or empty format no explanation is appended, and explain_args are
			// ignored.
			if (!string.IsNullOrEmpty(explain_fmt))
			{
				message.Add(StringTable.Get(1550) + explain_fmt, explain_args);
			}
			base.Message = message.ToString();
		}
	}
}
