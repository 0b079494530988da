using System;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Si5332.Data.SpreadSpectrum
{
    /// <summary>
    /// Unnumbered, so values follow declaration order and reordering changes serialized data.
    /// </summary>
    [Serializable]
    public enum Si5332SpreadSpectrumControlState
    {
        Disabled,
        Pin_Controlled,
        Reg_Controlled,
        // Older designs' state, read from their files and migrated to Reg_Controlled.
        Native,
        // Members that callers name, with values of their own.
        Static,
        // The spread spectrum panel's modes (values of their own).
        Combined = 5,
        Manual = 6,
        // The spread spectrum pane's mixed control modes (values of their own): enabled by default
        // (HD_PC) and disableable (HD_WC).
        HD_PC = 7,
        HD_WC = 8,
    }
}
