/*
 * Low 0, Medium 1, High 2; Low is the default.
 */
namespace A
{
	public enum PriorityLevel
	{
		Low,
		Medium,
		High
	}
}
