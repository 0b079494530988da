/*
 * Turns a device design's register script and list of setting values into text exports, either
 * returned as strings or written to files. Callers fill Register_Script and Settings after
 * construction. The Dump methods only read those two lists, together with Design's part, register
 * map and header generator. Registers go out as a script with an optional header, and settings go
 * out as a table whose columns depend on the chosen name mode. The lookup helpers search the same
 * script and settings lists, returning the first match or null.
 */
using HexFileScript = A.RegisterScript;
using HexFileScriptCommand = A.RegisterScriptItem;
using System;
using System.Collections.Generic;
using System.Linq;

using Com.ValmeRix.Timing.Misc;

using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.IO;


namespace Com.ValmeRix.Timing.Device
{
  using My = Com.ValmeRix.Timing.Device;
  using LN = LN_1;

  using Com.ValmeRix.Timing.Device.Data;

  using Com.ValmeRix.Timing.Misc;


  public class DUTRegistersAndSettingsExport
  {
    #region:    Private data members:

    private ISingleDeviceDesign _Design;

    /// <summary>
    /// Starts empty in both constructors; Dump_Registers formats it as it stands, and
    /// Register_Value and Registers search it.
    /// </summary>
    private HexFileScript _Register_Script;
    /// <summary>
    /// Row source for Dump_Settings, emitted in list order; each row looks its name up in
    /// Design.Reg_Map.
    /// </summary>
    private List<DUTSetting> _Settings;

    /// <summary>
    /// Stays null when the public constructor is used, and then Dump_Settings leaves the export
    /// options entry out of the header.
    /// </summary>
    private IDUTRegistersAndSettingsExportOptions _Options;

    private IOfflineDUT _EDUT_Full;

    #endregion:    Private data members:
    #region:    Constructor(s):

    /// <summary>
    /// Also takes export options, so a settings header will record Options.Mode.
    /// </summary>
    internal DUTRegistersAndSettingsExport(ISingleDeviceDesign design, IDUTRegistersAndSettingsExportOptions opts)
    {
      this.Design       = design;
      this.Options      = opts;
      this.Register_Script = new HexFileScript();
      this.Settings = new List<DUTSetting>();
    }

    public DUTRegistersAndSettingsExport(ISingleDeviceDesign design)
    {
      this.Design = design;
      this.Register_Script = new HexFileScript();
      this.Settings = new List<DUTSetting>();
    }

    #endregion:    Constructor(s):

    #region:    Properties:

    public ISingleDeviceDesign Design
    {
      get
      {
        return this._Design;
      }
      private set
      {
        this._Design = value;
      }
    }

    public HexFileScript Register_Script
    {
      get
      {
        return this._Register_Script;
      }
      internal set
      {
        this._Register_Script = value;
      }
    }

    public List<DUTSetting> Settings
    {
      get
      {
        return this._Settings;
      }
      internal set
      {
        this._Settings = value;
      }
    }

    public IDUTRegistersAndSettingsExportOptions Options
    {
      get
      {
        return this._Options;
      }
      private set
      {
        this._Options = value;
      }
    }

    public IOfflineDUT EDUT_Full
    {
      get
      {
        return this._EDUT_Full;
      }
      internal set
      {
        this._EDUT_Full = value;
      }
    }

    #endregion:    Properties:


    #region:    Save/Dump Registers/Settings:

    public string Dump_Registers(ExportRegistersOptions opts)
    {
      // Only the Setting line format is accepted for register scripts; any other format throws
      // before any text is built.
      if (opts.Format != LineOutputFormat.Setting)
      {
        throw new ArgumentException(LN._("Invalid line output format for dumping registers to Register Manager script output"));
      }
      SiStringBuilder text = new SiStringBuilder();

      if (opts.Include_Header)
      {
        FileHeaderEntryList entries = new FileHeaderEntryList();

        entries.Add(LN._("Include Config Load Writes"), opts.Include_Config_Load_Writes.To_CB_Text());
        // The header states the part's Num_Address_Bytes, the same width the script formatting
        // below uses.
        string header = this.Design.Gen_File_Header(StandardExportID.Registers, this.Design.Part.Family.Label + string.Format(LN._(" registers with {0}-byte addressing"), this.Design.Part.Num_Address_Bytes), null, opts.Comment_Chars, false, entries);
        text.Append_Line(header);
      }

      // Script items are formatted with the part's address byte count, the same width the header
      // states.
      text.Append_Line(this.Register_Script.Format(true, opts.Comment_Chars, opts.Hex_Format, this.Design.Part.Num_Address_Bytes, opts.Address_Format));

      return text.ToString();
    }

