namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// A list that reports its changes (the bytes a generic API call sends), for the prefs that
    /// hold it and the controls bound to it.
    /// </summary>
    public class NotifyCollection<T> : System.Collections.ObjectModel.ObservableCollection<T>
    {
    }
}
