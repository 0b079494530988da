/*
 * Static helpers for Python-backed designs: display tables from planner settings and overrides,
 * conversion and parsing of planner variable types, classes and banks, a comparison of a planner's
 * JSON output with the design's own plan, boot file parsing, programming file saving, and reading
 * a burn-file checksum. PyPlannerVar holds one parsed planner variable and picks its effective
 * value from its forced, internal and default values. PyPTEFileGenerator has a subclass's
 * Add_Burns register burn sections, then appends them to the generated file text. PyValueAttribute
 * attaches a text value to a field or property.
 */
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Linq;
using Newtonsoft.Json.Linq;
using Color = System.Drawing.Color;

namespace Com.ValmeRix.Timing.Device.PyDesign
{
    public static class PyDesignUtils
    {
        /// <summary>
        /// With a register map the table gains a leading Address column. The first pass lists
        /// register settings in the map's address order. The second pass lists every other setting
        /// name, sorted by name, using dict to skip names the first pass already wrote.
        /// </summary>
        public static TableEditor.Table Settings_Table(PyCBProDictionary settings_hash, IDUTRegisterMap regmap = null)
        {
            //
            // create a TE table of the settings
            //
            var settings_table = new TableEditor.Table();
            // The column count here must match the Add_Row calls below: three columns without a
            // map and four with one.
            if (regmap == null)
                settings_table.Header_Add("Name", "Value", "Binary");
            else
                settings_table.Header_Add("Address", "Name", "Value", "Binary");

            // keep track of what we add ...
            var dict = new Dictionary<string, bool>();

            //
            // first list the register settings by address
            //
            if (regmap != null)
            {
                foreach (var rms in regmap.Settings_By_Address())
                {
                    // A register setting that is missing from the settings is still listed if it
                    // is NVM-backed. Short_Float then returns an empty ShortValue, so its Value
                    // and Binary cells stay empty.
                    if (!settings_hash.Contains(rms.Name))
                    {
                        if (!rms.Is_NVM_Backed)
                            continue;
                    }

                    // addr, name, value
                    var dut_name = rms.Name;

                    var addr_str = regmap.Location(dut_name);

                    var ff = Short_Float(dut_name, settings_hash, regmap);

                    settings_table.Add_Row(
                        addr_str,
                        dut_name,
                        ff.Text,
                        ff.Hex);

                    // Records the name so that the name-ordered pass below does not list it a
                    // second time.
                    dict[dut_name] = true;
                }
            }

            //
            // now print the rest of the settings list ...
            //

            foreach (var name in settings_hash.Keys.OrderBy(_ => _))
            {
                // Without a map dict stays empty, so no name is skipped.
                if (dict?.ContainsKey(name) == true)
                    continue;

                // addr, name, value
                var ff = Short_Float(name, settings_hash, regmap);

                // Settings that are not in the map get an empty Address cell, so their columns
                // line up with the register rows.
                if (regmap == null)
                    settings_table.Add_Row(name, ff.Text, ff.Hex);
                else
                    settings_table.Add_Row(
                        "",
                        name,
                        ff.Text,
                        ff.Hex);
            }

            return settings_table;
        }

