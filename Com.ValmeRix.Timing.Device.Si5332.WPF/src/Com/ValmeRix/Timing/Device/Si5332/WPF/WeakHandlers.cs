using System;
using System.ComponentModel;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF
{
    /// <summary>
    /// Adds a weak property-changed handler to an object, as its own Add_PropertyChanged_Weak_Handler does.
    /// </summary>
    internal static class WeakHandlers
    {
        public static void Add_PropertyChanged_Weak_Handler(NotifyPropertyChanged obj, EventHandler<PropertyChangedEventArgs> handler)
        {
            obj.Add_PropertyChanged_Weak_Handler(handler);
        }
    }
}
