/*
 * One read-write string property, Protected_Features_Password, for implementers.
 */
namespace A
{
	public interface IPasswordProtected
	{
		string Protected_Features_Password
		{
			get;
			set;
		}
	}
}
