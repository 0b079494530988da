/*
 * Contract with one bool-returning method that takes a property name.
 */
namespace A
{
	public interface ICollectionNotifier
	{
		bool Resend_NotifyPropertyChanged_To_Collection(string property_name);
	}
}
