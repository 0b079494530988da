using System.ComponentModel;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
    /// <summary>A property of an object to bind (GenericBinding) under the name the output editors give it.</summary>
    public class MultiBD : GenericBinding
    {
        public MultiBD(object obj, string property, PropertyChangedEventHandler handler) : base(obj, property, handler) { }
    }
}
