/*
 * Compares device register settings across two or more sources: designs, device dumps, PTE NVM
 * files and register files. Callers fill an InputList inside CompareOptions and pass it to
 * Compare. Compare first turns every input into a Si538xDUTDump and collects each setting's
 * volatile and non-volatile values into per-input arrays. It then marks each setting as varying or
 * not. The resulting CompareResult keeps the options and renders a text, HTML or Ini report
 * through PrettyString. Input indexes, array slots and report columns all assume that each input's
 * Index equals its position in the list.
 */
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.ComponentModel.DataAnnotations;
using System.Drawing;
using RegScriptTarget = Com.ValmeRix.Timing.Device.Si538x.IO.Si538xDUTDump.RegisterScriptTarget;

namespace Com.ValmeRix.Timing.Device.Misc
{
    /// <summary>
    /// Static entry point plus the nested option, input, result and report types used by a
    /// comparison.
    /// </summary>
    public class Si538xSettingsComparer
    {
        #region Input_Data

        /// <summary>
        /// One comparison source. Type decides which of Design, DUT_Dump or PTE_NVM is filled in; a
        /// Registers input keeps only a filename and a regmap revision, and its file is parsed
        /// later by Compare.
        /// </summary>
        public class Input
        {
            #region Fields

            private int _index;
            private string _id;
            private InputType _type;
            internal Si538xRegmapRevision _regmap_revision; // required for type Registers, only
            private string _filename;
            private PartID _part_id;
            private Si538xDesign _design;
            private Si538xDUTDump _dump;
            private Si538xPTENVMFile _pte_nvm;

            #endregion
            #region Constructors

            internal Input() { }

            #endregion
            #region Properties

            /// <summary>
            /// Zero-based slot of this input in the per-setting value arrays. InputList sets it to
            /// the list's Count at the moment of adding, so it matches the input's position.
            /// </summary>
            public int Index { get { return _index; } internal set { _index = value; } }
            public string ID { get { return _id; } internal set { _id = value; } }
            public InputType Type { get { return _type; } internal set { _type = value; } }
            /// <summary>
            /// Text shown in the "Input Type" column of the input summary table.
            /// </summary>
            public string Type_String
            {
                get
                {
                    switch (Type)
                    {
                        case InputType.Design     : return "Design";
                        case InputType.DUTDump    : return "Dump";
                        case InputType.PTENVM     : return "PTE_NVM";
                        case InputType.Registers  : return "Registers";
                        default                   : throw new Exception("Invalid input type.");
                    }
                }
            }
            /// <summary>
            /// Resolved each time it is read, from the global register maps keyed by part ID and
            /// regmap revision.
            /// </summary>
            public Si538xRegisterMap Regmap
            {
                get { return Si538xGlobals.Reg_Map(Part_ID, Regmap_Revision); }
            }

            /// <summary>
            /// Takes the revision from whichever object backs the input type. A design uses its
            /// write revision, and a Registers input uses the revision stored by Add_Registers.
            /// Compare reads this for every input to set All_Same_Regmap.
            /// </summary>
            public Si538xRegmapRevision Regmap_Revision
            {
                get
                {
                    switch (Type)
                    {
                        case InputType.Design     : return Design.Regmap_Revision_For_Write ;
                        case InputType.DUTDump    : return DUT_Dump.Regmap_Revision;
                        case InputType.PTENVM     : return PTE_NVM.Regmap_Revision;
                        case InputType.Registers  : return _regmap_revision;
                        default                   : throw new Exception("Invalid input type.");
                    }
                }
            }
            public string Filename { get { return _filename; } internal set { _filename = value; } }
            public PartID Part_ID { get { return _part_id; } internal set { _part_id = value; } }
            public Si538xDesign Design { get { return _design; } internal set { _design = value; } }
            public Si538xDUTDump DUT_Dump { get { return _dump; } internal set { _dump = value; } }
            public Si538xPTENVMFile PTE_NVM { get { return _pte_nvm; } internal set { _pte_nvm = value; } }

            #endregion
        }

        #endregion
        #region InputList

