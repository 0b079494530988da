/*
 * Single parameterless void Run method for implementers.
 */
namespace A
{
	public interface IRunnable
	{
		void Run();
	}
}
