/*
 * Provides static helpers for a timing-device toolkit: bit-field and two's-complement arithmetic,
 * display labels for device enums, parsers for several line-oriented register and setting text
 * files, logging and timed pauses forwarded to TimingLogger, and routines that read or dump a
 * device's settings through an offline DUT. Parse_Setting_Names_File, Parse_Registers_File and
 * Parse_Register_Addresses_File count lines, so the CriticalProgramException they raise names the
 * 1-based line that failed. Read_Settings and Read_And_Create_Settings_Dump share one selection
 * step: they build a list of regmap settings, then give the offline DUT's Fill a name filter so
 * that only those settings are read. Make_Burst_Blocks groups sorted register addresses into
 * ranges for burst transfers. Part and family lookups go through the shared TimingDeviceGlobals
 * tables.
 */
using RangeListDouble = A.FrequencyRangeList;
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.USBXp;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;

namespace Com.ValmeRix.Timing.Device.Misc {
  /// <summary>
  /// Restore_Design and To_F32xGPIOMode are declared with this, so they can also be called as
  /// extension methods on string and GPOMode.
  /// </summary>
  public static class TimingUtils {
    /// <summary>The unit letter that follows the degree sign of a temperature.</summary>
    public const string Degree_Celcius = "C";

    /// <summary>The largest value a field of num_bits bits holds.</summary>
    public static ulong Max_Value_For_Bits(int num_bits) {
      // A shift of 64 or more cannot be used here, because C# masks a ulong shift count to its low
      // 6 bits (1UL << 64 is 1), so wide fields return ulong.MaxValue directly. Example: 12 bits
      // gives (1 << 12) - 1 = 0xFFF, and 0 bits gives 0.
      return num_bits >= 64 ? ulong.MaxValue : (1UL << num_bits) - 1;
    }

    /// <summary>A signed value as a field of num_bits bits holds it: -1 in 4 bits is 0xF.</summary>
    public static ulong Twos_Complement(long value, int num_bits) {
      // Casting a negative long to ulong keeps its 64-bit two's-complement bit pattern, and the
      // mask keeps only the low num_bits. Example: -3 in 8 bits is 0xFFFFFFFFFFFFFFFD & 0xFF =
      // 0xFD. Nothing checks the range, so 300 in 8 bits silently becomes 0x2C.
      return (ulong)value & Max_Value_For_Bits(num_bits);
    }

    /// <summary>The signed value of a field of num_bits bits: 0xF in 4 bits is -1.</summary>
    public static long From_Twos_Complement(ulong value, int num_bits) {
      // The value is masked first, so any bits above the field are ignored before the sign bit is
      // tested.
      value &= Max_Value_For_Bits(num_bits);
      // The top bit of the field is its sign. At 64 bits the cast to long already carries the
      // sign, and a 0-bit field is just 0, so both of those skip the extension.
      if (num_bits > 0 && num_bits < 64 && (value & (1UL << (num_bits - 1))) != 0) {
        // Sign extension ORs in every bit above the field. Example: 0xFD in 8 bits has 0x80 set,
        // ~0xFF supplies the upper 56 ones, and the cast gives -3.
        return (long)(value | ~Max_Value_For_Bits(num_bits));
      }
      return (long)value;
    }

    /// <summary>A value written in binary digits, with an optional 0b prefix and _ or space separators.</summary>
    public static ulong From_Binary_String(string binary_value) {
      // Whitespace and underscores are removed anywhere in the text before the prefix test, so
      // "0b1010_0001" becomes "0b10100001". A null input is treated as an empty string.
      string digits = Regex.Replace(binary_value ?? "", @"[\s_]", "");
      // The prefix check is case-insensitive, so "0B" is stripped as well.
      if (digits.StartsWith("0b", StringComparison.OrdinalIgnoreCase)) {
        digits = digits.Substring(2);
      }
      // Convert.ToUInt64 with base 2 throws FormatException if any character other than 0 or 1 is
      // left.
      return Convert.ToUInt64(digits, 2);
    }

    public static void Init() {
      // A bare property access is not a valid C# statement, so the discard assignment is what lets
      // Instance be evaluated only for its side effects.
      _ = Hapser.PartNumber.Instance;
    }

    public static ISingleDeviceDesign? Restore_Design(this string proj_file) {
      // The project is deserialized from proj_file as a TimingProject.
      TimingProject proj = Com.ValmeRix.Timing.Misc.XmlSerializableClass<TimingProject>.Deserialize(proj_file);
      // Only the first device is returned. The explicit cast throws InvalidCastException if that
      // device does not implement ISingleDeviceDesign.
      return (ISingleDeviceDesign)proj.Devices[0];
    }

    #region ToString() Functions

    /// <summary>
    /// Gives a readable label for an output mode. Values that are not listed fall back to the enum
    /// member name instead of throwing.
    /// </summary>
    public static string ToString(OutputModeID id) {
      switch (id) {
      case OutputModeID.LVCMOSComplementary:
        return "LVCMOS Complementary";

      case OutputModeID.LVCMOSInPhase:
        return "LVCMOS Inphase";

      case OutputModeID.LVCMOSSingle:
        return "LVCMOS Single";

      case OutputModeID.LVCMOSSingleNegative:
        return "LVCMOS Single Negative";

      case OutputModeID.Custom:
        return "Custom";

      default:
        return id.ToString();
      }
    }

    /// <summary>
    /// InPhase and Complementary both shorten to "LVCMOS", so a short label cannot be mapped back
    /// to a single mode.
    /// </summary>
    public static string ToStringShort(OutputModeID id) {
      switch (id) {
      case OutputModeID.LVCMOSInPhase:
      case OutputModeID.LVCMOSComplementary:
        return "LVCMOS";
      case OutputModeID.LVCMOSSingle:
        return "Single";
      case OutputModeID.LVCMOSSingleNegative:
        return "Negative";
      case OutputModeID.Custom:
        return "Custom";
      default:
        return id.ToString();
      }
    }

    /// <summary>
    /// Values that are not listed fall back to the enum member name.
    /// </summary>
    public static string ToString(OutputDisabledStateID id) {
      switch (id) {
      case OutputDisabledStateID.HiZ:
        return "HiZ";
      case OutputDisabledStateID.StopHigh:
        return "Stop High";
      case OutputDisabledStateID.StopMid:
        return "Stop Mid";
      case OutputDisabledStateID.StopLow:
        return "Stop Low";

      default:
        return id.ToString();
      }
    }


    /// <summary>
    /// Unlike the output-mode labels, a value that is not listed throws instead of falling back to
    /// its name.
    /// </summary>
    public static string ToString(SignalDirection signalDirection) {
      switch (signalDirection) {
      case SignalDirection.Input:
        return "Input";
      case SignalDirection.Output:
        return "Output";
      case SignalDirection.Both:
        return "Both";

      default:
        throw new Exception("Unsupported value");
      }
    }

