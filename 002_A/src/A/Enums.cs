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
    // The names the log window uses.
    INFO = Info,
    ERROR = Error,
    Normal = Info,
    Verbose = Debug,
    Warn = Warning,
    // The EVB test tool's failed test: shown as an error, never filtered out (its own value, so the
    // other levels keep their names).
    Fail = 6,
    // The Si538x EVB panels' UI event and entry/exit traces (028): software-internal detail, values of their own.
    UIEvent = -3,
    EntryExit = -4,
    // The base-part creator's progress lines (030): information.
    Status = Info,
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
    // The name the status views' options give the open-to-all value.
    ENABLED = Everyone,
    // The Si538x firmware burn tool's production users: the factory's, behind the factory lock.
    PRODUCTION_USERS = EngineeringOnly,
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
    // The names other parts' callers use: the plain digits (a board's serial number, a hex
    // editor's text), the coder form, and the spaced, 24-per-line and alternative CSV layouts.
    Hex = Compact,
    Hex_String = Compact,
    Standard = Compact,
    C = Coder,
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
    TXT = Text,
    // Members the device library names (added by the framework).
    TabDelim = Tab,
    Screen = Text,
    // Names the WPF framework's grid and log export use.
    Simple = Text,
    Html = HTML,
    Tab_Separated = Tab,
    Setting = 4,
    Windows = 5,
    Columnar = 6,
    // Fixed-width columns (the text table layout).
    Fixed = Text,
    // The Si5332 setup report's C-code form (018); its layout is not in the code, so it is written as the default.
    C_CODE = 7,
    // The design debugger's settings dump (030): the C-code form.
    Inline_Code_C_Macro = C_CODE,
    // The settings editor's name.
    TAB_SEP = Tab,
    // Names the Si538x code uses: the same value where only the spelling differs, else a value of its own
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
    Csv = CSV,
    Tabbed = Tab,
    Html_Fragment = HTML,
    Padded = Fixed,
    }

  [Serializable]
  public enum LogicMode
    {
    Active_High = 0,
    Active_Low = 1,
    // Members the callers name that the first commit lacks (the same value where only the spelling differs).
    PositiveLogic = Active_High,
    positive = Active_High,
    NegativeLogic = Active_Low,
    negative = Active_Low,
    High = Active_High,
    // The Si5332 and Si55xx pin tables name their pins' kinds: a PECL clock input and a
    // bidirectional pad are read active high, an inverted pin (RSTB) active low.
    PECL = Active_High,
    BIDIRECTIONAL = Active_High,
    INVERTED = Active_Low,
    // The Si538x CEVB's pin table names its pins' levels: CMOS and TTL pins are plain (not inverted) logic, read active high.
    CMOS = Active_High,
    TTL = Active_High,
    }

  [Serializable]
  public enum ProcessorID
    {
    None = 0,
    BB3 = 1,
    F380 = 2,
    Gecko = 3,
    // Names the Si538x code uses: the same value where only the spelling differs, else a value of its own
    C8051F52xRX_UART = 100,
    C8051F70x_USB,
    Main,
    Sig,
    Sub,
    ValmeRix5388,
    ValmeRix513_8B,
    ValmeRix513_8C,
    C8051F38x_USB = F380,
    }

  [Serializable]
  public enum SenseResistor
    {
    /// <summary>
    /// The values are the resistance in ohms, not positions, so do not renumber them.
    /// </summary>
    Ohm_10k = 10000,
    Ohm_1 = 1,
    // The EEVB's calibration names its two sense ranges so: ten ohms by its name; the 10 mA range
    // is taken as the 1 ohm resistor, the board's only other low value (10 mA gives 10 mV).
    TenOhm = 10,
    TenMilliAmp = Ohm_1,
    NONE = 0,
    _10K = Ohm_10k,
    }

  [Serializable]
  public enum SignalState
    {
    Logic0 = 0,
    Logic1 = 1,
    // Members the board layer and families name (added by the framework); spelling variants take
    // the existing value.
    Low = Logic0,
    LO = Logic0,
    LOW = Logic0,
    L = Logic0,
    Zero = Logic0,
    High = Logic1,
    HI = Logic1,
    HIGH = Logic1,
    H = Logic1,
    One = Logic1,
    Disconnected = 2,
    NC = Disconnected,
    }

  [Serializable]
  public enum StringPadding
    {
    Null = 0,
    Space = 1,
    // the names the parts use: Left pads with NUL characters, Right with spaces
    Left = Null,
    LEFT = Null,
    Right = Space,
    None = Null,
    // the Si535x scratch text's name: padded on the right with NUL (zero) characters
    RightZero = Null,
    }

  [Serializable]
  public enum TimingToolID
    {
    ClockBuilderPro = 0,
    Other = 1,
    }
  }
