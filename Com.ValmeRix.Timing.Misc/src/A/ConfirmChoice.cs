/*
 * Confirmation answer: No is 0 and the default value, Yes is 1.
 */
namespace A
{
	public enum ConfirmChoice
	{
		No,
		Yes
	}
}
