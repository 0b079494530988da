/*
 * Bundles INotifyPropertyChanged, ICollectionNotifier and IWeakPropertyChanged with
 * OnPropertyChanged(string).
 */
using System.ComponentModel;

namespace A
{
	public interface INotifyingObject : INotifyPropertyChanged, ICollectionNotifier, IWeakPropertyChanged
	{
		void OnPropertyChanged(string property);
	}
}
