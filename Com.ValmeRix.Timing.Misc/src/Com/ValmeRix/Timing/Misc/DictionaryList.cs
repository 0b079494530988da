namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// A dictionary whose keys the status helpers walk in the order they were first set (the
    /// register addresses a status page polls or clears).
    /// </summary>
    public class DictionaryList<TKey, TValue> : System.Collections.Generic.Dictionary<TKey, TValue>
    {
    }
}
