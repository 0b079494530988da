using MathNet.Numerics.Statistics;
using System;

using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Logging;

using Com.ValmeRix.Timing.Misc;

using Free.Misc;

namespace Com.ValmeRix.Timing.Device.Misc { 
    /// <summary>
    /// Serializable with values from order, so reordering changes persisted values.
    /// </summary>
    [Serializable]
    public enum I2CSpeed {
        Speed100k,
        Speed400k,
        // Members that callers name, with values of their own.
        Highest

    }

    [Serializable]
    [A.VT]
    public enum IODirection : int { Input, Output }

    public enum MemoryType {
        /// <summary>
        /// Above always-resident 33 registers.  size = 1792 bytes
        /// </summary>
        NonVolatile,

        /// <summary>
        /// The always-resident 33 registers, resides address space 0x00-0x20, 0x11D-0x21D.  size = 34 bytes
        /// </summary>
        Volatile,
        // Members that callers name, with values of their own.
        Memory
    };


}
