/*
 * Two-valued state: Inactive is 0 and the default, Active is 1.
 */
namespace A
{
	public enum ActivityState
	{
		Inactive,
		Active
	}
}