    /// <summary>
    /// Overwrites outfile with the dump text; Dump_Registers runs first, so a rejected format
    /// throws before the file is touched.
    /// </summary>
    public void Save_Registers(ExportRegistersOptions opts, string outfile)
    {
      System.IO.File.WriteAllText(outfile, this.Dump_Registers(opts));
    }

    /// <summary>
    /// Default ExportRegistersOptions still go through the format check in Dump_Registers.
    /// </summary>
    public void Save_Registers(string outfile)
    {
      this.Save_Registers(new ExportRegistersOptions(), outfile);
    }

    public string Dump_Settings(IExportSettingsFormatOptions opts)
    {

      SiStringBuilder sb = new SiStringBuilder();
      ColumnaryText text = new ColumnaryText(ColumnaryText.TextMode.Default, opts.Format);
      text.Is_For_Header = true;

      // The design maps the requested name mode to the one used here; both switches below handle
      // four modes and throw on any other.
      SettingNameMode simple_name_mode = this.Design.Real_Settings_Name_Mode(opts.Setting_Name);

      OutputColumns cols;

      if (opts.Include_Header)
      {
        FileHeaderEntryList entries = new FileHeaderEntryList();
        if (this.Options != null)
        {
          entries.Add(LN._("Export Options Configuration"), this.Options.Mode);
        }
        entries.Add(LN._("Export Text Format"), simple_name_mode);
        string header = this.Design.Gen_File_Header(StandardExportID.Settings, this.Design.Part.Family.Label + LN._(" device settings"), null, opts.Comment_Chars, false, entries);
        sb.Append_Line(header);
      }

      // The location column always comes first. The header switch below and the row switch in the
      // loop must add the same columns in the same order, or labels and values drift apart. For
      // example, in Engineering mode with the NVM type shown, both produce location, NVMType,
      // EngineeringName, Decimal Value, Hexadecimal Value.
      cols = new OutputColumns(new string[] { LN._("Register Bus:Addr:Bit") });

      IDUTRegisterMap reg_map = this.Design.Reg_Map;
      PartID part_id = this.Design.Part_ID;

      // Customer mode never adds an NVMType column, even when the design asks for one in the other
      // modes.
      switch (simple_name_mode)
      {
        case SettingNameMode.Customer:
          cols.Add(LN._("Setting"), LN._("Decimal Value"), LN._("Hexadecimal Value"));
          break;
        case SettingNameMode.CustomerAndEngineering:
          if (this.Design.Include_NVM_Type_Column_In_Setting_Dumps)
          {
            cols.Add(LN._("NVMType"));
          }
          cols.Add(LN._("Setting"), LN._("EngineeringName"), LN._("Decimal Value"), LN._("Hexadecimal Value"));
          break;
        case SettingNameMode.EngineeringAndCustomer:
          if (this.Design.Include_NVM_Type_Column_In_Setting_Dumps)
          {
            cols.Add(LN._("NVMType"));
          }
          cols.Add(LN._("EngineeringName"), LN._("Setting"), LN._("Decimal Value"), LN._("Hexadecimal Value"));
          break;
        case SettingNameMode.Engineering:
          if (this.Design.Include_NVM_Type_Column_In_Setting_Dumps)
          {
            cols.Add(LN._("NVMType"));
          }
          cols.Add(LN._("EngineeringName"), LN._("Decimal Value"), LN._("Hexadecimal Value"));
          break;
        default:
          throw new Exception(LN._("Unknown setting name mode to create header for: {0}"));
      }

      // Only header labels are padded, and only in columnar output. A label ending with the
      // PAD_SUFFIX text is widened to at least 16 characters, and one containing PAD_TEXT to at
      // least 18. A label matching both ends up at least 18 wide.
      if (opts.Format == LineOutputFormat.Columnar)
      {
        for (int i = 0; i < cols.Count; i++)
        {
          if (cols[i].EndsWith(LN._("PAD_SUFFIX")))
          {
            cols[i] = cols[i].PadRight(16);
          }
          if (cols[i].Contains(LN._("PAD_TEXT")))
          {
            cols[i] = cols[i].PadRight(18);
          }
        }
      }

      text.Add_Header_Row(cols);

      foreach (DUTSetting setting in this.Settings)
      {
        // All four values are computed for every setting, even in modes that leave the NVM type
        // out.
        string register_location = this.Design.Reg_Map.Location(setting.Name);
        string decimal_val = setting.Value.ToString();
        string hex_value = this.Design.Reg_Map.Format_Value_As_Hex(setting.Name, setting.Value);
        string nvm_type = this.Design.Reg_Map[setting.Name].NVM_Type_Label(this.Design.Part_ID);

        cols = new OutputColumns(new string[] { register_location });
        switch (simple_name_mode)
        {
          case SettingNameMode.Customer:
            // Customer mode takes its name from the register map's display name, while the other
            // modes use the Customer_Name stored on the setting.
            cols.Add(reg_map.Customer_Display_Name(part_id, setting.Name), decimal_val, hex_value);
            break;
          case SettingNameMode.CustomerAndEngineering:
            if (this.Design.Include_NVM_Type_Column_In_Setting_Dumps)
            {
              cols.Add(nvm_type);
            }
            cols.Add(setting.Customer_Name, setting.Name, decimal_val, hex_value);
            break;
          case SettingNameMode.EngineeringAndCustomer:
            if (this.Design.Include_NVM_Type_Column_In_Setting_Dumps)
            {
              cols.Add(nvm_type);
            }
            cols.Add(setting.Name, setting.Customer_Name, decimal_val, hex_value);
            break;
          case SettingNameMode.Engineering:
            if (this.Design.Include_NVM_Type_Column_In_Setting_Dumps)
            {
              cols.Add(nvm_type);
            }
            cols.Add(setting.Name, decimal_val, hex_value);
            break;
          default:
            throw new Exception(LN._("Unknown setting name mode to create header for: {0}"));
        }
        text.Add_Row(cols);
      }
      // Called once, after every row has been added and before the text is copied into the result.
      text.Pad_Export_Rows();
      sb.Append_Line(text.String_Builder);

      return sb.ToString();
    }

