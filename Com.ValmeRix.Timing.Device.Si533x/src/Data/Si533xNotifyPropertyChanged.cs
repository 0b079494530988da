/*
 * Sets the Si533xDesign type for design-bound change-notifying objects; the protected
 * parameterless constructor starts with no design.
 */
using Com.ValmeRix.Timing.Device.Data;
using System;

namespace Com.ValmeRix.Timing.Device.Si533x.Data
{
    [Serializable]
    public abstract class Si533xNotifyPropertyChanged : DesignNotifyPropertyChanged<Si533xDesign>
    {
        protected Si533xNotifyPropertyChanged() : this(null) { }
        public Si533xNotifyPropertyChanged(Si533xDesign design) : base(design)
        {
        }
    }
}
