/*
 * Single read-only Is_Valid flag for implementers.
 */
namespace A
{
	public interface IValidatable
	{
		bool Is_Valid
		{
			get;
		}
	}
}
