namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// An item of a collection and the property of it that changed (A.CL), as a collection's
    /// ItemPropertyChanged event hands it on.
    /// </summary>
    public class CollectionItemChangedEventArgs : A.CL
    {
        public CollectionItemChangedEventArgs(object item, string propertyName) : base(item, propertyName) { }
    }
}
