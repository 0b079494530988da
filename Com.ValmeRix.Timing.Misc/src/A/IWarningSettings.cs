/*
 * Single parameterless Enable_Standard_Warnings method for implementers.
 */
namespace A
{
	public interface IWarningSettings
	{
		void Enable_Standard_Warnings();
	}
}
