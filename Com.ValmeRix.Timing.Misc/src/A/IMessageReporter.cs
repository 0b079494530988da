/*
 * Reporter contract: Report accepts SPK values, Flush takes nothing, Message_Only is read-write.
 */
namespace A
{
	public interface IMessageReporter
	{
		bool Message_Only
		{
			get;
			set;
		}

		void Report(SPK message);

		void Flush();
	}
}
