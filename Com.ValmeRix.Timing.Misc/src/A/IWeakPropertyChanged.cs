using System;
using System.ComponentModel;

namespace A
{
	/// <summary>
	/// Registers an EventHandler of PropertyChangedEventArgs through
	/// Add_PropertyChanged_Weak_Handler.
	/// </summary>
	public interface IWeakPropertyChanged
	{
		void Add_PropertyChanged_Weak_Handler(EventHandler<PropertyChangedEventArgs> handler);
	}
}