    /// <summary>
    /// Several modes share a label: I2C, NVMUnit8BitI2C and MCU_I2C all give "I2C", and both
    /// three-wire SPI modes give "SPI 3-WIRE", so the text does not identify one mode. Values that
    /// are not listed throw.
    /// </summary>
    public static string ToString(DUTCommunicationMode dut_comm_mode) {
      switch (dut_comm_mode) {
      case DUTCommunicationMode.I2C:
      case DUTCommunicationMode.NVMUnit8BitI2C:
        return "I2C";
      case DUTCommunicationMode.I2CBridged:
        return "I2C BRIDGED";
      case DUTCommunicationMode.SPIBridged:
        return "SPI BRIDGED";
      case DUTCommunicationMode.SPI3Wire:
      case DUTCommunicationMode.SPI_MCU_ThreeWire:
        return "SPI 3-WIRE";
      case DUTCommunicationMode.SPI4Wire:
        return "SPI 4-WIRE";
      case DUTCommunicationMode.C1:
        return "C1 CE";
      case DUTCommunicationMode.C2OverI2C:
        return "C2 Over I2C";
      case DUTCommunicationMode.None:
        return "None";
      case DUTCommunicationMode.MCU_I2C:
        return "I2C";
      case DUTCommunicationMode.MCU_SPI:
        return "SPI";

      default:
        throw new Exception("ToString: Unsupported enum value");
      }
    }

    #endregion ToString() Functions


    /// <summary>
    /// Only Logic1 maps to true; every other SignalState value maps to false.
    /// </summary>
    public static bool ToBoolean(SignalState state) {
      return state == SignalState.Logic1;
    }

    public static SignalState ToSignalState(bool state) {
      return state ? SignalState.Logic1 : SignalState.Logic0;
    }


    /// <summary>
    /// With no application ID, the parts come from the whole part table. The nullable is unwrapped
    /// by its cast before the lookup. The result is always sorted by Name_For_Sort, whether or not
    /// the permission filter is applied.
    /// </summary>
    public static List<Part> Parts_For_Application(TimingApplicationID? application_id = null, bool apply_user_permission_filter = true) {
      IEnumerable<Part> parts = application_id != null ? TimingDeviceGlobals.Parts.Find((TimingApplicationID)application_id) : TimingDeviceGlobals.Parts.Values;
      if(apply_user_permission_filter) {
        // Where is deferred, so the visibility test runs when OrderBy enumerates the parts.
        parts = parts.Where(x => x.Show_In_Wizard_To_Current_User);
      }
      // back to a list for the OrderBy
      return parts.OrderBy(y => y.Name_For_Sort).ToList();

    }

    /// <summary>
    /// This works like Parts_For_Application, except that parts are found by function ID instead of
    /// by application ID.
    /// </summary>
    public static List<Part> Parts_For_Function(TimingFunctionID? function_id = null, bool apply_user_permission_filter = true) {
      IEnumerable<Part> parts = function_id != null ? TimingDeviceGlobals.Parts.Find((TimingFunctionID)function_id) : TimingDeviceGlobals.Parts.Values;
      if(apply_user_permission_filter) {
        parts = parts.Where(x => x.Show_In_Wizard_To_Current_User);
      }
      // back to a list for the OrderBy
      return parts.OrderBy(y => y.Name_For_Sort).ToList();
    }

    /// <summary>
    /// Builds a one-entry evaluator: a ClockFrequency is registered under the key "expression",
    /// given the user text, and its exact rational Frequency is read after Calculate. Frequency is
    /// only read after Calculate has run. map_milli_to_mega is passed through to the evaluator's
    /// constructor.
    /// </summary>
    public static RationalFraction Parse_Fraction_Expression(string expression, bool map_milli_to_mega = true) {
      FrequencyInputsExpressionEvaluator evaluator = new FrequencyInputsExpressionEvaluator(false, map_milli_to_mega);
      ClockFrequency frequency = new ClockFrequency();
      evaluator.Add("expression", frequency);

      frequency.Frequency_User = expression;
      evaluator.Calculate();

      return frequency.Frequency;
    }



    /// <summary>
    /// Each Pause overload funnels into the five-argument one, filling in LogSource.Other when no
    /// source is given, null when no device is given and "" when no reason is given.
    /// </summary>
    public static void Pause(LogSource source, USBXpressDevice? usb, int pause_msec) {
      Pause(source, usb, pause_msec, "");
    }
    public static void Pause(LogSource source, int pause_msec) {
      Pause(source, null, pause_msec);
    }
    public static void Pause(USBXpressDevice? usb, int pause_msec) {
      Pause(LogSource.Other, usb, pause_msec, "");
    }
    public static void Pause(int pause_msec) {
      // Overload resolution sends null to the USBXpressDevice? parameter, because an enum cannot
      // take null, so this becomes Pause(LogSource.Other, null, pause_msec, "").
      Pause(null, pause_msec);
    }


    public static void Pause(USBXpressDevice? usb, int pause_msec, string pause_reason, params object[] pause_reason_args) {
      Pause(LogSource.Other, usb, pause_msec, pause_reason, pause_reason_args);
    }
    public static void Pause(int pause_msec, string pause_reason, params object[] pause_reason_args) {
      Pause(null, pause_msec, pause_reason, pause_reason_args);
    }

    /// <summary>
    /// The logger is notified before and after the blocking Thread.Sleep, so the log brackets the
    /// wait and shows when the device was left running again. The calling thread is blocked for
    /// pause_msec milliseconds. Thread.Sleep throws ArgumentOutOfRangeException for a negative
    /// value other than -1.
    /// </summary>
    public static void Pause(LogSource source, USBXpressDevice? usb, int pause_msec, string pause_reason, params object[] pause_reason_args) {
      TimingLogger.OnPauseRequested(source, usb, pause_msec, pause_reason, pause_reason_args);
      Thread.Sleep(pause_msec);
      TimingLogger.OnTargetDeviceRunningAfterPause(source, usb, pause_msec, pause_reason, pause_reason_args);
    }
    public static void Pause(LogSource source, int pause_msec, string pause_reason, params object[] pause_reason_args) {
      Pause(source, null, pause_msec, pause_reason, pause_reason_args);
    }




    /// <summary>
    /// Every Log overload ends in TimingLogger.OnMiscMessage with the format and arguments still
    /// unformatted. Overloads that take no source use LogSource.Other.
    /// </summary>
    public static void Log(LogSource source, USBXpressDevice? usb, string format, params object[] args) {
      TimingLogger.OnMiscMessage(source, usb, format, args);
    }
    public static void Log(LogSource source, string format, params object[] args) {
      Log(source, null, format, args);
    }
    public static void Log(USBXpressDevice? usb, string format, params object[] args) {
      TimingLogger.OnMiscMessage(LogSource.Other, usb, format, args);
    }
    public static void Log(string format, params object[] args) {
      // The null binds to the USBXpressDevice? overload, because that one applies in normal form,
      // so the message is logged with no device.
      Log(null, format, args);
    }


    public static SettingsScript Parse_Settings_File(PartID part_id, IDUTRegisterMap regmap, string infile) {
      // Parsing is left entirely to SettingsScript.Parse_File.
      return SettingsScript.Parse_File(part_id, regmap, infile);
    }

