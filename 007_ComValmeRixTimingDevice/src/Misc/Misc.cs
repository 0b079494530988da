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
        // Members the callers name that the first commit lacks (the same value where only the spelling differs).
        Highest,
        Fast = Speed400k,
        Normal = Speed100k,
        S100Khz = Speed100k,
        Standard = Speed100k,
        _100_kHz = Speed100k,
        _100kHz = Speed100k

    }

    [Serializable]
    [A.VT]
    public enum IODirection : int { Input, Output,
    // Members the callers name that the first commit lacks (the same value where only the spelling differs).
    IN = Input,
    OUT = Output

 }

    public enum MemoryType {
        /// <summary>
        /// Above always-resident 33 registers.  size = 1792 bytes
        /// </summary>
        NonVolatile,

        /// <summary>
        /// The always-resident 33 registers, resides address space 0x00-0x20, 0x11D-0x21D.  size = 34 bytes
        /// </summary>
        Volatile,

        /// <summary>
        /// The digipots' name for their volatile (RAM) wiper memory.
        /// </summary>
        RAM = Volatile,
        // Members the callers name that the first commit lacks (the same value where only the spelling differs).
        Memory,
        // Names the Si538x code uses: the same value where only the spelling differs, else a value of its own
        @volatile = Volatile,
        nvm = NonVolatile,
    };


}
