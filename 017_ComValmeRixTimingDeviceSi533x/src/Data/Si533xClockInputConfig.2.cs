using System;

namespace Com.ValmeRix.Timing.Device.Si533x.Data
{
    /// <summary>
    /// Enum names are stored in saved designs, so renaming a member breaks loading older files.
    /// </summary>
    [Serializable]
    public enum Si533xClockInputModeID
    {
        Xtal,
        DifferentialClock,
        SingleEndedClock_CMOS,
        SingleEndedClock_SSTL_HSTL,
        // Members the callers name that the first commit lacks (Crystal: the same value where only the spelling differs).
        HzGenerator,
        Crystal = Xtal,
    }

    [Serializable]
    public enum Si533xClockInputPin
    {
        IN1_2,
        IN3,
        IN4,
        IN5_6,
        /// <summary>
        /// None comes last, so adding a pin before it shifts its numeric value.
        /// </summary>
        None,
        // Members the callers name that the first commit lacks (the same value where only the spelling differs).
        Unknown
    }
}