    /// <summary>
    /// Reads register writes from a text file in the legacy format. Lines starting with "#" are
    /// skipped, and any other line that does not match the pattern is ignored silently, with no
    /// error and no line count.
    /// </summary>
    public static List<WriteRegisterAddressAndValue> Parse_Legacy_NVM_File(string file_path) {
      List<WriteRegisterAddressAndValue> plan = new List<WriteRegisterAddressAndValue>();
      // The using block closes the reader even when a hex conversion throws partway through the
      // file.
      using(StreamReader fin = new StreamReader(file_path)) {
        // A matching line has optional leading "* " markers, a decimal index, a comma, a hex
        // address, " = ", a hex value, and a trailer "// = N3 - 0x..". Hex digits must be
        // uppercase because no IgnoreCase is given, so a line with lowercase digits is skipped.
        // Example: "12, 0x0A1B = 0x3F // = N3 - 0x3F" gives address 0x0A1B and value 0x3F.
        Regex write_register_regexp = new Regex(@"^(?:\*\s)*([0-9]+),\s(0x[0-9A-F]+)\s=\s(0x[0-9A-F]+)\s+\/\/\s*=\s*N3\s-\s0x([0-9A-F]+)\s*$");
        string? line;
        while((line = fin.ReadLine()) != null) {
          if(line.StartsWith("#")) {
            continue;
          }
          System.Text.RegularExpressions.Match match = write_register_regexp.Match(line);
          if(match.Success) {
            // Group 2 is the address and group 3 the value; the decimal number at the start of the
            // line and the trailing hex field are matched but not used.
            uint addr = (uint)Hex.Parse_Int(match.Groups[2].Value);
            // The value must convert to a single byte through Hex.To_Byte.
            byte value = Hex.To_Byte(match.Groups[3].Value);
            plan.Add(new WriteRegisterAddressAndValue {
              Address = addr,
              Value = value
            });
          }
        }
      }
      return plan;
    }

    /// <summary>
    /// Returns the first column of each line that is not a comment, in file order. Duplicates are
    /// kept.
    /// </summary>
    public static List<string> Parse_Setting_Names_File(string infile) {
      List<string> names = new List<string>();
      int linenum = 0;
      using(StreamReader fin = File.OpenText(infile)) {
        string? line;
        while((line = fin.ReadLine()) != null) {
          ++linenum;
          try {
            // Remove comments and whitespace

            if(string.IsNullOrWhiteSpace(Regex.Replace(Regex.Replace(line, @"#.*", ""), @"//.*", ""))) {
              // The text with comments removed is used only for this blank-line test; the name
              // below is taken from the raw line. For example, "name # note" still yields "name".
              continue;
            }

            // Parse setting name
            Match set_val_match = Regex.Match(line, @"^\s*([^,^\s]+)");
            // The name ends at the first comma, caret or whitespace; the caret is a literal inside
            // the character class. A line whose first non-space character is a comma or a caret
            // fails here.
            if(!set_val_match.Success) {
              throw new Exception("Invalid records, expected a single column that contains the setting name");
            }
            names.Add(set_val_match.Result("$1"));
          } catch(Exception ex) {
            // Every failure on a line, including the one above, is rethrown with the line number
            // and the original text.
            throw new CriticalProgramException("Error Parsing Line {0}:  {1}  ({2})", linenum, line, ex.Message);
          }
        }
      }
      return names;
    }

    /// <summary>
    /// Tries the line forms in a fixed order: an import directive, a USING_REG_PAGE directive,
    /// blank and comment lines, a two-token "addr, value" pair, a decimal address with a value, and
    /// finally hex address, value and optional mask. The first form that matches wins. Only the
    /// three-column form is inside the try block, so strict=false affects only that form and lines
    /// that match no form at all.
    /// </summary>
    public static RegisterFileContents Parse_Registers_File(PartFamilyID part_family_id, string infile, bool strict = true) {
      PartFamily part_family = TimingDeviceGlobals.Families[part_family_id];
      RegisterFileContents contents = new RegisterFileContents();
      int linenum = 0;
      using(StreamReader fin = File.OpenText(infile)) {
        string? line;
        while((line = fin.ReadLine()) != null) {
          ++linenum;
          // The directives are checked before the blank and comment tests, and only when they
          // begin the line after optional whitespace.
          Match match = Regex.Match(line, @"^\s*import\s+(.*)");
          if(match.Success) {
            // The import counter must be a plain integer. int.Parse throws FormatException
            // otherwise, and that exception is not wrapped with the line number.
            int import_counter = int.Parse(match.Result("$1"));
            contents.Add_Import(import_counter);
            continue;
          }
          // The page name ends at a space, a caret or a semicolon. An empty name is ignored, but
          // the line still counts as handled.
          match = Regex.Match(line, @"^\s*USING_REG_PAGE\s*=\s*([^ ^;]+)");
          if(match.Success) {
            string page = match.Result("$1").Trim();
            if(!string.IsNullOrWhiteSpace(page)) {
              contents.Add_Used_Register_Page(page);
            }
            continue;
          }
          if(string.IsNullOrWhiteSpace(line)) {
            continue;
          }
          if(line.StartsWith("#")) {
            continue;
          }
          // Removes everything from the first "#" or "//" to the end of the line. Example: "0x10,
          // 0x20 // note" becomes "0x10, 0x20 ", with the space before the comment kept.
          string cleaned_line = Regex.Replace(line, @"(#|//).*?(\s*)$", "");
          // This accepts any two comma-separated tokens, so an ordinary "0x10, 0x20" line is
          // handled here with Hex.Parse_Int and Hex.To_Byte. The later forms are reached only by
          // whitespace-separated pairs or by three-column lines.
          match = Regex.Match(cleaned_line, @"^\s*([^,^\s]+),\s*([^,^\s]+)\s*$");
          if(match.Success) {
            string reg_addr_str = match.Result("$1");
            string reg_value_str = match.Result("$2");
            RegisterFileRecord regval = new RegisterFileRecord {
              Write_Type = RegisterFileRecord.WriteRegisterTypeID.Normal,
              Address = (uint)Hex.Parse_Int(reg_addr_str),
              Value = Hex.To_Byte(reg_value_str)
            };
            contents.Add(regval);
            continue;
          }

          // Parse register address and value

          match = Regex.Match(cleaned_line, $@"^\s*(\d+{HexDecimal.Regexp_String_Hex_Or_Decimal_Nums_Only_No_Sign})\s*(?:,\s*|\s)\s*(\d+{HexDecimal.Regexp_String_Hex_Or_Decimal_Nums_Only_No_Sign})\s*$");
          if(match.Success) {
            string reg_addr_str = match.Result("$1");
            string reg_value_str = match.Result("$2");
            RegisterFileRecord regval = new RegisterFileRecord {
              Write_Type = RegisterFileRecord.WriteRegisterTypeID.Normal,
              Address = uint.Parse(reg_addr_str),
              Value = Hex.To_Byte(reg_value_str)
            };
            contents.Add(regval);
            continue;
          }

          // Parse register address, value and optional mask
          string whitespace = @"\s*";
          string hex_number = @"(0x[0-9a-fA-F]+)";
          // Expects a hex address and a hex value separated by a comma, plus an optional third hex
          // column that is the mask. Lines that fail this last form are an error in strict mode
          // and are skipped otherwise.
          match = Regex.Match(cleaned_line, @"^" + whitespace + hex_number + whitespace + @",\s*" + hex_number + whitespace + @"(?:,\s*(0x[0-9a-fA-F]+)\s*)?$");
          if(!match.Success) {
            if(strict) {
              throw new CriticalProgramException("Error Parsing Line {0}:  {1}", linenum, line);
            }
            continue;
          }

          string addr_str = match.Result("$1");
          string value_str = match.Result("$2");
          // Result returns an empty string when the optional mask group did not take part in the
          // match, which is why the empty-string test below is used.
          string mask_str = match.Result("$3");
          try {
            RegisterFileRecord record = new RegisterFileRecord {
              Write_Type = RegisterFileRecord.WriteRegisterTypeID.Normal
            };
            // The address is turned into bytes first, so its width can be checked against the
            // family's Num_Address_Bytes before it is stored as a uint.
            byte[] address_bytes = Hex.To_Bytes(addr_str, false, false);
            if(address_bytes.Length < 0 || address_bytes.Length > part_family.Num_Address_Bytes) {
              throw new CriticalProgramException("Register address '%s' is longer than %d bytes", addr_str, part_family.Num_Address_Bytes);
            }
            record.Address = Hex.To_UInt(address_bytes);
            record.Value = Hex.To_Byte(value_str);
            // The mask is set only when the third column is present. A mask that does not fit in a
            // byte is reported on its own and then wrapped by the catch below.
            if(!string.IsNullOrEmpty(mask_str)) {
              try {
                record.Mask = Hex.To_Byte(mask_str);
              } catch {
                throw new CriticalProgramException("Unsupported mask value (%s)", mask_str);
              }
            }
            contents.Add(record);
          } catch(Exception ex) {
            // In non-strict mode, any conversion error drops only this record and parsing goes on
            // with the next line.
            if(!strict) {
              continue;
            }
            throw new CriticalProgramException("Error Parsing Line {0}:  {1}  ({2})", linenum, line, ex.Message);
          }
        }
      }
      return contents;
    }