        /// <summary>
        /// Builds one row per override, in the order given. Register settings show their NVM
        /// location, address and a hex value formatted by the register map. Python variables show
        /// their bank as the location and leave the address empty. Fractions also fill the Fraction
        /// column.
        /// </summary>
        public static TableEditor.Table Overrides_Table(IPySingleDeviceDesignWithPlan design, IEnumerable<PyOverride> overrides)
        {
            var overrides_table = new TableEditor.Table();

            overrides_table.Header_Add("Location", "Address", "Name", "Value", "Fraction");

            foreach (var ovr in overrides)
            {
                string location, address, value_string;
                string fraction_string = "";

                if (ovr.Category == PyOverrideCategory.DUTSetting)
                {
                    //
                    // this is a dut setting
                    //

                    // (check to see if it's a real setting)
                    var reg_setting = design.Reg_Map.Find_By_Engineering_Name(ovr.Name);

                    // Falls back to plain lowercase hex of the raw value, for example 255 becomes
                    // 0xff. Casting from object to ulong unboxes, so Value must be a boxed ulong
                    // or the cast throws.
                    if (reg_setting == null)
                    {
                        // shouldn't happen
                        location = "not set";
                        address = "not set";
                        value_string = $"0x{(ulong)ovr.Value:x}";
                    }
                    else
                    {
                        // if it is ...
                        location = reg_setting.NVM_Type_Label(design.Part_ID);
                        address = design.Reg_Map.Location(ovr.Name);
                        value_string = design.Reg_Map.Format_Value_As_Hex(ovr.Name, (ulong)ovr.Value);
                    }
                }
                else
                {
                    //
                    // this is a py variable
                    //
                    location = ovr.Py_Bank.ToString();
                    address = "";

                    // Fractions are shown twice: exactly as a fraction string, and in scientific
                    // notation in the Value column.
                    if (ovr.Py_Type == PyVariableType.Fraction && ovr.Value != null)
                    {
                        var fraction = (RationalFraction)ovr.Value;
                        fraction_string = fraction.ToFractionString();
                        value_string = fraction.ToScientificString(default(RationalFraction.FormatMode), RationalFraction.Notation.Scientific, 16);
                    }
                    else
                    {
                        // A null Value is shown as an empty string, because the null check above
                        // only covers fractions.
                        value_string = ovr.Value?.ToString() ?? "";
                    }
                }

                overrides_table.Add_Row(
                    location,
                    address,
                    ovr.Name,
                    value_string,
                    fraction_string);
            }

            return overrides_table;
        }


        /// <summary>
        /// Each case casts from object, so the boxed type must match exactly. An Int needs a boxed
        /// long, and a boxed int throws InvalidCastException. Fraction also accepts a string, which
        /// the RationalFraction constructor parses. Any other type throws NotSupportedException.
        /// </summary>
        public static object Convert(PyVariableType type, object value)
        {
            // allow nulls
            if (value == null)
                return null;

