/*
 * Extends IMessageSource with a read-only Is_Error flag.
 */
namespace A
{
	public interface IErrorMessage : IMessageSource
	{
		bool Is_Error
		{
			get;
		}
	}
}
