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
