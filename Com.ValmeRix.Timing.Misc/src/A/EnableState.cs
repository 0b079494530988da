/*
 * Disabled is 0 and the default value; Enabled is 1.
 */
namespace A
{
	public enum EnableState
	{
		Disabled,
		Enabled
	}
}
