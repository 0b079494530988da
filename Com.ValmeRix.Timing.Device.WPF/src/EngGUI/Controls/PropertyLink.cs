using System;
using System.ComponentModel;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls
{
    /// <summary>
    /// The name that the register value editor gives the bound-member helper of the WPF framework: one
    /// property of one object, read by name; Subscribe reports the object's changes of that property
    /// (or of all properties) to a handler.
    /// </summary>
    public class PropertyLink : GenericBinding
    {
        public PropertyLink(object obj, string property, EventHandler<PropertyChangedEventArgs> handler)
            : base(obj, property, handler == null ? null : new PropertyChangedEventHandler(handler))
        {
        }

        public void Subscribe(PropertyChangedEventHandler handler)
        {
            string first = Property.Split('.')[0];
            if (Object is INotifyPropertyChanged npc)
                npc.PropertyChanged += (sender, e) =>
                {
                    if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == first)
                        handler(this, e);
                };
        }
    }
}