    /// <summary>
    /// Returns one hex address per line in file order. Duplicates are kept.
    /// </summary>
    public static List<uint> Parse_Register_Addresses_File(string infile) {
      List<uint> addresses = new List<uint>();
      int linenum = 0;
      using(StreamReader fin = File.OpenText(infile)) {
        string? line;
        while((line = fin.ReadLine()) != null) {
          ++linenum;
          // Remove comments and whitespace

          string cleaned_line = Regex.Replace(line, @"#.*", "");
          // Comments of both styles are cut before the blank test, so a line holding only a
          // comment is skipped.
          cleaned_line = Regex.Replace(cleaned_line, @"//.*", "");
          if(string.IsNullOrWhiteSpace(cleaned_line)) {
            continue;
          }

          // Parse line
          try {
            // The address must be at the very start of the line, because there is no trim and no
            // leading \s*. Anything after the matched token is ignored, so "0x10 foo" yields 0x10.
            // The pattern allows any letter after 0x, so it is Hex.Parse_Int that rejects digits
            // that are not hex, and that failure is wrapped with the line number.
            Match set_val_match = Regex.Match(cleaned_line, @"^0x[0-9a-zA-Z]+");
            if(!set_val_match.Success) {
              throw new Exception("Invalid records, expected a single column of hex addresses");
            }
            addresses.Add((uint)Hex.Parse_Int(set_val_match.Value));
          } catch(Exception ex) {
            throw new CriticalProgramException("Error Parsing Line {0}:  {1}  ({2})", linenum, line, ex.Message);
          }
        }
      }
      return addresses;
    }

    /// <summary>
    /// Encodes a value as its position in the table. Example: with the table {1.8, 2.5, 3.3}, the
    /// value 2.5 encodes to 1. The table's order therefore defines the encoding. The first match
    /// wins if there are duplicates, and the index is cast to byte.
    /// </summary>
    public static byte Encode_From_Table(string property_label_for_error_msg, double value, IEnumerable<double> table) {
      // Comparing the round-trip "G17" text is an exact comparison of the two doubles written as
      // decimal strings, so a value off by one rounding step fails to match.
      int encoded_index = table.FindIndex(x => x.ToString("G17") == value.ToString("G17")); // G17 = Double.ToString() but could be fixed on different platform (Linux, Xamrin, et.al.)
      if(encoded_index == -1) {
        throw new CriticalProgramException("Value is unsupported: %d (%s)", value, property_label_for_error_msg);
      }
      return (byte)encoded_index;
    }

    #region Formatting

    /// <summary>
    /// The part is resolved to its family, the family to its address width, and the address is
    /// written by Hex.To_String at that width with an "h" suffix.
    /// </summary>
    public static string Format_Address(PartID part_id, uint address) {
      return Format_Address(TimingDeviceGlobals.Parts[part_id].Family, address);
    }

    public static string Format_Address(PartFamily part_family, uint address) {
      return Format_Address(part_family.Num_Address_Bytes, address);
    }

    public static string Format_Address(int num_address_bytes, uint address) {
      return Hex.To_String(num_address_bytes, address) + "h";
    }

    /// <summary>
    /// Builds a sibling path in the same directory as the project file. Example: "dir/my_board.x"
    /// with suffix "regs" and extension "txt" gives "dir/my_board_regs.txt", while "dir/board.x"
    /// gives "dir/board.regs.txt". For a bare filename the directory is empty and the result is
    /// just the new name.
    /// </summary>
    public static string Other_Filename(string project_filename, string suffix = "", string extension = "") {
      string? path = Path.GetDirectoryName(project_filename);

      string filename = Path.GetFileName(project_filename);

      // remove extension
      filename = Regex.Replace(filename, @"\.[^.]+$", "");
      // After the last extension is removed, the regex also strips that word from the end of the
      // stem, ignoring case.
      filename = Regex.Replace(filename, "cbpro$", "", RegexOptions.IgnoreCase);

      if(!string.IsNullOrEmpty(suffix)) {
        // The separator follows the stem's own style: "_" if the stem already contains an
        // underscore, "." otherwise.
        if(filename.Contains("_")) {
          filename += "_" + suffix;
        } else {
          filename += "." + suffix;
        }
      }
      if(!string.IsNullOrWhiteSpace(extension)) {
        // The extension may be given with or without its leading dot. A blank extension adds
        // nothing.
        if(!extension.StartsWith(".")) {
          filename += "." + extension;
        } else {
          filename += extension;
        }
      }
      return Path.Combine(path!, filename);
    }



    #endregion Formatting

    public static string Wrap(string text) {
      // Text is wrapped at 76 columns.
      return Misc.StringUtils.Word_Wrap(text, 76);
    }

    /// <summary>
    /// GET NAME OF PLL -- FUNCTION SHOULD BE USED FOR ALL PLL NAMING
    /// </summary>
    public static string? PLL_Name(int pll_index, bool verbose) {
      // A negative index gives null. Otherwise index 0 is "A", 1 is "B" and so on, with a "PLL "
      // prefix when verbose is set. Example: (2, true) gives "PLL C".
      string? pll_name = null;
      if(pll_index >= 0) {
        pll_name = string.Empty;
        if(verbose) {
          pll_name = "PLL ";
        }
        pll_name += Char.ConvertFromUtf32((byte)(65 + pll_index));
      }
      return pll_name;
    }

    /// <summary>
    /// GET NAME OF PLL -- FUNCTION SHOULD BE USED FOR ALL PLL NAMING
    /// </summary>
    public static string? PLL_Name(ISingleDeviceDesign design, int pll_index, bool verbose) {
      // The design is only tested for null; the name depends on the index alone.
      if(design == null) {
        throw new ArgumentNullException();
      }
      return PLL_Name(pll_index, verbose);
    }


    /// <summary>
    /// Values that are not listed throw CriticalProgramException.
    /// </summary>
    public static string ToString(TimingApplicationID app_id) {
      switch (app_id) {
      case TimingApplicationID.OTNSonet:
        return "OTN/SETS";
      case TimingApplicationID.BroadcastVideo:
        return "Broadcast Video";
      case TimingApplicationID.Ethernet:
        return "Ethernet";
      case TimingApplicationID.SyncE:
        return "SyncE";
      case TimingApplicationID.WirelessInfrastructure:
        return "Wireless Infrastructure";
      case TimingApplicationID.AudioVideoImaging:
        return "Audio, Video and Imaging";
      case TimingApplicationID.DataCenter:
        return "Data Center";
      case TimingApplicationID.Automotive:
        return "Automotive";
      default:
        throw new CriticalProgramException("Unsupported value: %s", app_id);
      }
    }


