using Com.ValmeRix.Timing.Device.Data;
using System;

namespace Com.ValmeRix.Timing.Device.SiMock1.Data
{
    /// <summary>
    /// A custom clock output format used to exercise the code.
    /// </summary>
    [Serializable]
    public class SiMock1ClockOutputFormat : ClockOutputFormat
    {
        /// <summary>
        /// Adds nothing to the base format, but gives this device a type of its own.
        /// </summary>
        public SiMock1ClockOutputFormat() : base()
        { }
    }
}
