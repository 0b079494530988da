/*
 * Off is 0 and the default value, On is 1.
 */
namespace A
{
	public enum SwitchState
	{
		Off,
		On
	}
}
