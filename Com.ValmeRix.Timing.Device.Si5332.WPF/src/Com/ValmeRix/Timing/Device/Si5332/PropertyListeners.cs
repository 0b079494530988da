using System;
using System.ComponentModel;

namespace Com.ValmeRix.Timing.Device.Si5332
{
    /// <summary>
    /// The Si5332 pin controls' name for A.PropertyBinding: listens to one property of an object
    /// (the handler runs on its changes) until disposed.
    /// </summary>
    public class EventHandlerRemover_PropertyChanged : A.PropertyBinding
    {
        public EventHandlerRemover_PropertyChanged(object obj, string property, EventHandler<PropertyChangedEventArgs> on_changed)
            : base(obj, property, on_changed)
        {
        }
    }

    /// <summary>
    /// The pin radio control's name for the same listener on an input pin's config.
    /// </summary>
    public class Pin_Listener : EventHandlerRemover_PropertyChanged
    {
        public Pin_Listener(object obj, string property, EventHandler<PropertyChangedEventArgs> on_changed)
            : base(obj, property, on_changed)
        {
        }
    }
}
