/*
 * Generic contract: Poll takes a T proposal and returns a bool.
 */
namespace A
{
	public interface IProposalPoller<T>
	{
		bool Poll(T proposal);
	}
}