        /// <summary>
        /// List of inputs that assigns each new input its index and, when no label is given, a
        /// numbered default ID.
        /// </summary>
        public class InputList : List<Input>
        {
            /// <summary>
            /// Running count of unlabeled inputs per default prefix, used to number default IDs.
            /// </summary>
            private Dictionary<string, int> _design_counts = new Dictionary<string, int>();

            public InputList() : base() { }

            /// <summary>
            /// Takes part ID and filename from the design itself; the design is not exported until
            /// Compare runs.
            /// </summary>
            public void Add_Design(Si538xDesign design, string label = null)
            {
                Add(new Input()
                {
                    Type      = InputType.Design ,
                    Design    = design           ,
                    Index     = Count            ,
                    Part_ID   = design.Part_ID   ,
                    Filename  = design.Filename  ,
                    ID        = labelOrDefault(label, "Design")
                });
            }
            /// <summary>
            /// Restores the design from a project file first, so loading errors surface here rather
            /// than in Compare.
            /// </summary>
            public void Add_Design(string project_file, string label = null) { Add_Design(Si538xDesign.Restore(project_file), label); }

            /// <summary>
            /// A non-empty label is returned as is. Otherwise the prefix's counter is incremented
            /// and appended: the first two unlabeled designs become "Design_1" and "Design_2",
            /// while the first unlabeled dump is "Dump_1". Labeled inputs don't advance any
            /// counter.
            /// </summary>
            private string labelOrDefault(string label, string default_prefix)
            {
                if (string.IsNullOrEmpty(label))
                {
                    // Starts the prefix's counter at zero the first time it is seen, so the
                    // increment below yields 1.
                    if (!_design_counts.ContainsKey(default_prefix)) _design_counts[default_prefix] = 0;
                    _design_counts[default_prefix ]++;
                    return default_prefix + "_" + _design_counts[default_prefix];
                }
                return label;
            }
            /// <summary>
            /// Takes part ID and filename from the dump.
            /// </summary>
            public void Add_DUT_Dump(Si538xDUTDump dump, string label = null)
            {
                Add(new Input()
                {
                    Type      = InputType.DUTDump ,
                    DUT_Dump  = dump              ,
                    Index     = Count             ,
                    Part_ID   = dump.Part_ID      ,
                    Filename  = dump.Filename     ,
                    ID        = labelOrDefault(label, "Dump")
                });
            }
            /// <summary>
            /// Loads the dump file right away through the Si538xDUTDump constructor.
            /// </summary>
            public void Add_DUT_Dump(string dump_file, string label = null)
            {
                Add_DUT_Dump(new Si538xDUTDump(dump_file), label);
            }
            /// <summary>
            /// For an NVM file, the part ID comes from the file's header.
            /// </summary>
            public void Add_PTE_NVM(Si538xPTENVMFile nvm, string label = null)
            {
                Add(new Input()
                {
                    Type     = InputType.PTENVM       ,
                    PTE_NVM  = nvm                    ,
                    Index    = Count                  ,
                    Part_ID  = nvm.Header.Part_ID     ,
                    Filename = nvm.Filename           ,
                    ID       = labelOrDefault(label, "PTE_NVM")
                });
            }
            public void Add_PTE_NVM(string pte_nvm_file, string label = null)
            {
                Add_PTE_NVM(new Si538xPTENVMFile(pte_nvm_file), label);
            }
            /// <summary>
            /// Only checks the part and device revision here; the registers file itself is parsed
            /// when Compare calls CompareResult.Add.
            /// </summary>
            public void Add_Registers(PartID part_id, string device_rev_string, string registers_file, string label = null)
            {
                Si538xPart     part = Si538xGlobals.Parts[part_id];
                // A null from the parts table is reported as an unknown part ID.
                if (part == null) throw new FormattedException("Error: No such part ID {0}.", part_id);

                Si538xDeviceRevision device_revision;
                // Parses the revision text case-insensitively; any parse failure is rethrown as a
                // formatted error that quotes the given string.
                try                   { device_revision = device_rev_string.To_Enum<Si538xDeviceRevision>(case_insensitive: true); }
                catch (Exception) { throw new FormattedException("Error: The device revision {0} is improperly formatted.", device_rev_string); }

                // The regmap revision is derived from the part's generation ID and the device
                // revision. It is stored on the input because Regmap_Revision has no other source
                // for Registers inputs.
                Si538xRegmapRevision regmap_revision = Si538xGlobals.Revisions.Regmap_Rev(part.Gen_ID, device_revision);
                Add(new Input()
                {
                    Type           = InputType.Registers                                 ,
                    Index          = Count                                               ,
                    Part_ID        = part_id                                             ,
                    _regmap_revision = regmap_revision                                   ,
                    Filename       = registers_file                                      ,
                    ID             = labelOrDefault(label, "Registers")
                });
            }
        }
    
