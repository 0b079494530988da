/*
 * Loads a register map for this part family from XML, assigns each register an NVM type from its
 * controller address, and attaches per-part customer name maps whose source depends on the regmap
 * revision. Overrides on the base map decide which settings are shown to customers, read back,
 * reported or written to ATE C files. Static helpers build spreadsheets that compare customer
 * names across regmap revisions and device revisions, grouping settings whose location, type, NVM
 * type and optionally customer names agree. Create_PTE_C_Files fills embedded header and C
 * templates with per-setting blocks and a table of default bytes for each address.
 */
using FatalException = Com.ValmeRix.Timing.Misc.FormattedException;
using Com.ValmeRix.Timing.Core.Scripting;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;
using GC_Utils = A.GeneralUtils;
using Com.ValmeRix.Timing.USBXp;
using FlexCel.XlsAdapter;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Com.ValmeRix.Timing.Device.Si538x.IO
{
    ///
    /// Si5380 evice Register Map
    ///
    public class Si538xRegisterMap : DUTRegisterMapWithCustomerNameMap<Si538xRegmapRevision, Si5380Field, Si538xRegmapSetting, Si538xRegmapRegister>
    {
        #region Construction

        /// <summary>
        /// The order of steps matters: settings must be loaded from XML before the name map loaders
        /// run, because both loaders call Has_Setting to validate every engineering name they read.
        /// An unknown revision throws only after the XML has been parsed and the NVM types
        /// assigned.
        /// </summary>
        internal Si538xRegisterMap(string xml_filename, Si538xRegmapRevision rev) : base(rev)
        {
            this.Load_From_XML_Stream<Si538xRegmapData>(GC_Utils.FL_Read_Stream(xml_filename));

            // NVM_Type is set here for every register of every setting from its integer address.
            // NVM_Category_Info and Create_PTE_C_Files read this value later.
            foreach (Si538xRegmapSetting setting in this.Settings)
                foreach (Si538xRegmapRegister register in setting.Registers)
                    register.NVM_Type = Si538xUtils.NVM_Controller_Address_To_NVM_Type(register.Addr_Int);

            // Rev A takes its customer names from an engineering CSV with a different header
            // layout. Rev B and Rev C pass an embedded resource name to Load_Customer_Name_Maps,
            // which reads it with CSVReader.
            switch(rev)
            {
                case Si538xRegmapRevision.A:
                    Load_Customer_Name_Maps_From_Engineering();
                    break;
                case Si538xRegmapRevision.B:
                    Load_Customer_Name_Maps("Com.ValmeRix.Timing.Device.Si538x.XML_Files.Customer_Name_Maps_RevB.json");
                    break;
                case Si538xRegmapRevision.C:
                    Load_Customer_Name_Maps("Com.ValmeRix.Timing.Device.Si538x.XML_Files.Customer_Name_Maps_RevC.json");
                    break;
                default:
                    throw new Exception("An invalid 538x register map revision was provided");
            }
            
        }
        
        #endregion

        #region Misc Overrides

        /// <summary>
        /// The family ID is attached to the DUTRegisterMapCustomerNameMapException thrown by both
        /// name map loaders.
        /// </summary>
        public override PartFamilyID Part_Family_ID { get => PartFamilyID.Si538x_4x; }

        /// <summary>
        /// The base check is called with bit_index -1 so it judges the setting as a whole. A hidden
        /// setting, or a caller that passes -1, gets the base answer unchanged. Otherwise only the
        /// four IN0/IN1 FREQ_NOM/FREQ_OFF fields are limited per bit: on a part with Num_Inputs =
        /// 1, bit_index 0 returns true and bit_index 1 returns false. Every other field returns
        /// true.
        /// </summary>
        public override bool Show_To_Customer(PartID part_id, string eng_setting_name, int bit_index)
        {
            bool show = base.Show_To_Customer(part_id, eng_setting_name, -1);
            
            if (!show || bit_index == -1)
                return show;
            
            // Setting_ID throws when the name has no matching field, so the catch turns an unknown
            // name into a hidden setting rather than an error.
            try
            {
                // INx_FREQ_NOM_Y and INx_FREQ_OFF_Y should only be displayed for input pin counts
                Si5380Field field = Setting_ID(eng_setting_name);

                switch (field)
                {
                    case Si5380Field.IN0_FREQ_NOM:
                    case Si5380Field.IN1_FREQ_NOM:
                    case Si5380Field.IN0_FREQ_OFF:
                    case Si5380Field.IN1_FREQ_OFF:

                        // Indexes bit_index against the part's input count, so Parts must contain
                        // part_id.
                        return bit_index < TimingDeviceGlobals.Parts[part_id].Num_Inputs;
                }
            }
            catch // setting id not found for some reason. large number of IO canard tests run into this with their dynamically created settings
            {
                return false;
            }

            return true;
        }

        // NVM_Type is applicable to all 538x parts only for writes to the device. Not for reads or as a setting property in a register map.
        public override bool Include_Setting_In_Customer_Full_DUT_Read(PartID part_id, string setting_id)
        {
            // The base filter runs first, so this override can only remove settings and never adds
            // one.
            if (!base.Include_Setting_In_Customer_Full_DUT_Read(part_id, setting_id))
                return false;

            // Only the NVM_TYPE_STATE comparison ignores case. The regex is case-sensitive and
            // drops names ending in _<digit>_FREQ_M_<digits>; for example, X_1_FREQ_M_2 is
            // excluded, but X_FREQ_M_2, which has no single digit before FREQ, is kept.
            if (setting_id.ToUpper() == "NVM_TYPE_STATE" || Regex.IsMatch(setting_id, @"^\w+_\d_FREQ_M_\d+$"))
                return false;

            return true;
        }

        /// <summary>
        /// The NVM type column is included in reports only for parts that Si538xUtils does not
        /// classify as firmware based.
        /// </summary>
        public override bool Include_NVM_Type_In_Reports(PartID part_id) { return !Si538xUtils.Is_Firmware_Based(part_id); }
    
        /// <summary>
        /// A setting that has a customer name for the part is always reported. A setting without
        /// one is dropped only when its name ends in _FREQ_M_&lt;digits&gt;; any other nameless
        /// setting returns true and stays in the reports.
        /// </summary>
        public override bool Include_Setting_In_Reports(PartID part_id, string setting_name)
        {
            // if this is an engineering only setting not associated with any customer name then it never needs to be included in the reports
            if (String.IsNullOrEmpty(Customer_Name_Real(part_id, setting_name)))
                return false == Regex.IsMatch(setting_name, @"^\w+_FREQ_M_\d+$");
            
            return true;
        }

        /// <summary>
        /// Ignores part_id. Every setting whose name ends in _FREQ_M_&lt;digits&gt; is left out of
        /// the ATE C files, and all other settings are kept.
        /// </summary>
        protected override bool Include_Setting_In_PTE_C_File_Creation(PartID part_id, string setting_name) { return false == Regex.IsMatch(setting_name, @"^\w+_FREQ_M_\d+$"); }
        
        #endregion

        #region Customer Name Report Generation

        /// <summary>
        /// Writes one row per Rev C setting in address order. The per-part columns come from the
        /// Rev B map's Name_Maps keys in both the header and every row, and because that dictionary
        /// is not modified between the loops, the cells line up with their headers. The fifth cell
        /// is empty when Rev B also has the setting and holds the marker text otherwise. The last
        /// cell is the setting's description.
        /// </summary>
        public static void Create_Customer_Name_CSV(string outfile)
        {
            // default(PartID) is passed because the maps are requested by regmap revision rather
            // than by part.
            Si538xRegisterMap rev_b_reg_map = Si538xGlobals.Reg_Map(default(PartID), Si538xRegmapRevision.B);
            Si538xRegisterMap rev_c_reg_map = Si538xGlobals.Reg_Map(default(PartID), Si538xRegmapRevision.C);
            
            ExcelFile xls = ExcelFile.Create_New_File(outfile);

            PelsaRel<string> headers = new PelsaRel<string>("Location", "Engineering Name", "Type", "NVM Type", "For RevB Only");
            
            foreach (PartID part_id in rev_b_reg_map.Name_Maps.Keys)
                headers.Add(part_id.ToString());
            
            headers.Add("Present in Rev C");
           
            xls.Add_Header_Row(headers);
            
            PelsaRel<string> row;

            foreach (Si538xRegmapSetting setting in rev_c_reg_map.Settings_By_Address())
            {
                row = new PelsaRel<string>(setting.Location_Label(), setting.Name, setting.Type_Label(true), setting.NVM_Type_Label(), rev_b_reg_map.Has_Setting(setting.Name) ? "" : "FOR REVB ONLY");
         
                foreach (PartID part_id in rev_b_reg_map.Name_Maps.Keys)
                    row.Add(rev_b_reg_map.Name_Maps[part_id].Get_Customer_Name(setting.Name));
                
                row.Add(setting.Description);
                
                xls.Add_Spreadsheet_Row(row);
            }

            xls.Save_And_Close_File();
        }

        /// <summary>
        /// Uses the same writer with a fixed output path built from Repo_Top_Dir.
        /// </summary>
        public static void Create_Customer_Name_CSV() { Create_Customer_Name_CSV(GC_Utils.Repo_Top_Dir + @"CodeBase_SiVersion2\Configurators\Firmware_Based\Si538x\Settings\Research\Customer_Names_Published_Rev_B.csv"); }
        
        /// <summary>
        /// A group holds one engineering name and the regmap revisions whose Setting_Group_Label
        /// for that name is the same string. Setting keeps the object from the last matching
        /// revision in enumeration order, and Part_IDs is the list of parts that the label was
        /// built from.
        /// </summary>
        public class RegmapBreakdownSettingGroup
        {
            public IEnumerable<PartID> Part_IDs;
            public string Name;
            public IList<Si538xRegmapRevision> Revisions;
            public Si538xRegmapSetting Setting;
            internal RegmapBreakdownSettingGroup() { }
            public string Loc_Type_NVM_Label { get => Setting.Loc_Type_NVM_Label; }
            public override string ToString() { return Name + Loc_Type_NVM_Label; }
            /// <summary>
            /// Walks Revisions in list order and returns the first non-empty customer name. A
            /// revision whose Reg_Map lookup yields null is skipped through the null-conditional.
            /// If no revision has a name, the result is an empty string rather than null.
            /// </summary>
            public string Customer_Name(PartID part_id)
            {
                foreach (Si538xRegmapRevision rev in Revisions)
                {
                    string name = Si538xGlobals.Reg_Map(part_id, rev)?.Customer_Name_Real(part_id, Name);
                    
                    if (!String.IsNullOrEmpty(name))
                        return name;
                }

                return String.Empty;
            }

            /// <summary>
            /// True when at least one part in Part_IDs has a customer name in any of the group's
            /// revisions. Part_IDs must not be null.
            /// </summary>
            public bool Has_Customer_Name { get => Part_IDs.Any(part_id => String.IsNullOrEmpty(Customer_Name(part_id)) == false); }

            /// <summary>
            /// Looks the map up by die revision instead of regmap revision. Unlike Customer_Name,
            /// there is no null check on the returned map.
            /// </summary>
            public string Cust_Name(Si538xDieRevision rev, PartID part_id) { return Si538xGlobals.Reg_Map(part_id, rev).Customer_Name_Real(part_id, Name); }
        }

        /// <summary>
        /// The arguments are passed positionally, so consider_customer_name controls whether names
        /// are part of the label and ignore_unspported_part_rev_combo controls the later-revision
        /// search. Groups are sorted by start address ascending, and within one address by the
        /// first register's start bit descending, so higher bit fields come first.
        /// </summary>
        public static IEnumerable<RegmapBreakdownSettingGroup> Breakdown_Regmaps_By_Location_NVM_Type_Differences(bool consider_customer_name, bool ignore_unspported_part_rev_combo, IEnumerable<PartID> part_ids = null)
        {
            return Breakdown_Setting_Groups(consider_customer_name, ignore_unspported_part_rev_combo, part_ids).OrderBy(group => group.Setting.Start_Addr).ThenByDescending(group => group.Setting.Registers.First().Start_Bit);
        }

        /// <summary>
        /// A lazy iterator: nothing runs and nothing throws until the result is enumerated. It
        /// builds the union of setting names across all revisions, using a dictionary as a set, and
        /// visits them alphabetically. For each name, every revision that has the setting yields a
        /// label, and each distinct label becomes one group. For example, if Rev A places a setting
        /// differently from Rev B and Rev C, two groups are produced: {A} and {B, C}.
        /// </summary>
        private static IEnumerable<RegmapBreakdownSettingGroup> Breakdown_Setting_Groups(bool include_customer_names, bool search_later_revisions, IEnumerable<PartID> part_ids = null)
        {
            IEnumerable<Si538xRegmapRevision> revisions = GC_Utils.Enum_Values<Si538xRegmapRevision>();

            Dictionary<string, bool> setting_names = new Dictionary<string, bool>();

            IEnumerable<PartID> iter_part_ids = part_ids;

            if (iter_part_ids == null)
                iter_part_ids = Si538xGlobals.Parts.Keys;

            foreach (Si538xRegmapRevision rev in revisions)
                foreach (Si538xRegmapSetting setting in Si538xGlobals.Reg_Map(default(PartID), rev).Settings)
                    setting_names[setting.Name] = true;

            foreach (string setting_name in setting_names.Keys.OrderBy(name => name))
            {
                // Only the keys of this dictionary are used, as the set of distinct labels for the
                // current name.
                Dictionary<string, bool> labels = new Dictionary<string, bool>();

                foreach (Si538xRegmapRevision rev in revisions)
                {
                    Si538xRegisterMap regmap = Si538xGlobals.Reg_Map(default(PartID), rev);

                    if (regmap.Has_Setting(setting_name))
                        labels[Setting_Group_Label(regmap, setting_name, include_customer_names, search_later_revisions, revisions, iter_part_ids)] = true;
                }

                foreach (string label in labels.Keys)
                {
                    // All groups share the same iter_part_ids instance. Revisions starts empty and
                    // is filled below.
                    RegmapBreakdownSettingGroup group = new RegmapBreakdownSettingGroup() { Name = setting_name, Revisions = new List<Si538xRegmapRevision>(), Part_IDs = iter_part_ids };

                    foreach (Si538xRegmapRevision rev in revisions)
                    {
                        Si538xRegisterMap regmap = Si538xGlobals.Reg_Map(default(PartID), rev);

                        Si538xRegmapSetting setting = regmap.Find_By_Engineering_Name(setting_name);

                        // The label is rebuilt for each revision and compared by string, so each
                        // revision that has the setting joins exactly one group: the one whose
                        // label it produced.
                        if (setting != null && label == Setting_Group_Label(regmap, setting_name, include_customer_names, search_later_revisions, revisions, iter_part_ids))
                        {
                            group.Revisions.Add(rev);
                            group.Setting = setting;
                        }
                    }

                    // This is reachable only if recomputing the label fails to reproduce any label
                    // collected above.
                    if (group.Setting == null)
                        throw new Exception("No setting was found for the register map breakdown group");

                    yield return group;
                }
            }
        }

        /// <summary>
        /// Callers must make sure regmap has the setting, because Find_By_Engineering_Name's result
        /// is used without a null check. The label is Loc_Type_NVM_Label, followed by one customer
        /// name per part when requested, all joined with "; ". A part with no name map in this
        /// revision gets an empty entry. With search_later_revisions, the entry comes instead from
        /// the first later revision, in the order revisions yields them, that has a map for the
        /// part, even when that map holds no name for the setting.
        /// </summary>
        private static string Setting_Group_Label(Si538xRegisterMap regmap, string setting_name, bool include_customer_names, bool search_later_revisions, IEnumerable<Si538xRegmapRevision> revisions, IEnumerable<PartID> part_ids = null)
        {
            if (part_ids == null)
                part_ids = Si538xGlobals.Parts.Keys;

            PelsaRel<string> label = new PelsaRel<string>();

            Si538xRegmapSetting setting = regmap.Find_By_Engineering_Name(setting_name);

            label.Add(setting.Loc_Type_NVM_Label);

            if (include_customer_names)
            {
                foreach (PartID part_id in part_ids)
                {
                    string cust_name;

                    if (!regmap.Has_Customer_Name_Map(part_id))
                    {
                        cust_name = "";

                        if (search_later_revisions)
                        {
                            // Only revisions with an enum value greater than this map's revision
                            // are searched. Reg_Map can return null for a part and revision pair,
                            // which the next check handles.
                            foreach (Si538xRegmapRevision rev in revisions.Where(later_rev => later_rev > regmap.Revision))
                            {
                                Si538xRegisterMap later_regmap = Si538xGlobals.Reg_Map(part_id, rev);

                                if (later_regmap != null && later_regmap.Has_Customer_Name_Map(part_id))
                                {
                                    cust_name = later_regmap.Customer_Name_Real(part_id, setting_name);
                                    break;
                                }
                            }
                        }
                    }
                    else
                        cust_name = regmap.Customer_Name_Real(part_id, setting_name);

                    label.Add(cust_name);
                }
            }

            return label.Join("; ");
        }
        
        /// <summary>
        /// When no parts are given, the list is ordered by Variant_ID and then Name_For_Sort,
        /// limited to parts that the wizard supports and shows, and two specific part IDs are
        /// excluded. The query is deferred, so it is evaluated again each time it is enumerated:
        /// for the header, for the breakdown, and for every row. Header and row cells keep the same
        /// order as long as Parts does not change.
        /// </summary>
        public static void Create_Customer_Name_Breakdown(LineOutputFormat format, string outfile, IEnumerable<PartID> part_ids = null)
        {
            if (part_ids == null)
            {
                part_ids = Si538xGlobals.Parts.Keys;
                part_ids = part_ids.OrderBy(v => Si538xGlobals.Parts[v].Variant_ID).ThenBy(v => Si538xGlobals.Parts[v].Name_For_Sort).Where(v => Si538xGlobals.Parts[v].Supported_By_Wizard && Si538xGlobals.Parts[v].Show_In_Wizard).Where(v => v != PartID.Si5380D2C && v != PartID.Si5380N);
            }

            GC_Utils.Enum_Values<Si538xRegmapRevision>();
            
            ExcelFile xls = ExcelFile.Create_New_File(outfile);

            PelsaRel<string> row = new PelsaRel<string>("Setting Location (Register Map)", "Location", "Engineering Name", "Bits", "Type", "NVM Type", "Is Only Supported By Certain Device versions");
            
            foreach (PartID part_id in part_ids)
                row.Add(part_id.ToString());
            
            xls.Add_Header_Row(row);

            // Customer names are included in the labels, and missing name maps are filled from
            // later revisions.
            foreach (RegmapBreakdownSettingGroup group in Breakdown_Regmaps_By_Location_NVM_Type_Differences(true, true, part_ids))
            {
                // Seven fixed cells are written: the group's revisions, location, engineering
                // name, bit count, type label, NVM label, and Has_Customer_Name as a string. One
                // customer name per part follows, in the same order as the header.
                row = new PelsaRel<string>(group.Revisions.Join("; "), group.Setting.Location_Label(), group.Setting.Name, group.Setting.Num_Bits.ToString(), group.Setting.Type_Label(false), group.Setting.NVM_Type_Label(), GC_Utils.Bool_To_Str(group.Has_Customer_Name));
                
                foreach (PartID part_id in part_ids)
                    row.Add(group.Customer_Name(part_id));

                xls.Add_Spreadsheet_Row(row);
            }

            xls.Save_And_Close_File();
        }

        /// <summary>
        /// Per-part state for the revision comparison: the latest device revisions the design
        /// supports, and the settings that passed the report and customer filters for this part.
        /// </summary>
        private class PartRevisionInfo
        {
            public PartID Part_ID;
            public List<Si538xDeviceRevision> Device_Revisions;
            public Si538xDesign Design;
            public Dictionary<string, IRegmapSetting> Settings;
        }

        /// <summary>
        /// Per-setting state: the first setting object seen for the name, and, used as a set, the
        /// device revisions in which any part reports and shows it.
        /// </summary>
        private class SettingRevisionInfo
        {
            public string Name;
            public Si538xRegmapSetting Setting;
            public Dictionary<Si538xDeviceRevision, bool> Supported_Revisions;
        }

        /// <summary>
        /// Runs the full comparison three times, once for each output format. Each run writes
        /// regmap_customer_names with that format's default extension into output_dir.
        /// </summary>
        public static void Create_Customer_Name_Revision_Comparison_Reports(string output_dir)
        {
            Create_Customer_Name_Revision_Comparison_Reports(output_dir, LineOutputFormat.CSV);
            Create_Customer_Name_Revision_Comparison_Reports(output_dir, LineOutputFormat.Xlsx);
            Create_Customer_Name_Revision_Comparison_Reports(output_dir, LineOutputFormat.Xls);
        }
        /// <summary>
        /// This works in two passes. The first pass builds the header, with one column per part and
        /// supported latest device revision plus a diff column for parts that have two, and
        /// collects every reportable, shown setting. The second pass writes one row per collected
        /// setting in address order, then one cell per part and revision, then the diff cell.
        /// </summary>
        public static void Create_Customer_Name_Revision_Comparison_Reports(string output_dir, LineOutputFormat format)
        {
            Si538xRegisterMap revb_regmap = Si538xGlobals.Reg_Map();
            // Only device revisions B and D are compared. They are filtered per design in this
            // order, so when a part supports both, index 0 is B and index 1 is D, which is what
            // the diff text below relies on.
            Si538xDeviceRevision[] latest_device_revs = new Si538xDeviceRevision[] { Si538xDeviceRevision.B, Si538xDeviceRevision.D };
            PartID[] part_ids = new PartID[] { PartID.Si5380A, PartID.Si5380B, PartID.Si5380F, PartID.Si5380G, PartID.Si5380I, PartID.Si5380J, PartID.Si5380K, PartID.Si5380R,
                PartID.Si5380S, PartID.Si5380T, PartID.Si5380V, PartID.Si5380W, PartID.Si5382A, PartID.Si5382B, PartID.Si5383A, PartID.Si5383B, PartID.Si5384A, PartID.Si5384B, PartID.Si5380N,
                PartID.Si5380M, PartID.Si5384P, PartID.Si5384R, PartID.Si5385A };

            Dictionary<PartID, PartRevisionInfo> design_info = new Dictionary<PartID, PartRevisionInfo>();

            PelsaRel<string> row = new PelsaRel<string>("Setting Location (Register Map)", "Engineering Name", "Location", "Location/Bits/NVM", "NVM Type", "Type");

            Dictionary<string, SettingRevisionInfo> regmap_setting_info = new Dictionary<string, SettingRevisionInfo>();
            
            ExcelFile xls = new ExcelFile(Path.Combine(output_dir, @"regmap_customer_names." + ExcelFile.Get_Default_Extension(format)), format);

            // Header columns are added in this loop in the same order that parts are added to
            // design_info. The row loop later walks design_info.Values, so the cells line up with
            // these headers.
            foreach (PartID part_id in part_ids)
            {
                Si538xDesign design = new Si538xDesign(part_id);
                List<Si538xDeviceRevision> latest_device_rev = latest_device_revs.Where(device_rev => design.Supported_Device_Revisions.Contains(device_rev)).ToList();
                
                design_info[part_id] = new PartRevisionInfo() { Part_ID = part_id, Design = design, Device_Revisions = latest_device_rev, Settings = new Dictionary<string, IRegmapSetting>() };

                foreach (Si538xDeviceRevision device_rev in latest_device_rev)
                {
                    row.Add(part_id.ToString() + "_Rev" + device_rev.ToString());

                    Si538xRegisterMap regmap = Si538xGlobals.Reg_Map(part_id, device_rev);

                    IEnumerable<Si538xRegmapSetting> settings_by_address = regmap.Settings_By_Address();

                    foreach (Si538xRegmapSetting setting in regmap.Settings)
                    {
                        if (regmap.Include_Setting_In_Reports(design_info[part_id].Part_ID, setting.Name))
                        {
                            if (regmap.Show_To_Customer(design_info[part_id].Part_ID, setting.Name))
                            {
                                if (regmap_setting_info.ContainsKey(setting.Name) == false)
                                {
                                    regmap_setting_info[setting.Name] = new SettingRevisionInfo() { Name = setting.Name, Setting = setting, Supported_Revisions = new Dictionary<Si538xDeviceRevision, bool>() };
                                }

                                // A setting name must have the same Location_Label in every part
                                // and device revision where it is reported. A mismatch stops the
                                // whole report with a FatalException.
                                if (regmap_setting_info[setting.Name].Setting.Location_Label() != setting.Location_Label())
                                    throw new FatalException("The location for setting {0} should not be different", setting.Name);

                                regmap_setting_info[setting.Name].Supported_Revisions[device_rev] = true;

                                design_info[part_id].Settings[setting.Name] = setting;
                            }
                        }
                    }
                }

                // This diff header is added under the same condition as the diff cell written at
                // 429, so each part contributes the same number of cells to the header and to
                // every row.
                if (latest_device_rev.Count() > 1)
                    row.Add(design_info[part_id].Part_ID.ToString() + " Register Map Diff");
            }
            
            xls.Add_Header_Row(row);

            // The setting names are sorted by start address ascending and then by the first
            // register's start bit descending. The result is copied into a list before the loop
            // starts.
            foreach (string setting_name in regmap_setting_info.OrderBy(item => item.Value.Setting.Start_Addr).ThenByDescending(item => item.Value.Setting.Registers.First().Start_Bit).Select(item => item.Key).ToList())
            {
                SettingRevisionInfo setting_info_obj = regmap_setting_info[setting_name];
                
                PelsaRel<string> this_row = new PelsaRel<string>();

                string loc_type_nvm = setting_info_obj.Setting.Location_Label();

                // The local named loc_type_nvm holds only Location_Label. The first cell lists, in
                // sorted order and joined with "; ", the device revisions where any part shows the
                // setting.
                this_row.Add(setting_info_obj.Supported_Revisions.Select(item => item.Key).OrderBy(v => v).Join("; "), setting_name, loc_type_nvm, setting_info_obj.Setting.Num_Bits.ToString(), setting_info_obj.Setting.NVM_Type_Label(), setting_info_obj.Setting.Type_Label(true));

                foreach (PartRevisionInfo this_part_info in design_info.Values)
                {
                    PelsaRel<string> part_row = new PelsaRel<string>();

                    foreach (Si538xDeviceRevision device_rev in this_part_info.Device_Revisions)
                    {
                        Si538xRegisterMap regmap = Si538xGlobals.Reg_Map(this_part_info.Part_ID, device_rev);

                        // The same two filters as in the first pass are checked again for this
                        // part and revision. Each part therefore writes exactly one cell per
                        // device revision, empty when the setting is hidden, which keeps the
                        // columns aligned.
                        if (regmap.Include_Setting_In_Reports(this_part_info.Part_ID, setting_info_obj.Name) && regmap.Show_To_Customer(this_part_info.Part_ID, setting_info_obj.Name))
                        {
                            string disp_name = regmap.Customer_Display_Name(this_part_info.Part_ID, setting_name);
                            this_row.Add(disp_name);
                            part_row.Add(disp_name);
                        }
                        else
                        {
                            this_row.Add("");
                            part_row.Add("");
                        }
                    }
                    
                    // The diff logic below reads exactly the two cells part_row[0] and
                    // part_row[1], so more than two revisions is refused.
                    if (this_part_info.Device_Revisions.Count > 2)
                        throw new Exception("This function needs to change to handle more than 2 device revisions");
                    
                    if (this_part_info.Device_Revisions.Count() > 1)
                    {
                        string diff_str = "";

                        // When two different non-empty display names appear, the text flags a
                        // regmap difference. Otherwise, an empty Rev B cell next to a filled Rev D
                        // cell means the setting is newly supported, and the reverse means it was
                        // dropped. For example, ["", "ABC"] gives "Now supported in Rev D". Two
                        // empty cells or two equal names leave the cell empty.
                        if (part_row.Where(x => string.IsNullOrEmpty(x) == false).Distinct().Count() > 1)
                            diff_str = "BUG: Regmap differences. Need to address with the regmap owner";
                        else
                        {
                            if (string.IsNullOrEmpty(part_row[0]) && string.IsNullOrEmpty(part_row[1]) == false)
                                diff_str = "Now supported in Rev D";
                            else if (string.IsNullOrEmpty(part_row[0]) == false && string.IsNullOrEmpty(part_row[1]))
                                diff_str = "This setting is no longer supported in Rev D";
                        }

                        this_row.Add(diff_str);
                    }
                }
                
                xls.Add_Spreadsheet_Row(this_row);
            }
            
            xls.Save_And_Close_File();
        }
        #endregion

        #region PTE_C_File_Creation

        /// <summary>
        /// Dest_Dir must already exist, although the files are written to opts.Header_Pathname and
        /// opts.C_Pathname. Setting inclusion and the DUT use PartID.Si5380, while NVM descriptions
        /// use opts.Part_ID. sb_h collects #define lines numbered from 0 in Settings order. sb_c
        /// collects a comment block per included setting and then a byte table for every address
        /// the DUT holds. Both are substituted into embedded templates at the end.
        /// </summary>
        public void Create_PTE_C_Files(ATECFileOptions opts)
        {
            if (Directory.Exists(opts.Dest_Dir) == false)
                throw new FatalException("ATE C file destination directory doesn't exist. {0}", opts.Dest_Dir);

            StringBuilder sb_c = new StringBuilder();
            StringBuilder sb_h = new StringBuilder();

            // setting_cnt and setting_cnt_no_loc_only are both incremented once per included
            // setting, so they end equal. setting_cnt is post-incremented, so it supplies each
            // define's value starting at 0.
            int setting_cnt = 0;

            // The longest name among included settings only. The header macro at 583 instead
            // measures all settings.
            int max_setting_name_len = 0;

            int setting_cnt_no_loc_only = 0;

            foreach (Si538xRegmapSetting setting in this.Settings)
            {
                if (Include_Setting_In_PTE_C_File_Creation(PartID.Si5380, setting.Name))
                {
                    ++setting_cnt_no_loc_only;

                    max_setting_name_len = Math.Max(max_setting_name_len, setting.Name.Length);

                    // For example, the third included setting produces "#define VALMERIX_<name> 2"
                    // with CRLF line endings.
                    sb_h.AppendFormat("#define VALMERIX_{0} {1}\r\n", setting.Name, setting_cnt++);

                    sb_c.AppendLine();

                    sb_c.AppendFormat("//      VALMERIX_{0} Description:\r\n//      Reset Value = {1}\r\n", setting.Name, setting.Default_Value);

                    string var_name = setting.Name + "_VALMERIX";

                    // The format strings list extra arguments. Only the placeholders present in
                    // each string, such as {0} here and {1} in the next lines, appear in the
                    // output.
                    sb_c.AppendFormat("//                                   Name = \"{0}\",\r\n", var_name, setting.Name);

                    // Each run of CR/LF characters becomes one space, so the description fits on
                    // one comment line. It is then cut to at most 200 characters.
                    string desc_part = Regex.Replace(setting.Description, @"[\r\n]+", " ");
                    int max_char_len = 200;

                    if (desc_part.Length > max_char_len)
                    {
                        desc_part = desc_part.Substring(0, max_char_len);
                    }

                    sb_c.AppendFormat("//                           Description = \"{1}\",\r\n", var_name, desc_part);

                    // "true " carries a trailing space so it has the same width as "false", which
                    // keeps the generated comments aligned. The same padding is used at 501 and
                    // 564.
                    string is_read_only_str = setting.Is_Read_Only ? "true " : "false";
                    sb_c.AppendFormat("//                             ReadOnly? = {1} (Bit.IsReadOnly = {3}),\r\n", var_name, is_read_only_str, is_read_only_str, setting.Is_Read_Only ? "1" : "0");

                    string is_self_clear_str = setting.Is_Self_Clearing ? "true " : "false";
                    sb_c.AppendFormat("//                        Self Clearing? = {1} (Bit.SelfClearing = {3}),\r\n", var_name, is_self_clear_str, is_self_clear_str, setting.Is_Self_Clearing ? "1" : "0");
                    
                    // The NVM category is taken from the first register only, so every included
                    // setting needs at least one register.
                    DUTRegisterMap<Si538xRegmapRevision, Si5380Field, Si538xRegmapSetting, Si538xRegmapRegister>.NVMCategoryInfo info = NVM_Category_Info(opts.Part_ID, setting.Registers[0].NVM_Type);

                    sb_c.AppendFormat("//                                 NVM Type = {1} ({2}),\r\n", var_name, info.Variable, info.Descr);

                    sb_c.AppendFormat("//                               Field Width = {1} ({2} bits),\r\n", var_name, setting.Num_Bits, setting.Num_Bits);

                    sb_c.AppendFormat("//                                Field LSB? = {1} ({2} = field LSB),\r\n", var_name, setting.Registers[0].Start_Bit, setting.Registers[0].Start_Bit);

                    sb_c.AppendFormat("//                               Register Num = {1} ({2} = register field value length),\r\n", var_name, setting.Registers.Count, setting.Registers.Count);

                    // Entries are collected per field in separate builders and then appended one
                    // builder after another. As a result, all [i].Addr lines come first, followed
                    // by all [i].NVM_Addr lines and then all [i].Mask lines. Of the five builders
                    // created, the first three are filled.
                    List<StringBuilder> register_lines = new List<StringBuilder>();

                    for (int register_idx = 1; register_idx <= 5; register_idx++)
                    {
                        register_lines.Add(new StringBuilder());
                    }

                    int register_cnt = 0;

                    foreach (Si538xRegmapRegister register in setting.Registers)
                    {
                        register_lines[0].AppendFormat("   ,\r\n   [{1}].Addr = {2}\r\n", var_name, register_cnt, register.Addr, register_cnt);
                        // A RAM register is written with -1 as its NVM address. Every other type
                        // uses the register's integer address.
                        register_lines[1].AppendFormat("   ,\r\n   [{1}].NVM_Addr = {2}\r\n", var_name, register_cnt, register.NVM_Type == NVMType.RAM ? -1 : register.Addr_Int, register_cnt);
                        register_lines[2].AppendFormat("   ,\r\n   [{1}].Mask = {2}\r\n", var_name, register_cnt, register.Mask, register_cnt);

                        register_cnt++;
                    }

                    foreach (StringBuilder register_line in register_lines)
                    {
                        sb_c.Append(register_line);
                    }
                }
            }

            sb_c.AppendLine();
            sb_c.AppendLine("// All addresses in the register map (all NVMs)");

            // The DUT is loaded with the default value of every setting, including those left out
            // of the defines. Allowing writes to read-only settings lets their defaults also reach
            // the byte image that is dumped below.
            Si538xEasyDUT dut = new Si538xEasyDUT(PartID.Si5380, this);
            dut.Allow_Write_To_Read_Only_Setting = true;

            foreach (Si538xRegmapSetting setting in this.Settings)
            {
                dut.Set(setting.Name, setting.Default_Value);
            }

            // The loop covers Start_Address to End_Address inclusive, and addresses the DUT does
            // not hold are skipped.
            for (uint addr = this.Start_Address; addr <= this.End_Address; addr++)
            {
                if (dut.Has_Address(addr) == false)
                    continue;

                // The NVM type and NVM address for the row come from the first register of the
                // first setting listed for this address.
                List<Si538xRegmapSetting> settings_for_addr = Settings_For_Address(addr);

                // The flag is "true " only when at least one setting here is read-only and none is
                // read-write.
                int ro_setting_cnt = settings_for_addr.Count(setting => setting.Is_Read_Only);
                int rw_setting_cnt = settings_for_addr.Count(setting => setting.Is_Read_Only == false);

                Si538xRegmapRegister register_obj = settings_for_addr.First().Registers.First();

                DUTRegisterMap<Si538xRegmapRevision, Si5380Field, Si538xRegmapSetting, Si538xRegmapRegister>.NVMCategoryInfo info = NVM_Category_Info(opts.Part_ID, register_obj.NVM_Type);
                
                // Doubled braces are literal braces in the format string. For address 0x001A, the
                // row opens as "{ 0x001A, { // Addr: 0x001A, All settings are false", and the two
                // closing braces are written at 568.
                sb_c.AppendFormat("   ,\r\n   {{ 0x{0:X4}, {{ // Addr: 0x{0:X4}, All settings are {1}\r\n", addr, ro_setting_cnt > 0 && rw_setting_cnt == 0 ? "true " : "false");
                sb_c.AppendFormat("      .NVM_Type = {1}, // Type: {2}\r\n", addr, info.Variable, info.Descr);
                sb_c.AppendFormat("      .NVM_Addr = {1}, // NVMControllerAddress: 0x{1:X4} \r\n", addr, register_obj.NVM_Type == NVMType.RAM ? -1 : register_obj.Addr_Int);
                // Data and Label both hold the DUT's default byte for this address, as two hex
                // digits.
                sb_c.AppendFormat("      .Data = 0x{1:X2}, // Data: 0x{1:X2} \r\n", addr, dut.Bytes[addr]);
                sb_c.AppendFormat("      .Label = 0x{1:X2} // Label: 0x{1:X2} \r\n   }} }}", addr, dut.Bytes[addr]);
                sb_c.AppendLine();
            }

            // Pads each "#define VALMERIX_<name> <n>" line so the numbers align in one column, with
            // width = longest included setting name + 35. Only lines in the C body are matched;
            // the defines themselves are built in sb_h, which this replace does not touch.
            string c_body = Regex.Replace(sb_c.ToString(), @"^#define VALMERIX_(\w+) +(\d+)$", match => string.Format("#define VALMERIX_{0,-" + (max_setting_name_len + 35).ToString() + "} {2}", match.Result("$1"), match.Result("$&"), match.Result("$2")), RegexOptions.Multiline);
            
            // The header template gets the defines, the count of included settings, the start
            // address as four hex digits, and maxima over all settings: name length, description
            // length and register count.
            string header_content = GC_Utils.FL_Read_Resource_Text("Com.ValmeRix.Timing.Device.Si538x.Settings.ATE_Register_Map_H.txt").Replace("<?variable_body?>", sb_h.ToString());

            header_content = header_content.Replace("<?setting_count_macro?>", setting_cnt_no_loc_only.ToString());

            header_content = header_content.Replace("<?first_address_macro?>", string.Format("0x{0:X4}", this.Start_Address));
            
            header_content = header_content.Replace("<?widest_setting_name_name_macro?>", Settings.Max(x => x.Name.Length).ToString());

            header_content = header_content.Replace("<?widest_setting_description_name_macro?>", Settings.Max(x => x.Description.Length).ToString());

            header_content = header_content.Replace("<?max_number_of_registers_per_setting_macro?>", Settings.Max(x => x.Registers.Count).ToString());

            File.WriteAllText(opts.Header_Pathname, header_content);

            // The C template gets the body with the per-setting blocks and the address table.
            File.WriteAllText(opts.C_Pathname, GC_Utils.FL_Read_Resource_Text("Com.ValmeRix.Timing.Device.Si538x.Settings.ATE_Register_Map_C_Begin.txt").Replace("<?variable_body?>", c_body));
        }

        #endregion

        #region File Reading

        #region Rev A

        /// <summary>
        /// Reads the Rev A engineering CSV. The first line is ignored and the second line is the
        /// header. Part columns are headers matching ^\w+_Rev\w+, so "ABC_RevB" becomes
        /// "PartABC_RevB" before it is parsed as a PartID. Errors from every row are collected, and
        /// one exception is thrown after the whole file has been read, so a single bad line does
        /// not hide the others.
        /// </summary>
        private void Load_Customer_Name_Maps_From_Engineering()
        {
            using (Stream stream = GC_Utils.FL_Read_Stream("Com.ValmeRix.Timing.Device.Si538x.XML_Files.Customer_Names.Published_Rev_A.csv"))
            {
                CSVReader reader = new CSVReader(stream);

                int line_counter = 0;

                // the first line is skipped
                reader.Read_Line_Of_CSV();
                
                line_counter++;

                // The header must contain an "Engineering Name" column. Without it, the index
                // stays -1 and indexing the first qualifying row throws.
                int eng_name_index = -1;

                PelsaRel<string> error_report = new PelsaRel<string>();

                Dictionary<PartID, int> header_part_index_mapping = new Dictionary<PartID, int>();

                string[] header_array = reader.Read_Line_Of_CSV();
                
                line_counter++;

                string[] line_array;

                for (int s_index = 0; s_index < header_array.Length; s_index++)
                {
                    string str = header_array[s_index];

                    if (str == "Engineering Name")
                    {
                        eng_name_index = s_index;
                    }
                    else
                    {
                        Match m = Regex.Match(str, @"^\w+_Rev\w+");

                        if (m.Success)
                        {
                            // $& is the whole match, so any header text after the matched part is
                            // dropped before the "Part" prefix is added.
                            string part_id_str = "Part" + m.Result("$&");

                            try
                            {
                                PartID part_id = part_id_str.EnumParseEx<PartID>();
                                
                                if (part_id == PartID.Si5380N)
                                    continue; // OPN is not an actual part ID. So skip it.

                                header_part_index_mapping[part_id] = s_index;
                            }
                            catch
                            {
                                // A header that looks like a part column but does not parse is
                                // logged and ignored, so no map is created for it.
                                GC_Utils.Log("'{0}' from header is not a valid PartID", part_id_str);
                            }
                        }
                    }
                }

                foreach (PartID part_id in header_part_index_mapping.Keys)
                {
                    // Each part named in the header gets a new, empty map that replaces any map
                    // already present for it.
                    Name_Maps[part_id] = new PartNameMap();
                }

                while ((line_array = reader.Read_Line_Of_CSV()) != null)
                {
                    line_counter++;

                    // Rows with fewer than 9 cells are skipped without an error.
                    if (line_array.Length >= 9)
                    {
                        string setting_name = line_array[eng_name_index].ToUpper();

                        if (string.IsNullOrWhiteSpace(setting_name))
                            continue;

                        if (Has_Setting(setting_name) == false)
                        {
                            // An unknown engineering name is skipped in every case. It is reported
                            // as an error only when this map's revision is not B.
                            if (this.Revision != Si538xRegmapRevision.B)
                                error_report.Add(string.Format(@"On line {0}, setting from Engineering_Name column '{1}' didn't exist in Register Map. It has invalid format, or it is not found on current device settings file",
                                        line_counter, setting_name));

                            continue;
                        }

                        foreach (var item in header_part_index_mapping)
                        {
                            PartID part_id = item.Key;

                            if (item.Value == -1)
                                continue;

                            PartNameMap name_map = Name_Maps[part_id];

                            string cust_name = line_array[item.Value].Trim().ToUpper();

                            // Customer names are trimmed and upper-cased. Blank cells and the
                            // literal UNUSED mean the part has no name for this setting.
                            if (string.IsNullOrEmpty(cust_name) || cust_name == "UNUSED") continue;

                            if (false == Regex.IsMatch(cust_name, @"^[A-Z0-9_]+$"))
                            {
                                error_report.Add(string.Format(@"On line {0}, part {1} has customer name '{2}' which is invalid. It must match the following pattern: ""^[A-Z0-9_]+$""",
                                         line_counter, part_id, cust_name));
                            }
                            else if (name_map.Cust_To_Eng_Name.ContainsKey(cust_name) && name_map.Cust_To_Eng_Name[cust_name] != setting_name)
                                error_report.Add(string.Format(@"On line {0}, customer name '{1}' was already assigned in map for part {2}. Its first engineering name was '{3}' and now '{4}'",
                                        line_counter, part_id, cust_name, setting_name, name_map.Cust_To_Eng_Name[cust_name]));
                            else
                            {
                                name_map.Add(setting_name, cust_name);
                            }
                        }
                    }
                }

                if (error_report.Length > 0)
                    throw new DUTRegisterMapCustomerNameMapException(this.Part_Family_ID, error_report);
            }
        }

        #endregion

        #region Rev B

        /// <summary>
        /// Reads the Rev B/C name file. Its single header line names part columns, and the
        /// engineering name is always taken from column 1. Unlike the Rev A reader, every unknown
        /// setting name is an error. The fixed input names for four parts are then added, and the
        /// errors from both steps are thrown together. Only after that do OPN-only derivative parts
        /// receive their base part's map.
        /// </summary>
        private void Load_Customer_Name_Maps(string file_path)
        {
            PelsaRel<string> error_report = new PelsaRel<string>();

            using (Stream stream = GC_Utils.FL_Read_Stream(file_path))
            {
                CSVReader reader = new CSVReader(stream);
            
                int line_counter = 0;
                
                Dictionary<PartID, int> cust_name_map_id_by_part = new Dictionary<PartID, int>();
                
                string[] header_array = reader.Read_Line_Of_CSV();

                line_counter++;

                string[] line_array;

                for (int s_index = 0; s_index < header_array.Length; s_index++)
                {
                    // The match is case-insensitive and unanchored, so it can start anywhere in
                    // the header cell. Group 2 runs from after the spaces to the last character
                    // that is not one of \ / : * ? " < > | CR LF. For example, "Revision ABC:"
                    // yields "ABC".
                    Match m = Regex.Match(header_array[s_index], "(Die School|Revision)[ ]+(.*[^\\/:*?\"<>|\r\n])", RegexOptions.IgnoreCase);

                    if (m.Success)
                    {
                        string part_id_str = m.Result("$2");

                        try
                        {
                            PartID part_id = part_id_str.EnumParseEx<PartID>();

                            cust_name_map_id_by_part[part_id] = s_index;
                        }
                        catch
                        {
                            GC_Utils.Log("'{0}' from header is not a valid PartID", part_id_str);
                        }
                    }
                }
                
                foreach (PartID part_id in cust_name_map_id_by_part.Keys)
                {
                    Name_Maps[part_id] = new PartNameMap();
                }

                while ((line_array = reader.Read_Line_Of_CSV()) != null)
                {
                    line_counter++;

                    if (line_array.Length >= 9)
                    {
                        // Column 1 is taken to be the engineering name in every row.
                        string setting_name = line_array[1].ToUpper();

                        if (string.IsNullOrWhiteSpace(setting_name))
                            continue;

                        if (Has_Setting(setting_name) == false)
                        {
                            error_report.Add(string.Format(@"On line {0}, setting from Engineering_Name column '{1}' didn't exist in Register Map. It has invalid format, or it is not found on current device settings file",
                                                  line_counter, setting_name));

                            continue;
                        }

                        foreach (var item in cust_name_map_id_by_part)
                        {
                            PartID part_id = item.Key;

                            if (item.Value == -1)
                                continue;

                            PartNameMap name_map = Name_Maps[part_id];

                            string cust_name = line_array[item.Value].Trim().ToUpper();

                            if (string.IsNullOrEmpty(cust_name) || cust_name == "UNUSED") continue;

                            if (false == Regex.IsMatch(cust_name, @"^[A-Z0-9_]+$"))
                            {
                                error_report.Add(string.Format(@"On line {0}, part {1} has customer name '{2}' which is invalid. It must match the following pattern: ""^[A-Z0-9_]+$""",
                                         line_counter, part_id, cust_name));
                            }
                            else if (name_map.Cust_To_Eng_Name.ContainsKey(cust_name) && name_map.Cust_To_Eng_Name[cust_name] != setting_name)
                                error_report.Add(string.Format(@"On line {0}, customer name '{1}' was already assigned in map for part {2}. Its first engineering name was '{3}' and now '{4}'",
                                        line_counter, part_id, cust_name, setting_name, name_map.Cust_To_Eng_Name[cust_name]));
                            else
                            {
                                name_map.Add(setting_name, cust_name);
                            }
                        }
                    }
                }
            }

            // These parts also get INPUTn_FREQ_SEL, INPUTn_FREQ_NOM and INPUTn_FREQ_INVERT for
            // INn, n 0–2. Each customer name can belong to only one engineering name, so a name the
            // file already gave is recorded as an error instead of overwriting the first.
            foreach (PartID part_id in new PartID[] { PartID.Si5384P, PartID.Si5384R, PartID.Si5384U, PartID.Si5385A })
            {
                // Only parts that received a map from the file header get these names.
                if (Name_Maps.ContainsKey(part_id))
                {
                    PartNameMap name_map = Name_Maps[part_id];

                    foreach (Si538xRegmapSetting setting in Settings)
                    {
                        // m.Result rewrites the engineering name into the customer name. For
                        // example, IN1_FREQ_NOM becomes INPUT1_FREQ_NOM, and IN2_FREQ_INVERT
                        // becomes INPUT2_FREQ_INVERT.
                        Match m = Regex.Match(setting.Name, @"^IN([0-2])_(FREQ_SEL|FREQ_NOM|FREQ_INVERT)$");

                        if (m.Success)
                        {
                            string cust_name = m.Result("INPUT$1_$2");

                            if (name_map.Cust_To_Eng_Name.ContainsKey(cust_name))
                                error_report.Add(string.Format(@"For part {0}, customer name '{2}' was already assigned in map. Its first engineering name was '{1}' and now '{3}'",
                                     part_id, name_map.Cust_To_Eng_Name[cust_name], cust_name, setting.Name));
                            else
                                name_map.Add(setting.Name, cust_name);
                        }
                    }
                }
            }

            if (error_report.Length > 0)
                throw new DUTRegisterMapCustomerNameMapException(this.Part_Family_ID, error_report);
            
            // Each derivative part is given the same PartNameMap instance as its base part, not a
            // copy. Name_Maps must contain the base part, otherwise the indexer throws.
            foreach (OPNOnlyDerivativeDesignInfo info in Si538xGlobals.OPN_Only_Derivative_Designs)
            {
                foreach (PartID derivitive_part_id in info.Derivitive_Part_IDs)
                {
                    Name_Maps[derivitive_part_id] = Name_Maps[info.Base_Part_ID];
                }
            }
        }
        #endregion
        #endregion

        #region Misc.

        /// <summary>
        /// part_id does not affect the result. Each handled NVM type maps to the macro letter and
        /// description used in the generated C comments. X, Y and B match the VALMERIX_NVM_TYPE
        /// macros with values 1, 2 and 3 in Gen_NVM_Type_C_Macros. Any other type throws.
        /// </summary>
        protected override NVMCategoryInfo NVM_Category_Info(PartID part_id, NVMType nvm_type)
        {
            switch (nvm_type)
            {
                case NVMType.RAM:
                    return new NVMCategoryInfo() { Variable = "X", Descr = "0b01 - NVM writes via I2C+NVMCtrl (OTP user NVM)" };

                case NVMType.NvmY:
                    return new NVMCategoryInfo() { Variable = "Y", Descr = "0b10 - NVM writes via SPI+NVMCtrl (Factory NVM)" };

                case NVMType.NvmB:
                    return new NVMCategoryInfo() { Variable = "B", Descr = "0b11 - NVM writes via Boost/VID1+NVMCtrl (Boot NVM)" };

                default:
                    throw new Exception("Unknown NVMType object.");
            }
        }

        /// <summary>
        /// Returns the same three macro lines for every part, separated by Environment.NewLine,
        /// with no trailing newline.
        /// </summary>
        protected override string Gen_NVM_Type_C_Macros(PartID part_id)
        {
            return @"#define VALMERIX_NVM_TYPE_X    1 // 0b01 - NVM writes via I2C+NVMCtrl" + Environment.NewLine +
                    @"#define VALMERIX_NVM_TYPE_Y    2 // 0b10 - NVM writes via SPI+NVMCtrl" + Environment.NewLine +
                    @"#define VALMERIX_NVM_TYPE_B    3 // 0b11 - NVM writes via Boost/VID1+NVMCtrl";
        }
        #endregion
    }


}