    /// <summary>
    /// Values that are not listed throw CriticalProgramException.
    /// </summary>
    public static string ToString(TimingFunctionID func_id) {
      switch (func_id) {
      case TimingFunctionID.ClockGenerator:
        return "Clock Generator";
      case TimingFunctionID.JitterAttenuator:
        return "Jitter Attenuator";
      case TimingFunctionID.NetworkSynchronizer:
        return "Network Synchronizer";
      case TimingFunctionID.Buffers:
        return "Buffer";
      case TimingFunctionID.PTPModule:
        return "PTP Module";

      default:
        throw new CriticalProgramException("Unsupported value: %s", func_id);
      }
    }


    /// <summary>
    /// A null fraction counts as 0 and so gives 0. Any other fraction goes through double, so the
    /// result is parsed back from a double and carries double precision.
    /// </summary>
    public static RationalFraction Integration_BW(RationalFraction max_output_freq) {
      return RationalFraction.Parse(RationalFraction.Is_Null(max_output_freq) ? 0 : Integration_BW((double)max_output_freq));
    }

    /// <summary>
    /// PLLBW => [characterized to meet jitter generation] Must be less than or equal to the lowest integer multiple of Fosc divided by 4 or 20 MHz, whichever is lower.
    /// This needs to be modified for FW frequency plans so that it will work with any frequency plan
    /// </summary>
    /// <param name="max_output_freq">output frequency</param>
    /// <returns>recommeded integration bw</returns>
    public static double Integration_BW(double max_output_freq) {
      // The code takes a quarter of max_output_freq, capped at 20e6. Example: 100e6 gives
      // min(20e6, 25e6) = 20e6, and 40e6 gives 10e6.
      return Math.Min(20e6, max_output_freq / 4.0);
    }




    /// <summary>
    /// Rounds down to the step picked by Round_To_Digit_Multiplier. Example: 1,234,567.8 gives
    /// floor(1234.5678) * 1e3 = 1,234,000.
    /// </summary>
    private static double Round_To_Digits(double value) {
      double mult = Round_To_Digit_Multiplier(value);
      return Math.Floor(value / mult) * mult;
    }
    /// <summary>
    /// Rounds up to the same step. Example: 1,234,567.8 gives 1,235,000.
    /// </summary>
    private static double Round_To_Digits_Up(double value) {
      double mult = Round_To_Digit_Multiplier(value);
      return Math.Ceiling(value / mult) * mult;
    }
    /// <summary>
    /// The step depends on the value's own size: 1e6 from 1e9 up, 1e3 from 1e6 up, and 1 below
    /// that. The two ends of one range can therefore snap to different steps.
    /// </summary>
    private static double Round_To_Digit_Multiplier(double value) {
      if(value >= 1e9) {
        return 1e6;
      } else if(value >= 1e6) {
        return 1e3;
      } else {
        return 1;
      }
    }

    /// <summary>
    /// These overloads wrap the numerator and denominator in a SimpleDivider and leave the shifting
    /// to SimpleDivider.Left_Shift. The RationalFraction versions pass its N and D.
    /// </summary>
    public static SimpleDivider Left_Shift_Divider(BigInteger num, BigInteger den, FractionalDividerLimits limits) {
      return SimpleDivider.Left_Shift(new SimpleDivider(num, den), limits);
    }
    public static SimpleDivider Left_Shift_Divider(RationalFraction frac, FractionalDividerLimits limits) {
      return Left_Shift_Divider(frac.N, frac.D, limits);
    }
    public static SimpleDivider Left_Shift_Divider(BigInteger num, BigInteger den, int num_num_bits, int num_den_bits) {
      return SimpleDivider.Left_Shift(new SimpleDivider(num, den), num_num_bits, num_den_bits);
    }
    public static SimpleDivider Left_Shift_Divider(RationalFraction frac, int num_num_bits, int num_den_bits) {
      return Left_Shift_Divider(frac.N, frac.D, num_num_bits, num_den_bits);
    }



    /// <summary>
    /// The filename is appended unencoded to a fixed documentation base location.
    /// </summary>
    public static string App_Note_URL(string filename) {
      return "http://www.docs.example/Support%20Documents/Technical_Docs/" + filename;
    }

    /// <summary>
    /// The access level is checked first; a level that is not listed throws NotImplementedException
    /// whatever the type is. The type then picks the subfolder. Other and unlisted types fall back
    /// to App_Note_URL, which ignores the access level.
    /// </summary>
    public static string Support_Doc_URL(InternetDocumentType type, string filename, InternetDocumentAccess access = InternetDocumentAccess.Public) {
      string? folder;
      switch (access) {
      case InternetDocumentAccess.Public:
        folder = "Public";
        break;
      case InternetDocumentAccess.Login:
        folder = "Login";
        break;
      default:
        throw new NotImplementedException();
      }

      switch (type) {
        case InternetDocumentType.Datasheet:
          return "http://www.docs.example/Support%20Documents/TechnicalDocs/" + folder + "/Datasheets/" + filename;
        case InternetDocumentType.EVBUserGuide:
          return "http://www.docs.example/Support%20Documents/TechnicalDocs/" + folder + "/EVBUserGuides/" + filename;
        case InternetDocumentType.FamilyReferenceManual:
          return "http://www.docs.example/Support%20Documents/TechnicalDocs/" + folder + "/Reference Manuals/" + filename;
        case InternetDocumentType.Datashort:
          return "http://www.docs.example/Support%20Documents/TechnicalDocs/" + folder + "/Datasheets/Brochures/" + filename;
        case InternetDocumentType.AppNote:
          return "http://www.docs.example/Support%20Documents/TechnicalDocs/" + folder + "/AppNotes/" + filename;
        case InternetDocumentType.Other:
        default:
          return App_Note_URL(filename);
      }
    }



    /// <summary>
    /// The match uses exact double equality, so only values equal to the literals 1.8, 2.5 and 3.3
    /// map; a value one rounding step away returns null.
    /// </summary>
    public static FieldProgrammerRegulatorVoltageID? To_Field_Programmer_Voltage(double voltage) {
      if(voltage == 1.8) {
        return FieldProgrammerRegulatorVoltageID.V1P80;
      } else if(voltage == 2.5) {
        return FieldProgrammerRegulatorVoltageID.V2P50;
      } else if(voltage == 3.3) {
        return FieldProgrammerRegulatorVoltageID.V3P30;
      } else {
        return null;
      }
    }

    // exception when not supported
    public static double To_Field_Programmer_Voltage(FieldProgrammerRegulatorVoltageID voltage_id) {
      // This is the inverse of the mapping above. IDs that are not listed throw
      // NotImplementedException.
      switch (voltage_id) {
      case FieldProgrammerRegulatorVoltageID.V3P30:
        return 3.3;
      case FieldProgrammerRegulatorVoltageID.V2P50:
        return 2.5;
      case FieldProgrammerRegulatorVoltageID.V1P80:
        return 1.8;
      default:
        throw new NotImplementedException();
      }
    }

