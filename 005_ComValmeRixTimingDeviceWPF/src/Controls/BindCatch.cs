using System.ComponentModel;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.WPF.Controls
{
    /// <summary>
    /// The name that the percent entry control gives the bound-member helper of the WPF framework: one
    /// property of one object, read by VALUE and written with Set_With_Catch.
    /// </summary>
    public class BindCatch : GenericBinding
    {
        public BindCatch(object obj, string property, PropertyChangedEventHandler handler) : base(obj, property, handler) { }

        public T VALUE<T>() { return OZ<T>(); }
    }
}
