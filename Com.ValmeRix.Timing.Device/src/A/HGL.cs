using System;

namespace A
{
	/// <summary>
	/// A list that watches its items (the base library's ObservableItemList): the PTP module's
	/// tables, the EVB GUI's saved API calls, and the Si533x pin and profile lists
	/// (CollectionBase) derive from it.
	/// </summary>
	[Serializable]
	public class HGL<T> : Com.ValmeRix.Timing.Misc.ObservableItemList<T>
	{
		public HGL() { }

		/// <summary>Raised when a property of one of the items changes.</summary>
		[field: NonSerialized]
		public event EventHandler<Com.ValmeRix.Timing.Device.Data.ItemPropertyChangedEventArgs> ItemPropertyChanged;

		/// <summary>The same change under the short name the item-watching collections give it (ObservableItemCollection.UO).</summary>
		[field: NonSerialized]
		public event EventHandler<CAL> UO;

		protected override void OnItemPropertyChanged(object item, string property_name)
		{
			base.OnItemPropertyChanged(item, property_name);
			ItemPropertyChanged?.Invoke(this, new Com.ValmeRix.Timing.Device.Data.ItemPropertyChangedEventArgs(item, property_name));
			UO?.Invoke(this, new CAL(item, property_name));
		}
	}
}

namespace Com.ValmeRix.Timing.Device.Misc
{
	/// <summary>
	/// The item-watching list under the name the Si533x lists use.
	/// </summary>
	[Serializable]
	public class CollectionBase<T> : A.HGL<T>
	{
		public CollectionBase() { }
	}
}
