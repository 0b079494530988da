/*
 * Abstract, serializable base for objects that raise property-change notifications and belong to a
 * design, with the generic design type fixed to this device's design.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si5302.Data;
using Com.ValmeRix.Timing.Device.Si5302.IO;
using Com.ValmeRix.Timing.Device.Si5302.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using A;

namespace Com.ValmeRix.Timing.Device.Si5302.Data
{
    [VT]
    [System.Serializable]
    public abstract class Si5302NotifyPropertyChanged : DesignNotifyPropertyChanged<Si5302Design>
    {
        /// <summary>
        /// Protected parameterless constructor that chains to the design constructor with a null
        /// design.
        /// </summary>
        protected Si5302NotifyPropertyChanged() : this(null) { }
        public Si5302NotifyPropertyChanged(Si5302Design design) : base(design) { }
    }
}
