namespace A
{
	/// <summary>
	/// A setting's value forced by the rest of the design, with the reason shown to the user; a
	/// setting with no forced value has none (null).
	/// </summary>
	public class GNK<T>
	{
		public GNK(T value, string reason)
		{
			Value = value;
			Reason = reason;
		}

		public T Value { get; private set; }

		public string Reason { get; private set; }
	}
}
