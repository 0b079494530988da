using System;

using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;

using A;

namespace Com.ValmeRix.Timing.Device.Si5332.Data {
    /// <summary>
    /// <para>
    /// Base class for Si5332 design ui data supporting notification of property
    /// change events as well as validation of property values.  Properties must be
    /// located entirely within a sub class in order to perform dynamic access.
    /// </para>
    /// </summary>
    [Serializable, VT]
    public abstract class Si5332NotifyPropertyChanged : DesignNotifyPropertyChanged<Si5332Design> {

        /// <summary>
        /// Parameterless form passes a null design; the design must then be supplied before any
        /// design-dependent member is used.
        /// </summary>
        protected Si5332NotifyPropertyChanged () : this(null) { }

        public Si5332NotifyPropertyChanged (Si5332Design design) : base(design) { }

    }
}