    /// <summary>
    /// Commas are removed and each remaining character is parsed on its own as an enum member name,
    /// so "A,B" and "AB" give the same array. Spaces are not removed, so a space reaches To_Value
    /// and is reported as an unsupported value. Duplicates are kept, and blank input gives an empty
    /// array.
    /// </summary>
    public static TPLLID[] Parse_DSPLL_List<TPLLID>(string dspll_list) where TPLLID : struct
    {
      if(string.IsNullOrWhiteSpace(dspll_list)) {
        return new TPLLID[0];
      }
      string remove_commas = Regex.Replace(dspll_list, @",", ""); // remove commas...
      List<TPLLID> indexes = new List<TPLLID>();
      char[] chars = remove_commas.ToCharArray();
      foreach(char ch in chars) {
        try {
          indexes.Add(EnumUtils.To_Value<TPLLID>(ch.ToString()));
        } catch {
          throw new CriticalProgramException("Error parsing DSPLL list ... unsupported value (%s)", ch);
        }
      }
      return indexes.ToArray();
    }

    public static int[] To_DSPLL_Indexes<TPLLID>(IEnumerable<TPLLID> pll_ids) where TPLLID : struct
    {
      // Unboxing a boxed enum straight to int works only when the enum's underlying type is int.
      // Otherwise it throws InvalidCastException.
      return pll_ids.Select(x => (int)(object)x).ToArray();
    }

    public static TPLLID[] To_DSPLL_Values<TPLLID>(IEnumerable<int> pll_indexes) where TPLLID : struct
    {
      // A boxed int unboxes to an enum whose underlying type is int, which turns each index back
      // into a PLL ID.
      return pll_indexes.Select(x => (TPLLID)(object)x).ToArray();
    }

    /// <summary>
    /// Each range's bounds are moved inward to rounded values, then overlapping ranges are merged.
    /// Example: 1,000,500 to 1,002,700 becomes 1,001,000 to 1,002,000.
    /// </summary>
    public static RangeListDouble Round_And_Merge_Frequency_Ranges(RangeListDouble ranges) {
      // round to digits and merge frequency ranges

      foreach(RangeDouble range in ranges) {
        // The minimum is rounded up and the maximum down, so a range never grows.
        double min = Round_To_Digits_Up(range.Min);
        double max = Round_To_Digits(range.Max);
        // If rounding would cross the bounds, as in a range narrower than one step, the range
        // keeps its unrounded values. Since RangeDouble's members are assigned through the foreach
        // variable it must be a reference type, so the caller's list is changed in place.
        if(min <= max) {
          range.Min = min;
          range.Max = max;
        }
      }
      return ranges.Merge_Overlapping();
    }

    public static bool Is_CBPro_Project_File(string pathname) {
      // The extension test ignores case.
      return Path.GetExtension(pathname).ToLower() == ".cbpro";
    }




    #region Board

    /// <summary>
    /// The device strings are upper-cased and checked for markers in a fixed order, and the first
    /// marker found wins. For example, text containing both "ENG" and "CLK" is Engineering. If no
    /// marker is found the result is null.
    /// </summary>
    public static BoardTypeID? Board_Type(USBXpressDevice usb) {
      string serial_number = usb.Strings.ToString().ToUpper();
      if(serial_number.Contains("CUST")) {
        return BoardTypeID.Customer;
      } else if(serial_number.Contains("ENG")) {
        return BoardTypeID.Engineering;
      } else if(serial_number.Contains("PROG")) {
        return BoardTypeID.Programming;
      } else if(serial_number.Contains("CLK")) {
        return BoardTypeID.ClockStick;
      } else {
        return null;
      }
    }

    #endregion Board




    /// <summary>
    /// An override marked Both applies to every target that is listed. The three targets other than
    /// EVB share the MCH rule, and a target that is not listed throws.
    /// </summary>
    public static bool Apply_Override(DUTSettingOverrideTarget override_target, DeviceTarget export_target) {
      switch (export_target) {
      case DeviceTarget.MCH:
      case DeviceTarget.TBD:
      case DeviceTarget.CBPro:
        return (override_target == DUTSettingOverrideTarget.MCH) || (override_target == DUTSettingOverrideTarget.Both);
      case DeviceTarget.EVB:
        return (override_target == DUTSettingOverrideTarget.EVB) || (override_target == DUTSettingOverrideTarget.Both);
      default:
        throw new Exception("Invalid Setting");
      }
    }


    /// <summary>
    /// Writes the baseline into the DUT, overlays the given settings so that later values win, and
    /// marks every register address each setting spans. It then applies the DUT's updates and
    /// returns those registers in ascending address order. Only addresses covered by the given
    /// settings are returned, not the baseline's.
    /// </summary>
    public static List<WriteRegisterAddressAndValue> Create_Register_Script_From_Settings_Overlayed_Baseline(IOfflineDUT empty_edut, DUTBaseline baseline, IEnumerable<DUTSetting> settings) {
      foreach(KeyValuePair<string, ulong> pair in baseline.Settings) {
        empty_edut.Set(pair.Key, pair.Value);
      }


      // BASELINE OR SETTINGS
      Dictionary<uint, bool> addresses = new Dictionary<uint, bool>();
      // The dictionary serves as a set, so registers shared by several settings are listed once.
      foreach(DUTSetting setting in settings) {
        empty_edut.Set(setting.Name, setting.Value);
        IRegmapSetting regmapSetting = empty_edut.Reg_Map.Find_By_Engineering_Name(setting.Name);
        // Both Start_Addr and End_Addr are included, so a setting spread over registers 0x10 to
        // 0x12 marks three addresses.
        for(uint addr = regmapSetting.Start_Addr; addr <= regmapSetting.End_Addr; addr++) {
          addresses[addr] = true;
        }
      }

      // Apply update BEFORE writing, so that CRC, etc are updated in the Cache

      // internal writes are not yet applied
      empty_edut.Apply_Updates();

      // Registers are read only after Apply_Updates, so each returned value includes the updates
      // that the settings caused.
      List<WriteRegisterAddressAndValue> vals = new List<WriteRegisterAddressAndValue>();
      foreach(uint addr in addresses.Keys.OrderBy(x => x)) {
        WriteRegisterAddressAndValue? reg = empty_edut.Register(addr);
        if(reg == null) {
          throw new Exception("Unexpected null register object");
        }

        vals.Add(reg);
      }
      return vals;
    }

    /// <summary>
    /// A design fits a DUT grade when the DUT is at least as capable on both axes, fractional over
    /// integer and high over low frequency. FracHighFreq accepts any design, and IntLowFreq accepts
    /// only IntLowFreq. FracLowFreq does not accept IntHighFreq.
    /// </summary>
    public static bool Are_Plan_Grades_Compatible(PlanGrade design_plan_grade, PlanGrade dut_plan_grade) {
      switch (dut_plan_grade) {
      case PlanGrade.FracHighFreq:
        return true;
      case PlanGrade.FracLowFreq:
        return (design_plan_grade == PlanGrade.FracLowFreq) || (design_plan_grade == PlanGrade.IntLowFreq);
      case PlanGrade.IntHighFreq:
        return (design_plan_grade == PlanGrade.IntHighFreq) || (design_plan_grade == PlanGrade.IntLowFreq);
      case PlanGrade.IntLowFreq:
        return design_plan_grade == PlanGrade.IntLowFreq;
      default:
        throw new CriticalProgramException("Invalid Plan Grade Comparison Request", dut_plan_grade);
      }
    }

    public static DUTSettingOrder Parse_DUT_Settings_Order_Command_Line_Arg(string arg) {
      // Matching ignores case, and each order has a long and a short alias.
      switch (arg.ToLowerInvariant()) {
      case "order-defined":
      case "default":
        return DUTSettingOrder.ByOrderDefined;
      case "register-address":
      case "address":
        return DUTSettingOrder.ByAddress;
      case "setting-name":
      case "name":
        return DUTSettingOrder.BySettingName;
      default:
        throw new CriticalProgramException("Unsupported value '%s'", arg);
      }
    }


