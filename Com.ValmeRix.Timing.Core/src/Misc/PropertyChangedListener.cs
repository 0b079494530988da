using System;
using System.ComponentModel;

namespace Com.ValmeRix.Timing.Core.NotifyPropertyChanged
{
	/// <summary>
	/// A.PropertyChangedListener under the namespace the Si538x firmware export view imports: the same
	/// listener (Create attaches the handler to the source's PropertyChanged).
	/// </summary>
	public class PropertyChangedListener : A.PropertyChangedListener
	{
		protected PropertyChangedListener(INotifyPropertyChanged target, EventHandler<PropertyChangedEventArgs> handler)
			: base(target, handler)
		{
		}

		public static new PropertyChangedListener Create(INotifyPropertyChanged target, EventHandler<PropertyChangedEventArgs> handler)
		{
			return new PropertyChangedListener(target, handler);
		}
	}
}
