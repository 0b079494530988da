namespace Com.ValmeRix.Timing.Device.Data
{
    /// <summary>
    /// An item of a design's collection and the property of it that changed (A.CL), as the collection's
    /// ItemPropertyChanged event hands it on.
    /// </summary>
    public class ItemPropertyChangedEventArgs : Com.ValmeRix.Timing.Device.Metadata.Events.ItemPropertyChangedEventArgs
    {
        public ItemPropertyChangedEventArgs(object item, string propertyName) : base(item, propertyName) { }
    }
}

namespace Com.ValmeRix.Timing.Device.Metadata.Events
{
    /// <summary>The collection's event data under the name the Si538x outputs' handler uses.</summary>
    public class ItemPropertyChangedEventArgs : Com.ValmeRix.Timing.Device.ItemPropertyChangedEventArgs
    {
        public ItemPropertyChangedEventArgs(object item, string propertyName) : base(item, propertyName) { }
        public string PropertyName { get { return Property_Name; } }
    }
}

namespace Com.ValmeRix.Timing.Device
{
    /// <summary>The collection's event data under the name the device views' handlers use.</summary>
    public class ItemPropertyChangedEventArgs : A.CL
    {
        public ItemPropertyChangedEventArgs(object item, string propertyName) : base(item, propertyName) { }
    }
}
