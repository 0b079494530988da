/*
 * Joins IMessageSource and IResult, adding a read-only Has_Result_Details flag.
 */
namespace A
{
	public interface IDetailedResult : IMessageSource, IResult
	{
		bool Has_Result_Details
		{
			get;
		}
	}
}
