/*
 * Collection and property change notifications plus an ItemChanged event carrying CAL.
 */
using System;
using System.Collections.Specialized;

namespace A
{
	public interface IObservableList : INotifyCollectionChanged, System.ComponentModel.INotifyPropertyChanged
	{
		event EventHandler<CAL> ItemChanged;
	}
}