        #endregion
        #region CompareOptions

        /// <summary>
        /// Settings that control which inputs are compared and how values are read and judged.
        /// </summary>
        [Serializable]
        public class CompareOptions
        {
            #region Fields

            public InputList               Inputs                         = new InputList();
            public bool                    Exclude_Settings_Marked_Hide_From_Customer_And_Dont_Vary = true;
            /// <summary>
            /// When null, Add reads NVM from the dump's active ValmeRix bank; otherwise from this
            /// bank number.
            /// </summary>
            public int?                    DUT_Dump_NVM_Slab_Bank;
            /// <summary>
            /// When null, Add reads NVM from the dump's active user bank; otherwise from this bank
            /// number.
            /// </summary>
            public int?                    DUT_Dump_NVM_User_Bank;
            /// <summary>
            /// Chooses which dump fields count toward a difference; Include_Field applies it.
            /// </summary>
            public DUTDumpField            DUT_Dump_Compare_Field = DUTDumpField.Both;
            /// <summary>
            /// When true, a value present in one input and absent (null) in another marks the
            /// setting as varying; when false, absent values are skipped.
            /// </summary>
            public bool                    Treat_Missing_As_Varies;

            #endregion
            #region Methods

            /// <summary>
            /// Decides whether a memory field of an input type takes part in the comparison.
            /// Design, Registers and PTE NVM inputs supply only their non-volatile value. A DUT
            /// dump uses DUT_Dump_Compare_Field: with Both, both fields count; with NonVolatile,
            /// only the NV field counts; with Volatile, only the volatile field counts.
            /// </summary>
            internal bool Include_Field(InputType type, MemoryType mem_type)
            {
                switch (type)
                {
                    case InputType.Design     :
                    case InputType.Registers  :
                    case InputType.PTENVM          : return mem_type == MemoryType.NonVolatile;
                    case InputType.DUTDump    : return       mem_type == MemoryType.Volatile ? DUT_Dump_Compare_Field != DUTDumpField.NonVolatile : DUT_Dump_Compare_Field != DUTDumpField.Volatile;
                    default                   : throw new Exception("Internal Error: Invalid input type.");
                }
            }

            #endregion
        }

        #endregion
    
        /// <summary>
        /// All values of one setting across the inputs, plus whether they differ.
        /// </summary>
        public class SettingInfo
        {
            private string _name;
            private bool _varies;
            /// <summary>
            /// Register map of the first input that produced this setting. Setting and the report
            /// resolve names and formats through it.
            /// </summary>
            internal Si538xRegisterMap _register_map;
            /// <summary>
            /// Both arrays are sized to the input count and indexed by Input.Index. A null entry
            /// means that input gave no value for this field.
            /// </summary>
            private ulong?[] _nvm;
            private ulong?[] _volatile;

            #region Properties

            public string Name { get { return _name; } internal set { _name = value; } }
            public bool Varies { get { return _varies; } internal set { _varies = value; } }
            /// <summary>
            /// Looks the setting up by name in the stored register map.
            /// </summary>
            public IRegmapSetting Setting { get { return _register_map[Name]; } }
            public NVMType NVM_Type { get { return Setting.NVM_Type; } }
            public ulong?[] Non_Volatile { get { return _nvm; } internal set { _nvm = value; } }
            public ulong?[] Volatile { get { return _volatile; } internal set { _volatile = value; } }

            #endregion
            #region Methods

            /// <summary>
            /// Returns the slot for input i in the chosen field, which may be null.
            /// </summary>
            public ulong? Value(int i, MemoryType mem_type)
            {
                return mem_type == MemoryType.Volatile ? Volatile[i] : Non_Volatile[i];
            }

            #endregion
        }
    

        #region CompareResult

