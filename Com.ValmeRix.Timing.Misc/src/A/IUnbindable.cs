/*
 * Single parameterless Unbind method for implementers.
 */
namespace A
{
	public interface IUnbindable
	{
		void Unbind();
	}
}
