/*
 * Single read-only Message string, the base of IErrorMessage and IDetailedResult.
 */
namespace A
{
	public interface IMessageSource
	{
		string Message
		{
			get;
		}
	}
}
