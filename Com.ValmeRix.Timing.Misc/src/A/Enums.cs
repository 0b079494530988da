using System;

namespace A
  {
  /// <summary>
  /// Restore treats only no_compress as skipping decryption; auto acts like compress.
  /// </summary>
  public enum compression_mode
    {
    compress = 0,
    auto = 1,
    no_compress = 2,
    }

  public enum Severity_Level
    {
    Low = 0,
    Medium = 1,
    High = 2,
    }

  public enum Access_Level
    {
    None = 0,
    Read = 1,
    Read_Write = 2,
    }

  public enum Switch_State
    {
    Off = 0,
    On = 1,
    }

  public enum Direction
    {
    Input = 0,
    Output = 1,
    }

  public enum Match_Mode
    {
    Exact = 0,
    Prefix = 1,
    Contains = 2,
    }

  public enum Byte_Order
    {
    Little_Endian = 0,
    Big_Endian = 1,
    }

  public enum Sort_Order
    {
    Ascending = 0,
    Descending = 1,
    }

  public enum Visibility_State
    {
    Hidden = 0,
    Visible = 1,
    }
  }

namespace Com.ValmeRix.Timing.Logging
  {
  public enum LogLevel
    {
    Debug = 0,
    Info = 1,
    Success = 2,
    Warning = 3,
    Error = 4,
    Off = 5,
    // A minimum display level that lets every entry through.
    Always = -1,
    // Software-internal detail (firmware names in reports), below every other level.
    Swinfo = -2,
    // The EVB test tool's failed test: shown as an error, never filtered out (its own value, so the
    // other levels keep their names).
    Fail = 6,
    // The Si538x EVB panels' UI event and entry/exit traces: software-internal detail, values of their own.
    UIEvent = -3,
    EntryExit = -4,
    }
  }

namespace Com.ValmeRix.Timing.Misc
  {
  /// <summary>
  /// VM on an enum marks it as an exported type for Find_Exported_Types.
  /// </summary>
  [Serializable]
  [A.VM]
  public enum AddressFormat
    {
    Hex = 0,
    Decimal = 1,
    // The device library's export options name this (added by the framework).
    NONE = 2,
    }

  [Serializable]
  public enum FeatureAvailablility
    {
    Everyone = 0,
    EngineeringOnly = 1,
    AdvancedCustomer = 2,
    Nobody = 3,
    }

  /// <summary>Whether an availability is open to the present user (the feature locks decide).</summary>
  public static class FeatureAvailablilityExtensions
    {
    public static bool Is_Available(this FeatureAvailablility availability) { return A.FeatureLocker.IsFeatureUnlocked(availability); }
    }

  [Serializable]
  [A.VM]
  public enum HexFormat
    {
    Coder = 0,
    Compact = 1,
    DashUpper = 2,
    CoderDash = 3,
    ASCIIDump = 4,
    MultiLine = 5,
    CoderCommaSeparatedList = 6,
    None = 7,
    Uppercase_0x = 8,
    // The names other parts' callers use: the spaced, 24-per-line and alternative CSV layouts.
    HexSpace = 9,
    At_2_Spaces = 10,
    Format24 = 11,
    CSVAlt = 12,
    }

  [Serializable]
  [A.VM]
  public enum LineOutputFormat
    {
    Tab = 0,
    CSV = 1,
    Text = 2,
    HTML = 3,
    // Names the WPF framework's grid and log export use.
    Setting = 4,
    Windows = 5,
    Columnar = 6,
    // The Si5332 setup report's C-code form; its layout is not in the code, so it is written as the default.
    C_CODE = 7,
    // The design debugger's settings dump: the C-code form.
    Inline_Code_C_Macro = C_CODE,
    // Names the Si538x code uses: values of their own
    ExcelCompatible = 100,
    Exceli97,
    Xls,
    Xlsx,
    BIN,
    HEX,
    Compact,
    Ini,
    Radiant_3_Extra_Space_Delimited,
    // The Si538x DUT dump report window's three reports (a register script, the non-default settings, the decoded table)
    Mimi_Return_To_Mimi,
    Setting_With_Nondefault,
    Table_View_And_Text,
    }

  [Serializable]
  public enum LogicMode
    {
    Active_High = 0,
    Active_Low = 1,
    }

  [Serializable]
  public enum ProcessorID
    {
    None = 0,
    BB3 = 1,
    F380 = 2,
    Gecko = 3,
    // Names the Si538x code uses: values of their own
    C8051F52xRX_UART = 100,
    C8051F70x_USB,
    Main,
    Sig,
    Sub,
    ValmeRix5388,
    ValmeRix513_8B,
    ValmeRix513_8C,
    }

  [Serializable]
  public enum SenseResistor
    {
    /// <summary>
    /// The values are the resistance in ohms, not positions, so do not renumber them.
    /// </summary>
    Ohm_10k = 10000,
    Ohm_1 = 1,
    // The EEVB's calibration's name for its ten ohm sense range.
    TenOhm = 10,
    NONE = 0,
    }

  [Serializable]
  public enum SignalState
    {
    Logic0 = 0,
    Logic1 = 1,
    // Members the board layer and families name (added by the framework).
    Disconnected = 2,
    NC = Disconnected,
    }

  [Serializable]
  public enum StringPadding
    {
    Null = 0,
    Space = 1,
    }

  [Serializable]
  public enum TimingToolID
    {
    ClockBuilderPro = 0,
    Other = 1,
    }
  }