    /// <summary>
    /// Creates an offline DUT and reads the chosen settings into it from the device. A null or
    /// empty name list both mean a full read. That read skips settings the regmap always excludes
    /// and, outside engineering mode, settings not included for customers. Named settings are
    /// looked up by engineering name in engineering mode, and otherwise by customer name first and
    /// then by engineering name. An unknown name throws before anything is read.
    /// </summary>
    public static IOfflineDUT Read_Settings(PartFamilyService family_service, PartID part_id, IDUT dut, IDUTRegisterMap regmap, bool engineering_mode, IEnumerable<string>? settings = null) {
      IOfflineDUT edut = family_service.Create_Offline_DUT(part_id, dut);
      List<IRegmapSetting> required_settings = new List<IRegmapSetting>();
      if(settings != null) {
        if(settings.Any()) {
          foreach(string setting_name in settings) {
            IRegmapSetting? regsetting;
            if(engineering_mode) {
              regsetting = regmap.Find_By_Engineering_Name(setting_name);
            } else {
#pragma warning disable CS8600
              regsetting = regmap.Find_By_Customer_Name(part_id, setting_name);
#pragma warning restore CS8600
              if(regsetting == null) {
                regsetting = regmap.Find_By_Engineering_Name(setting_name);
              }
            }
            if(regsetting == null) {
              throw new CriticalProgramException("Unsupported setting name '%s'", setting_name);
            }
            required_settings.Add(regsetting);
          }
        } else {
          foreach(IRegmapSetting setting in regmap.Settings) {
            if(regmap.Always_Exclude_Setting_In_Full_DUT_Read(part_id, setting.Name)) {
              continue;
            }
            if(!engineering_mode) {
              if(!regmap.Include_Setting_In_Customer_Full_DUT_Read(part_id, setting.Name)) {
                continue;
              }
            }
            required_settings.Add(setting);
          }
        }
      } else {
        foreach(IRegmapSetting setting in regmap.Settings) {
          if(regmap.Always_Exclude_Setting_In_Full_DUT_Read(part_id, setting.Name)) {
            continue;
          }
          if(!engineering_mode) {
            if(!regmap.Include_Setting_In_Customer_Full_DUT_Read(part_id, setting.Name)) {
              continue;
            }
          }
          required_settings.Add(setting);
        }
      }

      // this Fill is capable of reading internal registers if needed
      edut.Fill(dut, regsetting => {
        // Membership is a linear Any over the chosen list, matched by engineering Name, for each
        // setting that Fill offers.
        return required_settings.Any(x => x.Name == regsetting.Name);
      });


      return edut;
    }


    /// <summary>
    /// Takes the family service, part ID, DUT and register map from the API object and passes them
    /// on.
    /// </summary>
    public static IOfflineDUT Read_Settings(IDUTEVBDeviceAPI api, bool engineering_mode, IEnumerable<string>? settings = null) {
      return Read_Settings(api.Family_Service, api.Part_ID_Or_Fallback, api.DUT, api.Reg_Map, engineering_mode, settings);
    }


    /// <summary>
    /// Takes the same pieces from the device API as Read_Settings does and passes them on.
    /// </summary>
    public static string Read_And_Create_Settings_Dump(IDUTEVBDeviceAPI device_api, LineOutputFormat format, bool engineering_mode, IEnumerable<string>? settings = null) {
      return Read_And_Create_Settings_Dump(device_api.Family_Service, device_api.Part_ID_Or_Fallback, device_api.DUT, device_api.Reg_Map, format, engineering_mode, settings);
    }

    /// <summary>
    /// Uses the same setting selection and Fill as Read_Settings, then writes a table with one row
    /// per chosen setting in address order and returns the formatted text.
    /// </summary>
    public static string Read_And_Create_Settings_Dump(PartFamilyService family_service, PartID part_id, IDUT dut, IDUTRegisterMap regmap, LineOutputFormat format, bool engineering_mode, IEnumerable<string>? settings = null) {
      IOfflineDUT edut = family_service.Create_Offline_DUT(part_id, dut);
      List<IRegmapSetting> required_settings = new List<IRegmapSetting>();
      if(settings != null) {
        if(settings.Any()) {
          foreach(string setting_name in settings) {
#pragma warning disable CS8600
            IRegmapSetting? regsetting;
            if(engineering_mode) {
              regsetting = regmap.Find_By_Engineering_Name(setting_name);
            } else {
              regsetting = regmap.Find_By_Customer_Name(part_id, setting_name);
              if(regsetting == null) {
                regsetting = regmap.Find_By_Engineering_Name(setting_name);
              }
            }
#pragma warning restore CS8600
            if(regsetting == null) {
              throw new CriticalProgramException("Unsupported setting name '%s'", setting_name);
            }
            required_settings.Add(regsetting);
          }
        } else {
          foreach(IRegmapSetting setting in regmap.Settings) {
            if(regmap.Always_Exclude_Setting_In_Full_DUT_Read(part_id, setting.Name)) {
              continue;
            }
            if(!engineering_mode) {
              if(!regmap.Include_Setting_In_Customer_Full_DUT_Read(part_id, setting.Name)) {
                continue;
              }
            }
            required_settings.Add(setting);
          }
        }
      } else {
        foreach(IRegmapSetting setting in regmap.Settings) {
          if(regmap.Always_Exclude_Setting_In_Full_DUT_Read(part_id, setting.Name)) {
            continue;
          }
          if(!engineering_mode) {
            if(!regmap.Include_Setting_In_Customer_Full_DUT_Read(part_id, setting.Name)) {
              continue;
            }
          }
          required_settings.Add(setting);
        }
      }

      // this Fill is capable of reading internal registers if needed
      edut.Fill(dut, regsetting => {
        return required_settings.Any(x => x.Name == regsetting.Name);
      });

      // With blanks for repeated values turned on, a column whose value repeats the row above is
      // left empty.
      LineOutputHelper output = new LineOutputHelper(LineOutputHelper.TargetID.EngineeringMode, format);
      output.Show_Blanks_For_Repeated_Values = true;
      // The header and each row are matched by position. Both take their extra columns from the
      // regmap with the same format and mode, so the fixed columns on either side stay aligned.
      StringList header = new StringList(new string[] { "AddressNEW", "MSBLSB" });
      header.Add_Items(regmap.DUT_Dump_Extra_Headers(format, engineering_mode));
      header.Add("RegisterValue", "SettingValue", "HexValue");
      output.Write_Header(header);

      // Settings are listed by address; the Any filter keeps only the ones chosen above.
      foreach(DUTSetting setting in edut.Ordered_Settings(DUTSettingOrder.ByAddress)) {
        if(required_settings.Any(x => x.Name == setting.Name)) {
          IRegmapSetting regmap_setting = regmap.Find_By_Engineering_Name(setting.Name);
          string location = regmap.Location(setting.Name);
          // The type label is requested in customer form when not in engineering mode.
          string type = regmap_setting.Type_Label(!engineering_mode);
          string all_reg_value = setting.Value.ToString();
          string hex_reg_value = regmap.Format_Value_As_Hex(setting.Name, setting.Value);

          StringList fields = new StringList(new string[] { location, type });
          fields.Add_Items(regmap.DUT_Dump_Extra_Fields(regmap_setting, setting.Value, format, engineering_mode));
          if(engineering_mode) {
            fields.Add(setting.Name);
          } else {
            string expres_name = setting.Customer_Name;
            fields.Add(expres_name);
          }
          fields.Add(all_reg_value, hex_reg_value);

          output.Write_Line(fields);
        }
      }
      // Done_Writing runs before the builder is read, so the returned text is complete.
      output.Done_Writing();
      return output.String_Builder.ToString();
    }