            switch (type)
            {
                case PyVariableType.Int:
                    return (long)value;
                case PyVariableType.Bool:
                    return (bool)value;
                case PyVariableType.String:
                    return (string)value;
                case PyVariableType.Fraction:
                    if (value is string)
                        return new RationalFraction((string)value);
                    return (RationalFraction)value;
                case PyVariableType.Float:
                    return (double)value;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Each default has the boxed type that Convert returns for the same type, so a default
        /// passes back through Convert unchanged: false, 0.0 as a double, 0/1 as a fraction, 0L,
        /// and the empty string.
        /// </summary>
        public static object Default_For_Type(PyVariableType type)
        {
            switch (type)
            {
                case PyVariableType.Bool:
                    return false;
                case PyVariableType.Float:
                    return 0.0;
                case PyVariableType.Fraction:
                    return new RationalFraction(0L, 1L);
                case PyVariableType.Int:
                    // This is a long, because Convert for Int unboxes to long.
                    return 0L;
                case PyVariableType.String:
                    return "";
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Any category other than the two listed throws NotSupportedException.
        /// </summary>
        public static string Short_Label(PyOverrideCategory py_override_cat)
        {
            switch (py_override_cat)
            {
                case PyOverrideCategory.DUTSetting:
                    return "RS";
                case PyOverrideCategory.PyVariable:
                    return "PV";
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Matching ignores case. Both "zalvolix" and "zalvolix" map to ZalvoLix, but To_Planner_Arg always
        /// writes "zalvolix".
        /// </summary>
        public static PyBank Parse_Bank(string bank)
        {
            // Lowercases with the current culture before comparing. A null argument throws
            // NullReferenceException here, and the error message shows the lowercased text.
            bank = bank.ToLower();

            if (bank == "user")
                return PyBank.User;
            else if (bank == "zalvolix" || bank == "zalvolix")
                return PyBank.ZalvoLix;
            else
                throw new ArgumentException($"Invalid Py bank: {bank}");
        }

        /// <summary>
        /// Codes are case-sensitive: "I" maps to Int, while "i" throws. Unknown codes throw a plain
        /// Exception rather than the ArgumentException that Parse_Bank throws.
        /// </summary>
        public static PyVariableType Parse_Var_Type(string var_type)
        {
            switch (var_type)
            {
                case "Fraction":
                    return PyVariableType.Fraction;
                case "I":
                    return PyVariableType.Int;
                case "S":
                    return PyVariableType.String;
                case "B":
                    return PyVariableType.Bool;
                case "F":
                    return PyVariableType.Float;
                default:
                    throw new Exception($"Unknown PyVariableType: {var_type}");
            }
        }

        /// <summary>
        /// "I" means Input here but Int in Parse_Var_Type. Parse_Plan_JSON reads the two codes from
        /// different JSON fields, the class field and the type field.
        /// </summary>
        public static PyVariableClass Parse_Var_Class(string variable_class)
        {
            switch (variable_class)
            {
                case "A":
                    return PyVariableClass.Advanced;
                case "I":
                    return PyVariableClass.Input;
                case "M":
                    return PyVariableClass.Model;
                case "O":
                    return PyVariableClass.Output;
                default:
                    throw new Exception($"Unknown PyVariableClass: {variable_class}");
            }
        }

        /// <summary>
        /// The file type as the planner names it: its DFL value ("sim_prod_fw_latest", "pte").
        /// </summary>
        public static string To_Arg(this PyRAMFileType file_type)
        {
            // Uses the enum member's DFL attribute text when the member has one, and otherwise the
            // member name.
            var dfl = A.ReflectionHelper.EnumValueAttribute<A.DFL>(file_type);
            return dfl != null ? dfl.Text : file_type.ToString();
        }

        /// <summary>
        /// The file type's description: its IFL text.
        /// </summary>
        public static string Description(this PyRAMFileType file_type)
        {
            return A.ReflectionHelper.ValueLabel2(file_type);
        }

        /// <summary>
        /// The inverse of Parse_Bank: each string returned here parses back to the same bank.
        /// </summary>
        public static string To_Planner_Arg(this PyBank bank)
        {
            switch (bank)
            {
                case PyBank.User:
                    return "user";
                case PyBank.ZalvoLix:
                    return "zalvolix";
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Expects a top-level JSON object with a calc_map property, and reads each value of
        /// calc_map as one variable; the keys are ignored. The cast to JObject throws if the top
        /// level is an array or a scalar, and a missing calc_map also throws.
        /// </summary>
        public static List<PyPlannerVar> Parse_Plan_JSON(string json)
        {
            JObject j = (JObject)JsonConvert.DeserializeObject(json);

            var list = new List<PyPlannerVar>();

            foreach (var xchild in j["calc_map"].Values())
            {
                var child = new PyCBProDictionary(xchild);

                // The was_written entry is unboxed to bool, so it must hold a boolean. The three
                // value entries are kept raw, and only fraction values are converted below.
                var v = new PyPlannerVar()
                {
                    Name = child.Get_String("name"),
                    Class = Parse_Var_Class(child.Get_String("class")),
                    Type = Parse_Var_Type(child.Get_String("type")),
                    Value_Default = child["value_default"],
                    Value_Internal = child["value_internal"],
                    Value_Forced = child["value_forced"],
                    Was_Written = (bool)child["was_written"],
                };

                // Each non-null fraction value is rebuilt as a RationalFraction. Nulls stay null,
                // so Value and Value_Source can still fall through to the next source.
                if (v.Type == PyVariableType.Fraction)
                {
                    if (v.Value_Internal != null)
                        v.Value_Internal = new RationalFraction(v.Value_Internal);
                    if (v.Value_Forced != null)
                        v.Value_Forced = new RationalFraction(v.Value_Forced);
                    if (v.Value_Default != null)
                        v.Value_Default = new RationalFraction(v.Value_Default);
                }

                list.Add(v);
            }

            return list;
        }

        /// <summary>
        /// Computes the design's frequency plan and runs the write-readiness validation before
        /// comparing, so the CBPRO column reflects the current design. Each variable in the CLI
        /// JSON becomes one row, in JSON order.
        /// </summary>
        public static TableEditor.Table Compare_CBPro_To_CLI_Planner_Output(IPySingleDeviceDesignWithPlan design, string cli_plan_json)
        {
            var vars = Parse_Plan_JSON(cli_plan_json);

            design.Compute_Freq_Plan();
            design.Validate_Ready_For_DUT_Write(DeviceTarget.CustomerVolatile);

            var table = new TableEditor.Table();

            table.Header_Add("RS/PV", "Type", "Name", "Equal", "CBPRO", "CLI", "Source");

            foreach (var py_var in vars)
            {
                // A row is tagged RS when the register map has a setting with that name; any other
                // row gets the literal text "Name".
                string row_type = design.Reg_Map.Has_Setting(py_var.Name) ? "RS" : "Name";

                var cbpro_value = design.Plan.Value(py_var.Name);

                var cli_value = py_var.Value;

                string equal;

                // The null cases are handled first, so Values_Equal only sees two non-null values.
                // For example, a plan value of 5 with no CLI value gives CLI NULL.
                if (cbpro_value == null && cli_value == null)
                {
                    equal = "BOTH NULL";
                }
                else if (cbpro_value == null)
                {
                    equal = "CBPRO NULL";
                }
                else if (cli_value == null)
                {
                    equal = "CLI NULL";
                }
                else
                {
                    equal = Util.Values_Equal(cbpro_value, cli_value) ? "EQUAL" : "NOT EQUAL";
                }

                table.Add_Row(row_type, py_var.Type.ToString(), py_var.Name, equal, cbpro_value, cli_value, py_var.Value_Source);
            }

            return table;
        }

        public static byte[] Parse_Boot_File(string file)
        {
            // Reads the whole file as lines and parses them with the line-based overload.
            return Parse_Boot_File_Buffer(File.ReadAllLines(file));
        }

        public static byte[] Parse_Boot_File_Buffer(string buffer)
        {
            return Parse_Boot_File_Buffer(StringUtils.Split_Lines(buffer));
        }

        /// <summary>
        /// Each line yields either one byte or one byte per character. The two characters at
        /// positions 2 and 3 are parsed as a hex byte. If the line is too short, or those
        /// characters are not hex, each character of the line is added as its own byte instead. So
        /// an empty line adds nothing, and a character above 255 throws OverflowException from
        /// inside the catch.
        /// </summary>
        public static byte[] Parse_Boot_File_Buffer(IList<string> lines)
        {
            // each line is like: E1 13 00 40 00 00 00, where the second byte
            // is the actual value

            var list = new List<byte>();

            foreach (var v in lines)
            {
                try
                {
                    // works for legacy boot files
                    string str = v.Substring(2, 2);
                    list.Add(System.Convert.ToByte(str, 16));
                }
                catch (Exception)
                {
                    // works for Chip Programmer 4.x
                    var text = v;
                    foreach (char c in text)
                    {
                        list.Add(System.Convert.ToByte(c));
                    }
                }
            }
            return list.ToArray();
        }

        //
        // point the CBPro CLI at the installed copy
        //
        public static void Bootstrap_CBPro()
        {
            // A debug build always points at the debug executable. Otherwise the release
            // executable is set only when the code is not running from the repository, and when it
            // is, Exe_Path keeps its current value.
            if (Util.Is_Debug)
            {
                CBProCli.Exe_Path = Path.Combine(AppPaths.Install_Dir, "py", "cbpro_cli_debug.exe");
                return;
            }

            if (!Util.Is_Running_From_Repo)
            {
                CBProCli.Exe_Path = Path.Combine(AppPaths.Install_Dir, "py", "cbpro_cli.exe");
            }
        }

        public static void Save_Programming_File(byte[] data, PyProgrammingFileSaveFormat format, string filename)
        {
            // Each format writes the whole file in one call. Programming_File_Extension must gain
            // a matching case whenever a format is added here.
            switch (format)
            {
                case PyProgrammingFileSaveFormat.Binary:
                    File.WriteAllBytes(filename, data);
                    return;
                case PyProgrammingFileSaveFormat.HexOneBytePerLine:
                    FileUtils.Write_Hex_Bytes(filename, data);
                    return;
                case PyProgrammingFileSaveFormat.HexDump:
                    File.WriteAllText(filename, ByteUtils.Hex_Dump(data));
                    return;
                default:
                    throw new NotSupportedException("Unsupported programming file save format");
            }
        }

        public static string Programming_File_Extension(PyProgrammingFileSaveFormat format)
        {
            switch (format)
            {
                case PyProgrammingFileSaveFormat.Binary:
                    return ".bin";
                case PyProgrammingFileSaveFormat.HexOneBytePerLine:
                    return ".hex.txt";
                case PyProgrammingFileSaveFormat.HexDump:
                    return ".dump.txt";
                default:
                    throw new NotSupportedException();
            }
        }

        //
        // the burn file holds a 2 byte size, then the data; the last 5 bytes are a tag and a 4 byte checksum
        //
        public static uint Calc_Burnfile_Checksum(byte[] data, int size_start_i)
        {
            // The two size bytes at size_start_i give the length of the data that follows them,
            // and the 5-byte trailer sits at the end of that data, so checksum_i = size_start_i +
            // 2 + size - 5. For example, size_start_i 0 and size 32 put the tag at 29 and the
            // checksum in bytes 30 to 33, which needs at least 34 bytes.
            int size_length = 2;
            int trailer_length = 5;

            // This first check makes the size bytes and a minimal trailer readable. The second
            // check is needed because size comes from the data itself and can point past its end.
            if (data.Length < size_start_i + size_length + trailer_length)
                throw new Exception("Burn file is too short to hold a size and a checksum");

            ushort size = ByteUtils.To_UInt16(data[size_start_i], data[size_start_i + 1]);

            int checksum_i = size_start_i + size_length + size - trailer_length;

            if (data.Length < checksum_i + trailer_length)
                throw new Exception(string.Format("Burn file checksum at {0} is beyond the data length {1}", checksum_i, data.Length));

            byte expected_tag = 4;
            byte tag = data[checksum_i];

            // A different tag byte means size does not lead to the trailer, so the method throws
            // rather than return unrelated bytes.
            if (tag != expected_tag)
                throw new Exception(string.Format("Expected checksum tag {0} at {1}, found {2}", expected_tag, checksum_i, tag));

            // Takes exactly the 4 bytes after the tag; their byte order is whatever
            // ByteUtils.To_UInt32 uses.
            return ByteUtils.To_UInt32(data.Skip(checksum_i + 1).Take(4).ToArray());
        }

        /// <summary>
        /// Either field can stay null: strings and values that cannot be converted get no Hex, and
        /// a missing setting gets neither field.
        /// </summary>
        private class ShortValue
        {
            public string Text;
            public string Hex;
        }


        /// <summary>
        /// Strings are abbreviated with a limit of 25 characters. Other values are converted to a
        /// 64-bit unsigned integer and given a hex form by the register map. If either step throws,
        /// the value's plain ToString text is used and Hex is left empty.
        /// </summary>
        private static ShortValue Short_Float(string name, PyCBProDictionary settings_hash, IDUTRegisterMap regmap)
        {
            if (!settings_hash.Contains(name))
                return new ShortValue();

            var value = settings_hash[name];

            if (value is string)
            {
                value = StringUtils.Abbreviate(value.ToString(), 25);
                return new ShortValue() { Text = value.ToString() };
            }
            else
            {
                try
                {
                    var fV = value.Convert_To_UInt64();

                    return new ShortValue()
                    {
                        Text = fV.ToString(),
                        Hex = regmap.Format_Value_As_Hex(name, fV)
                    };
                }
                catch
                {
                    return new ShortValue() { Text = value.ToString() };
                }
            }
        }

    }

    [Serializable]
    public class PyPlannerVar
    {
        public string Name;
        public PyVariableType Type;
        public PyVariableClass Class;
        public object Value_Default;
        public object Value_Internal;
        public object Value_Forced;
        public bool Was_Written;

        public object Value
        {
            get
            {
                // Forced takes precedence over internal, and internal over default. For example,
                // forced null, internal 3 and default 0 gives 3.
                return this.Value_Forced ?? this.Value_Internal ?? this.Value_Default;
            }
        }

        public string Value_Source
        {
            get
            {
                // Reports the source that Value used, checked in the same order, and returns "BOTH
                // NULL" when all three values are null.
                if (Value_Forced != null)
                    return "forced";
                else if (Value_Internal != null)
                    return "internal";
                else if (Value_Default != null)
                    return "default";
                else
                    return "BOTH NULL";

            }
        }
    }

    //
    // base class for a python dependent GPPTE program/spi file
    //
    public abstract class PyPTEFileGenerator : PTEFileGenerator
    {
        /// <summary>
        /// Subclasses implement this by calling Add_Burn_Section once per range; Add_Programming
        /// calls it and throws if no section was added.
        /// </summary>
        protected abstract void Add_Burns();

        private class BurnSection : Section
        {
            public byte[] Data;
            public int Number;
            public uint Crc32;

            public int Data_Length
            {
                get
                {
                    return Data.Length;
                }
            }
        }
        /// <summary>
        /// Sections are kept in the order they were added. Each Number is the section's 1-based
        /// position, taken from the count at the moment it was added.
        /// </summary>
        private readonly List<BurnSection> burn_ranges = new List<BurnSection>();

        protected PyPTEFileGenerator()
        {
        }

        protected void Add_Burn_Section(string label, string description, byte[] data, uint checksum)
        {
            burn_ranges.Add(new BurnSection()
            {
                Number = burn_ranges.Count + 1,
                Label = label,
                Description = description,
                Data = data,
                Crc32 = checksum,
            });
        }

        protected void Add_Debug_Section(string label, string description, PyCBProDictionary hash)
        {
            base.Add_Debug_Section(label, description, hash.As_Table());
        }
        /// <summary>
        /// Writes to SB in two parts. The summary line for each section goes between the CUT HERE
        /// and END comments. The byte listings are built in a separate builder g and appended after
        /// END. Each listing is bracketed by the same semicolon-prefixed header, with one byte per
        /// line written as 0x followed by two lowercase hex digits; for example, 10 becomes 0x0a.
        /// </summary>
        protected override void Add_Programming()
        {
            Add_Burns();

            if (burn_ranges.Count == 0)
                throw new Exception($"No burn sections to add...");

            // dump calculated programming info
            SB.AppendLine();

            Add_Comment("This section is APPENDED to a GP/OFS/PTE file.");
            Add_Comment("This is from the output of a simulation that predicted the register values needed");
            Add_Comment("to program the TS parameters based on a multistep solver CLI.");
            Add_Comment("See https://wiki.example/display/TSKB/PTE+Scripting for PTE scripting engine");
            Add_Comment("");
            Add_Comment("WARNING: changes to floating point calculations can break the Study log comparisons!");

            string marker = "***";

            SB.AppendLine();
            Add_Comment("+----------------------------+ CUT HERE " + marker);

            var g = new StringBuilder();

            foreach (var s in burn_ranges)
            {
                // The summary shows length and checksum in hex; for example, 16 bytes with
                // checksum 2748 appear as [0x10 - 0xabc].
                var t = string.Format("{0}. {1} range [0x{2:x} - 0x{3:x}] : {4}", s.Number, s.Label, s.Data_Length, s.Crc32, s.Description);
                SB.AppendLine(t);

                g.AppendLine();

                var hdr = $"{s.Number}. {s.Label} range [0x{s.Data_Length} - 0x{s.Crc32}]";

                g.AppendLine(@"; " + hdr);

                foreach (var v in s.Data)
                {
                    g.AppendLine($@"0x{v:x02}");
                }

                g.AppendLine($@"; {hdr}");
            }

            Add_Comment("+----------------------------+  END  " + marker);

            SB.Append(g);
        }

        protected void Add_FPB_Calc_Plan_Debug(PyCalcPlanResult calc_plan_result, string what)
        {
            // The text in what fills both the section label and its description, and the result's
            // Settings become the debug table.
            Add_Debug_Section($"Predicted programming {what} (OPTION 1 a-la-cart)",
                $"FPB Formal planner {what} computed in 'predicted programming {what}' section above as an alternative calc_plan path.",
                calc_plan_result.Settings);
        }

        // The Si55xx PTE file's names: the line end of its comments, and the value of a metadata
        // field that has none (no OPN).
        protected static readonly string EOL = System.Environment.NewLine;
        protected const string nr = "N/A";
    }

    //
    // define how a variable becomes a setting
    //
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class PyValueAttribute : Attribute
    {
        /// <summary>
        /// Holds the text given to the constructor, which ToString also returns.
        /// </summary>
        public readonly string Value;

        public PyValueAttribute(string text)
        {
            this.Value = text;
        }

        public override string ToString()
        {
            return Value;
        }
    }
}
