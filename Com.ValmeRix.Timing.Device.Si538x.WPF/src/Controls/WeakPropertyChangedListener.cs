using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
    /// <summary>
    /// Listens to an object's property changes without keeping the listener alive
    /// (NotifyPropertyChanged.Add_PropertyChanged_Weak_Handler under the name the input editors use).
    /// </summary>
    internal static class WeakPropertyChangedListener
    {
        public static void Create(NotifyPropertyChanged source, EventHandler<PropertyChangedEventArgs> handler)
        {
            source.Add_PropertyChanged_Weak_Handler(handler);
        }
    }

    internal static class Si538xCaptionExtensions
    {
        /// <summary>The names joined by ", ", or default_text when there are none.</summary>
        public static string Join_Or_Default(this IEnumerable<string> items, string default_text)
        {
            return items.Any() ? items.Join(", ") : default_text;
        }
    }
}
