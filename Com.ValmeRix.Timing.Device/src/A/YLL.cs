namespace A
{
	/// <summary>
	/// The design objects' name for a change source that forwards its changes to the collection
	/// holding it (ICollectionNotifier, which NotifyPropertyChanged implements).
	/// </summary>
	public interface YLL : ICollectionNotifier, UAL
	{
	}

	/// <summary>
	/// The design objects' name for a change source that takes weak handlers
	/// (IWeakPropertyChanged).
	/// </summary>
	public interface UAL : IWeakPropertyChanged
	{
	}

	/// <summary>
	/// The design objects' name for an object that reports whether it is valid (IValidatable).
	/// </summary>
	public interface LLL : IValidatable
	{
	}
}