        /// <summary>
        /// Holds per-setting values from all inputs, the outcome of the comparison and the options
        /// it ran with, and builds the report.
        /// </summary>
        public class CompareResult
        {
            #region Fields

            private Dictionary<string, SettingInfo> _settings;
            private int _num_same;
            private int _num_different;
            private bool _same_part;
            private bool _same_regmap;
            /// <summary>
            /// The compare options; Inputs and the dump bank and field choices are read from here.
            /// </summary>
            CompareOptions _opts;

            #endregion
            #region Constructors
            
            internal CompareResult(CompareOptions opts)
            {
                this._opts = opts;
                Settings = new Dictionary<string, SettingInfo>();
            }

            #endregion
            #region Properties

            /// <summary>
            /// The same list passed in the options, so report columns follow input order.
            /// </summary>
            public InputList                      Inputs                     { get { return _opts.Inputs; } }
            public Dictionary<string, SettingInfo> Settings                   { get { return _settings; } internal set { _settings = value; } }
            /// <summary>
            /// Sorted by the setting's start address; within one address, by the first register's
            /// start bit, descending (higher bits first).
            /// </summary>
            public IEnumerable<SettingInfo>       Settings_By_Address()      { return Settings.Values.OrderBy(j => j.Setting.Start_Addr).ThenByDescending(j => j.Setting.Registers.First().Start_Bit); }
            public int                            Num_Settings_Same          { get { return _num_same; } internal set { _num_same = value; } }
            public int                            Num_Settings_Different     { get { return _num_different; } internal set { _num_different = value; } }
            public bool                           All_Same_Part              { get { return _same_part; } internal set { _same_part = value; } }
            public bool                           All_Same_Regmap            { get { return _same_regmap; } internal set { _same_regmap = value; } }


            #endregion
            #region Methods

