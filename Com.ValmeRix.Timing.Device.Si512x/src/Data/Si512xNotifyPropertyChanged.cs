/*
 * Serializable base for Si512x design data that raises property-change notices, tying the shared
 * notifying base to the Si512x design type. Its parameterless constructor chains with a null
 * design.
 */
using System;
using Com.ValmeRix.Timing.Device.Data;
using AntiDebugging;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si512x.Misc;

namespace Com.ValmeRix.Timing.Device.Si512x.Data
{
    [Serializable]
    [Design]
    public abstract class Si512xNotifyPropertyChanged : DesignNotifyPropertyChanged<Si512xDesign>
    {
        protected Si512xNotifyPropertyChanged()
            : this(null)
        {
        }

        public Si512xNotifyPropertyChanged(Si512xDesign design)
            : base(design)
        {
        }
    }
}
