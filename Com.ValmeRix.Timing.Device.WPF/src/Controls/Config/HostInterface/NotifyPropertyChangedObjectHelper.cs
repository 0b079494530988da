using System.ComponentModel;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.WPF.Controls.Config.HostInterface
{
    /// <summary>
    /// The name that the host-interface controls give the bound-member helper of the WPF framework:
    /// one property of one object, read and written by name, reporting its changes to the handler.
    /// </summary>
    public class NotifyPropertyChangedObjectHelper : GenericBinding
    {
        public NotifyPropertyChangedObjectHelper(object obj, string property, PropertyChangedEventHandler handler) : base(obj, property, handler) { }

        public T Get_Value<T>() => OZ<T>();
    }
}
