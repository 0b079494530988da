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
  [XmlEnum ("ZDB")] ZDM
}

[Serializable]
public enum ClockType
{
  Input, Output, Other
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
  , OnePPS
}

public enum ClockPairConfigMode
{
  JESD204_Only, One_PPS_Only, Both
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
}
