namespace A
{
	/// <summary>
	/// The keyed settings (output enables, phase delays) the part keeps in its property store,
	/// saved as XML.
	/// </summary>
	[System.Serializable]
	public class ZWL<TKey, TValue> : SerializableDictionary<TKey, TValue>
	{
		public ZWL() { }
	}
}
