using System;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
    /// <summary>
    /// PAD input type - {Differential, CMOS}
    /// </summary>
    [Serializable()]
    public enum Si55xxInputBufferMode
    {
        /// <summary>
        /// Pad input type is differential, this is the default.
        /// </summary>
        Differential,

        /// <summary>
        /// Pad input type is CMOS
        /// </summary>
        CMOS,

        // The input-buffer view's terminations (values of their own).
        Internal_Termination,
        High_Impedance
    }
}
