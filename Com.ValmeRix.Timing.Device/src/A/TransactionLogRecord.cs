namespace A
{
	/// <summary>
	/// A record of the MCU's transaction log (MCU.Transaction).
	/// </summary>
	public class TransactionLogRecord
	{
	}
}
