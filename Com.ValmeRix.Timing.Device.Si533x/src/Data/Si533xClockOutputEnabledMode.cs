using System;

namespace Com.ValmeRix.Timing.Device.Si533x.Data
{
    /// <summary>
    /// Member names go into saved XML; keep them stable and add new members at the end.
    /// </summary>
    [Serializable]
    public enum Si533xClockOutputEnabledMode
    {
        /// <summary>
        /// Unused is the first member and is therefore the default for a new output.
        /// </summary>
        Unused,
        Enable_AB,
        Enable_A,
        Enable_B,
        // Members that callers name, with values of their own.
        Normal,
        Dis_w_PDN_KPDN,
        Dis_w_PDN_HZ,
        Dis_w_PDN_LZ,
    }

    [Serializable]
    public enum Si533xClockOutputSource
    {
        PLL,
        Input,
        // The output panels' name of a source they do not support (slew rate, phase offset and spread
        // spectrum show "Not Supported" for it).
        SAWB,
        // The output source combos' and frames' names (VCO; crystal or clock input), values of their own.
        VCO,
        Crystal,
        Clock,
    }

    [Serializable]
    public enum Si533xOutputDisabledStateID
    {
        StopLow,
        StopHigh,
        HiZ,
        AlwaysOn,
        // The disabled-state combo's name for one line of the differential pair high, the other low
        // (a value of its own).
        Both,
    }

    [Serializable]
    public enum Si533xSpreadSpectrumDirection
    {
        Down,
        Center,
        // Up spread, named by the output frequency view: a value of its own.
        Up,
    }

    /// <summary>
    /// Function a control pin takes. None is the default, so an unset pin reads as None.
    /// </summary>
    [Serializable]
    public enum Si533xPinControlledFunction
    {
        None,
        I2C_Lsb,
        Frequency_Increase,
        Frequency_Decrease,
        Frequency_Select0,
        Frequency_Select1,
        Reset,
        OEB_All,
        Spread_Spectrum_Enabled,
        Phase_Increment,
        Phase_Decrement,
        OEB0,
        OEB1,
        OEB2,
        OEB3,
        /// <summary>
        /// CLKIN, FDBK and GND are the defaults the pin list gives fixed pins on some parts.
        /// </summary>
        CLKIN,
        FDBK,
        REFCLKSE,
        FDBKSE,
        GND,
        // Members that callers name, with values of their own: the output
        // functions the pin-pair panels set on pins 3/4 and 4/5.
        CMOS,
        CMOSInverted,
        Disabled,
        DifferentialOutput,
        DifferentialOutputComplement,
        DifferentialPseudoOutput,
        DifferentialPseudoOutputComplement,
        Gb1,
        Gb2,
        OutputDivider4b5,
        // The status functions the pin-function notes describe (values of their own).
        Alarm_Status,
        OOF,
        COR,
        Status_Real_Time,
        Host_Status_Real_Time,
        Summary_COR_Badge,
        Summary_OOF_Alarm,
        Summary_LOS_Badge,
        Summary_LOS_Alarm,
        LOS,
    }
}