    public string Dump_Settings_Report(LineOutputFormat format)
    {

      // Header is turned off; the other options keep their defaults.
      ExportSettingsFormatOptions opts = new ExportSettingsFormatOptions() { Format = format, Include_Header = false };
      return this.Dump_Settings(opts);
    }

    public void Save_Settings(IExportSettingsFormatOptions opts, string outfile)
    {
      System.IO.File.WriteAllText(outfile, this.Dump_Settings(opts));
    }

    public void Save_Settings(string outfile)
    {
      this.Save_Settings(new ExportSettingsFormatOptions(), outfile);
    }

    public void Save_Settings_Report(LineOutputFormat format, string outfile)
    {
      System.IO.File.WriteAllText(outfile, this.Dump_Settings_Report(format));
    }

    #endregion:    Save/Dump Registers/Settings:

    /// <summary>
    /// Returns the data byte of the first script item at addr, whatever its command type, or null
    /// when no item has that address.
    /// </summary>
    public byte? Register_Value(uint addr)
    {
      HexFileScriptCommand data = this.Register_Script.FirstOrDefault((d)=>d.Address == addr);
      return data == null ? (byte?)null : data.Data_Value;
    }

    public UInt64? Setting_Value(string setting_id)
    {
      // Names are compared with ordinal string equality, so case must match; with duplicate names
      // the first in the list wins.
      DUTSetting ds = this.Settings.FirstOrDefault((s)=>s.Name == setting_id);

      return ds == null ? (UInt64?)null : ds.Value;
    }

    public IEnumerable<HexFileScriptCommand> Registers()
    {
      // Filtered lazily, so items added to this script before enumeration appear in the result.
      return this.Register_Script.Where((s)=>s.Script_Command_Type == HexFileScriptCommand.ScriptCommandType.Write);
    }
  }
}