    #region F32x Programmer Functions

    /// <summary>
    /// OpenDrain maps to the programmer's combined input or open-drain mode and PushPull to
    /// push-pull output. Any other value throws NotSupportedException.
    /// </summary>
    public static Com.ValmeRix.Timing.Device.IO.F32xGPIOMode To_F32xGPIOMode(this GPOMode gpo_mode) {
      switch (gpo_mode) {
      case GPOMode.OpenDrain:
        return F32xGPIOMode.InputOrOpenDrainOutput;
      case GPOMode.PushPull:
        return F32xGPIOMode.PushPullOutput;
      default:
        throw new NotSupportedException();
      }
    }

    #endregion F32x Programmer Functions

    /// <summary>
    /// Sorts the addresses and groups them into ranges. A new block starts when the gap of missing
    /// addresses is larger than new_block_if_gap_greater_than_this, when force_new_block_test says
    /// so, or when the block would span more than max_bytes_in_block addresses. Example:
    /// {1,2,3,5,6} gives [1-3] and [5-6] with gap 0, [1-6] with gap 1, and [1-3] and [5-6] with gap
    /// 1 and a maximum of 4.
    /// </summary>
    public static IList<AddressRange> Make_Burst_Blocks(IEnumerable<uint> addresses, int new_block_if_gap_greater_than_this = 0, Func<uint, bool>? always_skip_addr_test = null, Func<uint, uint, bool>? force_new_block_test = null, int max_bytes_in_block = int.MaxValue) {
      if (always_skip_addr_test != null) {
        // Skipped addresses are removed before grouping. A block that bridges a gap may still
        // contain them, so Add_Range cuts them out again.
        addresses = addresses.Where(x => !always_skip_addr_test(x));
      }

      List<AddressRange> vals = new List<AddressRange>();
      // BUILD BLOCKS THAT CHOP OUT RAMP RATE (4K) REGISTERS
      if (addresses.Count() != 0) {
        // The first sorted address seeds the first block.
        Queue<uint> addr_queue = new Queue<uint>(addresses.OrderBy(x => x));
        uint first_addr = addr_queue.Dequeue();
        uint last_addr = first_addr;
        // The gap is counted as missing addresses: after 3, the next address 5 gives 5 - 3 - 1 =
        // 1. The size check measures from the block's first address: from 1, the address 5 gives 5
        // - 1 + 1 = 5.
        while (true) {
          // break here because we added all addresses (or there were only the first address)
          if (addr_queue.Count == 0) {
            // When the queue is empty the open block is closed. This also covers input with a
            // single address.
            Add_Range(first_addr, last_addr);
            break;
          }
          // break here because it is not OK to include the next registers in the range
          if ((addr_queue.Peek() - last_addr - 1) > new_block_if_gap_greater_than_this
              || (force_new_block_test != null && force_new_block_test(last_addr, addr_queue.Peek()))
              || (addr_queue.Peek() - first_addr + 1) > max_bytes_in_block) {
            Add_Range(first_addr, last_addr);

            // START A NEW BLOCK
            first_addr = addr_queue.Dequeue();
            // The address that broke the block starts the next block on its own.
            last_addr = first_addr;
          } else {
            last_addr = addr_queue.Dequeue();
          }
        }
      }
      return vals;

      // This local function captures vals and the skip test, and adds one or more ranges for each
      // grouped block.
      void Add_Range(uint start_addr, uint end_addr) {
        if (always_skip_addr_test == null) {
          AddressRange block_range = new AddressRange(start_addr, end_addr);
          vals.Add(block_range);
        } else {
          Queue<uint> queue = new Queue<uint>();
          // With a skip test, the block is expanded into single addresses, so it can be cut into
          // runs that exclude skipped ones. Example: skip 4 with gap 1 and addresses {3,5} gives
          // [3-3] and [5-5] instead of [3-5].
          for (uint addr = start_addr; addr <= end_addr; addr++) {
            queue.Enqueue(addr);
          }
          while (queue.Count > 0) {
            // drop addresses that are always skipped
            while (queue.Count > 0 && always_skip_addr_test(queue.Peek())) {
              // Leading skipped addresses are dropped before each run starts.
              queue.Dequeue();
            }
            if (queue.Count == 0) {
              break;
            }
            uint built_block_start_addr = queue.Dequeue();
            uint built_block_end_addr = built_block_start_addr;
            // A run extends until the next skipped address or the end of the block.
            while (queue.Count > 0 && !always_skip_addr_test(queue.Peek())) {
              built_block_end_addr = queue.Dequeue();
            }
            AddressRange built_block_range = new AddressRange(built_block_start_addr, built_block_end_addr);
            vals.Add(built_block_range);
          }
        }
      }
    }


    public static string VDD_To_VDDO(string regulator_name) {
      // Every occurrence is replaced, so a name that already contains "VDDO" becomes "VDDOO".
      return regulator_name.Replace("VDD", "VDDO");
    }

    // Converts A - 1, B- 2     
    // but if does not match A - Z
    // hasn't been tested with anything beyond initial revs
    public static MajorMinorVersion Revision_To_Version(string letter_number_rev) {
      // Only uppercase letters followed by exactly one digit are accepted, and only the first
      // letter counts. 'A' is major 0 and 'B' is major 1, so "B2" gives 1.2 and "AB1" gives 0.1.
      Match match = Regex.Match(letter_number_rev, @"^([A-Z]+)(\d)$");
      if(!match.Success) {
        throw new Exception("Error: " + letter_number_rev + " is an invalid revision string");
      }
      int major = (int)System.Text.Encoding.ASCII.GetBytes(match.Result("$1"))[0] - 65;
      int minor = int.Parse(match.Result("$2"));

      return new MajorMinorVersion {
        Major = major,
        Minor = minor
      };
    }

    public static string Version_To_Revision(MajorMinorVersion ver) {
      // This is the inverse of Revision_To_Version: major 1 and minor 2 give "B2". A minor of 10
      // or more gives several digits, for example "A10", which Revision_To_Version rejects.
      string letter = System.Text.Encoding.ASCII.GetString(new byte[] { (byte)(65 + ver.Major) });
      string number = ver.Minor.ToString();
      return letter + number;

    }



    internal static void Apply_Default_Export_Options(IDUTRegistersAndSettingsExportOptions options) {
      // These fields are overwritten whatever values they held; fields of options not set here
      // keep their values.
      options.Target = DeviceTarget.EVB;
      options.Mode = ExportRegistersModeID.AllNonSpecialUserRegisters;
      options.Include_Internal = true;
      options.Always_Include_Internal_Baseline_Patch_Writes = false;

      options.Settings_Order = DUTSettingOrder.ByAddress;
      options.Exclude_Settings_Not_Written_And_Marked_Hide_From_Customer = true;
      options.Include_Config_Load_Writes = false;

      options.Freq_Plan_Update_Mode = FrequencyPlanUpdateMode.CalculateIfOutOfDateOrNotInDesign;
    }

    // The Si538x DCO report's form: the PLL's name in full ("PLL A").
    public static string? PLL_Name(int pll_index) => PLL_Name(pll_index, true);
  }
}