            /// <summary>
            /// Builds the report as one string. For HTML or Ini format only the settings table is
            /// returned. Otherwise the string joins the option summary, the input summary, the list
            /// of differing setting names and the settings table, each optional part as set in the
            /// report options.
            /// </summary>
            public string Report(ReportOptions opts)
            {
                SettingNameMode mode;
                PartID material_id;
                // A shared naming mode and part are only used when every input has the same part
                // and regmap revision. Otherwise the names fall back to CustomerLabel mode with an
                // undefined part.
                if (All_Same_Part && All_Same_Regmap)
                {
                    Input first = Inputs[0];
                    material_id = first.Part_ID;
                    mode = first.Regmap.Real_Settings_Name_Mode(material_id, opts.Setting_Name_Mode);
                }
                else
                {
                    // With mixed parts or regmaps there is no single map to resolve customer
                    // labels, so the fallback mode needs no part ID.
                    mode = SettingNameMode.CustomerLabel;
                    material_id = PartID.Undefined;
                }
                
                StringBuilder result_new_fields_setting_names = new StringBuilder();
                PrettyString ps_inputs;
                string result = "";

                // Two-column option table that echoes the compare and report options used.
                if (opts.Include_Option_Summary)
                {
                    PrettyString ps_options = new PrettyString(Format : opts.Format);
                    ps_options.Header_Row = false;
                    ps_options.Add_Header("Option Summary", "");

                    string dump_field;
                    switch (_opts.DUT_Dump_Compare_Field)
                    {
                        case DUTDumpField.Both         : dump_field = "Non-Volatile and Active";                 break;
                        case DUTDumpField.NonVolatile  : dump_field = "Non-Volatile";                            break;
                        case DUTDumpField.Volatile     : dump_field = "Volatile (Active)";                       break;
                        default                           : throw new Exception("Invalid DUT dump field option.");
                    }
                    ps_options.Add_Row("Dump Field To Compare", dump_field                          );
                    ps_options.Add_Row("Show Customer Documented Settings Only", opts.Customer_Documented_Only.To_String());
                    ps_options.Add_Row("Show Different Settings Only", opts.Different_Only.To_String());
                    ps_options.Add_Row("Treat Missing Setting As Different Value", _opts.Treat_Missing_As_Varies.To_String());
                    ps_options.Update_Collapsed_Columns();
                    result += ps_options.ToString() + Environment.NewLine;
                    if (opts.Format == LineOutputFormat.HTML) result += "<br/>";
                }

                #region Input_Summary

                // Built in every format, but only included in the output for the text formats that
                // don't return early.
                ps_inputs = new PrettyString(Format: opts.Format);
                ps_inputs.Header_Row = false;
                ps_inputs.Add_Header("ID", "Part", "Input Type", "Filename");
                // Column headers of the settings table: location, the name columns for the chosen
                // mode, the Varies flag, then one or two columns per input. The order must match
                // the cells that each row adds below.
                PelsaRel<string> summary_header = new PelsaRel<string>();
                summary_header.Add("");
                switch (mode)
                {
                    case SettingNameMode.RegisterName         : summary_header.Add("Name"     ); break;
                    case SettingNameMode.CustomerLabelAndName : summary_header.Add("NVM", "Label", "Name" ); break;
                    case SettingNameMode.CustomerLabel        : summary_header.Add("NVM", "Name"    ); break;
                    default                                   : throw new Exception("Invalid setting name mode.");
                }
                summary_header.Add("");
                // A DUT dump gets a volatile column, tagged "V", and a non-volatile column, tagged
                // "NV", as the display field allows. Any other input gets a single column under
                // its ID.
                foreach (var input in Inputs)
                {
                    ps_inputs.Add_Row(input.ID, input.Part_ID, input.Type_String, input.Filename);
                    if (input.Type == InputType.DUTDump)
                    {
                        // The volatile column comes before the NV column, the same order the row
                        // loop uses.
                        if (opts.DUT_Dump_Display_Field != DUTDumpField.NonVolatile) summary_header.Add(input.ID + "  V");
                        if (opts.DUT_Dump_Display_Field !=       DUTDumpField.Volatile   ) summary_header.Add(input.ID + " NV");
                    }
                    else
                    {
                        summary_header.Add(input.ID);
                    }
                }

                // One row per setting that survives the customer-documented and different-only
                // filters.
                PrettyString table = new PrettyString(Format: opts.Format);
                table.Add_Header(summary_header);
                foreach (SettingInfo setting_info in Settings_By_Address())
                {
                    if (!Settings.ContainsKey(setting_info.Name)) continue;
                    Si538xRegisterMap reg_map = setting_info._register_map;
                    // Drops settings that the register map does not document for customers for
                    // this part, when that option is on.
                    if (opts.Customer_Documented_Only && !reg_map.Include_Setting(material_id, setting_info.Name, opts.Customer_Documented_Only)) continue;
                    SettingInfo compare_result = Settings[setting_info.Name];
                    // With Different_Only set, settings whose values all match are skipped.
                    if (!compare_result.Varies && opts.Different_Only) continue;

                    PrettyString.Row row = new PrettyString.Row();
                    // The first cell is the setting's register location, under the empty header
                    // column.
                    row.Add(reg_map.Location(setting_info.Name));
                    string setting_NVM_label = reg_map[setting_info.Name].NVM_Type_Label(material_id);
                    // Adds name cells to match the header chosen by mode: the display name only;
                    // the NVM label, the customer label when shown to customers, and the name; or
                    // the NVM label and the name.
                    switch (mode)
                    {
                        case SettingNameMode.RegisterName         :
                            row.Add(reg_map.Customer_Display_Name(material_id, setting_info.Name));
                            break;
                        case SettingNameMode.CustomerLabelAndName :
                            string label = reg_map.Show_To_Customer(material_id, setting_info.Name) ? reg_map.Customer_Display_Name(material_id, setting_info.Name) : "";
                            row.Add(setting_NVM_label, label, setting_info.Name);
                            break;
                        case SettingNameMode.CustomerLabel        :
                            row.Add(setting_NVM_label, setting_info.Name);
                            break;
                        default                                   : throw new Exception("Invalid setting name mode.");
                    }
                    row.Add(compare_result.Varies.To_String());

                    // Adds one value cell, formatted as hex by the register map, or "-" when the
                    // input had no value. For a varying setting each call also appends the setting
                    // name to the "Settings that Differ" text, writing the heading first when that
                    // text is still empty.
                    Action<int, MemoryType> action = delegate(int index, MemoryType mem_type)
                    {
                        ulong? setting_value = compare_result.Value(index, mem_type);
                        string value = setting_value == null ? "-" : reg_map.Format_Value_As_Hex(setting_info.Name, setting_value.Value);
                        PrettyString.Cell cell = row.Add_Cell(value);

                        if (compare_result.Varies)
                        {
                            // In HTML, the first input's NV cell links to the setting's anchor in
                            // the differing-names list.
                            if (index == 0 && opts.Format == LineOutputFormat.HTML && mem_type == MemoryType.NonVolatile) cell.Value = "<a href=\"#" + setting_info.Name + "\">" + cell.Value + "</a>";
                            // An empty builder means this is the first entry, so the heading, and
                            // in HTML an anchor, is written before the name.
                            if (result_new_fields_setting_names.Length == 0) // If we haven't found any differences yet..
                            {
                                if (opts.Format == LineOutputFormat.HTML)
                                {
                                    result_new_fields_setting_names.AppendLine("<a name=\"settings_that_differ\"></a>");
                                }
                                result_new_fields_setting_names.AppendLine("Settings that Differ");
                                result_new_fields_setting_names.AppendLine("----------------------");
                            }
                            else
                            {
                                result_new_fields_setting_names.Append(Environment.NewLine);
                            }
                            if (opts.Format == LineOutputFormat.HTML)
                                result_new_fields_setting_names.Append("<b><a name=\"" + setting_info.Name + "\">" + setting_info.Name + "</a></b>");
                            else
                                result_new_fields_setting_names.Append(setting_info.Name);
                        }
                    };

                    // Walks inputs in list order, volatile before NV, so cells line up with the
                    // header columns.
                    for (int i = 0; i < Inputs.Count; i++)
                    {
                        var input = Inputs[i];
                        foreach (var mem_type in new MemoryType[] { MemoryType.Volatile, MemoryType.NonVolatile })
                        {
                            // Only DUT dumps have a volatile cell; other input types get just
                            // their NV cell.
                            if (input.Type == InputType.DUTDump || mem_type != MemoryType.Volatile)
                            {
                                // Skips the dump fields that the display option hides; the header
                                // skipped the same columns.
                                if (input.Type == InputType.DUTDump && !opts.Include_Field(mem_type)) continue;
                                action(i, mem_type);
                            }
                        }
                    }
                    // Highlighting is only needed when matching rows are also shown.
                    if (compare_result.Varies && !opts.Different_Only) row.ForEach(j => j.Background = Color.Yellow);
                    table.Add_Rows(row);
                }
                table.Update_Collapsed_Columns();

                ps_inputs.Update_Collapsed_Columns();
                // HTML and Ini output return only the settings table; the summaries and the
                // differing-names list are left out.
                if (opts.Format == LineOutputFormat.HTML || opts.Format == LineOutputFormat.Ini) return table.String_Builder.ToString();

                if (opts.Include_Input_Summary)
                {
                    result += ps_inputs.ToString() + Environment.NewLine;
                    if (opts.Format == LineOutputFormat.HTML) result += "<br/>";
                }

                #endregion

                string ret;
                // The differing-names list appears only when requested and when at least one shown
                // setting varied.
                if (opts.Summarize_Different_Setting_Names && result_new_fields_setting_names.Length != 0)
                {
                    // Plain text is wrapped at 72 columns and followed by a blank line before the
                    // table.
                    ret = opts.Format == LineOutputFormat.HTML ? result_new_fields_setting_names.ToString() + "<br/>" : result_new_fields_setting_names.ToString().Wrap_Text(72) + Environment.NewLine + Environment.NewLine;
                }
                else
                {
                    ret = "";
                }
                // Joins the option and input summaries, the name list and the settings table in
                // that order.
                return result + Environment.NewLine + ret + table.String_Builder.ToString();
            }
            /// <summary>
            /// Writes the same string that Report(opts) returns to outfile, replacing any existing
            /// file.
            /// </summary>
            public void Report(ReportOptions opts, string outfile)
            {
                File.WriteAllText(outfile, Report(opts));
            }

