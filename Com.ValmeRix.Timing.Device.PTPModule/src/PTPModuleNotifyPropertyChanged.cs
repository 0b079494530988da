/*
 * Abstract base for PTP module data objects tied to a design; the parameterless constructor passes
 * a null design.
 */
using Com.ValmeRix.Timing.Device.Data;
using System;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    [Serializable]
    public abstract class PTPModuleNotifyPropertyChanged : DesignNotifyPropertyChanged<PTPModuleDesign>
    {
        protected PTPModuleNotifyPropertyChanged() : this(null) { }

        public PTPModuleNotifyPropertyChanged(PTPModuleDesign design) : base(design) { }
    }
}
