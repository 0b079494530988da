/*
 * Factory contract whose Create returns object, paired with a settable Name.
 */
namespace A
{
	public interface INamedFactory
	{
		string Name
		{
			get;
			set;
		}

		object Create();
	}
}