            /// <summary>
            /// A PTE NVM file is wrapped as a DUT dump so that all inputs go through one Add path.
            /// </summary>
            internal void Add(int index, Si538xPTENVMFile pte_nvm)
            {
                Add(index, new Si538xDUTDump(pte_nvm));
            }
            /// <summary>
            /// The registers file is parsed as a JEDEC file for the Si538x_4x family. The dump is
            /// built with the NonVolatileOnly target, so only the NV field is expected to hold
            /// values.
            /// </summary>
            internal void Add(int index, PartID part_id, Si538xRegmapRevision regmap_revision, string filename)
            {
                JEDECFile file = TimingUtils.Parse_Registers_File(PartFamilyID.Si538x_4x, filename, true);
                var dump = new Si538xDUTDump(part_id, regmap_revision, file, RegScriptTarget.NonVolatileOnly);
                Add(index, dump);
            }
            /// <summary>
            /// A design becomes a PTE NVM file in a temporary file, then a dump. Any failure along
            /// that chain is rethrown with the export message and the original exception as inner.
            /// </summary>
            internal void Add(int index, Si538xDesign design)
            {
                try
                {
                    // GetTempFileName creates an empty, uniquely named file, which Export_For_PTE
                    // then fills.
                    string tempfile = System.IO.Path.GetTempFileName();
                    design.Export_For_PTE(tempfile);
                    Add(index, new Si538xPTENVMFile(tempfile));
                }
                catch (Exception e)
                {
                    throw new Exception("Error: Couldn't export design to temporary file.", e);
                }
            }
            /// <summary>
            /// Records this input's values for every setting in the dump's register map. Each value
            /// is stored at slot index, so index must be below the input count used to size the
            /// arrays.
            /// </summary>
            internal void Add(int index, Si538xDUTDump dump)
            {
                foreach (var s in dump.Reg_Map.Settings)
                {
                    ulong? nvm = null;
                    // The first register's NVM type decides whether the setting has an NVM value;
                    // Volatile settings keep nvm null.
                    switch (s.Registers[0].NVM_Type)
                    {
                        case NVMType.Volatile  :  break;
                        default             :
                            int user_bank;
                            int slab_bank;
                            // A bank set in the options overrides the dump's active bank;
                            // otherwise the active user and ValmeRix banks are read.
                            user_bank = _opts.DUT_Dump_NVM_User_Bank == null ? (int)dump.Active_User_Bank : _opts.DUT_Dump_NVM_User_Bank.Value;
                            slab_bank = _opts.DUT_Dump_NVM_Slab_Bank == null ? (int)dump.Active_ValmeRix_Bank : _opts.DUT_Dump_NVM_Slab_Bank.Value;
                            nvm = dump.NVM(s.Name, user_bank , slab_bank);
                            break;
                    }
                    // The volatile value is read for every setting and every input type. Compare's
                    // Include_Field decides whether it counts.
                    ulong? volatil = dump.Value(s.Name, Si538xDUTDump.ValueField.Volatile);

                    // Settings with no value in either field are not recorded, so their slots stay
                    // null.
                    if (nvm != null || volatil != null)
                    {
                        // The first input that has the setting creates its entry with that input's
                        // register map and empty arrays for all inputs.
                        if (!Settings.ContainsKey(s.Name))
                        {
                            Settings[s.Name] = new SettingInfo()
                            {
                                _register_map = dump.Reg_Map,
                                Name = s.Name,
                                Non_Volatile = new ulong?[_opts.Inputs.Count],
                                Volatile = new ulong?[_opts.Inputs.Count]
                            };
                        }
                        Settings[s.Name].Non_Volatile[index] = nvm;
                        Settings[s.Name].Volatile[index] = volatil;
                    }
                }
            }

