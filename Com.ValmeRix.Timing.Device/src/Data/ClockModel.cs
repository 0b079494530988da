using System.Xml.Serialization;

using Newtonsoft.Json;

using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Attributes;
using A;
using System;

using MH = Com.ValmeRix.Timing.Device.Misc.XUtils;

namespace Com.ValmeRix.Timing.Device.Data;

//Unused Clock - user-specified: the output can be disabled and unused so no frequency can be planned via the Plan Widget.  
//Enabled Clock - user-specified: the output is enabled and a frequency can be planned via the Plan Widget.  
//Disabled Clock - system-specified: when a plan is planned, some combination of the PLL divider, the prescaler output divider, and the individual output divider will make the actual output disabled.
//Shared Output - a combination of the PLL N divider, PLL P divider, prescaler output divider, and individual output divider are used to produce the actual output frequency, which could be a frequency shared with other possible PLL outputs



[Serializable]
[VT]
public enum ClockConfigMode
{
  Unused,
  Enabled,
  Disabled,
  /// <summary>
  /// Written to XML as "ZDB" rather than by its member name.
  /// </summary>
  [XmlEnum ("ZDB")] ZDM,
  // Members that callers name, with the same value where only the spelling differs.
  Accept = 4,
  Active,
  Auto,
  Auto_Select,
  Automatic,
  Bypass,
  CKOUT,
  CLKIn,
  CMOS,
  Cascade_Slave,
  ClkPin,
  Clock_Disabled,
  Clock_Off,
  Custom_Frequency,
  DCO,
  Differential,
  Disabled_And_Stopped_Low,
  Disabled_Low,
  Divided,
  Divider,
  Enable_CMU_LVCMOS,
  Enable_CMU_LVDS,
  EnabledWithCoProp,
  Exact,
  External_Differential,
  FIXEDCLOCK,
  FIXEDTIMINGELEMENT,
  FLO,
  Fixed,
  FosDCO,
  Free,
  Free_Running,
  Free_Running_Xtal_or_Oscillator,
  Frequency,
  FrequencyXtal,
  Frequency_Targeted,
  GPIO,
  Generic,
  HS_Buffer,
  HS_LSW,
  HighPerformance,
  Hitless,
  IDLE,
  Ignore,
  Inactive,
  Input,
  LVCMOS,
  LVDS,
  LVPECL,
  Loop_PLL,
  LowPower,
  Manual,
  NA,
  NCLK,
  No,
  None,
  Normal,
  NormalMode,
  NotDefined,
  Off,
  On,
  On_Enabled,
  OscDividerInput,
  OutOfPlan,
  Output_Disabled,
  Output_Only,
  PLL,
  PLL_Input,
  PLL_Source_VCXO,
  PowerDown,
  Readonly,
  SIMPLIFIED_OUTPUT_CONFIGURATION,
  SKIP,
  SYNCE,
  Selectable,
  Si55x_Output_Disable_Input_IDrive_0_67,
  Si55x_Output_LVDS_100_Input_PECL_LVDS_LVCMOS_3_3,
  Single_Ended,
  Specify,
  Stopped,
  SyntheSizer,
  Synthesized,
  Unknown,
  Used,
  UsedInFrequencyPlan,
  Used_As_Reference,
  User,
  UserFrequency,
  VCO,
  // The names the clock-mode checks use (ClockMode).
  PRI_ALT,
  Source,
  // The Si538x output views' name for a mode not known yet.
  Null = Unknown,
  // Kept as the one alias: the [XmlEnum] on ZDM spells it "ZDB".
  ZDB = ZDM,
  OFF = Off,
  ON = On,
  Read_Only = Readonly,
  FreeRunning = Free_Running,
  Free_Run = Free_Running,
  GENERIC = Generic,
  USER = User,
  DIFFERENTIAL = Differential,
  SINGLE_ENDED = Single_Ended

}

[Serializable]
public enum ClockType
{
  Input, Output, Other,
  // Members that callers name, with values of their own.
  CRAM = 3,
  Clock_Source,
  Clock_Source_LOS,
  Config,
  External_Feedback_Input,
  Free_Run,
  Internal,
  NVM,
  Reference,
  Specified_Phase,
  SyncE,
  Unknown,

}

[Serializable]
public enum ClockPairMode
{
  None,
  /// <summary>
  /// Written to XML as "DCLCK".
  /// </summary>
  [XmlEnum ("DCLCK")] DCLK,
  SYSREF, SYSCLK
  , OnePPS,
  // Members that callers name, with values of their own.
  DIFFERENTIAL = 5,
  Disabled,
  Pair,
  Split,
  Subclass1,

}

public enum ClockPairConfigMode
{
  JESD204_Only, One_PPS_Only, Both,
  // Members that callers name, with values of their own.
  Default,
  IntGroup,
  NonIntGroup,

}

[Serializable]
public enum FixedPLLID
{
  Fixed = 0
}

/// <summary>
/// Flags, so one state can hold the fundamental and several harmonics at once; each bit carries its
/// own crosstalk score.
/// </summary>
[Serializable]
[VT]
[Flags]
public enum CrosstalkState
{
  None = 0,
  [CrosstalkScore (1.0)]    Fundamental = 1 << 0,
  [CrosstalkScore (0.75)]   Harmonic_Second = 1 << 1,
  [CrosstalkScore (0.5833)] Harmonic_Third = 1 << 2,
  [CrosstalkScore (0.4675)] Harmonic_Fourth = 1 << 3,
  /// <summary>
  /// Matches any harmonic but never the fundamental alone.
  /// </summary>
  Harmonic_Any = Harmonic_Second | Harmonic_Third | Harmonic_Fourth,
  // Members that callers name, with values of their own.
  PROBABLE = 16,
  Present,
  Undefined,

}
