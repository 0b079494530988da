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
        // Members that callers name, with values of their own.
        HzGenerator,
        // The input-mode combos' names: not applicable (NA, na), no input type (NONE), values of their own.
        NA,
        na,
        NONE,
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
        // Members that callers name, with values of their own.
        Unknown,
        // The input-pin combos' pins (CKIN1/2, SDI, XA/XB; the P0..P3 pairs), values of their own.
        CKIN1,
        CKIN2,
        SDI,
        XA_XB,
        P0_P0B,
        P1_P1B,
        P2_P2B,
        P3_P3B,
    }
}
