namespace Com.ValmeRix.Timing.Device.WPF.Misc
{
    /// <summary>
    /// The services' preferences name the base library's property bag as Misc.NotifyPropertyChanged, which
    /// from the device controls' namespaces means this namespace: the same class.
    /// </summary>
    [System.Serializable]
    public class NotifyPropertyChanged : Com.ValmeRix.Timing.Misc.NotifyPropertyChanged
    {
        // The preferences' names for the store's getter and setter.
        public T xGet<T>(string key) { return Get_Property<T>(key); }
        public bool xSet<T>(string key, T value) { return Set_Property(key, value); }
    }
}
