namespace Com.ValmeRix.Timing.Device.Data
{
    /// <summary>
    /// An item of a design's collection and the property of it that changed (A.CL), as the collection's
    /// ItemPropertyChanged event hands it on.
    /// </summary>
    public class ItemPropertyChangedEventArgs : A.CL
    {
        public ItemPropertyChangedEventArgs(object item, string propertyName) : base(item, propertyName) { }
    }
}
