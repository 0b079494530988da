/*
 * Read-only Source_Dir with an Is_Available flag and an Unavailable_Reason string.
 */
namespace A
{
	public interface ISourceLocation
	{
		string Source_Dir
		{
			get;
		}

		bool Is_Available
		{
			get;
		}

		string Unavailable_Reason
		{
			get;
		}
	}
}