            #endregion
        
        }
    
        #endregion

        #region Report_Options

        /// <summary>
        /// Controls only what the report shows; the comparison itself is fixed by CompareOptions.
        /// </summary>
        [Serializable]
        public class ReportOptions
        {
            #region Fields

            public bool                Customer_Documented_Only;
            public bool                Different_Only;
            public bool                Summarize_Different_Setting_Names;
            public LineOutputFormat    Format = LineOutputFormat.Compact;
            public SettingNameMode     Setting_Name_Mode = SettingNameMode.CustomerLabelAndName;
            public DUTDumpField        DUT_Dump_Display_Field = DUTDumpField.Both;
            public bool                Include_Option_Summary = true;
            public bool                Include_Input_Summary = true;

            #endregion
            
            /// <summary>
            /// Display filter for dump columns: NV is shown unless the field is Volatile, and
            /// volatile is shown unless it is NonVolatile.
            /// </summary>
            internal bool Include_Field(MemoryType mem_type)
            {
                return mem_type == MemoryType.NonVolatile ? DUT_Dump_Display_Field != DUTDumpField.Volatile : DUT_Dump_Display_Field != DUTDumpField.NonVolatile;
            }
        }

        #endregion
    
        /// <summary>
        /// Which DUT dump memory field to use: only volatile (active), only non-volatile, or both.
        /// </summary>
        [Serializable]
        public enum DUTDumpField
        {
            Volatile, NonVolatile, Both
        }

