using System;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.ComponentModel;

using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using VerboseTranslationAttribute = global::A.VTAttribute;

namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
    // Inside the namespace, so that this alias doesn't clash with the global namespace A.
    using A = Com.ValmeRix.Timing.ComponentModel;

    /// <summary>
    /// Kinds of inner-loop calibration.
    /// </summary>
    public enum InnerLoopCalibration
    {
        GainCal = default(int),
        PiCal,
        // Names the Si538x code uses: values of their own
        Disabled,
        Cal_BW,
        NonVolatile,
        // The internal XA/XB view's calibrations of its grades: values of their own
        FAST_WC_HI_BW,
        SLOW_WC_LOOPFILTERTHEN1MHZLSB,
    }

    #region Part

    /// <summary>
    /// Serialized by name into saved designs, like the other Serializable enums here.
    /// </summary>
    [Serializable]
    public enum Si5388GradeID
    {
        None = default(int),
        ModuleCapable,
        NotModuleCapable,
        // Names the Si5388 mode view uses: values of their own
        E,
        AB,
    }

    /// <summary>
    /// Defines the mode setup for the Si5388.
    /// </summary>
    [Serializable]
    public enum Si5388ModeID
    {
        None = default(int),
        GM,
        BC,
        Generic,
        // Names the Si538x views use: values of their own
        R1,
        R0Simple,
        R0Advanced,
        // Names the Si5388 mode view uses: values of their own
        Free_Run,
        XO,
        Clock_or_Frame_Sync,
        ZDB_CORE,
        // The free-run view's register-controlled mode: a value of its own
        Reg_Controlled,
    }

    [Serializable]
    public enum Si5388PTPFunctionID
    {
        None = default(int),
        Sysclock,
        OnePPS,
        // Names the PTP function editor uses: a value of its own
        One_Pulse_Every_Millisecond,
    }

    [Serializable]
    public enum Si538xApplicationID
    {
        None = default(int),
        General_Purpose,
        SerDes_56G,
        // Names the Si538x code uses: values of their own
        SerDes_30G,
        WAN_10GbE,
        SDH_OC192,
        Jitter_Attenuating_Clock,
        Low_Use_Clock_Extension,
        OTN,
        WAN_ACCESS,
    }
    #endregion

    #region Clocks

    #region Input

    [Serializable]
    [VerboseTranslation]
    public enum Si538xInputPortID
    {
        /// <summary>
        /// None and the non-IN ports use negative values, so non-negative values stay free for IN0
        /// to IN4.
        /// </summary>
        None = -1,

        IN0 = 0,

        IN1 = 1,

        IN2 = 2,

        IN3 = 3,

        IN4 = 4,

        XA_XB = -2,

        REF = -3,
        // Names the Si538x views use: values of their own
        Manual = -4,
        A = -5
    }

    /// <summary>
    /// Groups ports by kind, as XA_XB, REF or IN.
    /// </summary>
    public enum Si538xInputPortType
    {
        XA_XB = 0,
        REF,
        IN,
        // Names the Si538x code uses: the same value where only the spelling differs, else a value of its own
        None = -1,
    }

    /// <summary>
    /// Has IN5, which Si538xInputPortID does not have, so the two enums cannot be cast one to the
    /// other across the whole range.
    /// </summary>
    [Serializable]
    [VerboseTranslation]
    public enum Si538xInputClockID
    {
        IN0 = default(int),
        IN1,
        IN2,
        IN3,
        IN4,
        IN5
    }

    /// <summary>
    /// The voltage swing for an input buffer.
    /// </summary>
    [Serializable]
    [VerboseTranslation]
    public enum Si538xVoltageSwingMode
    {
        /// <summary>
        /// Values are set explicitly, so serialized numbers do not shift.
        /// </summary>
        None = 0,
        Normal = 1,
        High = 2,
        RailToRail = 3,
        // Names the Si538x views use (the output format's swing combo and its checks), values of their own
        LVPECL = 4,
        HCSL = 5,
        MANUAL_LVEL = 6,
        CNT_CM = 7
    }

    /// <summary>
    /// The configurations and attributes of the LOS clock validation timer, (t). 
    /// This timer is used to verify whether the input is stable before rejecting/accepting
    /// the input clock as the selected reference or the synthesizer feedback clock. 
    /// When LOS_VALID_TIME is reached and the FOS detector has detected the clock frequency difference 
    /// between the output of the DSPLL divider and the input to PFD is within the limits of IN_OOF/FB_OOF threshold, 
    /// then the corresponding IN_SEL_VALID/FB_IN_SEL_VALID status is set, indicating that LOS and FOS detectors 
    /// detect the input of that clock/PLL to be stable and is qualified 
    /// to use the input for phase/delay tracking and apply frequency lock.
    /// </summary>
    [Serializable]
    public enum Si538xLOSValidationTime
    {
        /// <summary>
        /// T2ms is the default as value zero.
        /// </summary>
        T2ms = default(int),
        T100ms,
        T200ms,
        T1000ms,
        // Names the LOS validation time combo uses, values of their own (Validation_Time_In_Seconds knows none of them)
        Seconds_Is_100Hz,
        Seconds2,
        Seconds13,
        Seconds100
    }

    /// <summary>
    /// Buffer mode of an input.
    /// </summary>
    [Serializable]
    public enum Si538xInputBufferMode
    {
        None = default(int),

        /// <summary>
        /// Pulsed_CMOS is written as "CMOS" in XML, so older files with "CMOS" still load.
        /// </summary>
        [XmlEnum("CMOS")]
        Pulsed_CMOS,
        Standard_CMOS,
        Non_Standard_CMOS,
        Fixed_CMOS,

        Differential,
        // Names the Si538x code uses: the same value where only the spelling differs, else a value of its own
        Single_Ended,
        Lvcmos,
        Hcsl,
        Lvds,
        Lvpecl,
        Cml,
        // Kept as the one alias: the [XmlEnum] spells it ("CMOS").
        CMOS = Pulsed_CMOS,
    }

    #endregion

    #region Features

    /// <summary>
    /// Chooses when ramping applies: on input switch and holdover exit, on holdover exit only, or
    /// never.
    /// </summary>
    [Serializable]
    public enum Si538xRampMode
    {
        InputSwitchAndHOExit = default(int),
        HOExitOnly,
        Disabled,
        // Names the Si538x code uses: a value of its own
        Smooth,
        // The phase-delay ramp's kinds (the ramp mode editor): values of their own
        REGULATED,
        UNREGULATED_INTERNAL,
        UNREGULATED_EXTERNAL,
        // The PLL view's name: a value of its own
        Ramp_Valid,
    }

    /// <summary>
    /// Order runs from never supported to always supported.
    /// </summary>
    public enum Si538xStaticPhaseDelaySupport
    {
        Never = default(int),
        FactoryWithoutWarning,
        FactoryWithWarning,
        Always,
        // Names the enhanced phase delay view uses: a value of its own
        NOT_USED_TO_SET_STATIC_DELAY,
    }

    #endregion

    #region PLLs

    /// <summary>
    /// Features a PLL may support.
    /// </summary>
    public enum Si538xPLLFeature
    {
        InputClockAssignment = default(int),
        OutputClockAssignment,
        LOL,
        Bandwidth,
        DCO,
        Holdover,
        HoldoverBandwidth,
        HitlessSwitching,
        FineHitlessSwitching,
        HitlessSwitchingHelper,
        FOTF,
        PinBasedInputSelect,
        IODelay,
        FreeRun,
        // The output jitter and crosstalk entries' feature: a value of its own
        OutputFrequency_GTE_50Megahertz = FreeRun + 1,
        // The input selection view's XA/XB or crystal input: a value of its own
        Xaxb_or_XTAL = OutputFrequency_GTE_50Megahertz + 1,
    }

    [Serializable]
    public enum Si538xWirelessUnlockMode
    {
        /// <summary>
        /// Off is shown to users as "Disabled".
        /// </summary>
        [A.DisplayLabel("Disabled")]
        Off = default(int),

        [A.DisplayLabel("Mode #1")]
        Mode1,

        /// <summary>
        /// Mode2 is stored in XML as "Everything"; renaming it would break saved designs.
        /// </summary>
        [XmlEnum("Everything")]
        [A.DisplayLabel("Mode #2")]
        Mode2,

        // The wireless advanced mode editor's modes: values of their own
        Allow_Main_NCO_To_Run_Free,
        Force_Freeze,
        Enable_External_NCO_Control,
    }

    /// <summary>
    /// Unlock modes.
    /// </summary>
    [Serializable]
    public enum Si539xPUnlockMode
    {
        None = 0,
        InputsAndDomain3,
        Everything,
    }

    /// <summary>
    /// Sets whether free-run-only counts all available PLLs or only the assigned ones.
    /// </summary>
    public enum Si538xFreeRunOnlyTest
    {
        IfAllAvailablePLLsAreFreeRun = default(int),
        IfAllAssignedPLLsAreFreeRun,
    }

    #region Calibration

    /// <summary>
    /// DCO is controlled either through FINC/FDEC pins or by direct register writes.
    /// </summary>
    [Serializable]
    public enum Si538xDCOMode
    {
        FincFdec = default(int),

        DirectWrite
    }

    /// <summary>
    /// DCO setting fields.
    /// </summary>
    public enum Si538xDCOSettingID
    {
        Numerator = default(int),
        Denominator,

        StepWord
    }

    /// <summary>
    /// Steps go either by a fixed word or by an exact value.
    /// </summary>
    public enum Si538xDCOStepMode
    {
        ByWord = default(int),

        ByExact,
    }

    /// <summary>
    /// NotSupported is zero, so an unset scheme means no DCO; the other values name the divider
    /// used.
    /// </summary>
    [Serializable]
    public enum Si538xDCOScheme
    {
        NotSupported = default(int),

        MOuter = 1,
        N,
        MInner,

        OnePPS,

        // The DCO control's name for the 1 PPS firmware's general-purpose DCO on each PLL: a value of its own.
        Per_PLL_General_Purpose,

        // The Si538x UI's names: the DCO's control (pins, registers or both) values of their own
        Pins,
        Registers,
        Pins_And_Registers,
        // The DCO view's schemes: values of their own
        Scheme_1,
        Scheme_2_FEC_Digits_Up_Down,
        Scheme_3_FINC_FDEC_Pin
    }

    /// <summary>
    /// PLLs A to D map to indices 0 to 3.
    /// </summary>
    [Serializable]
    public enum Si538xPLLID
    {
        A = default(int),
        B = 1,
        C = 2,
        D = 3,
    }

    /// <summary>
    /// PLL type.
    /// </summary>
    public enum Si538xPLLType
    {
        None = default(int),
        Si5347,
        Si5345
    }

    #endregion

    #endregion

    #region Pad Power

    /// <summary>
    /// Common enum definition for interfacing to UI, shared by many chips
    /// </summary>
    [Serializable]
    public enum Si538xPadPowerIO
    {
        /// <summary>
        /// Pad power source.
        /// </summary>
        VddCore = default(int),
        V3P3,
        // Members that callers name, with values of their own:
        // the pad power editors' choices.
        PowerDown,
        PowerUp,
        Pad_Power_Is_IOVDD,
        Pad_Power_Is_IOVDD_or_VD,
    }

    /// <summary>
    /// XTAL modes.
    /// </summary>
    [Serializable]
    [VerboseTranslation]
    public enum Si538xXTALMode
    {
        None = default(int),

        Custom,

        /// <summary>
        /// The numbers are fixed explicitly because serialized values depend on them.
        /// </summary>
        LTE = 2,
        LTE204B = 3,

        WiMax = 4,

        // The XA/XB-only view's mode: a value of its own
        Mode_4_Cap_Only = 5
    }

    #endregion

    #endregion

    #region Names the Si538x code uses that no file declared

    /// <summary>
    /// The kind of an input clock: the input it is on (Si5348's monitored inputs are IN0 to IN3).
    /// </summary>
    public enum Si538xClockInputConfigType
    {
        None = -1,
        IN0a, IN0b, IN1a, IN1b, IN2a, IN2b, IN3a, IN3b
    }

    /// <summary>
    /// Where a PLL takes its input from: nothing, an input clock, or the dedicated 1 Hz input.
    /// </summary>
    public enum Si538xPLLSourceID
    {
        No_Connection,
        Input,
        Dedicated_1Hz
    }

    /// <summary>
    /// A PLL's inputs by number.
    /// </summary>
    public static class Si538xPLLInputs
    {
        public enum ID { IN0, IN1, IN2, IN3, IN4 }
    }

    /// <summary>
    /// The signal format a PLL's input takes. The code names only OTHER.
    /// </summary>
    public static class Si538xSignalFormatPLL
    {
        public enum Signal_Type { OTHER }
    }

    /// <summary>
    /// The input a PLL selects: an input by number, or the reference clock (RCLK).
    /// </summary>
    public enum Si538xClkInSelPLL
    {
        IN0, IN1, IN2, IN3, IN4,
        RCLK = -3
    }

    /// <summary>
    /// The divider an output is driven from. The code does not state which outputs use the FOD.
    /// </summary>
    public enum Si538xDividerID
    {
        N,
        FOD
    }

    /// <summary>
    /// The receiver an output drives. The code names only None.
    /// </summary>
    public enum ClockReceiver
    {
        None
    }

    /// <summary>
    /// An N divider's entry in the design's and in a PLL's list of N dividers.
    /// </summary>
    public class Si538xNDividerSelection
    {
        public bool Enabled;
        public bool Selected;
    }

    /// <summary>
    /// The report sections that hold protected information, each shown only where it is allowed.
    /// </summary>
    public static class ProtectedInfo
    {
        public static readonly Section Tone_Score = new Section();

        public class Section
        {
            /// <summary>Whether the report may show it: when the protected information the report allows is unlocked.</summary>
            public bool Include_If_Protected(global::A.WXK allow_protected) => global::A.ZRL.CZ(allow_protected);
        }
    }

    /// <summary>
    /// The internal oscillator unlock mode, as the design report titles it.
    /// </summary>
    public static class Si539xInternalOscillatorUnlockModeID
    {
        public const string TITLE = "Internal Oscillator Unlock Mode";
    }

    #endregion
}
