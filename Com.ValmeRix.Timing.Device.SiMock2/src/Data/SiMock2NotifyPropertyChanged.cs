/*
 * Binds the generic DesignNotifyPropertyChanged base to SiMock2Design for SiMock2 data classes;
 * the protected parameterless constructor passes a null design, the other passes the given one.
 */
using System;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Core.Extensions.ExceptionLocator;

namespace Com.ValmeRix.Timing.Device.SiMock2.Data
{
    [Serializable]
    [ExceptionLocator]
    public abstract class SiMock2NotifyPropertyChanged : DesignNotifyPropertyChanged<SiMock2Design>
    {
        protected SiMock2NotifyPropertyChanged()
            : this(null)
        {
            
        }

        public SiMock2NotifyPropertyChanged(SiMock2Design design)
            : base(design)
        {
            
        }
    }
}
