/*
 * Read-only pair of an object Value and a Reason string.
 */
namespace A
{
	public interface IRejection
	{
		object Value
		{
			get;
		}

		string Reason
		{
			get;
		}
	}
}
