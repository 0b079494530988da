using System;
using Com.ValmeRix.Timing.Core.Extensions;
using Com.ValmeRix.Timing.Device.Data;

namespace Com.ValmeRix.Timing.Device.SiMock1.Data
{
    /// <summary>
    /// Archive, provides a DataContext, so most class can provide change notification.
    /// </summary>
    [Serializable]
    [SizeAwareClass]
    public abstract class SiMock1NotifyPropertyChanged : DesignNotifyPropertyChanged<SiMock1Design>
    {

        /// <summary>
        /// Overloaded, passes null for DataContext.
        /// </summary>
        protected SiMock1NotifyPropertyChanged() : this(null)
        { }

        /// <summary>
        /// Overloaded, passes in DataContext object.
        /// </summary>
        /// <param name="design"></param>
        public SiMock1NotifyPropertyChanged(SiMock1Design design)
            : base(design)
        { }
    }
}