        /// <summary>
        /// Kind of comparison source; it picks the loading path in Compare and the fields compared
        /// in Include_Field.
        /// </summary>
        public enum InputType { Design, DUTDump, Registers, PTENVM }
        
        #region Compare

        /// <summary>
        /// Loads every input into a new result, then marks each setting as varying or not and
        /// counts both groups. Last, it records whether all inputs share one part ID and one regmap
        /// revision, which Report uses to choose setting names.
        /// </summary>
        public static CompareResult Compare(CompareOptions opts)
        {
            // A comparison needs at least two inputs.
            if (opts.Inputs.Count < 2) throw new Exception("Invalid input; there must be at least two.");
            CompareResult result = new CompareResult(opts);
            
            // Add settings from each source: register map from design, device dump, EPROM file, etc...
            foreach (var input in opts.Inputs)
            {
                switch (input.Type)
                {
                    case InputType.Design    : result.Add(input.Index, input.Design); break;
                    case InputType.DUTDump   : result.Add(input.Index, input.DUT_Dump); break;
                    case InputType.PTENVM    : result.Add(input.Index, input.PTE_NVM); break;
                    case InputType.Registers : result.Add(input.Index, input.Part_ID, input.Regmap_Revision, input.Filename); break;
                    default                  : throw new Exception("Invalid input item type.");
                }
            }

            // Now, for each setting that we've found so far, compare all of its values to the first, 
            // if we see one that varies, mark it as such
            foreach (SettingInfo setting_info in result.Settings.Values)
            {
                // Holds the value seen most recently, which the current one is compared against.
                ulong? last = null;
                // Stops scanning inputs once a setting is marked as varying, so it is counted only
                // once.
                for (int i = 0; i < opts.Inputs.Count && !setting_info.Varies; i++)
                {
                    foreach (var mem_type in new MemoryType[] { MemoryType.Volatile, MemoryType.NonVolatile })
                    {
                        // Only fields allowed for this input's type are compared, such as a
                        // design's NV value and, with Both, both fields of a dump.
                        if (opts.Include_Field(opts.Inputs[i].Type, mem_type))
                        {
                            ulong? current = setting_info.Value(i, mem_type);
                            // Nulls count as values here. For example, 5, 5, null marks the
                            // setting as varying, since null differs from 5. At the first input
                            // the value is only stored, never compared.
                            if (opts.Treat_Missing_As_Varies)
                            {
                                // The break leaves the field loop; the outer loop's condition then
                                // ends the input loop.
                                if (current != last && i > 0)
                                {
                                    setting_info.Varies = true;
                                    result.Num_Settings_Different++;
                                    break;
                                }
                                else
                                {
                                    last = current;
                                }
                            }
                            else
                            {
                                // Nulls are skipped here, so 5, null, 5 stays the same while 5, 7
                                // varies. The first non-null value becomes the baseline.
                                if (current != null)
                                {
                                    if (last != null && current != last)
                                    {
                                        setting_info.Varies = true;
                                        result.Num_Settings_Different++;
                                        break;
                                    }
                                    else
                                    {
                                        last = current;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Every setting that isn't marked as varying counts as the same, including settings
            // with a value in only one input.
            result.Num_Settings_Same = result.Settings.Values.Count(j => !j.Varies);
            // True only when all inputs share a single part ID; Report then uses the first input's
            // register map for naming.
            result.All_Same_Part     = result.Inputs.Select(i => i.Part_ID).Distinct().Count() == 1           ;
            result.All_Same_Regmap   = result.Inputs.Select(i => i.Regmap_Revision).Distinct().Count() == 1   ;
            return result;
        }

        #endregion
    }
}
